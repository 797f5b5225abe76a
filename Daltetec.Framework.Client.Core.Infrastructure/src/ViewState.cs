/*
 * Flags with power-of-two values, so Exists and Inactive combine to 12.
 */
using System;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    [Flags]
    public enum ViewState
    {
        None = 0,
        Normal = 1,
        Dummy = 2,
        Exists = 4,
        Inactive = 8,
        DisplayProperties = 16
    }
}
