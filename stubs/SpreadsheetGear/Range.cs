// Stand-in for SpreadsheetGear (commercial): cells and ranges of the in-memory model.
// Only the members that this project calls exist.
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using SpreadsheetGear.Data;

namespace SpreadsheetGear
{
    public interface IRange
    {
        /// <summary>Zero-based, relative to the range's top left cell.</summary>
        IRange this[int row, int column] { get; }
        /// <summary>An A1 reference such as "A1" or "B2:C5", relative to the range's top left cell.</summary>
        IRange this[string address] { get; }
        /// <summary>The top left cell's value: string, double, bool or DateTime; null when empty.</summary>
        object Value { get; set; }
        IRange Columns { get; }
        IRange Rows { get; }
        int Count { get; }
        int RowCount { get; }
        int ColumnCount { get; }
        IRange CurrentRegion { get; }
        void Clear();
        void AutoFit();
        void Activate();
        void Copy(IRange destination, PasteType pasteType, PasteOperation pasteOperation, bool skipBlanks, bool transpose);
        void CopyFromDataTable(DataTable dataTable, SetDataFlags flags);
    }

    internal sealed class Cell
    {
        internal int Row, Col;
        internal object Value;     // string, double, bool or DateTime
        internal string Format;    // number format; null is General
        internal const string DateFormat = "yyyy/m/d h:mm";   // a date that has no number format of its own

        static readonly DataFormatter Formatter = new DataFormatter(CultureInfo.InvariantCulture);

        /// <summary>Numbers become double as in a sheet; empty text and DBNull become empty.</summary>
        internal static object Normalize(object v)
        {
            if (v == null || v is DBNull || (v is string && (string)v == "")) return null;
            if (v is string || v is double || v is bool || v is DateTime) return v;
            if (v is IConvertible && !(v is char)) return Convert.ToDouble(v, CultureInfo.InvariantCulture);
            return v.ToString();
        }

        /// <summary>The value as the sheet shows it.</summary>
        internal static string Text(Cell c)
        {
            if (c == null) return "";
            if (c.Value is string) return (string)c.Value;
            if (c.Value is bool) return (bool)c.Value ? "TRUE" : "FALSE";
            bool date = c.Value is DateTime;
            double d = date ? DateUtil.GetExcelDate((DateTime)c.Value) : (double)c.Value;
            lock (Formatter) return Formatter.FormatRawCellContents(d, -1, c.Format ?? (date ? DateFormat : "General"));
        }
    }

    internal sealed class Range : IRange
    {
        readonly Worksheet ws;
        readonly int r1, c1, r2, c2, kind;   // kind: 0 cells, 1 rows, 2 columns

        internal Range(Worksheet sheet, int row1, int col1, int row2, int col2, int k = 0)
        {
            ws = sheet; r1 = row1; c1 = col1; r2 = row2; c2 = col2; kind = k;
        }

        public IRange this[int row, int column] { get { return new Range(ws, r1 + row, c1 + column, r1 + row, c1 + column); } }

        public IRange this[string address]
        {
            get
            {
                var a = CellRangeAddress.ValueOf(address);
                return new Range(ws, r1 + a.FirstRow, c1 + a.FirstColumn, r1 + a.LastRow, c1 + a.LastColumn);
            }
        }

        public object Value
        {
            get { var c = ws.Get(r1, c1); return c == null ? null : c.Value; }
            set
            {
                for (int r = r1; r <= r2; r++)
                    for (int c = c1; c <= c2; c++) { var old = ws.Get(r, c); ws.Put(r, c, value, old == null ? null : old.Format); }
            }
        }

        public IRange Columns { get { return new Range(ws, r1, c1, r2, c2, 2); } }
        public IRange Rows { get { return new Range(ws, r1, c1, r2, c2, 1); } }
        public int RowCount { get { return r2 - r1 + 1; } }
        public int ColumnCount { get { return c2 - c1 + 1; } }
        public int Count { get { return kind == 1 ? RowCount : kind == 2 ? ColumnCount : (int)Math.Min(int.MaxValue, (long)RowCount * ColumnCount); } }

        bool Inside(Cell x) { return x.Row >= r1 && x.Row <= r2 && x.Col >= c1 && x.Col <= c2; }

        /// <summary>Grows the range until it is bordered by empty rows and columns (diagonals count).</summary>
        public IRange CurrentRegion
        {
            get
            {
                int a = r1, b = c1, y = r2, z = c2;
                for (bool grown = true; grown; )
                {
                    grown = false;
                    foreach (var x in ws.Map.Values)
                    {
                        if (x.Row < a - 1 || x.Row > y + 1 || x.Col < b - 1 || x.Col > z + 1) continue;
                        if (x.Row >= a && x.Row <= y && x.Col >= b && x.Col <= z) continue;
                        a = Math.Min(a, x.Row); y = Math.Max(y, x.Row); b = Math.Min(b, x.Col); z = Math.Max(z, x.Col);
                        grown = true;
                    }
                }
                return new Range(ws, Math.Max(a, 0), Math.Max(b, 0), y, z);
            }
        }

        public void Clear()
        {
            foreach (var x in ws.Map.Values.Where(Inside).ToList()) ws.Map.Remove(Worksheet.Key(x.Row, x.Col));
        }

        /// <summary>Sets each column that has filled cells in the range to the width of its longest text.</summary>
        public void AutoFit()
        {
            foreach (var g in ws.Map.Values.Where(Inside).GroupBy(x => x.Col))
            {
                int w = g.Max(x => Cell.Text(x).Sum(ch => ch > 0xFF ? 2 : 1));
                ws.Widths[g.Key] = Math.Min(255, w + 1.5);
            }
        }

        /// <summary>Makes the top left cell the active cell, and its sheet and workbook the active ones.</summary>
        public void Activate() { ws.ActiveRow = r1; ws.ActiveCol = c1; ws.Select(); }

        /// <summary>Copies values and number formats to the destination's top left cell; a source spanning
        /// whole columns also takes the column widths along.</summary>
        public void Copy(IRange destination, PasteType pasteType, PasteOperation pasteOperation, bool skipBlanks, bool transpose)
        {
            if (transpose) throw new NotSupportedException("transpose");
            var d = (Range)destination;
            int dr = d.r1 - r1, dc = d.c1 - c1;
            var src = ws.Map.Values.Where(Inside).ToList();
            if (!skipBlanks)
                new Range(d.ws, d.r1, d.c1, Math.Min(r2 + dr, Worksheet.MaxRows - 1), Math.Min(c2 + dc, Worksheet.MaxCols - 1)).Clear();
            foreach (var x in src)
                if (x.Row + dr < Worksheet.MaxRows && x.Col + dc < Worksheet.MaxCols) d.ws.Put(x.Row + dr, x.Col + dc, x.Value, x.Format);
            if (r1 == 0 && r2 == Worksheet.MaxRows - 1)
                foreach (var w in ws.Widths.Where(p => p.Key >= c1 && p.Key <= c2).ToList())
                    if (w.Key + dc < Worksheet.MaxCols) d.ws.Widths[w.Key + dc] = w.Value;
        }

        /// <summary>Column names in the first row, then the table's rows below them.</summary>
        public void CopyFromDataTable(DataTable dataTable, SetDataFlags flags)
        {
            for (int c = 0; c < dataTable.Columns.Count; c++)
            {
                ws.Put(r1, c1 + c, dataTable.Columns[c].ColumnName, null);
                for (int r = 0; r < dataTable.Rows.Count; r++) ws.Put(r1 + 1 + r, c1 + c, dataTable.Rows[r][c], null);
            }
        }
    }
}
