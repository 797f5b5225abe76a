/*
 * A group node in the grouping view's hierarchy. Each group remembers its owning view, its parent
 * (null for a top-level group) and the index of the group description that describes it. It
 * exposes the base group's protected item list and count so the view can fill and maintain them
 * directly.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows.Data;

/// <summary>
/// Represents a group returned by a <see cref="ActiveGroupingCollectionView"/> instance.
/// </summary>
[DebuggerDisplay("Name = {Name}, ItemCount = {ItemCount}")]
internal sealed class ActiveGroupingCollectionViewGroup : CollectionViewGroup
{
	private readonly ActiveGroupingCollectionView _CollectionView;
	private readonly ActiveGroupingCollectionViewGroup _ParentGroup;
	/// <summary>
	/// Compared with the view's GroupDescriptions count to decide IsBottomLevel.
	/// </summary>
	private readonly int _GroupDescriptionIndex;

	/// <summary>
	/// Initializes a new instance of the <see cref="ActiveGroupingCollectionViewGroup"/> class.
	/// </summary>
	/// <param name="name">The name of the new instance.</param>
	/// <param name="groupDescriptionIndex">The index of the <see cref="GroupDescription"/>
	/// in <paramref name="collectionView"/> that describes this instance.</param>
	/// <param name="collectionView">The instance that containts this instance.</param>
	/// <param name="parentGroup">The instance that contains this instance or <see langword="null"/> if this
	/// instance is a top-level group.</param>
	public ActiveGroupingCollectionViewGroup(object name, int groupDescriptionIndex, ActiveGroupingCollectionView collectionView, ActiveGroupingCollectionViewGroup parentGroup) : base(name)
	{
		_CollectionView = collectionView;
		_GroupDescriptionIndex = groupDescriptionIndex;
		_ParentGroup = parentGroup;
	}

	/// <summary>
	/// Gets the <see cref="ActiveGroupingCollectionView"/> that contains this instance.
	/// </summary>
	public ActiveGroupingCollectionView CollectionView
	{
		get
		{
			return _CollectionView;
		}
	}

	/// <summary>
	/// Gets the number of items in this instance's <see cref="InternalItems"/> property.
	/// </summary>
	public int InternalItemCount
	{
		get
		{
			return ProtectedItemCount;
		}
		// The count is stored, not derived from InternalItems, so whoever changes the items must
		// keep it in step.
		set
		{
			ProtectedItemCount = value;
		}
	}

	/// <summary>
	/// Gets the items in this instance.
	/// </summary>
	public ObservableCollection<object> InternalItems
	{
		get
		{
			// Returns the live base collection, so changes made through it raise change
			// notifications to anything bound to the group.
			return ProtectedItems;
		}
	}

	/// <summary>
	/// Gets a value indicating whether the group is at the lowest level.
	/// </summary>
	/// <value><see langword="true"/> if this instance is a leaf group; otherwise <see langword="false"/>.</value>
	public override bool IsBottomLevel
	{
		get
		{
			// This is worked out on every read, so changing the view's group descriptions changes
			// the answer for groups that already exist. With three descriptions, only a group
			// built with index 2 is a leaf.
			return _GroupDescriptionIndex == _CollectionView.GroupDescriptions.Count - 1;
		}
	}

	/// <summary>
	/// Gets the instance that owns this instance.
	/// </summary>
	public ActiveGroupingCollectionViewGroup ParentGroup
	{
		get
		{
			return _ParentGroup;
		}
	}
}
}
