/*
 * Wraps one source item for a grouping view, holding its source index, the source object, its
 * current group and the values it is grouped by. When those grouping values change, the item is
 * removed from its group and grouped again under the view's lock, so it lands in the group that
 * matches its new values.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
using System;
using System.Diagnostics;
using System.Windows;

/// <summary>
/// Represents an item in the view collection of a
/// <see cref="ActiveGroupingCollectionView"/> instance.
/// </summary>
[DebuggerDisplay("SourceCollectionIndex = {SourceCollectionIndex}")]
internal sealed class ActiveGroupingCollectionViewItem : DependencyObject
{
	public static readonly DependencyProperty GroupValuesProperty = DependencyProperty.Register("GroupValues", typeof(object[]), typeof(ActiveGroupingCollectionViewItem), new PropertyMetadata(OnGroupValuesPropertyChanged));

	private static void OnGroupValuesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		var item = d as ActiveGroupingCollectionViewItem;

		// Regrouping needs both an old and a new array that differ element by element. The first
		// assignment, where the old value is null, is skipped, and so is an array replaced by an
		// equal copy.
		if (item != null && e.OldValue != null && e.NewValue != null && !IsEquivalent((object[])e.NewValue, (object[])e.OldValue))
		{
			var view = item.Group.CollectionView;

			lock (view.SyncRoot)
			{
				ActiveGroupingCollectionView.Ungroup(item);
				view.Group(item, false);
			}
		}
	}

	/// <summary>
	/// Null matches only null. Otherwise the arrays match when their lengths agree and every pair
	/// passes Object.Equals, so { 1, "a" } matches { 1, "a" } but { 1 } does not match { 1, null }.
	/// </summary>
	private static bool IsEquivalent(object[] comparand, object[] other)
	{
		if (comparand == null)
		{
			return other == null;
		}

		if (other == null || comparand.Length != other.Length)
		{
			return false;
		}

		for (var i = 0; i < comparand.Length; i++)
		{
			if (!Object.Equals(comparand[i], other[i]))
			{
				return false;
			}
		}

		return true;
	}

	public ActiveGroupingCollectionViewGroup Group { get; set; }

	/// <summary>
	/// Gets the values by which this item is grouped.
	/// </summary>
	public object[] GroupValues
	{
		get
		{
			return (object[])GetValue(GroupValuesProperty);
		}
	}

	/// <summary>
	/// Gets the index of this item in the source collection.
	/// </summary>
	public int SourceCollectionIndex { get; set; }

	/// <summary>
	/// Gets the item in the source collection that this instance represents.
	/// </summary>
	public object SourceCollectionItem { get; set; }
}
}
