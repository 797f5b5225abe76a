/*
 * Exercises MultiSelectTreeGridViewModel on one tree: six top-level rows A to F, and two children
 * B1 and B2 under B, all created against the same tree view model. xUnit builds a new instance of
 * the class for each test, so every test gets its own tree. Selected reads IsSelected from every
 * row, so the assertions see the rows' own state rather than the tree's SelectedItems. The tests
 * cover plain, shift and toggle clicks, selecting all children, keeping SelectedItems and the rows
 * in step, and filtering.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Practices.ServiceLocation;
using Xunit;

namespace Daltetec.Framework.Client.Core.Infrastructure.Tests
{
    public class MultiSelectTreeGridTests
    {
        private sealed class Row : MultiSelectTreeGridItemViewModel
        {
            /// <summary>
            /// Each row is given the tree, which lets a command on one row change the selection of
            /// the others.
            /// </summary>
            public Row(IServiceLocator serviceLocator, MultiSelectTreeGridViewModel tree, string name) : base(serviceLocator, tree)
            {
                Name = name;
            }

            public string Name { get; private set; }
        }

        /// <summary>
        /// Carries the property name and the value that FilterCommand filters on.
        /// </summary>
        private sealed class Filter : IFilterCommandParameter
        {
            public string FilterPropertyName { get; set; }

            public object FilterValue { get; set; }
        }

        private readonly MultiSelectTreeGridViewModel _Tree;
        private readonly Dictionary<string, Row> _Rows = new Dictionary<string, Row>();

        /// <summary>
        /// A, B (with B1, B2), C, D, E, F.
        /// </summary>
        public MultiSelectTreeGridTests()
        {
            IServiceLocator locator = new Host().Locator;
            _Tree = new MultiSelectTreeGridViewModel(locator);
            // Rows are added in this order, and shift-click ranges follow it: a range from C to E
            // also covers D.
            foreach (string name in new[] { "A", "B", "C", "D", "E", "F" })
            {
                _Rows[name] = new Row(locator, _Tree, name);
                _Tree.Children.Add(_Rows[name]);
            }

            foreach (string name in new[] { "B1", "B2" })
            {
                _Rows[name] = new Row(locator, _Tree, name);
                _Rows["B"].Children.Add(_Rows[name]);
            }
        }

        private string Selected()
        {
            // The names are sorted, so the result does not depend on the dictionary's enumeration
            // order.
            return string.Join(",", _Rows.Values.Where(r => r.IsSelected).Select(r => r.Name).OrderBy(n => n));
        }

        [Fact]
        public void Click_ToggleAndShiftClickSelectRows()
        {
            // A plain click replaces the selection: after A and then C, only C is selected.
            _Rows["A"].SelectCommand.Execute(null);
            _Rows["C"].SelectCommand.Execute(null);
            Assert.Equal("C", Selected());

            // A shift-click spans from the last plain-clicked row, C, to E inclusive, and
            // SelectedItems holds the same three rows.
            _Rows["E"].AnchorSelectCommand.Execute(null);
            Assert.Equal("C,D,E", Selected());
            Assert.Equal(3, _Tree.SelectedItems.Count);

            _Tree.SelectionMode = MultiSelectTreeGridSelectionMode.Multiple;
            // In Multiple mode a toggle removes D from the middle of the range and leaves C and E
            // selected.
            _Rows["D"].ToggleSelectCommand.Execute(null);
            Assert.Equal("C,E", Selected());
        }

        [Fact]
        public void SelectAllChildren_SelectsTheChildrenAndMarksTheParent()
        {
            // This selects B1 and B2 but not B itself. B's ChildrenSelection is true while all its
            // children are selected and null when only some are.
            _Rows["B"].SelectAllChildrenCommand.Execute(null);

            Assert.Equal("B1,B2", Selected());
            Assert.True(_Rows["B"].ChildrenSelection);

            _Rows["B1"].IsSelected = false;
            Assert.Null(_Rows["B"].ChildrenSelection);

            var b3 = new Row(new Host().Locator, _Tree, "B3");
            // Replacing B's Children collection is picked up: with B3 as the only child, selecting
            // it makes ChildrenSelection true again.
            _Rows["B"].Children = new ObservableCollection<MultiSelectTreeGridItemViewModel>();
            _Rows["B"].Children.Add(b3);
            b3.IsSelected = true;
            Assert.True(_Rows["B"].ChildrenSelection);
        }

        [Fact]
        public void ShiftClickOnTheAnchorSelectsOnlyTheAnchor()
        {
            _Rows["C"].SelectCommand.Execute(null);
            // The anchor is C itself, so the range holds only C.
            _Rows["C"].AnchorSelectCommand.Execute(null);

            Assert.Equal("C", Selected());
        }

        [Fact]
        public void ShiftClickWithoutAnchorSelectsOnlyTheClickedRow()
        {
            // Without an earlier plain click there is no anchor, and the shift-click selects only
            // D.
            _Rows["D"].AnchorSelectCommand.Execute(null);

            Assert.Equal("D", Selected());
        }

        [Fact]
        public void ClearingOrReplacingSelectedItemsKeepsTheRowsInStep()
        {
            _Tree.SelectionMode = MultiSelectTreeGridSelectionMode.Multiple;
            _Rows["A"].ToggleSelectCommand.Execute(null);
            _Rows["B1"].ToggleSelectCommand.Execute(null);

            // Clearing SelectedItems deselects the rows. A newly assigned collection is watched
            // too: adding C to it selects row C.
            _Tree.SelectedItems.Clear();

            Assert.Equal(string.Empty, Selected());

            _Tree.SelectedItems = new ObservableCollection<MultiSelectTreeGridItemViewModel>();
            _Tree.SelectedItems.Add(_Rows["C"]);

            Assert.Equal("C", Selected());
        }

        [Fact]
        public void Filter_HidesRowsThatDoNotContainTheValue()
        {
            // Filtering Name on B2 keeps B2 and its parent B visible and hides every other row;
            // the empty value afterwards makes all rows visible again.
            var filter = new Filter { FilterPropertyName = "Name", FilterValue = "B2" };
            Assert.True(_Tree.FilterCommand.CanExecute(filter));

            _Tree.FilterCommand.Execute(filter);

            Assert.Equal("B,B2", string.Join(",", _Rows.Values.Where(r => r.IsVisible).Select(r => r.Name)));

            _Tree.FilterCommand.Execute(new Filter { FilterPropertyName = "Name", FilterValue = string.Empty });

            Assert.True(_Rows.Values.All(r => r.IsVisible));
        }
    }
}
