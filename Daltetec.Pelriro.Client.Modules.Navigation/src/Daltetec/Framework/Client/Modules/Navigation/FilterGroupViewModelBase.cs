/*
 * Base for a filter group in the navigation pane: Fill takes over a group record and sets title
 * and icon, subclasses supply Items and RefreshGroups, and IsSelected keeps the container's
 * SelectedGroup in step. ContainsDocument searches the items and everything nested under registers
 * among them through the lazy RecursiveItems walk, and Refresh is the internal entry that
 * dispatches to RefreshGroups.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace Daltetec.Framework.Client.Modules.Navigation
{
    /// <summary>
    /// Eine Filtergruppe des Navigationsbereichs: zeigt die Knoten, denen die Gruppe zugeordnet ist.
    /// </summary>
    public abstract class FilterGroupViewModelBase : TitledViewModelBase
    {
        /// <summary>
        /// Null until Fill runs; IdFilterGroup returns Guid.Empty until then.
        /// </summary>
        protected FilterGroupPocoOld _Poco;
        private bool _IsSelected;
        private bool _Visibility = true;
        private int _Orderid;

        protected FilterGroupViewModelBase(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
        }

        public NavigationContainerViewModelBase NavigationItemContainerViewModel { get; set; }

        public Guid IdFilterGroup
        {
            get { return _Poco == null ? Guid.Empty : _Poco.IdFilterGroup; }
        }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    // Selecting makes this the container's SelectedGroup; deselecting clears it
                    // only while this group is still the selected one, so it never wipes a newer
                    // selection of another group. Without a container only the flag changes.
                    if (NavigationItemContainerViewModel != null)
                    {
                        if (value)
                        {
                            NavigationItemContainerViewModel.SelectedGroup = this;
                        }
                        else if (NavigationItemContainerViewModel.SelectedGroup == this)
                        {
                            NavigationItemContainerViewModel.SelectedGroup = null;
                        }
                    }

                    RaisePropertyChanged(() => IsSelected);
                }
            }
        }

        public bool Visibility
        {
            get { return _Visibility; }
            set
            {
                if (_Visibility != value)
                {
                    _Visibility = value;
                    RaisePropertyChanged(() => Visibility);
                }
            }
        }

        public int Orderid
        {
            get { return _Orderid; }
            set
            {
                if (_Orderid != value)
                {
                    _Orderid = value;
                    RaisePropertyChanged(() => Orderid);
                }
            }
        }

        public abstract ObservableCollection<NavigationItemViewModelBase> Items { get; }

        /// <summary>
        /// Übernimmt die Gruppe: Titel ist der Name einer benutzerdefinierten Gruppe, sonst der lokalisierte Titel.
        /// </summary>
        public void Fill(FilterGroupPocoOld poco)
        {
            _Poco = poco;
            // User-defined groups and groups without a title key show their stored DisplayName;
            // the others get the string GetString returns now, while the icon is bound by key
            // through LocalizedPropertyContainer.
            Title = poco.IsUserDefined || string.IsNullOrEmpty(poco.ResxKeyTitle)
                ? poco.DisplayName
                : LocalizedResourceProvider.GetString(poco.ResxKeyTitle, poco.ResxNameTitle);
            // Without an image key a previously set Icon is left as it was.
            if (!string.IsNullOrEmpty(poco.ResxKeyImage))
            {
                LocalizedPropertyContainer.SetResourceKeys(() => Icon, poco.ResxKeyImage, poco.ResxNameImage);
            }
        }

        /// <summary>
        /// True, wenn ein Knoten der Gruppe (in beliebiger Tiefe) den Eintrag zeigt.
        /// </summary>
        public bool ContainsDocument(DocumentPoco document)
        {
            // Each top-level item is checked, then its descendants; Any stops at the first match,
            // and since RecursiveItems is lazy the walk stops there too.
            return Items.Any(i => i.DocumentPoco.Equals(document) || RecursiveItems(i, n => n.DocumentPoco.Equals(document)).Any());
        }

        internal void Refresh()
        {
            RefreshGroups();
        }

        protected abstract void RefreshGroups();

        /// <summary>
        /// Alle Knoten unter dem Knoten (ohne ihn selbst), die die Bedingung erfüllen, in Baumreihenfolge.
        /// </summary>
        protected IEnumerable<NavigationItemViewModelBase> RecursiveItems(NavigationItemViewModelBase item, Func<NavigationItemViewModelBase, bool> predicate)
        {
            // Only registers have children; any other item yields nothing.
            var register = item as RegisterViewModelBase;
            if (register == null)
            {
                yield break;
            }

            foreach (NavigationItemViewModelBase child in register.Items)
            {
                // A child that fails the predicate is still descended into, so matches below it
                // are found. Example: register A holds register B, which holds document D; with a
                // predicate matching only D, walking A yields D.
                if (predicate(child))
                {
                    yield return child;
                }

                foreach (NavigationItemViewModelBase descendant in RecursiveItems(child, predicate))
                {
                    yield return descendant;
                }
            }
        }
    }
}
