/*
 * Collects region name constants whose values match their identifiers. Because they are const,
 * each value is copied into calling assemblies at compile time, so a changed value requires those
 * assemblies to be rebuilt. Callers that pass region names as plain strings, as IViewManager does,
 * must match these values exactly.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public static class RegionNames
    {
        public const string WindowRegion = "WindowRegion";
        public const string RibbonWindowRegion = "RibbonWindowRegion";
        public const string DockableWindowRegion = "DockableWindowRegion";

        public const string ShellRegion = "ShellRegion";
        public const string TopRegion = "TopRegion";
        public const string CenterRegion = "CenterRegion";
        public const string BottomRegion = "BottomRegion";
    	public const string NavigationRegion = "NavigationRegion";
		public const string DocumentRegion = "DocumentRegion";
		public const string TodoRegion = "TodoRegion";
        public const string ChildWindowRegion = "ChildWindowRegion";
        public const string BackstageRegion = "BackstageRegion";
        public const string ListRegion = "ListRegion";
        public const string DetailRegion = "DetailRegion";
    }
}
