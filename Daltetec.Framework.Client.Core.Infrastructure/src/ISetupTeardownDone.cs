/*
 * Declares events and settable flags that report whether setup or teardown has finished.
 */
using System;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface ISetupTeardownDone
    {
        event EventHandler SetupDone;

        event EventHandler TeardownDone;

        bool IsSetupDone { get; set; }

        bool IsTeardownDone { get; set; }
    }
}
