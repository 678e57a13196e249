/*
 * Drives the library end to end from the command line. It checks for five arguments, initialises
 * the static settings and reads the system database's connection data into the system-scope table.
 * It then logs the user in, loads the remaining environment into both scope tables and shows a
 * window hosting the user-management control above a company-link strip. Exit code 2 means too few
 * arguments, 1 a failed login and 0 a normal close of the window.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Weldaria.Common.Object;
using Weldaria.Win.Class;
using Weldaria.Win.UserControl;

namespace Weldaria.Example
{
    /// <summary>
    /// 例：ライブラリを呼び出し側として使う。
    /// 引数：ユーザID パスワード ディレクトリパス NTアカウント NTパスワード
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length < 5)
            {
                Console.WriteLine("usage: Weldaria.Example.exe UserID Password LDAP://server/DN NTAccount NTPassword");
                return 2;
            }
            // 1. 設定ファイルとシステムDBの接続情報
            CaD_Static.Static_Initialize(AppDomain.CurrentDomain.BaseDirectory);
            Hashtable htSystemScope = new Hashtable();
            Hashtable htApplicationScope = new Hashtable();
            CaD_Enviroment.ReadEnviromentSystemDB_FromXML(htSystemScope);

            // 2. ログインと組織の環境
            CaD_DBMacro1_2_0_0_Login_EnviromentXML_SystemDB dbMacro = new CaD_DBMacro1_2_0_0_Login_EnviromentXML_SystemDB(
                "", "Example", args[0], "WinForms", "Example", htSystemScope, htApplicationScope);
            string strMessage = "";
            // On failure, CheckLogin leaves the reason in strMessage, which is printed before exit
            // code 1.
            if (!dbMacro.CheckLogin(args[0], args[1], ref strMessage))
            {
                Console.WriteLine(strMessage);
                return 1;
            }
            // This call comes only after a successful login, because it reads through the
            // logged-in dbMacro to fill both tables.
            CaD_Enviroment.ReadEnviromentDBs_FromSystemDB(dbMacro, htSystemScope, htApplicationScope);
            // A key missing from either table prints as empty text: a Hashtable gives null for it,
            // and string concatenation turns null into an empty string.
            Console.WriteLine("Login: " + htApplicationScope["UserName"] + "; " + htSystemScope["Title"]);

            // 3. メイン画面
            Application.EnableVisualStyles();
            Form form = new Form();
            form.Size = new System.Drawing.Size(820, 760);
            CaD_LicenceFile.Read(form);
            form.Text = "Weldaria Example - " + CaD_LicenceFile.GetLicenceString();
            CaD_UC_SpUserManagement userManagement = new CaD_UC_SpUserManagement();
            userManagement.Dock = DockStyle.Fill;
            userManagement.DirectoryPath = args[2];
            userManagement.NTAccount = args[3];
            userManagement.NTPassword = args[4];
            CaD_UC_CompanyLink companyLink = new CaD_UC_CompanyLink();
            companyLink.Dock = DockStyle.Bottom;
            // Adding the Fill control before the Bottom one makes WinForms dock the company link
            // first, so the user-management control fills only the space above it.
            form.Controls.Add(userManagement);
            form.Controls.Add(companyLink);
            Application.Run(form);
            return 0;
        }
    }
}
