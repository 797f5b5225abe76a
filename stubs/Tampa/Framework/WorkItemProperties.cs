// Stand-in for Tampa.Framework.Library.WorkItemProperties: the typed properties of a work item
// (container, list, elements), the broker base that reads them, the property page base class and
// the contract of a work item that has property pages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Tampa.Framework.Library.WorkItemProperties
{
    public enum PropertyGroupNames
    {
        None,
        Document,
        Print
    }

    public abstract class PropertyElementBase
    {
        protected PropertyElementBase(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>Caption or tag given with the element (may be null).</summary>
        public object Tag { get; protected set; }

        public abstract Type Type { get; }

        public abstract object ObjectValue { get; set; }
    }

    public class PropertyElement<T> : PropertyElementBase
    {
        public PropertyElement(string name)
            : base(name)
        {
        }

        public PropertyElement(string name, object tag, T value, T defaultValue, T originalValue)
            : base(name)
        {
            Tag = tag;
            Value = value;
            DefaultValue = defaultValue;
            OriginalValue = originalValue;
        }

        public T Value { get; set; }

        public T DefaultValue { get; set; }

        public T OriginalValue { get; set; }

        public override Type Type
        {
            get { return typeof(T); }
        }

        public override object ObjectValue
        {
            get { return Value; }
            set { Value = (T)value; }
        }
    }

    /// <summary>Properties by name; adding a name that is already there keeps the existing element.</summary>
    public class PropertyList : IEnumerable<PropertyElementBase>
    {
        private readonly List<PropertyElementBase> _Elements = new List<PropertyElementBase>();

        public PropertyElementBase this[string name]
        {
            get { return _Elements.FirstOrDefault(e => e.Name == name); }
        }

        public int Count
        {
            get { return _Elements.Count; }
        }

        public void Add(PropertyElementBase element)
        {
            if (this[element.Name] == null)
            {
                _Elements.Add(element);
            }
        }

        public void Remove(PropertyElementBase element)
        {
            _Elements.RemoveAll(e => e.Name == element.Name);
        }

        public IEnumerator<PropertyElementBase> GetEnumerator()
        {
            return _Elements.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class PropertyContainer
    {
        public PropertyContainer()
        {
            Properties = new PropertyList();
        }

        public PropertyList Properties { get; private set; }

        /// <summary>The container of the document whose properties this one inherits, if any.</summary>
        public PropertyContainer Parent { get; set; }
    }

    public abstract class PropertyBrokerBase
    {
        public const string InheritedPropertiesName = "InheritedProperties";

        protected PropertyBrokerBase(PropertyContainer propertyContainer)
        {
            Container = propertyContainer;
        }

        protected PropertyContainer Container { get; private set; }

        /// <summary>Whether the values marked as inherited come from the parent document.</summary>
        public PropertyElement<bool> InheritedProperties
        {
            get { return GetOrCreateProperty<bool>(InheritedPropertiesName); }
        }

        /// <summary>Adds the work item's default properties to the list and returns it.</summary>
        public virtual PropertyList GetDefaultProperties(PropertyList propertyList)
        {
            return propertyList;
        }

        public PropertyElement<T> GetOrCreateProperty<T>(string name)
        {
            PropertyElement<T> element = Container.Properties[name] as PropertyElement<T>;
            if (element == null)
            {
                element = new PropertyElement<T>(name);
                Container.Properties.Remove(element);
                Container.Properties.Add(element);
            }
            return element;
        }

        /// <summary>The parent document's value when properties are inherited and it has one, else the own value.</summary>
        public T GetOrCreateInheritedPropertyValue<T>(string name)
        {
            if (InheritedProperties.Value && Container.Parent != null)
            {
                PropertyElement<T> inherited = Container.Parent.Properties[name] as PropertyElement<T>;
                if (inherited != null)
                {
                    return inherited.Value;
                }
            }
            return GetOrCreateProperty<T>(name).Value;
        }
    }

    /// <summary>Base of a property page; derived pages place their controls on pnlContainer.</summary>
    public class PropertyView : UserControl
    {
        protected Panel pnlContainer;

        public PropertyView()
        {
            pnlContainer = new Panel();
            pnlContainer.Dock = DockStyle.Fill;
            pnlContainer.Name = "pnlContainer";
            Controls.Add(pnlContainer);
        }

        public virtual string PageKey
        {
            get { return Name; }
        }

        public virtual PropertyGroupNames Group
        {
            get { return PropertyGroupNames.None; }
        }

        public virtual PropertyContainer PropertyContainer { get; set; }

        public virtual bool DataChanged
        {
            get { return true; }
        }

        public virtual bool HasErrors
        {
            get { return false; }
        }

        /// <summary>Writes the page's values to the properties; false keeps the dialog open.</summary>
        public virtual bool Persist()
        {
            return true;
        }

        public event EventHandler ViewChanged;

        protected virtual void OnViewChanged()
        {
            ViewChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>A work item with property pages, shown in the host's property dialog.</summary>
    public interface ISupportsProperties
    {
        List<PropertyView> Pages { get; }

        bool HasErrors { get; }

        PropertyList DefaultProperties { get; }

        void ApplyChanges();

        void OnClosed(bool permitted);
    }

    public static class PropertyExtensions
    {
        private static readonly Dictionary<string, Dictionary<string, object>> PersonDefaults = new Dictionary<string, Dictionary<string, object>>();

        /// <summary>Persists every page whose data changed.</summary>
        public static void PersistsPropertyPages(this IEnumerable<PropertyView> pages)
        {
            if (pages == null)
            {
                return;
            }
            foreach (PropertyView page in pages)
            {
                if (page.DataChanged)
                {
                    page.Persist();
                }
            }
        }

        public static void Terminate(this IEnumerable<PropertyView> pages)
        {
            if (pages == null)
            {
                return;
            }
            foreach (PropertyView page in pages.ToList())
            {
                page.Dispose();
            }
        }

        /// <summary>After an accepted dialog, remembers the work item's values as the person's defaults for its kind.</summary>
        public static void OnClosed(this ISupportsProperties workItem, bool permitted, int personId)
        {
            if (!permitted)
            {
                return;
            }
            Dictionary<string, object> values = new Dictionary<string, object>();
            foreach (PropertyElementBase element in workItem.DefaultProperties)
            {
                values[element.Name] = element.ObjectValue;
            }
            PersonDefaults[DefaultsKey(workItem, personId)] = values;
        }

        /// <summary>Gives a new work item the values last accepted for that person, where there are any.</summary>
        public static void ApplyPersonDefaults(this ISupportsProperties workItem, int personId)
        {
            Dictionary<string, object> values;
            if (!PersonDefaults.TryGetValue(DefaultsKey(workItem, personId), out values))
            {
                return;
            }
            foreach (PropertyElementBase element in workItem.DefaultProperties)
            {
                object value;
                if (values.TryGetValue(element.Name, out value))
                {
                    element.ObjectValue = value;
                }
            }
        }

        private static string DefaultsKey(ISupportsProperties workItem, int personId)
        {
            return workItem.GetType().FullName + "|" + personId;
        }
    }
}
