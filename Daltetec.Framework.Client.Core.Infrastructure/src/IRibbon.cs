/*
 * Ribbon model. IRibbonControl is the base element, identified by a Guid prefix and a model
 * element id string. IRibbonContainerControl adds children reachable by those keys, with creation,
 * cut, paste and insert, plus drop-down settings. IRibbon is the root container, built from an XML
 * string and extended by merging more XML. Backstage, quick access and contextual tab group
 * containers sit beside it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Media;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IRibbon : IRibbonContainerControl
    {
        void FillRibData(string xml);

        /// <summary>
        /// Unlike FillRibData, it pairs the XML with a Guid prefix, the same kind of key the find,
        /// cut and get overloads take. It returns the contextual tab groups as an enumerable.
        /// </summary>
        IEnumerable<IRibbonContextualTabGroup> MergeRibData(Guid uniqueRibbonPrefix, string xml);

        IRibbonControl Backstage { get; }

        IRibbonControl QuickAccess { get; }

        IRibbonContainerControl ContextualTabGroupContainer { get; }
        
        bool IsMinimized { get; set; }

        /// <summary>
        /// SetBackstageGuid and GetBackstageGuid pair a module name with a Guid.
        /// </summary>
        void SetBackstageGuid(String moduleName, Guid g);

        Guid GetBackstageGuid(String moduleName);

        /// <summary>
        /// Uses the standard NotifyCollectionChangedEventHandler, so handlers read the action and
        /// item lists from NotifyCollectionChangedEventArgs.
        /// </summary>
        event NotifyCollectionChangedEventHandler ContextualTabGroupsChanged;
    }

    /// <summary>
    /// Container node of the ribbon tree. It repeats base interfaces already inherited through
    /// IRibbonControl, which C# accepts without effect.
    /// </summary>
    public interface IRibbonContainerControl : IRibbonControl, IExecutableItem, ITitledItem, ILocalizedPropertyContainerProvider
    {
        #region find methods
        /// <summary>
        /// Lookup by element id, with the Guid prefix telling apart equal ids. FindParentRecursive
        /// returns a container rather than the control itself.
        /// </summary>
        IRibbonControl FindRecursive(Guid uniqueRibbonPrefix, string ribbonModelElementId);

        IRibbonContainerControl FindParentRecursive(Guid uniqueRibbonPrefix, string ribbonModelElementId);
        #endregion

        #region create, cut, paste, insert and get methods
        /// <summary>
        /// One overload takes only the element id. The other adds a ControlType, where None is 0.
        /// </summary>
        IRibbonControl CreateChild(string ribbonModelElementId);

        IRibbonControl CreateChild(string ribbonModelElementId, ControlType ribbonControlType);

        /// <summary>
        /// CutChild returns an IRibbonControl, the type PasteChild and InsertChild accept, so a
        /// control can be moved between containers. InsertChild also takes a position index.
        /// </summary>
        IRibbonControl CutChild(string ribbonModelElementId);

        IRibbonControl CutChild(Guid uniqueRibbonPrefix, string ribbonModelElementId);

        void PasteChild(IRibbonControl control);

        void InsertChild(int index, IRibbonControl control);

        IRibbonControl GetChild(string ribbonModelElementId);

        IRibbonControl GetChild(Guid uniqueRibbonPrefix, string ribbonModelElementId);

        #endregion
        IEnumerable<IRibbonControl> Children { get; }

        /// <summary>
        /// Settable selected child.
        /// </summary>
        IRibbonControl SelectedItem { get; set; }

        bool CanUserFilter { get; set; }

        /// <summary>
        /// Column limits for drop-down content, given as plain ints alongside the drop-down size in
        /// doubles below.
        /// </summary>
        int MaxColumnCount { get; set; }

        int MinColumnCount { get; set; }

        bool CanUserResizeVertically { get; set; }

        bool CanUserResizeHorizontally { get; set; }

        double DropDownHeight { get; set; }

        double DropDownWidth { get; set; }

        bool IsDropDownOpen { get; set; }
    }

    /// <summary>
    /// Contextual tab group: a container that can be selected and shown or hidden, with a settable
    /// Brush background.
    /// </summary>
    public interface IRibbonContextualTabGroup : IRibbonContainerControl, ISelectableItem, IVisibleItem
    {
        Brush Background { get; set; }
    }

    /// <summary>
    /// Base ribbon element. It can execute a command, has a title, localized properties and
    /// visibility, and is keyed by UniqueRibbonPrefix with RibbonModelElementId.
    /// </summary>
    public interface IRibbonControl : IExecutableItem, ITitledItem, ILocalizedPropertyContainerProvider, IVisibleItem
    {
        Guid UniqueRibbonPrefix { get; }

        string RibbonModelElementId { get; }
        
        string KeyTip { get; }

        string ToolTipTitle { get; }

        string ToolTipDescription { get; }
    }

    /// <summary>
    /// Drop-down content with one parameterless Aborted call.
    /// </summary>
    public interface IRibbonDropDownContent
    {
        void Aborted();
    }

    /// <summary>
    /// Control with a settable multi-select flag and its drop-down content.
    /// </summary>
    public interface IRibbonMultiSelectControl
    {
        bool CanMultiSelect { get; set; }

        IRibbonDropDownContent DropDown { get; set; }
    }

    /// <summary>
    /// Quick access bar. Besides the id-based CreateChild overloads, it creates a child from an
    /// ILocalizedRoutedCommand and has a parameterless Setup.
    /// </summary>
    public interface IRibbonQuickAccess : IRibbonContainerControl
    {
        IRibbonControl CreateChild(ILocalizedRoutedCommand command);

        void Setup();
    }
}
