// Stand-in for Telerik UI for WinForms (RadGridView and its columns, rows and events), built on
// the Windows Forms DataGridView. It holds only the members that the simulator calls.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    public delegate void GridViewCellEventHandler(object sender, GridViewCellEventArgs e);

    public delegate void CommandCellClickEventHandler(object sender, GridViewCellEventArgs e);

    public enum GridViewSelectionMode
    {
        FullRowSelect = DataGridViewSelectionMode.FullRowSelect
    }

    public class RadGridView : DataGridView
    {
        private bool userEdit;

        public RadGridView()
        {
            MasterTemplate = new GridViewTemplate(this);
            Rows = new GridViewRowCollection(this);
        }

        /// <summary>
        /// Raised when the user commits an edit of a cell, not when code sets a cell's value.
        /// </summary>
        public new event GridViewCellEventHandler CellValueChanged;

        public event CommandCellClickEventHandler CommandCellClick;

        public GridViewTemplate MasterTemplate { get; }

        public new GridViewRowCollection Rows { get; }

        protected override void OnCellBeginEdit(DataGridViewCellCancelEventArgs e)
        {
            base.OnCellBeginEdit(e);
            userEdit = !e.Cancel;
        }

        protected override void OnCellEndEdit(DataGridViewCellEventArgs e)
        {
            userEdit = false;
            base.OnCellEndEdit(e);
        }

        protected override void OnCellValueChanged(DataGridViewCellEventArgs e)
        {
            base.OnCellValueChanged(e);

            if (userEdit)
            {
                userEdit = false;
                CellValueChanged?.Invoke(this, CreateCellEventArgs(e));
            }
        }

        protected override void OnCellClick(DataGridViewCellEventArgs e)
        {
            base.OnCellClick(e);

            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && Columns[e.ColumnIndex] is GridViewCommandColumn)
            {
                CommandCellClick?.Invoke(this, CreateCellEventArgs(e));
            }
        }

        private GridViewCellEventArgs CreateCellEventArgs(DataGridViewCellEventArgs e)
        {
            GridViewRowInfo row = Rows[e.RowIndex];
            return new GridViewCellEventArgs(row, (GridViewDataColumn)Columns[e.ColumnIndex], e.RowIndex, e.ColumnIndex, row.Cells[e.ColumnIndex].Value);
        }
    }

    /// <summary>
    /// The grid's settings, handed on to the DataGridView where it has the same one.
    /// </summary>
    public class GridViewTemplate : ISupportInitialize
    {
        private readonly DataGridView grid;

        public GridViewTemplate(DataGridView grid)
        {
            this.grid = grid;
        }

        public bool AllowAddNewRow { get => grid.AllowUserToAddRows; set => grid.AllowUserToAddRows = value; }
        public bool AllowDeleteRow { get => grid.AllowUserToDeleteRows; set => grid.AllowUserToDeleteRows = value; }
        public bool AllowColumnReorder { get => grid.AllowUserToOrderColumns; set => grid.AllowUserToOrderColumns = value; }
        public bool AllowColumnResize { get => grid.AllowUserToResizeColumns; set => grid.AllowUserToResizeColumns = value; }
        public bool AllowRowResize { get => grid.AllowUserToResizeRows; set => grid.AllowUserToResizeRows = value; }
        public bool MultiSelect { get => grid.MultiSelect; set => grid.MultiSelect = value; }
        public bool ShowRowHeaderColumn { get => grid.RowHeadersVisible; set => grid.RowHeadersVisible = value; }
        public GridViewSelectionMode SelectionMode { get => (GridViewSelectionMode)grid.SelectionMode; set => grid.SelectionMode = (DataGridViewSelectionMode)value; }
        /// <summary>
        /// These five only keep the value set and change nothing in the grid, unlike Telerik, where
        /// EnableSorting and EnableGrouping switch on user sorting and the group panel.
        /// </summary>
        public bool AllowCellContextMenu { get; set; }
        public bool AllowColumnHeaderContextMenu { get; set; }
        public bool EnableGrouping { get; set; }
        public bool EnableSorting { get; set; }
        public TableViewDefinition ViewDefinition { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class TableViewDefinition
    {
    }

    public class GridViewRowCollection
    {
        private readonly DataGridView grid;

        public GridViewRowCollection(DataGridView grid)
        {
            this.grid = grid;
        }

        public int Count => grid.Rows.Count;

        public GridViewRowInfo this[int index] => new GridViewRowInfo(grid.Rows[index]);

        public GridViewRowInfo AddNew() => this[grid.Rows.Add()];

        public void Clear() => grid.Rows.Clear();
    }

    public class GridViewRowInfo
    {
        private readonly DataGridViewRow row;

        public GridViewRowInfo(DataGridViewRow row)
        {
            this.row = row;
        }

        public GridViewCellInfo[] Cells => row.Cells.Cast<DataGridViewCell>().Select(cell => new GridViewCellInfo(cell)).ToArray();
    }

    public class GridViewCellInfo
    {
        private readonly DataGridViewCell cell;

        public GridViewCellInfo(DataGridViewCell cell)
        {
            this.cell = cell;
        }

        public object Value { get => cell.Value; set => cell.Value = value; }

        /// <summary>
        /// Each GridViewCellInfo gets a fresh style that nothing reads, so DrawFill and
        /// CustomizeFill change no painting here, unlike Telerik, where a cell's Style changes how
        /// it is drawn.
        /// </summary>
        public GridViewCellStyle Style { get; } = new GridViewCellStyle();
    }

    public class GridViewCellStyle
    {
        public bool DrawFill { get; set; }
        public bool CustomizeFill { get; set; }
    }

    public class GridViewCellEventArgs : EventArgs
    {
        public GridViewCellEventArgs(GridViewRowInfo row, GridViewDataColumn column, int rowIndex, int columnIndex, object value)
        {
            Row = row;
            Column = column;
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
            Value = value;
        }

        public GridViewRowInfo Row { get; }
        public GridViewDataColumn Column { get; }
        public int RowIndex { get; }
        public int ColumnIndex { get; }
        public object Value { get; }
    }

    public class GridViewDataColumn : DataGridViewColumn
    {
        public GridViewDataColumn() : this(new DataGridViewTextBoxCell())
        {
        }

        protected GridViewDataColumn(DataGridViewCell cellTemplate) : base(cellTemplate)
        {
        }

        public string FieldName { get => DataPropertyName; set => DataPropertyName = value; }
        public string FormatString { get => DefaultCellStyle.Format; set => DefaultCellStyle.Format = value; }
        public ContentAlignment TextAlignment
        {
            get => (ContentAlignment)DefaultCellStyle.Alignment;
            set => DefaultCellStyle.Alignment = (DataGridViewContentAlignment)value;
        }
    }

    /// <summary>
    /// A button in each cell, showing the cell's value.
    /// </summary>
    public class GridViewCommandColumn : GridViewDataColumn
    {
        public GridViewCommandColumn() : base(new DataGridViewButtonCell())
        {
        }
    }

    public class GridViewDecimalColumn : GridViewDataColumn
    {
        /// <summary>
        /// DecimalPlaces here, and Mask and ImageLayout below, are kept but never applied to the
        /// cells, unlike the Telerik columns, which format, mask or lay out their cells by them.
        /// </summary>
        public int DecimalPlaces { get; set; }
    }

    public class GridViewMaskBoxColumn : GridViewDataColumn
    {
        public string Mask { get; set; }
    }

    public class GridViewImageColumn : GridViewDataColumn
    {
        public ImageLayout ImageLayout { get; set; }
    }

    public class GridViewDateTimeColumn : GridViewDataColumn
    {
    }

    /// <summary>
    /// Uses the text box cell in this stub, so values show as text, not as the check box Telerik
    /// draws.
    /// </summary>
    public class GridViewCheckBoxColumn : GridViewDataColumn
    {
    }

    public class GridViewTextBoxColumn : GridViewDataColumn
    {
    }
}
