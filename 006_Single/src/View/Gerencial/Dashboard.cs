/*
 * Lets the user drag dashboard tiles, which are Borders bound to ItemTemplateDashboardDTO, to new
 * cells of a Grid. A press-and-move on a tile starts the drag. GridDragEnter saves the tile's cell
 * and span in shared fields and pins the tile at its pixel size. ItemDashboardDragOver moves it
 * under the cursor by margin. GridDrop turns the drop point into a row and column, or restores the
 * saved values on conflict. If no drop happens, the mouse handler restores them, and both paths
 * end with FillItens.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Dominio.DTO;
using Microsoft.Extensions.DependencyInjection;
using Single.Extensions;
using Single.ViewModel;

namespace Single.View.Gerencial {
public partial class Dashboard : Page {

    /// <summary>
    /// Can be null when App services are missing, so every use is null-checked.
    /// </summary>
    private DashboardViewModel _viewModel { get; }
    public Dashboard() {
        InitializeComponent();
        _viewModel = App.Current.Services?.GetService<DashboardViewModel>();
        this.DataContext = _viewModel;
    }

    private void btnTemplate_Click(object sender, RoutedEventArgs e) {
        popTemplate.IsOpen = !popTemplate.IsOpen;
    }


    /// <summary>
    /// Shared by the drag handlers: the saved cell and span of the dragged tile, the cursor's grab
    /// point inside it, and whether a drag is still unfinished.
    /// </summary>
    bool _isDragging;
    int _draggingX, _draggingY, _draggingXSpan, _draggingYSpan;
    Point _mouseOffset;
    private void ItemDashboardMouseMove(object sender, MouseEventArgs e) {
        if (e.LeftButton == MouseButtonState.Pressed &&
            sender is Border border) {
            // DoDragDrop blocks until the drag ends; GridDrop clears _isDragging, so the block
            // below runs only when the drag ended without that drop.
            DragDrop.DoDragDrop(sender as UIElement, new DataObject(typeof(UIElement), border), DragDropEffects.Move);
            // The drag ended without a drop on the grid: put the tile back in its old cell and span.
            if (_isDragging) {
                _isDragging = false;
                if (_viewModel != null) {
                    _viewModel.Dragging = false;
                }
                border.Margin = new Thickness(0);
                border.VerticalAlignment = VerticalAlignment.Stretch;
                border.HorizontalAlignment = HorizontalAlignment.Stretch;
                if (border.DataContext is ItemTemplateDashboardDTO item) {
                    item.X = _draggingX;
                    item.Y = _draggingY;
                    item.XSpan = _draggingXSpan;
                    item.YSpan = _draggingYSpan;
                    item.Dragging = false;
                }
                _viewModel?.FillItens();
            }
        }
    }

    private void GridDragEnter(object sender, DragEventArgs e) {
        // DragEnter can fire again as the pointer crosses elements; returning early keeps the
        // saved cell from being overwritten by the temporary 0,0 values.
        if (_isDragging) {
            return;
        }
        if (_viewModel != null) {
            _viewModel.Dragging = true;
        }
        _isDragging = true;
        e.Effects = DragDropEffects.Move;

        if (!(sender is Grid grd) ||
            e.Data.GetData(typeof(UIElement)) is not Border border) {
            return;
        }
        // Grab point inside the tile: DragOver keeps it under the cursor, GridDrop uses it to find
        // which cell of the tile was held.
        _mouseOffset = Mouse.GetPosition(border);

        if (border.DataContext is ItemTemplateDashboardDTO item) {
            _draggingY = item.Y;
            _draggingX = item.X;
            // While dragging, the item sits at cell 0,0 with a span of 5 by 5; its real placement
            // lives in the _dragging fields.
            item.X = 0;
            item.Y = 0;

            _draggingXSpan = item.XSpan;
            _draggingYSpan = item.YSpan;
            item.XSpan = 5;
            item.YSpan = 5;

            item.Dragging = true;
        }

        // Read before alignment leaves Stretch, so the fixed Height and Width keep the on-screen
        // size once the tile no longer fills its cells.
        var actualHeight = border.ActualHeight;
        var actualWidth = border.ActualWidth;

        border.VerticalAlignment = VerticalAlignment.Top;
        border.HorizontalAlignment = HorizontalAlignment.Left;

        border.Height = actualHeight;
        border.Width = actualWidth;

    }

    private void ItemDashboardDragOver(object sender, DragEventArgs e) {
        var border = e.Data.GetData(typeof(UIElement)) as Border;
        if (border == null) {
            return;
        }
        var grd = border.TemplatedParent.FindParent<Grid>();
        if (grd != null) {
            var position = e.GetPosition(grd);
            // For example, cursor at 300,120 with a grab offset of 40,10 gives a left margin of
            // 260 and a top margin of 110.
            border.Margin = new Thickness(position.X - _mouseOffset.X, position.Y - _mouseOffset.Y, 0, 0);
        }
    }

    private void GridDrop(object sender, DragEventArgs e) {
        // Cleared first so the code after DoDragDrop treats the drag as handled, even if this drop
        // is then ignored.
        _isDragging = false;
        if (_viewModel != null) {
            _viewModel.Dragging = false;
        }
        if (sender is not Grid grd ||
            e.Data.GetData(typeof(UIElement)) is not Border border) {
            return;
        }
        if (border.DataContext is not ItemTemplateDashboardDTO item) {
            return;
        }
        border.Margin = new Thickness(0);
        border.VerticalAlignment = VerticalAlignment.Stretch;
        border.HorizontalAlignment = HorizontalAlignment.Stretch;


        var position = e.GetPosition(grd);
        // Cell sizes come from the first row and column only, so all rows and columns are taken as
        // equal.
        var row = GetColumnRow(grd.RowDefinitions.Count, grd.RowDefinitions.First().ActualHeight, position.Y);
        var collumn = GetColumnRow(grd.ColumnDefinitions.Count, grd.ColumnDefinitions.First().ActualWidth, position.X);

        var rowOffset = 0;
        var columnOffset = 0;
        if (_draggingXSpan > 1) {
            // A tile 300 wide over 3 columns, grabbed at X 150, gives offset 1; dropped in column
            // 4 it lands at column 3.
            columnOffset = GetColumnRow(_draggingXSpan, border.ActualWidth / _draggingXSpan, _mouseOffset.X);
        }
        if (_draggingYSpan > 1) {
            rowOffset = GetColumnRow(_draggingYSpan, border.ActualHeight / _draggingYSpan, _mouseOffset.Y);
        }

        row = row - rowOffset;
        collumn = collumn - columnOffset;

        if (_viewModel?.HasConflict(row, collumn, _draggingYSpan, _draggingXSpan) == true) {
            item.X = _draggingX;
            item.Y = _draggingY;
            item.XSpan = _draggingXSpan;
            item.YSpan = _draggingYSpan;
        }
        else {
            item.X = collumn;
            item.Y = row;
            item.XSpan = _draggingXSpan;
            item.YSpan = _draggingYSpan;
        }


        item.Dragging = false;

        _viewModel?.FillItens();
    }

    /// <summary>
    /// Adds equal band sizes and returns the first index whose band end reaches the offset; with 4
    /// bands of 50 and offset 120 the ends 50, 100, 150 give 2.
    /// </summary>
    private int GetColumnRow(int columnsRows, double heightWidth, double horizontalVerticalOffset) {

        double temp = 0;
        for (int i = 0; i < columnsRows; i++) {
            temp += heightWidth;
            if (temp >= horizontalVerticalOffset) {
                return i;
            }
        }
        // An offset past the last band falls back to 0.
        return 0;
    }

}
}
