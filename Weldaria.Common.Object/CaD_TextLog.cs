/*
 * Appends one text line per log event to a daily file in the system log folder.
 * Static_Log_Logging_Text writes the kind, category, detail and database enums as both number and
 * name, adds the session identity, an optional description and exception details, and writes the
 * line. The file name comes from Static_Log_Logging_Text_GetDirectory, which depends on CaD_Static
 * having been initialized.
 */
using System;
using System.IO;

namespace Weldaria.Common.Object
{
    public class CaD_TextLog
    {

        /// <summary>
        /// アクセスログの記録
        /// </summary>
        public static void Static_Log_Logging_Text(CAD_DEFINE_M_Log_KindID p_KindID, CAD_DEFINE_M_Log_CategoryID p_CategoryID, CAD_DEFINE_M_Log_DETAILID p_nDetailID, string p_strIPAddress, string p_strSessionID, string p_strUserID, string p_strBrowserID, string p_strFormCode, string p_strOrganizationSEQNo, string p_strUserSEQNo, DBMacro_DB_Index p_DB_Index, string p_strDescription, System.Exception p_ex)
        {
            // The whole body sits inside a try whose catch discards every exception, so logging
            // never fails a caller, and a line that cannot be written is lost.
            try
            {
                //ログを記録する
                //try内にして例外を吸収する

                string strDescription = "";
                if (p_strDescription != null)
                {
                    strDescription = p_strDescription;
                }


                string strErrorSource = "";
                string strErrorMessage = "";
                string strExceptionStacktrace = "";
                // Without an exception, the three error fields are written empty.
                if (p_ex != null)
                {
                    strErrorSource = p_ex.Source;
                    strErrorMessage = p_ex.Message;
                    strExceptionStacktrace = p_ex.StackTrace;
                }

                // Fields are written as "name=value" separated by semicolons, for example
                // "KindID=301;KindName=ERROR; ", and an enum value outside the defined members
                // prints its number as its name.
                string LogMessage
                      = "TimeStamp=" + System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "; "
                      + "IPAddress=" + p_strIPAddress + "; "
                      + "SessionID=" + p_strSessionID + "; "
                      + "strUserID=" + p_strUserID + "; "
                      + "OrganizationSEQNo=" + p_strOrganizationSEQNo + "; "
                      + "UserSEQNo=" + p_strUserSEQNo + "; "
                      + "BrowserID=" + p_strBrowserID + "; "
                      + "FormCode=" + p_strFormCode + ";"
                      + "KindID=" + ((int)p_KindID).ToString() + ";KindName=" + p_KindID.ToString() + "; "
                      + "CategoryID=" + ((int)p_CategoryID).ToString() + ";CategoryName=" + p_CategoryID.ToString() + "; "
                      + "DetailID=" + ((int)p_nDetailID).ToString() + ";DetailName=" + p_nDetailID.ToString() + "; "
                      + "DBID=" + ((int)p_DB_Index).ToString() + "; DBName="
                      + p_DB_Index.ToString() + "; "
                      + "Description=" + strDescription + "; "
                      + "ErrorSource=" + strErrorSource + "; "
                      + "ErrorMessage=" + strErrorMessage + "; "
                      + "ExceptionStacktrace=" + strExceptionStacktrace;

                // Opens in append mode and creates the file if it is absent; the folder must
                // already exist, which CaD_Static initialization ensures.
                using (StreamWriter sw = new StreamWriter(Static_Log_Logging_Text_GetDirectory(), true))
                {
                    sw.WriteLine(LogMessage);
                    sw.Close();
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// アクセスログのファイル名Directory
        /// </summary>
        public static string Static_Log_Logging_Text_GetDirectory()
        {
            // One file per day: the date part changes at midnight, so from then on lines go to a
            // new Log_yyyyMMdd.txt.
            string strLogDirectoryName = "/Log_" + DateTime.Now.ToString("yyyyMMdd") + ".txt";
            // Before initialization the log path is null, and the result is just the file name
            // starting with "/".
            return CaD_Static.Static_GetEAPSystemLogPath() + strLogDirectoryName;
        }
    }
}
