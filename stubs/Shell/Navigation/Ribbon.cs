// Stand-in for the ribbon of the shell's company window (IRibbon of the host's ribbon window). It draws nothing: its
// controls are kept in memory as a tree. The window's ribbon holds the backstage and the year picker's drop-down
// "RibbonGroupItem_Year"; controls are created, pasted, inserted, found and cut by their element id.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Shared.Core.SharedFunctions;

namespace Daltetec.Pelriro.Client.Core.Infrastructure
{
    public class Ribbon : RibbonControl, IRibbon
    {
        public Ribbon(ILocalizedResourceProvider localizedResourceProvider)
            : base("Ribbon", ControlType.None, localizedResourceProvider)
        {
            Backstage = CreateChild("Backstage");
            QuickAccess = CreateChild("QuickAccess");
            ContextualTabGroupContainer = (IRibbonContainerControl)CreateChild("ContextualTabGroups");
            PasteChild(CreateChild("RibbonGroupItem_Year", ControlType.ComboBox));
        }

        public IRibbonControl Backstage { get; private set; }

        public IRibbonControl QuickAccess { get; private set; }

        public IRibbonContainerControl ContextualTabGroupContainer { get; private set; }

        public bool IsMinimized { get; set; }

        public event NotifyCollectionChangedEventHandler ContextualTabGroupsChanged
        {
            add { }
            remove { }
        }

        public void FillRibData(string xml)
        {
            throw new NotSupportedException("Der Ribbon-Ersatz liest keine Ribbon-Daten.");
        }

        public IEnumerable<IRibbonContextualTabGroup> MergeRibData(Guid uniqueRibbonPrefix, string xml)
        {
            throw new NotSupportedException("Der Ribbon-Ersatz liest keine Ribbon-Daten.");
        }

        public void SetBackstageGuid(string moduleName, Guid g)
        {
        }

        public Guid GetBackstageGuid(string moduleName)
        {
            return Guid.Empty;
        }
    }

    /// <summary>Ein Element des Ribbons mit seinen Kindern (Gruppe, Klappliste, Eintrag).</summary>
    public class RibbonControl : IRibbonContainerControl, ISelectableItem, IRibbonMultiSelectControl
    {
        private readonly List<IRibbonControl> _Children = new List<IRibbonControl>();

        public RibbonControl(string ribbonModelElementId, ControlType controlType, ILocalizedResourceProvider localizedResourceProvider)
        {
            RibbonModelElementId = ribbonModelElementId;
            ControlType = controlType;
            LocalizedResourceProvider = localizedResourceProvider;
            LocalizedPropertyContainer = new LocalizedPropertyContainer(localizedResourceProvider);
            IsVisible = true;
        }

        public ControlType ControlType { get; private set; }

        public Guid UniqueRibbonPrefix
        {
            get { return Guid.Empty; }
        }

        public string RibbonModelElementId { get; private set; }

        public string KeyTip { get; set; }

        public string ToolTipTitle { get; set; }

        public string ToolTipDescription { get; set; }

        public string Title { get; set; }

        public object Icon { get; set; }

        public bool IsVisible { get; set; }

        public bool IsSelectable { get; set; }

        public bool IsSelected { get; set; }

        public bool CanMultiSelect { get; set; }

        public IRibbonDropDownContent DropDown { get; set; }

        public ICommand Command { get; set; }

        public object CommandParameter { get; set; }

        public event CommandExecutedEventHandler Executed
        {
            add { }
            remove { }
        }

        public LocalizedPropertyContainer LocalizedPropertyContainer { get; private set; }

        public ILocalizedResourceProvider LocalizedResourceProvider { get; private set; }

        public IEnumerable<IRibbonControl> Children
        {
            get { return _Children.ToList(); }
        }

        public IRibbonControl SelectedItem { get; set; }

        public bool CanUserFilter { get; set; }

        public int MaxColumnCount { get; set; }

        public int MinColumnCount { get; set; }

        public bool CanUserResizeVertically { get; set; }

        public bool CanUserResizeHorizontally { get; set; }

        public double DropDownHeight { get; set; }

        public double DropDownWidth { get; set; }

        public bool IsDropDownOpen { get; set; }

        public IRibbonControl FindRecursive(Guid uniqueRibbonPrefix, string ribbonModelElementId)
        {
            IRibbonContainerControl parent = FindParentRecursive(uniqueRibbonPrefix, ribbonModelElementId);
            return parent == null ? null : parent.GetChild(uniqueRibbonPrefix, ribbonModelElementId);
        }

        public IRibbonContainerControl FindParentRecursive(Guid uniqueRibbonPrefix, string ribbonModelElementId)
        {
            if (GetChild(uniqueRibbonPrefix, ribbonModelElementId) != null)
            {
                return this;
            }

            return _Children.OfType<IRibbonContainerControl>().Select(c => c.FindParentRecursive(uniqueRibbonPrefix, ribbonModelElementId)).FirstOrDefault(p => p != null);
        }

        public IRibbonControl CreateChild(string ribbonModelElementId)
        {
            return CreateChild(ribbonModelElementId, ControlType.None);
        }

        /// <summary>Das neue Element gehört noch nicht zu den Kindern (PasteChild, InsertChild).</summary>
        public IRibbonControl CreateChild(string ribbonModelElementId, ControlType ribbonControlType)
        {
            return new RibbonControl(ribbonModelElementId, ribbonControlType, LocalizedResourceProvider);
        }

        public IRibbonControl CutChild(string ribbonModelElementId)
        {
            return CutChild(Guid.Empty, ribbonModelElementId);
        }

        public IRibbonControl CutChild(Guid uniqueRibbonPrefix, string ribbonModelElementId)
        {
            IRibbonControl child = GetChild(uniqueRibbonPrefix, ribbonModelElementId);
            _Children.Remove(child);
            return child;
        }

        public void PasteChild(IRibbonControl control)
        {
            _Children.Add(control);
        }

        public void InsertChild(int index, IRibbonControl control)
        {
            _Children.Insert(index, control);
        }

        public IRibbonControl GetChild(string ribbonModelElementId)
        {
            return GetChild(Guid.Empty, ribbonModelElementId);
        }

        public IRibbonControl GetChild(Guid uniqueRibbonPrefix, string ribbonModelElementId)
        {
            return _Children.FirstOrDefault(c => c.UniqueRibbonPrefix == uniqueRibbonPrefix && c.RibbonModelElementId == ribbonModelElementId);
        }
    }
}
