/*
 * Bit flags for a grant's permissions; each member is its own power of two, so values combine with
 * | and are tested with &.
 */
using System;

namespace Daltetec.Framework.Shared.Core.AccessControl
{
    [Flags]
    public enum AccessControlPermissions
    {
        None = 0,
        Read = 1,
        Write = 2,
        Add = 4,
        Change = 8,
        Delete = 16,
        Execute = 32,
        Move = 64,
        Modify = 128,
        Load = 256,
        Update = 512,
        Persist = 1024,
        AccessToApplication = 2048,
        Customer = 4096
    }
}
