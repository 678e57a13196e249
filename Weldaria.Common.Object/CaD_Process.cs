/*
 * Starts the program registered for a file path through Process.Start and passes any launch
 * failure on to the caller.
 */
using System;
using System.Windows.Forms;

using System.Security;
using System.Diagnostics;

namespace Weldaria.Common.Object
{
    /// <summary>ProcessのStatic関数のクラス
    /// </summary>
    public class CaD_Process
    {
        /// <summary>
        /// ファイルフルパスを指定して関連付けられた実行プログラムを起動する。
        /// </summary>
        /// <param name="form">WindowsFormのFormを渡すこと。なければNull。</param>
        /// <param name="strFullPath">ファイルフルパス</param>
        public static void StartProcess(Form form, string strFullPath)
        {
            try
            {
                // Given a document path, the shell opens it with its associated application; a
                // file type with no association or a missing file throws.
                System.Diagnostics.Process.Start(strFullPath);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
            }
        }
    }
}
