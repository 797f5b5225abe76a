/*
 * Three file-dialog modes. OpenFile is 0, the default value.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public enum DialogType
    {
        OpenFile,
        OpenDirectory,
        SaveFile
    }
}
