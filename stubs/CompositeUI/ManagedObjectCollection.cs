// Stand-in for CAB's ManagedObjectCollection (Microsoft.Practices.CompositeUI.Collections): named
// objects of a work item; AddNew creates an object and builds it up in the work item.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Practices.CompositeUI.Collections
{
    public class ManagedObjectCollection<TItem> : IEnumerable<TItem>
    {
        private readonly WorkItem _Owner;
        private readonly bool _SearchParents;
        private readonly Dictionary<string, TItem> _Items = new Dictionary<string, TItem>();

        internal ManagedObjectCollection(WorkItem owner, bool searchParents)
        {
            _Owner = owner;
            _SearchParents = searchParents;
        }

        public int Count
        {
            get { return _Items.Count; }
        }

        public TItem this[string id]
        {
            get { return Get(id); }
        }

        public void Add(TItem item)
        {
            Add(item, Guid.NewGuid().ToString());
        }

        public void Add(TItem item, string id)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            if (_Items.ContainsKey(id))
            {
                throw new ArgumentException("An object with the ID \"" + id + "\" already exists.", nameof(id));
            }
            _Items.Add(id, item);
            _Owner.BuildUp(item, id);
        }

        public TTypeToBuild AddNew<TTypeToBuild>() where TTypeToBuild : TItem
        {
            return AddNew<TTypeToBuild>(Guid.NewGuid().ToString());
        }

        public TTypeToBuild AddNew<TTypeToBuild>(string id) where TTypeToBuild : TItem
        {
            // Unlike CAB, where AddNew builds the object through ObjectBuilder and injects its
            // constructor and dependency members, this stub calls the public parameterless
            // constructor and injects nothing.
            TTypeToBuild item = Activator.CreateInstance<TTypeToBuild>();
            Add(item, id);
            return item;
        }

        public TItem Get(string id)
        {
            TItem item;
            if (_Items.TryGetValue(id, out item))
            {
                return item;
            }
            if (_SearchParents && _Owner.Parent != null)
            {
                return ParentCollection(_Owner.Parent).Get(id);
            }
            return default(TItem);
        }

        public TTypeToGet Get<TTypeToGet>(string id) where TTypeToGet : TItem
        {
            object item = Get(id);
            return item is TTypeToGet ? (TTypeToGet)item : default(TTypeToGet);
        }

        public bool Contains(TItem item)
        {
            return _Items.ContainsValue(item);
        }

        public bool Remove(TItem item)
        {
            foreach (KeyValuePair<string, TItem> pair in _Items)
            {
                if (Equals(pair.Value, item))
                {
                    return _Items.Remove(pair.Key);
                }
            }
            return false;
        }

        internal TItem[] ToArray()
        {
            return _Items.Values.ToArray();
        }

        private ManagedObjectCollection<TItem> ParentCollection(WorkItem parent)
        {
            if (ReferenceEquals(this, _Owner.Workspaces))
            {
                return (ManagedObjectCollection<TItem>)(object)parent.Workspaces;
            }
            if (ReferenceEquals(this, _Owner.Items))
            {
                return (ManagedObjectCollection<TItem>)(object)parent.Items;
            }
            return (ManagedObjectCollection<TItem>)(object)parent.SmartParts;
        }

        public IEnumerator<TItem> GetEnumerator()
        {
            return _Items.Values.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
