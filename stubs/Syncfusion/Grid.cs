// Stand-in for the Syncfusion Essential Grid (Syncfusion.Windows.Forms.Grid.GridControl and its event arguments):
// a virtual grid built on the WinForms DataGridView that asks its owner for the row/column counts and for each
// cell's text and style through the QueryRowCount, QueryColCount and QueryCellInfo events (1-based, as Syncfusion).
namespace Syncfusion.ComponentModel
{
    using System;

    /// <summary>Event arguments carrying a Handled flag.</summary>
    public class SyncfusionHandledEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }
}

namespace Syncfusion.Windows.Forms.Grid
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Syncfusion.ComponentModel;

    public delegate void GridQueryCellInfoEventHandler(object sender, GridQueryCellInfoEventArgs e);

    public delegate void GridRowColCountEventHandler(object sender, GridRowColCountEventArgs e);

    /// <summary>Asks for the number of rows or columns of the grid (header row/column not counted).</summary>
    public class GridRowColCountEventArgs : SyncfusionHandledEventArgs
    {
        public int Count { get; set; }
    }

    /// <summary>Asks for the text and style of one cell; row and column indices are 1-based.</summary>
    public class GridQueryCellInfoEventArgs : SyncfusionHandledEventArgs
    {
        public GridQueryCellInfoEventArgs(int rowIndex, int colIndex)
        {
            RowIndex = rowIndex;
            ColIndex = colIndex;
            Style = new GridStyleInfo();
        }

        public int RowIndex { get; private set; }

        public int ColIndex { get; private set; }

        public GridStyleInfo Style { get; private set; }
    }

    /// <summary>The look of one cell; empty colours and an empty face name keep the grid's defaults.</summary>
    public class GridStyleInfo
    {
        public GridStyleInfo()
        {
            Text = string.Empty;
            Font = new GridFontInfo();
        }

        public string Text { get; set; }

        public Color BackColor { get; set; }

        public Color TextColor { get; set; }

        public bool AutoSize { get; set; }

        public GridFontInfo Font { get; private set; }
    }

    public class GridFontInfo
    {
        public FontStyle FontStyle { get; set; }

        public string Facename { get; set; }

        public bool Bold { get; set; }

        public bool Italic { get; set; }

        public float Size { get; set; }
    }

    /// <summary>The current cell of a grid.</summary>
    public class GridCurrentCell
    {
        private readonly DataGridView view;

        internal GridCurrentCell(DataGridView view)
        {
            this.view = view;
        }

        /// <summary>Leaves the current cell (nothing is edited here, so there is nothing to discard).</summary>
        public void Deactivate(bool discardChanges)
        {
            view.ClearSelection();
        }

        /// <summary>Makes the cell at the 1-based row and column the current, selected cell.</summary>
        public void Activate(int rowIndex, int colIndex)
        {
            if (rowIndex >= 1 && rowIndex <= view.RowCount && colIndex >= 1 && colIndex <= view.ColumnCount)
            {
                view.CurrentCell = view[colIndex - 1, rowIndex - 1];
                view.CurrentCell.Selected = true;
            }
        }

        public void ScrollInView()
        {
            if (view.CurrentCell != null)
            {
                view.FirstDisplayedCell = view.CurrentCell;
            }
        }
    }

    /// <summary>A virtual grid: holds no data, asks for counts and cells through its events.</summary>
    public class GridControl : Control
    {
        private readonly DataGridView view = new DataGridView();
        private readonly Dictionary<string, Font> fonts = new Dictionary<string, Font>();

        public GridControl()
        {
            view.Dock = DockStyle.Fill;
            view.VirtualMode = true;
            view.ReadOnly = true;
            view.AllowUserToAddRows = false;
            view.AllowUserToDeleteRows = false;
            view.AllowUserToResizeRows = false;
            view.RowHeadersWidth = 56;
            view.SelectionMode = DataGridViewSelectionMode.CellSelect;
            view.CellFormatting += OnCellFormatting;
            view.RowPostPaint += OnRowPostPaint;
            Controls.Add(view);
            CurrentCell = new GridCurrentCell(view);
        }

        public event GridQueryCellInfoEventHandler QueryCellInfo;

        public event GridRowColCountEventHandler QueryRowCount;

        public event GridRowColCountEventHandler QueryColCount;

        public GridCurrentCell CurrentCell { get; private set; }

        /// <summary>Asks again for the row and column counts and redraws every cell.</summary>
        public override void Refresh()
        {
            GridRowColCountEventArgs rows = new GridRowColCountEventArgs();
            GridRowColCountEventArgs cols = new GridRowColCountEventArgs();
            if (QueryRowCount != null)
            {
                QueryRowCount(this, rows);
            }
            if (QueryColCount != null)
            {
                QueryColCount(this, cols);
            }
            view.RowCount = 0;
            view.ColumnCount = Math.Max(0, cols.Count);
            for (int c = 0; c < view.ColumnCount; c++)
            {
                view.Columns[c].HeaderText = ColumnName(c + 1);
                view.Columns[c].SortMode = DataGridViewColumnSortMode.NotSortable;
            }
            view.RowCount = view.ColumnCount > 0 ? Math.Max(0, rows.Count) : 0;
            base.Refresh();
        }

        /// <summary>The spreadsheet name of a 1-based column: A..Z, AA..</summary>
        private static string ColumnName(int column)
        {
            string name = string.Empty;
            for (; column > 0; column = (column - 1) / 26)
            {
                name = (char)('A' + (column - 1) % 26) + name;
            }
            return name;
        }

        private void OnCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || QueryCellInfo == null)
            {
                return;
            }
            GridQueryCellInfoEventArgs query = new GridQueryCellInfoEventArgs(e.RowIndex + 1, e.ColumnIndex + 1);
            QueryCellInfo(this, query);
            GridStyleInfo style = query.Style;
            e.Value = style.Text;
            if (!style.BackColor.IsEmpty)
            {
                e.CellStyle.BackColor = style.BackColor;
            }
            if (!style.TextColor.IsEmpty)
            {
                e.CellStyle.ForeColor = style.TextColor;
            }
            GridFontInfo f = style.Font;
            if (!string.IsNullOrEmpty(f.Facename) && f.Size > 0)
            {
                FontStyle fontStyle = f.FontStyle | (f.Bold ? FontStyle.Bold : 0) | (f.Italic ? FontStyle.Italic : 0);
                string key = f.Facename + "|" + f.Size + "|" + fontStyle;
                Font font;
                if (!fonts.TryGetValue(key, out font))
                {
                    font = new Font(f.Facename, f.Size, fontStyle);
                    fonts[key] = font;
                }
                e.CellStyle.Font = font;
            }
            e.FormattingApplied = true;
        }

        private void OnRowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            Rectangle header = new Rectangle(e.RowBounds.Left, e.RowBounds.Top, view.RowHeadersWidth, e.RowBounds.Height);
            TextRenderer.DrawText(e.Graphics, (e.RowIndex + 1).ToString(), view.Font, header, view.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Right);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (Font font in fonts.Values)
                {
                    font.Dispose();
                }
                fonts.Clear();
            }
            base.Dispose(disposing);
        }
    }
}
