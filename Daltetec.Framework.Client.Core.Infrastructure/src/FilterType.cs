/*
 * A file type filter of the file system browser, e.g. "Programme" with "*.exe".
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public class FilterType
    {
        public string Description { get; set; }

        public string Extension { get; set; }
    }
}
