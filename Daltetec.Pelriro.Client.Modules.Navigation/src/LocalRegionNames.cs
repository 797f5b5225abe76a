namespace Daltetec.Pelriro.Client.Modules.Navigation
{
    /// <summary>
    /// Local region Names
    /// </summary>
    public static class LocalRegionNames
    {
        /// <summary>
        /// Name of the region where the CompanySelectionView is shown.
        /// </summary>
        public const string CompanySelectionRegion = "CompanySelectionRegion";
    }
}
