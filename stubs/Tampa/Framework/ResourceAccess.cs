// Stand-in for the host's resource classes (Tampa.Framework.Resources / Tampa.Tax.Resources
// ResourceAccess): icons are blank placeholders, texts come from a small table.
using System.Collections.Generic;
using System.Drawing;

namespace Tampa.Framework.Resources
{
    public static class ResourceAccess
    {
        private static readonly Dictionary<string, string> Texts = new Dictionary<string, string>
        {
            { "Help_File_Finanzbuchhaltung", "Finanzbuchhaltung.chm" },
        };

        public static Icon GetIcon(string name)
        {
            return BlankIcon.Create();
        }

        public static string GetText(string name)
        {
            string text;
            return Texts.TryGetValue(name, out text) ? text : name;
        }
    }

    internal static class BlankIcon
    {
        /// <summary>A transparent 16x16 icon.</summary>
        internal static Icon Create()
        {
            using (Bitmap bitmap = new Bitmap(16, 16))
            {
                return Icon.FromHandle(bitmap.GetHicon());
            }
        }
    }
}

namespace Tampa.Tax.Resources
{
    public static class ResourceAccess
    {
        private static readonly Dictionary<string, string> Texts = new Dictionary<string, string>
        {
            { "Elster_ExternalExport_OK", "Die Daten wurden erfolgreich ausgegeben." },
        };

        public static Icon GetIcon(string name)
        {
            return Tampa.Framework.Resources.BlankIcon.Create();
        }

        public static string GetText(string name)
        {
            string text;
            return Texts.TryGetValue(name, out text) ? text : name;
        }
    }
}
