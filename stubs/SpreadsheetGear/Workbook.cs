// Stand-in for SpreadsheetGear (commercial): workbook sets, workbooks, worksheets, defined names and
// window settings as a plain in-memory model. Only the members that this project calls exist.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using SpreadsheetGear.Data;

namespace SpreadsheetGear
{
    public enum FileFormat { Excel8, OpenXMLWorkbook }
    public enum PasteType { All }
    public enum PasteOperation { None }

    public static class Factory
    {
        /// <summary>Opens a workbook file (.xls or .xlsx) in a workbook set of its own.</summary>
        public static IWorkbook GetWorkbook(string path) { return new WorkbookSet().Workbooks.Open(path); }
    }

    public interface IWorkbookSet { Workbooks Workbooks { get; } }

    public interface IWorkbook
    {
        Worksheets Worksheets { get; }
        Names Names { get; }
        void SaveAs(string path, FileFormat format);
        DataSet GetDataSet(GetDataFlags flags);
        void Close();
    }

    public interface IWorksheet
    {
        IRange Cells { get; }
        WindowInfo WindowInfo { get; }
        void Protect(string password);
        void Select();
    }

    internal sealed class WorkbookSet : IWorkbookSet
    {
        internal readonly object Sync = new object();
        internal readonly List<Windows.Forms.WorkbookView> Views = new List<Windows.Forms.WorkbookView>();
        internal readonly List<Workbook> Books = new List<Workbook>();
        internal Workbook Active;
        internal int Counter;
        public Workbooks Workbooks { get; }
        internal WorkbookSet() { Workbooks = new Workbooks(this); }

        /// <summary>Tells every view of this set to show the cells again.</summary>
        internal void Changed()
        {
            Windows.Forms.WorkbookView[] views;
            lock (Views) views = Views.ToArray();
            foreach (var v in views) v.RequestRefresh();
        }
    }

    public sealed class Workbooks
    {
        readonly WorkbookSet set;
        internal Workbooks(WorkbookSet s) { set = s; }
        public int Count { get { return set.Books.Count; } }
        public IWorkbook this[int index] { get { return set.Books[index]; } }

        /// <summary>A new workbook with one sheet; it becomes the active one.</summary>
        public IWorkbook Add()
        {
            var wb = new Workbook(set, "Book" + (++set.Counter));
            wb.AddSheet(null);
            return wb;
        }

        public IWorkbook Open(string path)
        {
            var wb = new Workbook(set, Path.GetFileName(path));
            try { FileIO.Load(wb, path); }
            catch { wb.Close(); throw; }
            return wb;
        }

        public void Close() { foreach (var wb in set.Books.ToArray()) wb.Close(); }
    }

    internal sealed class Workbook : IWorkbook
    {
        internal readonly WorkbookSet Set;
        internal readonly List<Worksheet> Sheets = new List<Worksheet>();
        internal readonly Dictionary<string, string> NameMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        internal Worksheet ActiveSheet;
        internal string Name;
        public Worksheets Worksheets { get; }
        public Names Names { get; }

        internal Workbook(WorkbookSet set, string name)
        {
            Set = set; Name = name;
            Worksheets = new Worksheets(this); Names = new Names(this);
            set.Books.Add(this); set.Active = this;
        }

        internal Worksheet AddSheet(string name)
        {
            for (int n = Sheets.Count + 1; name == null; n++)
                if (Find("Sheet" + n) == null) name = "Sheet" + n;
            var ws = new Worksheet(this, name);
            Sheets.Add(ws);
            if (ActiveSheet == null) ActiveSheet = ws;
            return ws;
        }

        internal Worksheet Find(string name)
        {
            return Sheets.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public void SaveAs(string path, FileFormat format) { FileIO.Save(this, path, format); Name = Path.GetFileName(path); }

        public void Close()
        {
            Set.Books.Remove(this);
            if (Set.Active == this) Set.Active = Set.Books.LastOrDefault();
        }

        /// <summary>One table a sheet, named after it, over the sheet's used range.</summary>
        public DataSet GetDataSet(GetDataFlags flags)
        {
            bool headers = (flags & GetDataFlags.NoColumnHeaders) == 0, text = (flags & GetDataFlags.FormattedText) != 0;
            var ds = new DataSet();
            foreach (var ws in Sheets)
            {
                var t = ds.Tables.Add(ws.Name);
                int r1, c1, r2, c2;
                if (!ws.Used(out r1, out c1, out r2, out c2)) continue;
                for (int c = c1; c <= c2; c++)
                {
                    string name = headers ? Cell.Text(ws.Get(r1, c)) : "";
                    if (name == "" || t.Columns.Contains(name)) name = "Column" + (c - c1 + 1);
                    t.Columns.Add(name, text ? typeof(string) : typeof(object));
                }
                for (int r = headers ? r1 + 1 : r1; r <= r2; r++)
                {
                    var row = t.NewRow();
                    for (int c = c1; c <= c2; c++)
                    {
                        var cell = ws.Get(r, c);
                        row[c - c1] = cell == null ? DBNull.Value : text ? Cell.Text(cell) : cell.Value;
                    }
                    t.Rows.Add(row);
                }
            }
            return ds;
        }
    }

    public sealed class Worksheets
    {
        readonly Workbook wb;
        internal Worksheets(Workbook w) { wb = w; }
        public int Count { get { return wb.Sheets.Count; } }
        public IWorksheet this[int index] { get { return wb.Sheets[index]; } }
        /// <summary>null when the workbook has no sheet of that name.</summary>
        public IWorksheet this[string name] { get { return wb.Find(name); } }
        /// <summary>Appends a new empty sheet (it does not become active).</summary>
        public IWorksheet Add() { return wb.AddSheet(null); }
    }

    public sealed class Names
    {
        readonly Workbook wb;
        internal Names(Workbook w) { wb = w; }
        /// <summary>null when the workbook has no such defined name.</summary>
        public Name this[string name]
        {
            get { string f; return wb.NameMap.TryGetValue(name, out f) ? new Name(wb, f) : null; }
        }
    }

    public sealed class Name
    {
        readonly Workbook wb;
        readonly string formula;
        internal Name(Workbook w, string f) { wb = w; formula = f; }

        /// <summary>The range of a reference such as Sheet1!$A$1:$I$9.</summary>
        public IRange RefersToRange
        {
            get
            {
                var a = new NPOI.SS.Util.AreaReference(formula);
                var f = a.FirstCell; var l = a.LastCell;
                var ws = f.SheetName == null ? wb.ActiveSheet : wb.Find(f.SheetName);
                if (ws == null) throw new InvalidOperationException("Name refers to an unknown sheet: " + formula);
                return new Range(ws, f.Row, f.Col, l.Row, l.Col);
            }
        }
    }

    /// <summary>
    /// These are plain stored values that change nothing in the stub itself, whereas in
    /// SpreadsheetGear the scroll position, split and frozen panes of a worksheet's window settings
    /// decide what a WorkbookView shows.
    /// </summary>
    public sealed class WindowInfo
    {
        public int ScrollRow { get; set; }
        public int ScrollColumn { get; set; }
        public int SplitRows { get; set; }
        public int SplitColumns { get; set; }
        public bool FreezePanes { get; set; }
    }

    internal sealed class Worksheet : IWorksheet
    {
        internal const int MaxRows = 1048576, MaxCols = 16384;
        internal readonly Workbook Book;
        internal string Name;
        internal readonly Dictionary<long, Cell> Map = new Dictionary<long, Cell>();
        internal readonly Dictionary<int, double> Widths = new Dictionary<int, double>();   // in characters
        internal string Password;                                                           // set by Protect
        internal int ActiveRow, ActiveCol;
        public WindowInfo WindowInfo { get; } = new WindowInfo();
        public IRange Cells { get { return new Range(this, 0, 0, MaxRows - 1, MaxCols - 1); } }

        internal Worksheet(Workbook wb, string name) { Book = wb; Name = name; }

        internal static long Key(int r, int c) { return ((long)r << 14) | (uint)c; }
        internal Cell Get(int r, int c) { Cell x; return Map.TryGetValue(Key(r, c), out x) ? x : null; }

        internal void Put(int r, int c, object value, string format)
        {
            value = Cell.Normalize(value);
            if (value == null) Map.Remove(Key(r, c));
            else Map[Key(r, c)] = new Cell { Row = r, Col = c, Value = value, Format = format };
        }

        /// <summary>Bounds of the filled cells; false for an empty sheet.</summary>
        internal bool Used(out int r1, out int c1, out int r2, out int c2)
        {
            r1 = c1 = int.MaxValue; r2 = c2 = -1;
            foreach (var x in Map.Values)
            {
                r1 = Math.Min(r1, x.Row); r2 = Math.Max(r2, x.Row);
                c1 = Math.Min(c1, x.Col); c2 = Math.Max(c2, x.Col);
            }
            return r2 >= 0;
        }

        /// <summary>
        /// Protect here only records the password, turning null into an empty string;
        /// SpreadsheetGear's Protect also marks the sheet as protected, so that locked cells can no
        /// longer be edited from a view.
        /// </summary>
        public void Protect(string password) { Password = password ?? ""; }

        public void Select() { Book.ActiveSheet = this; Book.Set.Active = Book; }
    }
}
