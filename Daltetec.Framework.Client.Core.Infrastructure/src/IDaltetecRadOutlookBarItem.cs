/*
 * Outlook-bar entry with a Guid id, a name, an untyped icon, and settable selected and checked
 * flags.
 */
using System;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IDaltetecRadOutlookBarItem
    {
        Guid Id { get; }
        string Name { get; }
        object Icon { get; }
        bool IsSelected { get; set; }
        bool IsChecked { get; set; }
    }
}
