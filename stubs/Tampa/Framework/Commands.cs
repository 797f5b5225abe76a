// Stand-in for Tampa.Framework.Library.Commands: a command holder ties a CAB command to the menu and
// toolbar items that show it at the shell's UI extension sites; child holders become drop-down items.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.Commands;
using Tampa.Framework.Library.UI;

namespace Tampa.Framework.Library.Commands
{
    public enum CommandTypes
    {
        Button,
        ButtonDropDown,
        Menu,
        MenuItem,
        Separator
    }

    public class CommandHolder
    {
        private readonly UIExtensionSiteCollection _Sites;
        private readonly Dictionary<string, CommandTypes> _SiteTypes = new Dictionary<string, CommandTypes>();
        private readonly Dictionary<string, ToolStripItem> _Items = new Dictionary<string, ToolStripItem>();
        private readonly List<ToolStripDropDownItem> _ParentItems = new List<ToolStripDropDownItem>();

        internal CommandHolder(Command command, CommandTypes commandType, string text, Icon icon, UIExtensionSiteCollection sites)
        {
            Command = command;
            CommandType = commandType;
            Text = text;
            Icon = icon;
            _Sites = sites;
            Commands = new CommandHolderCollection(this);
            command.Changed += delegate { ApplyStatus(); };
        }

        public string Name
        {
            get { return Command.Name; }
        }

        public Command Command { get; private set; }

        public CommandTypes CommandType { get; private set; }

        public string Text { get; private set; }

        public Icon Icon { get; private set; }

        /// <summary>The holders shown as drop-down items of this one.</summary>
        public CommandHolderCollection Commands { get; private set; }

        /// <summary>The sites the holder is shown at.</summary>
        public IEnumerable<string> ExtensionSites
        {
            get { return _Items.Keys.ToList(); }
        }

        private readonly List<string> _PlannedSites = new List<string>();

        /// <summary>Notes a site (and the item type there) the holder is shown at once it is added.</summary>
        internal void PlanSite(string site, CommandTypes type)
        {
            _PlannedSites.Add(site);
            _SiteTypes[site] = type;
        }

        internal void ShowAtPlannedSites()
        {
            foreach (string site in _PlannedSites)
            {
                AddToExtensionSite(site);
            }
        }

        public void AddToExtensionSite(string site)
        {
            if (_Items.ContainsKey(site) || _Sites == null || !_Sites.Contains(site))
            {
                return;
            }
            UIExtensionSite extensionSite = _Sites[site];
            CommandTypes type;
            if (!_SiteTypes.TryGetValue(site, out type))
            {
                type = CommandType;
            }
            ToolStripItem item = CreateItem(type, extensionSite.IsMenu);
            _Items.Add(site, item);
            extensionSite.Items.Add(item);
            ApplyStatus();
        }

        public void RemoveFromExtensionSite(string site)
        {
            ToolStripItem item;
            if (_Items.TryGetValue(site, out item))
            {
                _Items.Remove(site);
                _ParentItems.Remove(item as ToolStripDropDownItem);
                _Sites[site].Items.Remove(item);
                item.Dispose();
            }
        }

        /// <summary>Removes the holder from every site it is shown at.</summary>
        public void RemoveFromAllExtensionSites()
        {
            foreach (string site in ExtensionSites)
            {
                RemoveFromExtensionSite(site);
            }
        }

        internal void AddChildItems(CommandHolder child)
        {
            foreach (ToolStripDropDownItem parent in _ParentItems)
            {
                child.AddToParent(parent);
            }
        }

        private void AddToParent(ToolStripDropDownItem parent)
        {
            ToolStripItem item = CreateItem(CommandType == CommandTypes.Separator ? CommandTypes.Separator : CommandTypes.MenuItem, true);
            parent.DropDownItems.Add(item);
            _Items.Add(parent.Name + "/" + Name + "/" + _Items.Count, item);
            ApplyStatus();
        }

        private ToolStripItem CreateItem(CommandTypes type, bool inMenu)
        {
            ToolStripItem item;
            Image image = Icon != null ? Icon.ToBitmap() : null;
            switch (type)
            {
                case CommandTypes.Separator:
                    return new ToolStripSeparator { Name = Name };
                case CommandTypes.Menu:
                case CommandTypes.ButtonDropDown:
                    ToolStripDropDownItem dropDown = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem(Text, image) : new ToolStripDropDownButton(Text, image);
                    if (!inMenu)
                    {
                        dropDown.DisplayStyle = image != null ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Text;
                    }
                    _ParentItems.Add(dropDown);
                    foreach (CommandHolder child in Commands)
                    {
                        child.AddToParent(dropDown);
                    }
                    item = dropDown;
                    break;
                default:
                    item = inMenu ? (ToolStripItem)new ToolStripMenuItem(Text, image) : new ToolStripButton(Text, image);
                    Command.AddInvoker(item, "Click");
                    break;
            }
            item.Name = Name;
            item.ToolTipText = Text;
            return item;
        }

        private void ApplyStatus()
        {
            foreach (ToolStripItem item in _Items.Values)
            {
                item.Enabled = Command.Status == CommandStatus.Enabled;
                item.Visible = Command.Status != CommandStatus.Unavailable;
            }
        }
    }

    /// <summary>Command holders by name; a holder's collection holds its drop-down children.</summary>
    public class CommandHolderCollection : IEnumerable<CommandHolder>
    {
        private readonly CommandHolder _Parent;
        private readonly List<CommandHolder> _Holders = new List<CommandHolder>();

        internal CommandHolderCollection(CommandHolder parent)
        {
            _Parent = parent;
        }

        public CommandHolder this[string name]
        {
            get { return _Holders.FirstOrDefault(h => h.Name == name); }
        }

        public int Count
        {
            get { return _Holders.Count; }
        }

        /// <summary>Adds the holder and shows it at its sites (or in the parent's drop-downs).</summary>
        public void Add(CommandHolder holder)
        {
            _Holders.Add(holder);
            if (_Parent != null)
            {
                _Parent.AddChildItems(holder);
            }
            else
            {
                holder.ShowAtPlannedSites();
            }
        }

        public IEnumerator<CommandHolder> GetEnumerator()
        {
            return _Holders.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
