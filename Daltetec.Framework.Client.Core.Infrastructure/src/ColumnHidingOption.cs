/*
 * Numbering starts at 1, so a default value of 0 matches no named member.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public enum ColumnHidingOption
    {
        Always = 1,
        Newer = 2,
        ViaFieldBrowser = 3
    }
}
