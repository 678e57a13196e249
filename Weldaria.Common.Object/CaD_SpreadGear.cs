/*
 * Builds a list in a SpreadsheetGear WorkbookView from an Excel template and reports progress to a
 * background worker. CaD_SpreadGearWorkBookManager holds the state shared between calls: the
 * target sheet, the header size, the number of rows written and a refresh counter.
 * SpreadGearHeaderCopy must run first, because MoveActiveRow and SpreadDisplayReflesh read what it
 * sets. Workbook access is wrapped in GetLock and ReleaseLock.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Threading;


using System.Windows;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;


namespace Weldaria.Common.Object
{
    public class CaD_SpreadGearWorkBookManager
    {
        /// <summary>
        /// Counts the data rows written below the header. MoveActiveRow adds the header row count
        /// to it to get a sheet row.
        /// </summary>
        public int IDX_RowCount = 0;                             //追加したスペアのRow位置
        public int ntemplateHeaderRangeRowCount = 0;            // Templeate NameRengeの行 => * ROW
        public int ntemplateHeaderRangeColCount = 0;            // Templeate NameRengeの列 => * COL
        public IWorksheet listWorkSheet = null;

        public int nRefleshCounter = 0;                         //　SpraedListに一行表示ｗしたら +1
        public int nRefleshMAX = 10;                            //  10行ごとに表示を更新          <= CAD_SpreadGearThreadParam.SpreadDisplayReflesh() で Reflesh
    }

    public class CaD_SpreadGearThreadParam : CaD_ThreadParam
    {
        /// <summary>SpreadGearTemplate ダウンロード時に EXCELに表示 10行ごとにRefreshする</summary>
        public int SpreadDisplayReflesh()
        {
            // With the default nRefleshMAX of 10, calls one to nine return 1 to 9, and the tenth
            // reports IDX_RowCount as progress, resets the counter, sleeps 1 ms and returns 0.
            // wbManager and bgWorker must be set first, and ReportProgress throws unless
            // WorkerReportsProgress is on.
            wbManager.nRefleshCounter = wbManager.nRefleshCounter + 1;
            //10行ごとにREflash
            if (wbManager.nRefleshMAX <= wbManager.nRefleshCounter)
            {
                bgWorker.ReportProgress(wbManager.IDX_RowCount);
                wbManager.nRefleshCounter = 0;
                System.Threading.Thread.Sleep(1);
            }
            return wbManager.nRefleshCounter;
        }

        public CaD_SpreadGearWorkBookManager wbManager = null;
        public BackgroundWorker bgWorker = null;
    }

    public class CaD_SpreadGear
    {
        /// <summary>
        /// CurrentSheet closes every open workbook and writes into the first sheet of a new one.
        /// Any other mode keeps open workbooks and adds a new, selected sheet to the first
        /// workbook, creating that workbook if none is open.
        /// </summary>
        public static void SpreadGearHeaderCopy(WorkbookView sgwb, CaD_SpreadGearWorkBookManager spreadGearWorkBookManager, string strTempleateFullPath, int nCOLUMN_FreezePane, ProcType_SpreadGearHeaderCopy procType_SpreadGearHeaderCopy)
        {
            sgwb.GetLock();
            try
            {
                IWorkbook wb_List, wb_Template;
                IRange rgListHeader, rgtemplateHeader;
                if (procType_SpreadGearHeaderCopy == ProcType_SpreadGearHeaderCopy.CurrentSheet)
                {
                    if (sgwb.ActiveWorkbookSet.Workbooks.Count > 0)
                    {
                        sgwb.ActiveWorkbookSet.Workbooks.Close();
                    }
                    //
                    if (sgwb.ActiveWorkbookSet.Workbooks.Count == 0)
                    {
                        wb_List = sgwb.ActiveWorkbookSet.Workbooks.Add();
                        spreadGearWorkBookManager.listWorkSheet = wb_List.Worksheets[0];
                        wb_List = null;
                    }
                    else
                    {
                        spreadGearWorkBookManager.listWorkSheet = sgwb.ActiveWorksheet;
                    }
                }
                else
                {
                    wb_List = null;
                    if (sgwb.ActiveWorkbookSet.Workbooks.Count == 0)
                    {
                        wb_List = sgwb.ActiveWorkbookSet.Workbooks.Add();
                    }
                    else
                    {
                        wb_List = sgwb.ActiveWorkbookSet.Workbooks[0];
                    }
                    spreadGearWorkBookManager.listWorkSheet = wb_List.Worksheets.Add();
                    //追加
                    spreadGearWorkBookManager.listWorkSheet.Select();
                    wb_List = null;
                }
                // The template's first sheet is copied whole, and its name Header, which the
                // template must define, gives the header size.
                wb_Template = sgwb.ActiveWorkbookSet.Workbooks.Open(strTempleateFullPath);
                //Header コピー
                rgListHeader = wb_Template.Worksheets[0].Cells;
                rgListHeader.Copy(spreadGearWorkBookManager.listWorkSheet.Cells, PasteType.All, PasteOperation.None, false, false);
                rgtemplateHeader = wb_Template.Names["Header"].RefersToRange;
                spreadGearWorkBookManager.ntemplateHeaderRangeRowCount = rgtemplateHeader.RowCount;
                spreadGearWorkBookManager.ntemplateHeaderRangeColCount = rgtemplateHeader.ColumnCount;
                wb_Template.Close();
                //
                //列固定対応
                spreadGearWorkBookManager.listWorkSheet.WindowInfo.ScrollRow = 0;
                spreadGearWorkBookManager.listWorkSheet.WindowInfo.ScrollColumn = 0;
                // Panes are frozen below the header rows and to the right of nCOLUMN_FreezePane
                // columns. For example, a 3-row Header and 2 fix rows 1 to 3 and columns A and B.
                spreadGearWorkBookManager.listWorkSheet.WindowInfo.SplitRows = spreadGearWorkBookManager.ntemplateHeaderRangeRowCount;
                spreadGearWorkBookManager.listWorkSheet.WindowInfo.SplitColumns = nCOLUMN_FreezePane;
                spreadGearWorkBookManager.listWorkSheet.WindowInfo.FreezePanes = true;
                wb_Template = null;
                rgListHeader = null;
                rgtemplateHeader = null;
            }
            finally
            {
                sgwb.ReleaseLock();
            }
        }

        /// <summary>
        /// Activates column A of the row below those written so far. For example, a 3-row header
        /// and IDX_RowCount 5 activate Cells[8, 0], which is sheet row 9.
        /// </summary>
        public static void MoveActiveRow(WorkbookView sgwb, CaD_SpreadGearWorkBookManager spreadGearWorkBookManager)
        {
            sgwb.GetLock();
            try
            {
                //アクティブセルの移動
                spreadGearWorkBookManager.listWorkSheet.Cells[(spreadGearWorkBookManager.IDX_RowCount + spreadGearWorkBookManager.ntemplateHeaderRangeRowCount), 0].Activate();
            }
            finally
            {
                sgwb.ReleaseLock();
            }
        }
    }
}
