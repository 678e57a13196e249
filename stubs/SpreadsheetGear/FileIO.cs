// Stand-in for SpreadsheetGear (commercial): reads and writes workbook files through NPOI
// (.xls by HSSF, .xlsx by XSSF). Kept: values, number formats, column widths, defined names,
// frozen panes, sheet protection set by Protect, the active sheet. Workbook-scope names only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using NWorkbook = NPOI.SS.UserModel.IWorkbook;

namespace SpreadsheetGear
{
    internal static class FileIO
    {
        internal static void Load(Workbook book, string path)
        {
            NWorkbook wb;
            using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) wb = WorkbookFactory.Create(fs);
            for (int i = 0; i < wb.NumberOfSheets; i++)
            {
                ISheet s = wb.GetSheetAt(i);
                var ws = book.AddSheet(s.SheetName);
                int maxCol = -1;
                for (int r = s.FirstRowNum; r <= s.LastRowNum; r++)
                {
                    IRow row = s.GetRow(r);
                    if (row == null) continue;
                    foreach (ICell c in row.Cells)
                    {
                        object v = null;
                        // A formula cell keeps only its cached result, so loading and saving turns
                        // formulas into fixed values, unlike SpreadsheetGear, which keeps the
                        // formula.
                        CellType t = c.CellType == CellType.Formula ? c.CachedFormulaResultType : c.CellType;
                        if (t == CellType.String) v = c.StringCellValue;
                        else if (t == CellType.Boolean) v = c.BooleanCellValue;
                        else if (t == CellType.Numeric) v = DateUtil.IsCellDateFormatted(c) ? (object)c.DateCellValue : c.NumericCellValue;
                        if (v == null) continue;
                        string f = c.CellStyle.GetDataFormatString();
                        ws.Put(r, c.ColumnIndex, v, t != CellType.Numeric || f == "General" ? null : f);
                        maxCol = Math.Max(maxCol, c.ColumnIndex);
                    }
                }
                for (int c = 0; c <= maxCol + 10; c++)
                    if (s.GetColumnWidth(c) != s.DefaultColumnWidth * 256) ws.Widths[c] = s.GetColumnWidth(c) / 256.0;
                var pane = s.PaneInformation;
                if (pane != null && pane.IsFreezePane())
                {
                    ws.WindowInfo.SplitColumns = pane.VerticalSplitPosition;
                    ws.WindowInfo.SplitRows = pane.HorizontalSplitPosition;
                    ws.WindowInfo.FreezePanes = true;
                }
            }
            for (int i = 0; i < wb.NumberOfNames; i++)
            {
                IName n = wb.GetNameAt(i);
                if (n.SheetIndex < 0 && !n.IsFunctionName && !string.IsNullOrEmpty(n.RefersToFormula)) book.NameMap[n.NameName] = n.RefersToFormula;
            }
            if (book.Sheets.Count == 0) book.AddSheet(null);
            book.ActiveSheet = book.Sheets[Math.Min(Math.Max(wb.ActiveSheetIndex, 0), book.Sheets.Count - 1)];
        }

        internal static void Save(Workbook book, string path, FileFormat format)
        {
            // Every format but Excel8 produces an .xlsx file here, unlike SpreadsheetGear, which
            // writes the requested format, such as CSV.
            NWorkbook wb = format == FileFormat.Excel8 ? (NWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
            var styles = new Dictionary<string, ICellStyle>();
            foreach (var ws in book.Sheets)
            {
                ISheet s = wb.CreateSheet(ws.Name);
                foreach (var x in ws.Map.Values.OrderBy(x => x.Row).ThenBy(x => x.Col))
                {
                    ICell c = (s.GetRow(x.Row) ?? s.CreateRow(x.Row)).CreateCell(x.Col);
                    if (x.Value is string) c.SetCellValue((string)x.Value);
                    else if (x.Value is bool) c.SetCellValue((bool)x.Value);
                    else if (x.Value is DateTime) c.SetCellValue((DateTime)x.Value);
                    else c.SetCellValue((double)x.Value);
                    string f = x.Format ?? (x.Value is DateTime ? Cell.DateFormat : null);
                    if (f == null) continue;
                    ICellStyle st;
                    if (!styles.TryGetValue(f, out st))
                    {
                        styles[f] = st = wb.CreateCellStyle();
                        st.DataFormat = wb.CreateDataFormat().GetFormat(f);
                    }
                    c.CellStyle = st;
                }
                foreach (var w in ws.Widths) s.SetColumnWidth(w.Key, (int)(Math.Min(255, w.Value) * 256));
                var wi = ws.WindowInfo;
                if (wi.FreezePanes && (wi.SplitColumns > 0 || wi.SplitRows > 0))
                    s.CreateFreezePane(wi.SplitColumns, wi.SplitRows, wi.SplitColumns + wi.ScrollColumn, wi.SplitRows + wi.ScrollRow);
                if (ws.Password != null) s.ProtectSheet(ws.Password);
            }
            foreach (var p in book.NameMap)
            {
                IName n = wb.CreateName();
                n.NameName = p.Key;
                n.RefersToFormula = p.Value;
            }
            int active = Math.Max(0, book.Sheets.IndexOf(book.ActiveSheet));
            wb.SetActiveSheet(active);
            wb.SetSelectedTab(active);
            using (var fs = File.Create(path)) wb.Write(fs);
        }
    }
}
