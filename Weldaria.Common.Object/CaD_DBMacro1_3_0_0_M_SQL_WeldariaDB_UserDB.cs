/*
 * Adds session setup, organization file-path lookups and sequence numbering to the database-state
 * base class. The constructor forwards session identity and the organization and application
 * hashtables to Init, which runs the base setup and then GetCAD_MSQL, so every other member runs
 * after both. The path getters read string entries from m_htOrganizationScope. GetSEQNo reads a
 * counter row, increments it and writes it back inside one transaction on the User_Key database.
 */
using System;

using System.Collections;
using System.Data.SqlClient;

using System.Windows.Forms;

namespace Weldaria.Common.Object
{
    /// <summary>DB、Excel連携アクセスのベーシッククラス（CaD_CADREEDB依存処理）
    /// 　【補足情報】
    /// ※メソッドは、CaD_5_0_0 のルールでパラメータ数により区別しないで処理する。
    /// </summary>
    public class CaD_DBMacro1_3_0_0_M_SQL_WeldariaDB_UserDB : CaD_DBMacro1_0_0_0_Functions_DBState
    {
        /////////////////////-----------------------------------------------------
        #region  設定 ---------------------------
        /////////////////////-----------------------------------------------------

        public CaD_DBMacro1_3_0_0_M_SQL_WeldariaDB_UserDB(
            string p_IPAddress, string p_strSessionID, string p_strUserID, string p_strBrowserID, string p_strFormCode,
            Hashtable p_htOrganizationScope, Hashtable p_htApplicationScope)
        {
            // Init is declared with new, so this call binds to this class's Init rather than the
            // base one, and that is what adds the GetCAD_MSQL step.
            Init(p_htOrganizationScope, p_htApplicationScope, p_IPAddress, p_strSessionID, p_strUserID, p_strBrowserID, p_strFormCode);
        }

        /// <summary>SessionのStateの情報を、SqlConnectionMSgl[SqlConnection]へ格納する。
        /// </summary>
        /// <param name="p_htOrganizationScope">OrganizationのState</param>
        /// <param name="p_htApplicationScope">ApplicationのState</param>
        /// <param name="p_strIPAddress">IPAddress</param>
        /// <param name="p_strSessionID">SessionID</param>
        /// <param name="p_strUserID">HTMLでの表示ID</param>
        /// <param name="p_strBrowserID">BrowserID</param>
        /// <param name="p_strFormCode">FormCode</param>
        protected new void Init(Hashtable p_htOrganizationScope, Hashtable p_htApplicationScope, string p_strIPAddress, string p_strSessionID, string p_strUserID, string p_strBrowserID, string p_strFormCode)
        {
            base.Init(p_htOrganizationScope, p_htApplicationScope, p_strIPAddress, p_strSessionID, p_strUserID, p_strBrowserID, p_strFormCode);

            // Runs only after base.Init has finished.
            GetCAD_MSQL();
        }
        #endregion 設定

        #region FilePath取得 -------------------------------------------------------------

        /// <summary>システム管理_テンプレートフォルダPATH
        /// </summary>
        /// <returns>システム管理_テンプレートフォルダPATH</returns>
        public string GetFilePath_Application_Template()
        {
            // For a missing key the Hashtable indexer returns null, so ToString throws
            // NullReferenceException; the same holds for every path getter in this region.
            return m_htOrganizationScope["FilePath_Application_Template"].ToString();
        }

        /// <summary>システム管理_企業・店舗テンプレートフォルダPATH
        /// </summary>
        /// <returns>システム管理_企業・店舗テンプレートフォルダPATH</returns>
        public string GetFilePath_Application_Organization_Template()
        {
            return m_htOrganizationScope["FilePath_Application_Organization_Template"].ToString();
        }

        /// <summary>システム管理_企業・店舗一時フォルダPATH</summary>
        /// <returns>システム管理_企業・店舗一時フォルダPATH</returns>
        public string GetFilePath_Application_Organization_Temporary()
        {
            return m_htOrganizationScope["FilePath_Application_Organization_Temporary"].ToString();
        }

        /// <summary>システム管理_企業・店舗一時フォルダPATH_テンプレートレートのファイル名を、システム管理_企業・店舗一時フォルダPATH へ変換してパスを返します。
        /// </summary>
        /// <param name="p_strTempleteFileName">テンプレートレートのファイル名(システム管理_テンプレートフォルダPATH/システム管理_企業・店舗テンプレートフォルダPATH/ファイル名)</param>
        /// <returns>システム管理_企業・店舗一時フォルダPATH_テンプレートレートのファイル名</returns>
        public string GetFilePath_Application_Organization_Temporary_FileName(string p_strTempleteFileName)
        {
            // The name gets a suffix built from the organization number, the user number and a
            // 14-digit yyyyMMddHHmmss timestamp, for example "_12_5_" followed by the timestamp,
            // and the folder is joined with "/"; two calls by the same user in the same second
            // give the same name.
            return GetFilePath_Application_Organization_Temporary() + @"/" + CaD_ToolString.MakeFileNameAddSufix(p_strTempleteFileName, "_" + m_strOrganizationSEQNo + "_" + m_strUserSEQNo + "_" + DateTime.Now.ToString("yyyyMMddHHmmss"));
        }

        /// <summary>企業・店舗用フォルダ_画像フォルダ
        /// </summary>
        /// <returns>/OrganizationShare/ImageData</returns>
        public string GetFilePath_Organization_ImageData()
        {
            return m_htOrganizationScope["FilePath_Organization_ImageData"].ToString();
        }

        /// <summary>/OrganizationShare/ImageData_Trush</summary>
        /// <returns>/OrganizationShare/ImageData_Trush</returns>
        public string GetFilePath_Organization_ImageData_Trush()
        {
            return m_htOrganizationScope["FilePath_Organization_ImageData_Trush"].ToString();
        }

        #endregion FilePath取得

        #region Fill操作 -------------------------------------------

        /// <summary>SEQの取得を実行する
        /// </summary>
        /// <param name="p_str01TableCode">p_str01TableCode：システム管理_採番管理_テーブルコード</param>
        /// <returns>整数:採番された値を渡す。</returns>
        public int GetSEQNo(String p_str01TableCode)
        {
            try
            {
                // The read and the write-back below share this transaction, and the catch rolls it
                // back if either fails.
                BeginTran_ReadCommitted(DBMacro_DB_Index.User_Key);

                int nSEQNo = 0;

                Fill(CAD_DEFINE_SQLID.SQLID_260200001_999_M_SequenceManagement, new string[] { p_str01TableCode });
                // Assumes the fill returned at least one row and an int column: an empty result or
                // another column type throws here, and the catch turns that into a rollback.
                nSEQNo = (int)Tables(CAD_DEFINE_SQLID.SQLID_260200001_999_M_SequenceManagement).Rows[0]["SequenceNo"];
                // The caller gets the value that was read, and the row keeps the next one: a
                // stored 41 returns 41 and leaves 42.
                Tables(CAD_DEFINE_SQLID.SQLID_260200001_999_M_SequenceManagement).Rows[0]["SequenceNo"] = nSEQNo + 1;

                //フォールドが変更した場合
                Update(CAD_DEFINE_SQLID.SQLID_260200001_999_M_SequenceManagement);

                // The commit comes after Update, so the incremented value is persisted before the
                // old one is handed out.
                CommitTran(DBMacro_DB_Index.User_Key);
                return nSEQNo;
            }
            catch (Exception ex)
            {
                // Any failure from begin, fill, update or commit lands here; the exception is
                // rethrown after the rollback, so callers never receive a number from a failed
                // attempt.
                RollbackTran(DBMacro_DB_Index.User_Key);
                throw ex;
            }
        }

        #endregion Fill操作
    }
}
