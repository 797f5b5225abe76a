/*
 * Holds the string names shared by the navigation module for its views and view-model keys; the
 * first three are compile-time constants, while the last three are assignable static fields read
 * at run time.
 */
namespace Daltetec.Pelriro.Client.Modules.Navigation
  {
  public static class NavigationConstants
    {
    public const string SearchViewName="NavigationModuleSearchView";
    public const string ApplyFilterGroupsViewName="NavigationModuleApplyFilterGroupsView";
    public const string LinkProperiesViewName="NavigationModuleLinkProperiesView";

    public static string OUTER_HIERARCHICAL_ADDDOCUMENT_VIEWMODEL=       "OuterHierarchicalAddDocumentViewModel";
    public static string ADD_DOCUMENT="AddDocument";
    public static string ADD_REGISTER="AddRegister";
    }  
  }
