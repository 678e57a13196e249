/*
 * Writes tables into a spreadsheet template with SpreadsheetGear and reads a sheet back into a
 * DataTable. DBToExcel takes its data either from ready DataTables or, when those are null, by
 * running each stored SQL ID with its condition values through the inherited Fill and Tables. It
 * places each table at A1 of its named sheet, optionally clearing the sheet first and fitting the
 * columns, protects all sheets if asked, and saves in Excel 97-2003 format.
 * Static_ExcelToDataTable needs no instance: it opens a workbook, turns it into a DataSet and
 * returns the table named after the sheet.
 */
using System;
using System.Collections;

using System.Data;

using SpreadsheetGear;
using SpreadsheetGear.Data;

namespace Weldaria.Common.Object
{
    /// <summary>DB、Excel連携アクセスのベーシッククラス（SpreadGear連携）
    /// 　【補足情報】
    /// ※メソッドは、CaD_5_0_0 のルールでパラメータ数により区別しないで処理する。
    /// </summary>
    public class CaD_DBMacro1_3_1_0_SpreadGear : CaD_DBMacro1_3_0_0_M_SQL_WeldariaDB_UserDB
    {
        /// <summary>
        /// Adds no state of its own; all setup happens in the base constructor chain, including the
        /// GetCAD_MSQL load.
        /// </summary>
        public CaD_DBMacro1_3_1_0_SpreadGear(
            string p_IPAddress, string p_strSessionID, string p_strUserID, string p_strBrowserID, string p_strFormCode,
            Hashtable p_htOrganizationScope, Hashtable p_htApplicationScope)
            : base(p_IPAddress, p_strSessionID, p_strUserID, p_strBrowserID, p_strFormCode, p_htOrganizationScope, p_htApplicationScope)
        {
        }

        /// <summary>
        /// 取得した DataTable の配列[p_dt] か、CAS_M_SQL の SELECT部の出力[p_nM_SQL_SQLID,p_arraystrCondition]を【SpreadGear】にセットして
        /// テンプレートファイル[p_strTemplateFullPathName]の [p_strSheetName]のAセルに配置する。
        /// </summary>
        /// <param name="p_dt">DataTable配列 [並行する数字の同じ要素を紐付けして処理する]</param>
        /// <param name="p_nM_SQL_SQLID">CAS_M_SQL のSQLID [並行する数字の同じ要素を紐付けして処理する]</param>
        /// <param name="p_arraystrCondition">CAS_M_SQL の NULLを強調して後ろから引数を抜いた配列　[並行する数字の同じ要素を紐付けして処理する]</param>
        /// <param name="p_strSheetName">SheetName [並行する数字の同じ要素を紐付けして処理する]</param>
        /// <param name="p_strTemplateFullPathName">テンプレートファイル名</param>
        /// <param name="p_strSaveFullPathName">保存フルパスファイル名</param>
        /// <param name="p_bClearSheet">処理するSheetのクリアを実行する。</param>
        /// <param name="p_bAutoFitSheetColumns">カラム幅の自動調整を実行する。</param>
        /// <param name="bProtectSheets">【保護】</param>
        /// <returns>0:OK, -1:NG</returns>
        public int DBToExcel(DataTable[] p_dt, int[] p_nM_SQL_SQLID, string[][] p_arraystrCondition, string[] p_strSheetName, string p_strTemplateFullPathName, string p_strSaveFullPathName, bool p_bClearSheet, bool p_bAutoFitSheetColumns, bool bProtectSheets)
        {
            // NOT_ERROR once the workbook is saved; failures surface as exceptions.
            int nRet = CAD_DEFINE_ERROR.DB_EXCEPTION;
            try
            {
                // The template is opened in memory and the result is saved under
                // p_strSaveFullPathName, so the template file is overwritten only if both paths
                // name the same file.
                SpreadsheetGear.IWorkbook workbook = Factory.GetWorkbook(p_strTemplateFullPathName);

                // １.テンプレートファイルが存在しない。
                if (workbook == null)
                {
                    throw new Exception("Error; DBToExcel; テンプレートファイルが存在していません。FileName=" + p_strTemplateFullPathName);
                }

                // DataTable利用か、SQLID利用か、
                int nDataTableLength;
                // A non-null p_dt wins and the SQL ID and condition arrays are ignored; otherwise
                // p_nM_SQL_SQLID sets the count. Either way p_strSheetName, and
                // p_arraystrCondition in the SQL case, are indexed with the same i and must be at
                // least as long.
                if (p_dt != null)
                {
                    nDataTableLength = p_dt.Length;
                }
                else
                {
                    nDataTableLength = p_nM_SQL_SQLID.Length;
                }

                for (int i = CAD_DEFINE_ARRAY.ARRAY_POSITION_ZERO; i < nDataTableLength; i++)
                {
                    DataTable outTable;

                    if (p_dt != null)
                    {
                        outTable = p_dt[i];
                    }
                    else
                    {
                        //  SQL文を発行する。--------------------------
                        Fill(p_nM_SQL_SQLID[i], p_arraystrCondition[i]);
                        // Tables is read with the same SQL ID that Fill was just given.
                        outTable = Tables(p_nM_SQL_SQLID[i]);

                    }

                    //  Excelへ配置する。-------------------------------
                    // 1.シートがテンプレートファイルに存在しない。
                    IWorksheet worksheet = workbook.Worksheets[p_strSheetName[i]];
                    // A missing sheet aborts the whole call before saving, so nothing is written
                    // for the earlier tables either.
                    if (worksheet == null)
                    {
                        throw new Exception("Error; DBToExcel; シートが存在していません。SheetName=" + p_strSheetName[i]);
                    }

                    //　２．指示によってシートをクリアする。
                    if (p_bClearSheet == true)
                    {
                        // Clearing empties every cell on the sheet, not just the range the new
                        // table fills, so any template content on that sheet is lost.
                        worksheet.Cells.Clear();
                    }

                    //  3.SpreadSheetにデータ書込み。
                    IRange rangeA1 = worksheet.Cells["A1"];
                    // Every table starts at A1; if two entries name the same sheet, the later one
                    // writes over the earlier one from the top-left corner.
                    rangeA1.CopyFromDataTable(outTable, SetDataFlags.None);

                    // 4.カラム幅の自動調整を実行する。
                    if (p_bAutoFitSheetColumns == true)
                    {
                        worksheet.Cells.Columns.AutoFit();
                    }
                }

                // 5. SpreadSheetを全てロックする。
                if (bProtectSheets == true)
                {
                    // Protection covers every sheet in the workbook, including template sheets
                    // that received no data.
                    for (int i = CAD_DEFINE_ARRAY.ARRAY_POSITION_ZERO; i < workbook.Worksheets.Count; i++)
                    {
                        IWorksheet worksheet = workbook.Worksheets[i];
                        if (worksheet == null)
                        {
                            throw new Exception("Error; DBToExcel; シートが存在していません。Sheet Index=" + i.ToString());
                        }
                        // All sheets get the same password from the Excel environment constants.
                        worksheet.Protect(CAD_DEFINE_ENVIROMENT_EXCEL.EXCEL_SHEET_PASSWORD);
                    }
                }

                // 6. SpreadSheetを保存する。
                workbook.SaveAs(p_strSaveFullPathName, FileFormat.Excel8);
                // Reached only after SaveAs succeeds; every failure path throws instead of
                // returning.
                nRet = CAD_DEFINE_ERROR.NOT_ERROR;
            }
            catch (Exception ex)
            {
                // The failure is logged against the User database as a FILE_CREATE_SPREAD error
                // and then rethrown, so the DB_EXCEPTION starting value never reaches a caller.
                Log_Logging(DBMacro_DB_Index.User, CAD_DEFINE_M_Log_KindID.ERROR, CAD_DEFINE_M_Log_CategoryID.FILE_CREATE_SPREAD, CAD_DEFINE_M_Log_DETAILID.NOTHING, null, ex);
                throw ex;
            }
            return nRet;
        }

        /// <summary>
        ///  excelファイルから、DataTableを取得する
        /// </summary>
        /// <param name="p_strExcelFullPathFileName">Excelフルパスファイル名</param>
        /// <param name="p_strSheetName">シート名</param>
        /// <param name="p_bReadHeader">シートのヘッダーを取得するかどうか</param>
        /// <returns>指定シートのデータが入ったDataTable</returns>
        public static DataTable Static_ExcelToDataTable(string p_strExcelFullPathFileName, string p_strSheetName,bool p_bReadHeader)
        {
            // Static, so it uses no instance state and does not log failures; it leaves them to
            // the caller.
            SpreadsheetGear.IWorkbook workbook = SpreadsheetGear.Factory.GetWorkbook(p_strExcelFullPathFileName);  //Excelファイルを開く

            // 1.fileが開けない。
            if (workbook == null)
            {
                throw new Exception("Error; Static_ExcelToDataTable; ファイルが存在しません。; FileName=" + p_strExcelFullPathFileName);
            }

            SpreadsheetGear.Data.GetDataFlags getDataFlags;
            // With p_bReadHeader true the cells are read as formatted text; with false,
            // NoColumnHeaders treats the first row as data rather than as column names.
            if (p_bReadHeader == true)
            {
                getDataFlags = SpreadsheetGear.Data.GetDataFlags.FormattedText;
            }
            else
            {
                getDataFlags = SpreadsheetGear.Data.GetDataFlags.NoColumnHeaders;
            }

            // 2.ワークブックからデータセットを用意する（シートがDataTableになる）
            DataSet dataSet = workbook.GetDataSet(getDataFlags);

            // 3. データセットが用意できない
            if (dataSet == null)
            {
                // Each sheet of the workbook becomes one table in this DataSet, named after its
                // sheet, and the lookup below depends on that naming.
                throw new Exception("Error; workbook.GetDataSet(SpreadsheetGear.Data.GetDataFlags.FormattedText)が失敗しました。; FileName=" + p_strExcelFullPathFileName);
            }

            // 4. シートの取得（２つ以上のシートがある場合が対象）
            DataTable tableSelectSheet = dataSet.Tables[p_strSheetName];

            // A sheet name that is not in the workbook gives a null table and ends in an exception
            // rather than an empty table.
            if (tableSelectSheet == null)
            {
                throw new Exception("Error; dataSet.Tables[p_strSheetName]が失敗しました。; FileName=" + p_strExcelFullPathFileName + "; SheetName=" + p_strSheetName);
            }

            return tableSelectSheet;
        }
    }
}
