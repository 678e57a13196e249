/*
 * Checks the SpreadsheetGear helpers: reading a worksheet into a DataTable, copying a template's
 * header block into a WorkbookView's current sheet or a new sheet with frozen panes, moving the
 * active cell to the first free list row, and the progress callback used during a background fill.
 * Workbooks are built in memory or from the template beside the test assembly. Only the DataTable
 * test writes a temporary file, and it deletes that file in a finally block.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;
using Weldaria.Common.Object;
using Xunit;

namespace Weldaria.Tests
{
    /// <summary>Jobs 15 and 16: Excel to DataTable and the spreadsheet list helpers.</summary>
    public class SpreadTests
    {
        /// <summary>
        /// The template must be copied to the test output folder; the header tests load it by this
        /// full path.
        /// </summary>
        static readonly string Template = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UserManagementDesiner.xlsx");

        [Fact]
        public void ExcelToDataTableWithAndWithoutHeadersAndAnUnknownSheet()
        {
            // The .xls extension matches the Excel8 binary format used when saving below.
            string strFile = Path.Combine(Path.GetTempPath(), "e2dt_" + Guid.NewGuid().ToString("N") + ".xls");
            using (WorkbookView view = new WorkbookView())
            {
                IWorksheet sheet = view.ActiveWorkbook.Worksheets[0];
                sheet.Cells[0, 0].Value = "Code";
                sheet.Cells[0, 1].Value = "Amount";
                sheet.Cells[1, 0].Value = "A";
                sheet.Cells[1, 1].Value = 5;
                view.ActiveWorkbook.SaveAs(strFile, FileFormat.Excel8);
            }
            try
            {
                DataTable withHeader = CaD_DBMacro1_3_1_0_SpreadGear.Static_ExcelToDataTable(strFile, "Sheet1", true);
                Assert.Equal(1, withHeader.Rows.Count);
                // Cells come back as strings, so 5 reads as "5"; with headers on, the first row
                // names the columns and is not counted as data.
                Assert.Equal("5", withHeader.Rows[0]["Amount"]);
                Assert.Equal("A", withHeader.Rows[0]["Code"]);

                DataTable noHeader = CaD_DBMacro1_3_1_0_SpreadGear.Static_ExcelToDataTable(strFile, "Sheet1", false);
                // Without headers the first row is data: two rows, with the header text as a value
                // in column 0.
                Assert.Equal(2, noHeader.Rows.Count);
                Assert.Equal("Code", noHeader.Rows[0][0]);

                Exception ex = Assert.Throws<Exception>(() => CaD_DBMacro1_3_1_0_SpreadGear.Static_ExcelToDataTable(strFile, "NoSuchSheet", true));
                // An unknown sheet fails with a plain Exception whose message names the sheet.
                Assert.Contains("SheetName=NoSuchSheet", ex.Message);
            }
            finally
            {
                File.Delete(strFile);
            }
        }

        [Fact]
        public void HeaderCopyIntoTheCurrentSheetOrANewSheet()
        {
            using (WorkbookView view = new WorkbookView())
            {
                CaD_SpreadGearWorkBookManager current = new CaD_SpreadGearWorkBookManager();
                // The number passed (2 here, 3 below) becomes the count of frozen columns, while
                // the frozen rows equal the template header's row count of 9.
                CaD_SpreadGear.SpreadGearHeaderCopy(view, current, Template, 2, ProcType_SpreadGearHeaderCopy.CurrentSheet);

                Assert.Equal(1, view.ActiveWorkbookSet.Workbooks.Count);
                Assert.Equal(1, view.ActiveWorkbookSet.Workbooks[0].Worksheets.Count);
                Assert.Equal(9, current.ntemplateHeaderRangeRowCount);
                Assert.Equal(9, current.ntemplateHeaderRangeColCount);
                // Cells are zero-based, so [8, 4] is the last header row and fifth column.
                Assert.Equal("pwdLastSet", current.listWorkSheet.Cells[8, 4].Value);
                Assert.Equal(9, current.listWorkSheet.WindowInfo.SplitRows);
                Assert.Equal(2, current.listWorkSheet.WindowInfo.SplitColumns);
                Assert.True(current.listWorkSheet.WindowInfo.FreezePanes);

                CaD_SpreadGearWorkBookManager added = new CaD_SpreadGearWorkBookManager();
                // AddNewSheet adds a worksheet to the same workbook instead of opening a second
                // one and makes it active; each manager keeps its own sheet.
                CaD_SpreadGear.SpreadGearHeaderCopy(view, added, Template, 3, ProcType_SpreadGearHeaderCopy.AddNewSheet);

                Assert.Equal(1, view.ActiveWorkbookSet.Workbooks.Count);
                Assert.Equal(2, view.ActiveWorkbook.Worksheets.Count);
                Assert.Same(added.listWorkSheet, view.ActiveWorksheet);
                Assert.NotSame(current.listWorkSheet, added.listWorkSheet);
                Assert.Equal("pwdLastSet", added.listWorkSheet.Cells[8, 4].Value);
                Assert.Equal(3, added.listWorkSheet.WindowInfo.SplitColumns);
            }
        }

        [Fact]
        public void MoveActiveRowGoesToTheRowBelowTheHeaderAndTheListCount()
        {
            using (Form form = new Form())
            {
                // MoveActiveRow works on a shown view, so the view and a FormulaBar are hosted on
                // a visible form; the test reads the bar's child controls to see the active cell's
                // name and content.
                WorkbookView view = new WorkbookView { Dock = DockStyle.Fill };
                FormulaBar bar = new FormulaBar { Dock = DockStyle.Top };
                form.Controls.Add(view);
                form.Controls.Add(bar);
                form.Show();
                CaD_SpreadGearWorkBookManager manager = new CaD_SpreadGearWorkBookManager();
                CaD_SpreadGear.SpreadGearHeaderCopy(view, manager, Template, 2, ProcType_SpreadGearHeaderCopy.CurrentSheet);
                // With 9 header rows and 3 list rows, the target is zero-based row 9 + 3 = 12,
                // shown as A13, where a marker value is placed.
                manager.IDX_RowCount = 3;
                manager.listWorkSheet.Cells[12, 0].Value = "row 12";

                CaD_SpreadGear.MoveActiveRow(view, manager);

                // The bar updates through the message loop, so events are pumped for up to 10
                // seconds until the name shows A13.
                DateTime until = DateTime.Now.AddSeconds(10);
                while (bar.Controls[1].Text != "A13" && DateTime.Now < until) Application.DoEvents();
                Assert.Equal("A13", bar.Controls[1].Text);
                Assert.Equal("row 12", bar.Controls[0].Text);
            }
        }

        [Fact]
        public void SpreadDisplayRefleshReportsEveryTenthRow()
        {
            // Starting at -1 tells a missing report apart from a reported value.
            int nReported = -1, nReports = 0;
            BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true };
            worker.ProgressChanged += (s, e) => { nReports++; nReported = e.ProgressPercentage; };
            CaD_SpreadGearThreadParam param = new CaD_SpreadGearThreadParam { bgWorker = worker, wbManager = new CaD_SpreadGearWorkBookManager() };

            // For counts 1 to 9, SpreadDisplayReflesh returns the count unchanged and raises no
            // progress event.
            for (int i = 1; i < 10; i++)
            {
                param.wbManager.IDX_RowCount = i;
                Assert.Equal(i, param.SpreadDisplayReflesh());
            }
            Assert.Equal(0, nReports);
            param.wbManager.IDX_RowCount = 10;
            // At 10 it reports progress once with the row count as the percentage and returns 0.
            Assert.Equal(0, param.SpreadDisplayReflesh());
            Assert.Equal(1, nReports);
            Assert.Equal(10, nReported);
        }
    }
}
