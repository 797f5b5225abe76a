/*
 * Folder keys as const strings, compiled into callers, so changes need callers rebuilt.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public static class FolderNames
    {
        public const string APPLICATION_DATA = "ApplicationData";
        public const string PROGRAM = "ProgramFolder";
        public const string HELP = "HelpFolder";
    }
}
