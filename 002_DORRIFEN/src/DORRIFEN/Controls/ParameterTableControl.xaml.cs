using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DORRIFEN.Controls.Interface;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;
using jalvetia.x1menutree.v00;

namespace DORRIFEN.Controls
{
    /// <summary>
    /// A menu node shown as a table: the node's own leafs and each of its hidden nodes make one
    /// column, headed by the node's text, with one cell per parameter. The editor of the selected
    /// cell goes into DetailPanel (filled by the owner).
    /// </summary>
    public partial class ParameterTableControl : UserControl
    {
        private readonly bool _readOnly;
        private readonly List<GridCellControl> _cells = new List<GridCellControl>();

        public ParameterTableControl(bool readOnly)
        {
            InitializeComponent();
            _readOnly = readOnly;
        }

        /// <summary>
        /// A cell was selected.
        /// </summary>
        public event Action<ITableItemControl> OnSelectItem;

        /// <summary>
        /// A value was typed into a cell and confirmed.
        /// </summary>
        public event Action<ITableItemControl> OnChangeTableItem;

        public double CurrentVerticalOffset => TableScrollViewer.VerticalOffset;

        public double CurrentHorizontalOffset => TableScrollViewer.HorizontalOffset;

        /// <summary>
        /// Builds the columns and cells of the node. Each cell shows the model's own instance of
        /// its parameter; a leaf hidden for this model leaves its cell empty.
        /// </summary>
        public void CreateDataGridParameterList(MenuModelNode menuNode, ModelRoot modelRoot)
        {
            _cells.Clear();
            TableGrid.Children.Clear();
            TableGrid.ColumnDefinitions.Clear();
            TableGrid.RowDefinitions.Clear();

            var columns = new List<MenuModelNode>();
            if (menuNode.Leafs != null)
            {
                columns.Add(menuNode);
            }
            columns.AddRange(menuNode.HiddenNodes?.Where(node => node.Leafs != null) ?? Enumerable.Empty<MenuModelNode>());

            var rowCount = columns.Select(node => node.Leafs.Count).DefaultIfEmpty(0).Max();
            for (var row = 0; row <= rowCount; row++)
            {
                TableGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            for (var column = 0; column < columns.Count; column++)
            {
                TableGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                var header = new TextBlock { Text = XpaDataContainerBase.Current()?.TextContainer?.GetTextFromDictionary(columns[column].TextGuid) };
                AddToGrid(header, 0, column);

                var leafs = columns[column].Leafs;
                for (var row = 0; row < leafs.Count; row++)
                {
                    var parameter = modelRoot?.GetParameterRef(leafs[row].ChildGuid) as BaseParameter ?? leafs[row].Param;
                    if (parameter == null || ParameterVisibilityHandler.IsHidden(leafs[row], modelRoot))
                    {
                        continue;
                    }

                    var cell = new GridCellControl(_readOnly) { ParameterData = parameter };
                    cell.OnSelect += DoSelectItem;
                    cell.OnChange += item => OnChangeTableItem?.Invoke(item);
                    _cells.Add(cell);
                    AddToGrid(cell, row + 1, column);
                }
            }
        }

        public void RestoreOffset(double verticalOffset, double horizontalOffset)
        {
            TableScrollViewer.ScrollToVerticalOffset(verticalOffset);
            TableScrollViewer.ScrollToHorizontalOffset(horizontalOffset);
        }

        public bool ContainsGuidMoreThanOnce(uint guid)
        {
            return _cells.Count(cell => cell.ParameterData?.Guid == guid) > 1;
        }

        public bool TryGetItemControlByGuid(uint guid, out ITableItemControl itemControl)
        {
            itemControl = _cells.FirstOrDefault(cell => cell.ParameterData?.Guid == guid);
            return itemControl != null;
        }

        /// <summary>
        /// Marks the cell as the selected one and tells the owner.
        /// </summary>
        public void DoSelectItem(ITableItemControl itemControl)
        {
            foreach (var cell in _cells)
            {
                cell.IsSelected = cell == itemControl;
            }
            OnSelectItem?.Invoke(itemControl);
        }

        private void AddToGrid(UIElement element, int row, int column)
        {
            Grid.SetRow(element, row);
            Grid.SetColumn(element, column);
            TableGrid.Children.Add(element);
        }
    }
}
