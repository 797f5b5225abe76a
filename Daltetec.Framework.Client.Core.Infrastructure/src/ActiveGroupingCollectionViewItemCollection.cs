/*
 * Holds view items keyed by their source collection index, while their list order stays separate
 * so the items can be sorted in place.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

internal sealed class ActiveGroupingCollectionViewItemCollection : KeyedCollection<int, ActiveGroupingCollectionViewItem>
{
	/// <summary>
	/// A threshold of 0 builds the lookup dictionary when the first item is added.
	/// </summary>
	public ActiveGroupingCollectionViewItemCollection() : base(null, 0)
	{
	}

	/// <summary>
	/// Hides the keyed indexer, so an int here is a list position and not a source index.
	/// </summary>
	public new ActiveGroupingCollectionViewItem this[int index]
	{
		get
		{
			return Items[index];
		}
	}

	protected override int GetKeyForItem(ActiveGroupingCollectionViewItem item)
	{
		return item.SourceCollectionIndex;
	}

	public new void ChangeItemKey(ActiveGroupingCollectionViewItem item, int newKey)
	{
		base.ChangeItemKey(item, newKey);
	}

	public void Sort(Comparison<ActiveGroupingCollectionViewItem> comparison)
	{
		((List<ActiveGroupingCollectionViewItem>)Items).Sort(comparison);
	}

	/// <summary>
	/// The dictionary is null until an item has been added, so this returns false instead of
	/// throwing.
	/// </summary>
	public bool TryGetItem(int key, out ActiveGroupingCollectionViewItem item)
	{
		if (Dictionary == null)
		{
			item = null;

			return false;
		}

		return Dictionary.TryGetValue(key, out item);
	}
}
}
