/*
 * Compares objects by a list of sort descriptions, reading each property path through a one-time
 * WPF binding and caching the results per object. Values are evaluated lazily, one sort level at a
 * time and only as far as ties require. They stay cached until ClearValuesForItem drops that
 * object's entry.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

/// <summary>
/// Provides the ability to compare two objects in terms of sort descriptions.
/// </summary>
internal sealed class SortDescriptionCollectionComparer : Comparer<object>
{
	private readonly Dictionary<object, ArrayList> _Dictionary;
	private readonly SortDescriptionCollection _SortDescriptions;
	/// <summary>
	/// Attached property used only as a binding target, so Evaluate resolves property paths the
	/// same way WPF bindings do.
	/// </summary>
	private static readonly DependencyProperty _ValueProperty = DependencyProperty.RegisterAttached("Value", typeof(object), typeof(SortDescriptionCollectionComparer));

	/// <summary>
	/// Initializes a new instance of the <see cref="SortDescriptionCollectionComparer"/> class.
	/// </summary>
	/// <param name="sortDescriptions">The sort descriptions used to compare objects.</param>
	public SortDescriptionCollectionComparer(SortDescriptionCollection sortDescriptions)
	{
		_SortDescriptions = sortDescriptions;
		_Dictionary = new Dictionary<object, ArrayList>();
	}

	/// <summary>
	/// Uses a fresh object on each call. The one-time binding pushes its value at once, the value
	/// is read, and then the binding is cleared.
	/// </summary>
	private static object Evaluate(object item, string propertyPath)
	{
		var obj = new DependencyObject();

		try
		{
			BindingOperations.SetBinding(obj, _ValueProperty, new Binding(propertyPath) { Source = item, Mode = BindingMode.OneTime });

			return obj.GetValue(_ValueProperty);
		}
		finally
		{
			BindingOperations.ClearBinding(obj, _ValueProperty);
		}
	}

	private static object GetItemData(object item, string propertyPath, ArrayList arrayList, int index)
	{
		object ret;

		// Index i is appended only after indexes 0 to i-1 exist. Compare keeps this true because
		// it walks the descriptions in order for both items.
		if (arrayList.Count == index)
		{
			arrayList.Add(ret = Evaluate(item, propertyPath));
		}
		else
		{
			ret = arrayList[index];
		}

		return ret;
	}

	private ArrayList GetItemArrayList(object item)
	{
		ArrayList itemAL;

		if (!_Dictionary.TryGetValue(item, out itemAL))
		{
			// Keys use the object's own Equals and GetHashCode, so objects that are equal share
			// one cache entry.
			_Dictionary.Add(item, itemAL = new ArrayList(_SortDescriptions.Count));
		}

		return itemAL;
	}

	public void ClearValuesForItem(object item)
	{
		_Dictionary.Remove(item);
	}

	/// <summary>
	/// Compares two objects and returns a value indicating whether one is less than,
	/// equal to, or greater than the other.
	/// </summary>
	/// <param name="x">The first object to compare.</param>
	/// <param name="y">The second object to compare.</param>
	public override int Compare(object x, object y)
	{
		var xAL = GetItemArrayList(x);
		var yAL = GetItemArrayList(y);
		var ret = 0;

		// The same reference compares as 0 without evaluating anything, although empty cache
		// entries were still created above.
		if (x != y)
		{
			for (var i = 0; ret == 0 && i < _SortDescriptions.Count; i++)
			{
				var propertyPath = _SortDescriptions[i].PropertyName;
				var xData = GetItemData(x, propertyPath, xAL, i);
				var yData = GetItemData(y, propertyPath, yAL, i);

				switch (_SortDescriptions[i].Direction)
				{
					case ListSortDirection.Ascending:
						// Comparer.Default puts null before any value and throws ArgumentException
						// when neither value implements IComparable.
						ret = Comparer.Default.Compare(xData, yData);
						break;

					case ListSortDirection.Descending:
						// Swapping the arguments reverses the order. With Name ascending then Age
						// descending, two items named "Ann" aged 25 and 30 put the 30 first.
						ret = Comparer.Default.Compare(yData, xData);
						break;
				}
			}
		}

		return ret;
	}
}
}
