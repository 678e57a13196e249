/*
 * Keeps one licence state for the whole process in two static fields. Read loads the key text from
 * a file named lic beside the executable. SetLicencePassed encrypts that text with RC2 and
 * compares it with a stored string, and only a match sets the flag and keeps the key. Until one of
 * these runs, the flag stays false, so CheckLicence and GetLicenceString report the free edition.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace Weldaria.Win.Class
{
    //暗号化
    public static class CaD_LicenceFile
    {
        #region "ライセンスパラメータ"
        /// <summary>
        /// Set only by Read and SetLicencePassed. Write and Delete never change it.
        /// </summary>
        static bool g_LicencePassed = false;
        /// <summary>
        /// Changes only on a successful match, so a failed check leaves any earlier key in place.
        /// </summary>
        static string g_LicenceKey = "";
        /// <summary>
        /// Compared with the RC2 output as an exact, case-sensitive string.
        /// </summary>
        private const string CONST_strAfterEncrypt = "YzeHflynXH8JqQ0n0+YmfaDa7WMpciQhdroKO9KaqAGZUYyvRrl1Dw==";
        #endregion
        //ﾗｲｾﾝｽの確認
        public static void Read(Form form)
        {
            try
            {
                string strLicenceFileName = GetLicenceFileName();
                // A missing file is not an error: the method returns with the flag unchanged and
                // shows no message.
                if (System.IO.File.Exists(strLicenceFileName))
                {
                    // Read as Shift_JIS, the same encoding Write uses. The whole text, including
                    // any trailing newline, is passed to the check as it is.
                    StreamReader sr = new StreamReader(strLicenceFileName, Encoding.GetEncoding("shift_jis"));
                    String strRegisterKey = sr.ReadToEnd();
                    sr.Close();
                    SetLicencePassed(form, strRegisterKey);
                }
            }
            catch (Exception)
            {
                // Reached only on file or encoding errors, because SetLicencePassed catches its
                // own exceptions. The state falls back to the free edition.
                g_LicencePassed = false;
                System.Windows.Forms.MessageBox.Show(form, "ライセンスﾌｧｲﾙの読み込み時にエラーになりました。「" + Weldaria.Win.Class.Properties.Resources.DEFINE_10001_ProfessionalEdition + "」の機能になります。"
                    , form.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {

            }
        }
        #region "ライセンス文字列取得"
        //ﾗｲｾﾝｽ文字列の取得(Professional)
        public static string GetLicenceString_Professional()
        {
            return Weldaria.Win.Class.Properties.Resources.DEFINE_10001_ProfessionalEdition;
        }
        //ﾗｲｾﾝｽ文字列の取得(Free Edition)
        public static string GetLicenceString_FreeEdition()
        {
            return Weldaria.Win.Class.Properties.Resources.DEFINE_10002_FreeEdition;
        }
        //ﾗｲｾﾝｽ文字列の取得
        public static string GetLicenceString()
        {
            if (GetLicencePassed())
            {
                return Weldaria.Win.Class.Properties.Resources.DEFINE_10001_ProfessionalEdition;
            }
            else
            {
                return Weldaria.Win.Class.Properties.Resources.DEFINE_10002_FreeEdition;
            }
        }
        #endregion
        #region "ライセンス確認"
        //ﾗｲｾﾝｽの確認
        public static bool CheckLicence(Form form)
        {
            return CheckLicence(form, true);
        }
        //ﾗｲｾﾝｽの確認
        public static bool CheckLicence(Form form, bool IsShowMessage)
        {
            bool ret = CaD_LicenceFile.GetLicencePassed();
            // The information box appears only when the licence has not passed. The flag is
            // returned in either case.
            if (IsShowMessage)
            {
                if (!ret)
                {
                    System.Windows.Forms.MessageBox.Show(form, CheckLicenceMessage()
                        , form.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            return ret;
        }
        //ﾗｲｾﾝｽの確認ﾒｯｾｰｼﾞ
        public static string CheckLicenceMessage()
        {
            return "この機能は「" + Weldaria.Win.Class.Properties.Resources.DEFINE_10001_ProfessionalEdition + "」の機能です。";
        }
        #endregion
        //書き込み
        public static void Write(string strRegisterKey)
        {
            string strLicenceFileName = GetLicenceFileName();
            // The false argument overwrites any existing file. The key is not checked here, and
            // exceptions are not caught, so they reach the caller.
            StreamWriter sw = new StreamWriter(strLicenceFileName, false, Encoding.GetEncoding("shift_jis"));
            sw.Write(strRegisterKey);
            sw.Close();
        }
        //削除
        public static void Delete()
        {
            string strLicenceFileName = GetLicenceFileName();
            // The flag is left as it is, so the current session keeps its edition until another
            // check runs.
            if (System.IO.File.Exists(strLicenceFileName))
            {
                System.IO.File.Delete(strLicenceFileName);
            }
        }
        //LICENCEﾌｧｲﾙ名
        static string GetLicenceFileName()
        {
            // Plain concatenation with a backslash, which gives a file named lic, without an
            // extension, in the executable folder.
            return CaD_FileWin.GetExecutableDirectoryPath() + @"\lic";
        }
        //LICENCE KEY
        public static string GetLicenceKey()
        {
            return g_LicenceKey;
        }
        //LICENCE
        public static bool GetLicencePassed()
        {
            return g_LicencePassed;
        }
        //LICENCEのｾｯﾄ
        public static void SetLicencePassed(Form form, string strRegisterKey)
        {
            try
            {
                // Validity is decided by comparing ciphertexts. Any exception from encryption
                // lands in the catch below.
                string strAfterEncrypt = Weldaria.Common.Object.CaD_EncryptAndDecrypt.Static_EncryptByRC2(strRegisterKey);
                if (strAfterEncrypt == CONST_strAfterEncrypt)
                {
                    g_LicencePassed = true;
                    g_LicenceKey = strRegisterKey;
                }
                else
                {
                    g_LicencePassed = false;
                }
            }
            catch (Exception)
            {
                g_LicencePassed = false;
                // Same fallback as in Read: any failure forces the free edition and warns the
                // user.
                System.Windows.Forms.MessageBox.Show(form, "ライセンスﾌｧｲﾙの書き込み込み時にエラーになりました。「" + Weldaria.Win.Class.Properties.Resources.DEFINE_10001_ProfessionalEdition + "」の機能になります。"
                    , form.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {

            }
        }
    }
}
