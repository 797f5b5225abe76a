/*
 * Strongly typed wrappers for WPF dependency properties, plus helpers that climb the visual or
 * logical tree to find ancestors. Constructing a DependencyPropertyProxy<TContainer, TValue>
 * registers the property and exposes it through DependencyPropertyProxyBase. That base converts
 * implicitly to the struct DependencyPropertyProxy<T>, which converts implicitly to
 * DependencyProperty and offers an indexer for typed get and set on any DependencyObject. The
 * ancestor helpers differ in where they start, which tree they walk, and whether they match only
 * the exact type or also derived types.
 */
using System.Linq.Expressions;
using System.Windows.Media;
#nullable enable
namespace System.Windows
{
    /// <summary>
    /// Define a strongly-typed DependencyProperty for use with XAML and databinding.
    /// </summary>
    public struct DependencyPropertyProxy<T>
    {
        /// <summary>
        /// A default(DependencyPropertyProxy&lt;T&gt;) holds null here, and GetValue or SetValue
        /// then throw.
        /// </summary>
        private readonly DependencyProperty _DependencyProperty;

        /// <summary>
        /// Initializes a new instance wrapping the given DependencyProperty.
        /// </summary>
        private DependencyPropertyProxy(DependencyProperty prop)
        {
            _DependencyProperty = prop;
        }

        /// <summary>
        /// Creates a new DependencyProperty<typeparamref name="T"/> proxy wrapper around the DependencyProperty.
        /// </summary>
        public static implicit operator DependencyPropertyProxy<T>(DependencyPropertyProxyBase prop)
        {
            // T is not checked against the registered property type; a mismatch only shows up as
            // an InvalidCastException in the indexer getter.
            return new DependencyPropertyProxy<T>(prop.DependencyProperty);
        }

        /// <summary>
        /// Returns the wrapped DependencyProperty for this instance.
        /// </summary>
        public static implicit operator DependencyProperty(DependencyPropertyProxy<T> prop)
        {
            // Lets the proxy be passed to any WPF API that takes a DependencyProperty, such as
            // SetBinding.
            return prop._DependencyProperty;
        }

        /// <summary>
        /// Provides getter accessor service to the <typeparamref name="T"/> property.
        /// </summary>
        public T this[DependencyObject obj]
        {
            // Returns the effective value cast to T, which falls back to the metadata default when
            // nothing else is set.
            get { return (T)obj.GetValue(this._DependencyProperty); }
            // SetValue sets the local value, which takes precedence over style and inherited
            // values; WPF rejects a value not assignable to the registered type.
            set { obj.SetValue(this._DependencyProperty, value); }
        }
    }

    /// <summary>
    /// Registers a dependency property at construction time, named from the accessor expression,
    /// typed TValue and owned by TContainer. WPF allows one registration per name and owner, so
    /// constructing a second proxy for the same property makes Register throw.
    /// </summary>
    public sealed class DependencyPropertyProxy<TContainer, TValue> : DependencyPropertyProxyBase
    {
        public DependencyPropertyProxy(System.Linq.Expressions.Expression<Func<TContainer, TValue>> accessor) : base(
            DependencyProperty.Register(accessor.ExtractPropertyName(), typeof(TValue), typeof(TContainer)))
        {
        }

        /// <summary>
        /// propertyMetadata carries the default value and change callbacks for the property.
        /// </summary>
        public DependencyPropertyProxy(System.Linq.Expressions.Expression<Func<TContainer, TValue>> accessor, PropertyMetadata propertyMetadata) : base(
            DependencyProperty.Register(accessor.ExtractPropertyName(), typeof(TValue), typeof(TContainer), propertyMetadata))
        {
        }

        /// <summary>
        /// validateValueCallback may be null, in which case no value validation is registered.
        /// </summary>
        public DependencyPropertyProxy(System.Linq.Expressions.Expression<Func<TContainer, TValue>> accessor, PropertyMetadata propertyMetadata, ValidateValueCallback? validateValueCallback) : base(
            DependencyProperty.Register(accessor.ExtractPropertyName(), typeof(TValue), typeof(TContainer), propertyMetadata, validateValueCallback))
        {
        }
    }

    /// <summary>
    /// Base class of the strongly-typed DependencyProperty proxies for use with XAML and databinding.
    /// </summary>
    public abstract class DependencyPropertyProxyBase
    {
        /// <summary>
        /// Gets the wrapped DependencyProperty.
        /// </summary>
        public readonly DependencyProperty DependencyProperty;

        /// <summary>
        /// Initializes a new instance wrapping the given DependencyProperty.
        /// </summary>
        public DependencyPropertyProxyBase(DependencyProperty prop)
        {
            DependencyProperty = prop;
        }
    }

    /// <summary>
    /// The class that contains the extension methods for the DependencyObject class.
    /// </summary>
    public static class DaltetecFrameworkClientCoreInfrastructureExtensionMethods
    {
        /// <summary>
        /// Gets the parent visual.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="referenceVisual">The reference visual.</param>
        /// <returns>The visual parent.</returns>
        public static T? GetVisualParent<T>(this DependencyObject referenceVisual) where T : Visual
        {
            // Starts from referenceVisual but tests only its ancestors, so the element itself is
            // never returned. The match is on the exact runtime type: for a Button inside a Grid,
            // GetVisualParent<Grid> finds the Grid, while GetVisualParent<Panel> skips it and
            // returns null at the root.
            DependencyObject? tObject = referenceVisual;
            while (tObject is not null)
            {
                // VisualTreeHelper.GetParent throws for elements that are not Visual or Visual3D,
                // such as a Run.
                tObject = VisualTreeHelper.GetParent(tObject);
                if (tObject is not null && tObject.GetType() == typeof(T))
                {
                    return tObject as T;
                }
            }

            // Reached only after the walk has passed the root, so tObject is null and so is the
            // result.
            return tObject as T;
        }

        /// <summary>
        /// Gets the parent visual.
        /// </summary>
        /// <param name="dependencyObject">The dependency object.</param>
        /// <param name="type">The type.</param>
        /// <returns>Returns type of DependencyObject.</returns>
        public static DependencyObject? GetVisualAncestorOfType(this DependencyObject? dependencyObject, Type type)
        {
            // Unlike GetVisualParent, this tests the object itself first. The comparison is again
            // exact type equality, so subclasses of type do not match, and null is returned once
            // the root is passed.
            while (dependencyObject is not null && dependencyObject.GetType() != type)
            {
                dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
            }

            return dependencyObject;
        }

        /// <summary>
        /// Gets the parent visual.
        /// </summary>
        /// <typeparam name="TAncestor">The type of the ancestor.</typeparam>
        /// <param name="dependencyObject">The dependency object.</param>
        /// <returns>Returns type of TAncestor.</returns>
        public static TAncestor? GetVisualAncestorOfType<TAncestor>(this DependencyObject? dependencyObject) where TAncestor : DependencyObject
        {
            if (dependencyObject is null)
            {
                return default;
            }

            // The is pattern also matches subclasses of TAncestor, and the object itself counts as
            // a match.
            if (dependencyObject is TAncestor findType)
            {
                return findType;
            }

            // Recurses once per tree level until it finds a match or reaches the root's null
            // parent.
            return GetVisualAncestorOfType<TAncestor>(VisualTreeHelper.GetParent(dependencyObject));
        }

        /// <summary>
        /// Gets the parent visual.
        /// </summary>
        /// <typeparam name="TAncestor">The type of the ancestor.</typeparam>
        /// <param name="dependencyObject">The dependency object.</param>
        /// <returns>Returns type of TAncestor.</returns>
        public static TAncestor? GetLogicalAncestorOfType<TAncestor>(this DependencyObject? dependencyObject) where TAncestor : DependencyObject
        {
            if (dependencyObject is null)
            {
                return default;
            }

            if (dependencyObject is TAncestor findType)
            {
                return findType;
            }

            // The logical tree, unlike the visual one, also contains content elements such as a
            // Run; LogicalTreeHelper.GetParent returns null where there is no logical parent,
            // which ends the search.
            return GetLogicalAncestorOfType<TAncestor>(LogicalTreeHelper.GetParent(dependencyObject));
        }

        /// <summary>
        /// Gets the logical tree root of the dependency object.
        /// </summary>
        /// <param name="dependencyObject">The dependency object.</param>
        /// <returns>Returns type of DependencyObject.</returns>
        public static DependencyObject GetLogicalTreeRoot(this DependencyObject dependencyObject)
        {
            // Each pass moves dependencyObject up one level, so the update step reads the parent
            // of the new node; an object with no logical parent is returned unchanged.
            for (DependencyObject? parent = LogicalTreeHelper.GetParent(dependencyObject);
                parent is not null;
                parent = LogicalTreeHelper.GetParent(dependencyObject))
            {
                dependencyObject = parent;
            }

            return dependencyObject;
        }
    }
}
