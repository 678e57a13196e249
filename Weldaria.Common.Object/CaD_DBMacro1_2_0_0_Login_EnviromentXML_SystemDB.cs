/*
 * Checks a login against the System database and, on success, records the user's identity in the
 * application scope. The user ID has characters replaced before it is joined into the M_User
 * query. The stored password is decrypted and compared, and exactly one user row and one
 * user-group row must exist. Each failure returns false with a message for the user.
 */
using System;
using System.Collections;
using System.Data;

namespace Weldaria.Common.Object
{
    public class CaD_DBMacro1_2_0_0_Login_EnviromentXML_SystemDB : CaD_DBMacro1_0_0_0_Functions_DBState
    {
        /// <summary>
        /// The system scope is passed to Init as the organization scope, so the connection infos
        /// are read from it.
        /// </summary>
        public CaD_DBMacro1_2_0_0_Login_EnviromentXML_SystemDB(
            string p_IPAddress, string p_strSessionID, string p_strUserID, string p_strBrowserID, string p_strFormCode, 
            Hashtable p_htSystemScope, Hashtable p_htApplicationScope)
        {
            Init(p_htSystemScope,
               p_htApplicationScope, p_IPAddress, p_strSessionID, p_strUserID, p_strBrowserID, p_strFormCode);
        }
       
        public bool CheckLogin(string p_strUserID, string p_strPassword, ref string strLoginErrorMessage)
        {
            string strUserSEQNo = "";
            //
            DataTable dt;
            string strTempUserID =  p_strUserID;
            // The query uses the altered ID, while the application scope later receives the ID
            // exactly as typed.
            BlockforSQLInjection(ref strTempUserID);

            dt = Fill(DBMacro_DB_Index.System, CAD_DEFINE_SQL.SQL_M_User + strTempUserID + "';", "DT_M_USER");
            //
            if (dt.Rows.Count == CAD_DEFINE_DB.DB_COUNT_ZERO)
            {
                strLoginErrorMessage = "ユーザーID が存在しません。もう一度入力するか、システム管理者にユーザIDを確認してください。";
                return false;
            }
            // More than one matching row is reported with its count appended, for example ";
            // Count=2".
            if (dt.Rows.Count != CAD_DEFINE_DB.DB_COUNT_1)
            {
                strLoginErrorMessage = "ユーザーID が重複しています。システム管理者にユーザIDを確認してください。" + "; Count=" + dt.Rows.Count;
                return false;
            }
            //パスワードのチェック
            string strDecryptString = CaD_EncryptAndDecrypt.Static_DecryptByRC2(dt.Rows[0]["Password"].ToString());
            //復号化してチェック
            if (p_strPassword != strDecryptString)
            {
                strLoginErrorMessage = "パスワードが一致しません。もう一度入力するか、システム管理者にパスワードをリセットしてもらってください。";
                return false;
            }
            //所属部門IDを取得。
            strUserSEQNo = dt.Rows[0]["SEQNo"].ToString();
            //
            DataTable dtGroup = Fill(DBMacro_DB_Index.System, CAD_DEFINE_SQL.SQL_M_UserGroup + strUserSEQNo + "';", "DT_M_UserGroup");
            // The group lookup keys on the user's SEQNo. Zero rows and several rows give the same
            // message, the latter with the count appended.
            if (dtGroup.Rows.Count == CAD_DEFINE_DB.DB_COUNT_ZERO)
            {
                strLoginErrorMessage = "組織ID(M_UserGroup) が存在しません。もう一度入力するか、システム管理者にユーザIDを確認してください。";
                return false;
            }
            if (dtGroup.Rows.Count != CAD_DEFINE_DB.DB_COUNT_1)
            {
                strLoginErrorMessage = "組織ID(M_UserGroup) が存在しません。もう一度入力するか、システム管理者にユーザIDを確認してください。" + "; Count=" + dtGroup.Rows.Count;
                return false;
            }
            // Reached only after every check passes. This instance's m_strUserSEQNo is not
            // updated; the values are picked up by Init of objects created after this call.
            m_htApplicationScope[CAD_DEFINE_M_Enviroment.USERSEQNO] = strUserSEQNo;
            //
            m_htApplicationScope["UserID"] = p_strUserID;
            m_htApplicationScope["UserName"] = dt.Rows[0]["UserName"].ToString();
            m_htApplicationScope["GroupSEQNo"] = dtGroup.Rows[0]["GroupSEQNo"].ToString();
            m_htApplicationScope["OrganizationSEQNo"] = dtGroup.Rows[0]["OrganizationSEQNo"].ToString();

            return true;
        }

        /********************** エラーチェック追加 2008/03/14 *********************/
        private void BlockforSQLInjection(ref string strUserID)
        {
            // Each listed character or word is replaced by a fixed letter, in order and
            // case-sensitively. For example, ab'c;d becomes abAcCd.
            strUserID = strUserID.Replace("'", "A");
            strUserID = strUserID.Replace("\"", "B");
            strUserID = strUserID.Replace(";", "C");
            strUserID = strUserID.Replace(":", "D");
            strUserID = strUserID.Replace("%", "E");
            strUserID = strUserID.Replace("*", "F");
            strUserID = strUserID.Replace(" OR ", "G");
            strUserID = strUserID.Replace(" Or ", "H");
            strUserID = strUserID.Replace(" oR ", "I");
            strUserID = strUserID.Replace(" OR ", "J");
        }
    }
}
