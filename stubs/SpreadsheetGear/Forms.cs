// Stand-in for SpreadsheetGear.Windows.Forms (commercial): plain renderers of the in-memory model.
// WorkbookView shows the active sheet in a DataGridView, FormulaBar the active cell, WorkbookDesigner
// a window over a workbook set. Only the members that this project calls exist.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace SpreadsheetGear.Windows.Forms
{
    public class WorkbookView : Control
    {
        readonly WorkbookSet set;
        readonly DataGridView grid = new DataGridView();
        readonly ComboBox sheetList = new ComboBox();
        Dictionary<long, string> shown = new Dictionary<long, string>();
        List<Worksheet> listed = new List<Worksheet>();
        Worksheet sheet;
        int pending;
        bool filling;

        /// <summary>A view over a new workbook set holding one empty workbook.</summary>
        public WorkbookView() : this(null) { }

        internal WorkbookView(WorkbookSet shared)
        {
            set = shared ?? new WorkbookSet();
            if (shared == null) set.Workbooks.Add();
            lock (set.Views) set.Views.Add(this);
            grid.Dock = DockStyle.Fill;
            grid.VirtualMode = true;
            grid.AllowUserToAddRows = grid.AllowUserToDeleteRows = grid.AllowUserToResizeRows = false;
            grid.RowHeadersVisible = false;
            grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            grid.RowTemplate.Height = 20;
            grid.CellValueNeeded += (s, e) =>
            {
                string v;
                e.Value = e.ColumnIndex == 0 ? (object)(e.RowIndex + 1) : shown.TryGetValue(Worksheet.Key(e.RowIndex, e.ColumnIndex - 1), out v) ? v : "";
            };
            grid.CellValuePushed += (s, e) => Edit(e.RowIndex, e.ColumnIndex - 1, e.Value as string);
            grid.CurrentCellChanged += (s, e) =>
            {
                var cc = grid.CurrentCell;
                if (filling || cc == null || sheet == null || cc.ColumnIndex < 1) return;
                sheet.ActiveRow = cc.RowIndex; sheet.ActiveCol = cc.ColumnIndex - 1;
                ShowBars();
            };
            sheetList.Dock = DockStyle.Bottom;
            sheetList.DropDownStyle = ComboBoxStyle.DropDownList;
            sheetList.SelectedIndexChanged += (s, e) =>
            {
                if (filling || sheetList.SelectedIndex < 0) return;
                GetLock();
                try { listed[sheetList.SelectedIndex].Select(); }
                finally { ReleaseLock(); }
            };
            Controls.Add(grid);
            Controls.Add(sheetList);
        }

        /// <summary>Kept as the designer gives it.</summary>
        public string WorkbookSetState { get; set; }

        public IWorkbookSet ActiveWorkbookSet { get { return set; } }
        public IWorkbook ActiveWorkbook { get { return set.Active; } }
        public IWorksheet ActiveWorksheet { get { return set.Active == null ? null : set.Active.ActiveSheet; } }

        /// <summary>Takes the workbook set's lock (one per set, shared by its views and threads).</summary>
        public void GetLock() { Monitor.Enter(set.Sync); }

        /// <summary>Gives the lock back and lets every view of the set show the new values.
        /// Throws SynchronizationLockException when this thread does not hold the lock.</summary>
        public void ReleaseLock()
        {
            Monitor.Exit(set.Sync);
            set.Changed();
        }

        internal void RequestRefresh()
        {
            if (!IsHandleCreated || IsDisposed || Interlocked.Exchange(ref pending, 1) == 1) return;
            try { BeginInvoke((MethodInvoker)RefreshNow); }
            catch (InvalidOperationException) { pending = 0; }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            RequestRefresh();
        }

        protected override void Dispose(bool disposing)
        {
            lock (set.Views) set.Views.Remove(this);
            base.Dispose(disposing);
        }

        /// <summary>Copies the active sheet's text into the grid; skipped while another thread holds
        /// the lock (its ReleaseLock asks again).</summary>
        void RefreshNow()
        {
            pending = 0;
            if (IsDisposed || !Monitor.TryEnter(set.Sync)) return;
            var text = new Dictionary<long, string>();
            var widths = new Dictionary<int, double>();
            WindowInfo wi = null;
            int rows = 0, cols = 0, ar = 0, ac = 0;
            try
            {
                sheet = set.Active == null ? null : set.Active.ActiveSheet;
                listed = set.Books.SelectMany(b => b.Sheets).ToList();
                if (sheet != null)
                {
                    foreach (var x in sheet.Map.Values)
                    {
                        text[Worksheet.Key(x.Row, x.Col)] = Cell.Text(x);
                        rows = Math.Max(rows, x.Row + 1); cols = Math.Max(cols, x.Col + 1);
                    }
                    foreach (var w in sheet.Widths) widths[w.Key] = w.Value;
                    wi = sheet.WindowInfo; ar = sheet.ActiveRow; ac = sheet.ActiveCol;
                }
            }
            finally { Monitor.Exit(set.Sync); }

            filling = true;
            try
            {
                shown = text;
                sheetList.Items.Clear();
                foreach (var s in listed) sheetList.Items.Add(s.Book.Name + " - " + s.Name);
                sheetList.SelectedIndex = listed.IndexOf(sheet);
                rows = sheet == null ? 0 : Math.Max(Math.Max(rows, ar + 1) + 20, 50);
                cols = sheet == null ? 0 : Math.Max(Math.Max(cols, ac + 1) + 3, 12);
                if (grid.ColumnCount != cols + 1)
                {
                    grid.RowCount = 0;
                    grid.ColumnCount = cols + 1;
                }
                for (int c = 0; c <= cols; c++)
                {
                    var col = grid.Columns[c];
                    col.SortMode = DataGridViewColumnSortMode.NotSortable;
                    col.HeaderText = c == 0 ? "" : ColumnName(c - 1);
                    double w;
                    col.Width = c == 0 ? 40 : (int)((widths.TryGetValue(c - 1, out w) ? w : 8.43) * 7 + 5);
                    col.ReadOnly = c == 0;
                    col.DefaultCellStyle.BackColor = c == 0 ? SystemColors.Control : SystemColors.Window;
                }
                if (grid.RowCount != rows) grid.RowCount = rows;
                bool freeze = wi != null && wi.FreezePanes;
                for (int c = 0; c <= cols; c++) grid.Columns[c].Frozen = c == 0 || (freeze && c <= wi.SplitColumns);
                for (int r = 0; r < Math.Min(rows, 100); r++) grid.Rows[r].Frozen = freeze && r < wi.SplitRows;
                if (sheet != null && ar < rows && ac < cols) grid.CurrentCell = grid[ac + 1, ar];
                grid.Invalidate();
            }
            finally { filling = false; }
            ShowBars();
        }

        void Edit(int row, int col, string input)
        {
            if (sheet == null || col < 0) return;
            double d;
            GetLock();
            try
            {
                var old = sheet.Get(row, col);
                // Input that does not parse as a number is stored as plain text, so text starting
                // with = stays a string here, unlike SpreadsheetGear, which enters it as a
                // formula.
                sheet.Put(row, col, double.TryParse(input, out d) ? (object)d : input, old == null ? null : old.Format);
            }
            finally { ReleaseLock(); }
        }

        /// <summary>Shows the active cell in every FormulaBar beside this view.</summary>
        void ShowBars()
        {
            if (Parent == null) return;
            string addr = "", value = "";
            var cc = grid.CurrentCell;
            if (cc != null && cc.ColumnIndex > 0)
            {
                addr = ColumnName(cc.ColumnIndex - 1) + (cc.RowIndex + 1);
                shown.TryGetValue(Worksheet.Key(cc.RowIndex, cc.ColumnIndex - 1), out value);
            }
            foreach (var bar in Parent.Controls.OfType<FormulaBar>()) bar.Show(addr, value ?? "");
        }

        internal static string ColumnName(int c)
        {
            string s = "";
            for (c++; c > 0; c = (c - 1) / 26) s = (char)('A' + (c - 1) % 26) + s;
            return s;
        }
    }

    /// <summary>Shows the address and value of the active cell of the WorkbookView beside it.</summary>
    public class FormulaBar : Control
    {
        readonly TextBox address = new TextBox { ReadOnly = true, Width = 80, Dock = DockStyle.Left };
        readonly TextBox value = new TextBox { ReadOnly = true, Dock = DockStyle.Fill };

        public FormulaBar()
        {
            Height = 26;
            Controls.Add(value);
            Controls.Add(address);
        }

        internal void Show(string addr, string text) { address.Text = addr; value.Text = text; }
    }

    /// <summary>A window showing a workbook set.</summary>
    public class WorkbookDesigner : Form
    {
        public WorkbookDesigner(IWorkbookSet workbookSet)
        {
            Text = "Workbook Designer";
            Size = new Size(900, 600);
            Controls.Add(new WorkbookView((WorkbookSet)workbookSet) { Dock = DockStyle.Fill });
            Controls.Add(new FormulaBar { Dock = DockStyle.Top });
        }
    }
}
