namespace Daltetec.Pelriro.Client.Modules.Navigation
{
    /// <summary>
    /// holt die joinbaren Informationen für ein Icon über die FolderStructureType
    /// </summary>
    internal static class IconResourceKeySuffix
    {
        public static string ReleasedFromOther = "Fremd_";
        public static string OwnDocumentReleased = "Freigeg_";
        public static string Opened = "Geoeff_";
        public static string Linked = "Verkn_";
        public static string Template = "Vorl_";
    }
}
