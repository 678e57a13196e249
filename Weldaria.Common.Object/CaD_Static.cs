/*
 * Holds process-wide configuration in static fields that Static_Initialize fills once and getters
 * read afterwards. Initialization reads the program XML under the application path, which supplies
 * versions and three candidate system folders. It picks the first of those folders that exists, or
 * creates a default one, and makes its environment and log subfolders. It then reads the system
 * XML from the environment folder, converts its entries to typed values and builds script snippets
 * for pages. Static_Initialize must run before any getter, which otherwise returns null, false or
 * -1, and before text logging, which takes its folder from here; calling it again replaces every
 * value.
 */
using System;
using System.IO;
using System.Collections;

namespace Weldaria.Common.Object
{
    #region static Weldaria Object Class(Cadreeオブジェクト)

    /// <summary>
    /// Cadreeオブジェクト(ソフトウェアパーツ)
    /// </summary>
    public class CaD_Static
    {
        #region インスタンス変数

        /// <summary>
        /// Set from the argument of Static_Initialize and used as the root for locating the program
        /// XML.
        /// </summary>
        private static String Static_PhysicalApplicationPath = null;
        /// <summary>
        /// Raw key-value pairs from the program XML; the typed fields below are copied out of it.
        /// </summary>
        private static Hashtable Static_htXMLElement_EAP_Program = null;
        private static string Static_EAP_Program_Version = null;
        private static string Static_EAPDB_System_Version = null;
        private static string Static_EAPDB_Weldaria_Version = null;
        private static string Static_EAPDB_User_Version = null;
        /// <summary>
        /// Candidate system folders from the program XML, which Static_MakeEAPSystemPath tries in
        /// the order 1, 2, 3.
        /// </summary>
        private static string Static_EAP_System_Path_1 = null;
        private static string Static_EAP_System_Path_2 = null;
        private static string Static_EAP_System_Path_3 = null;
        private static Hashtable Static_htXMLElement_EAP_System = null;
        /// <summary>
        /// The chosen system folder with a trailing "/", and the environment and log folders built
        /// under it.
        /// </summary>
        private static string Static_EAPSystemPath = null;
        private static string Static_EAPSystemEnviromentPath = null;
        private static string Static_EAPSystemLogPath = null;
        private static bool Static_bEAP_System_Defult_ASPX_LoginAutoPopUp = false;
        /// <summary>
        /// Flags and values from the system XML; the debug password is held in decrypted form.
        /// </summary>
        private static bool Static_bEAP_System_Debug = false;
        private static string Static_EAP_System_Debug_User = null;
        private static string Static_EAP_System_Debug_Pass = null;
        private static bool Static_bEAP_System_VisibleCheckLog = false;
        /// <summary>
        /// Version query string and HTML script snippets built during initialization from the
        /// values above.
        /// </summary>
        private static string Static_JavaVersionTime = null;
        private static string Static_JavaVariableOnHTML = null;
        private static string Static_JavaLoginAutoPopUpOnHTML = null;
        private static string Static_EAPDB_System_DBServer = null;
        private static string Static_EAPDB_System_DBName = null;
        private static string Static_EAPDB_System_DBUser = null;
        private static string Static_EAPDB_System_DBPass = null;
        /// <summary>
        /// -1 marks these numeric settings as not yet read.
        /// </summary>
        private static int Static_EAPDB_System_ConnectionTimeOut = -1;
        private static int Static_EAPDB_System_CommandTimeOut = -1;
        private static int Static_EAPDB_System_LogKind_Level = -1;
        private static bool Static_bEAPDB_System_LogInUserIDConservation = false;
        private static bool Static_bEAPDB_System_LogInUserPASSWORDConservation = false;
        #endregion インスタンス変数

        #region セットメソッド

        /// <summary>
        /// フォルダの存在チェック、フォルダの作成
        /// EAP_Program_XML と EAP_System_XML の値の格納
        /// </summary>
        /// <param name="p_PhysicalApplicationPath">Application Path</param>
        public static void Static_Initialize(String p_PhysicalApplicationPath)
        {
            // Stored first, because the program XML path below is built from it.
            Static_PhysicalApplicationPath = p_PhysicalApplicationPath;

            //------
            //EAP_Program.Ver0000100.xmlファイルを読み、HashTableに格納する
            Static_htXMLElement_EAP_Program = new Hashtable();
            // The path is a plain concatenation of the application path and the environment
            // constants, so the application path must end with whatever separator those constants
            // expect.
            CaD_XMLFile.Static_ReadXMLFile(Static_PhysicalApplicationPath + CAD_DEFINE_ENVIROMENT.PrivatePath + CAD_DEFINE_ENVIROMENT.EnviromentPath + CAD_DEFINE_ENVIROMENT.EAP_Program_Ver0000100_XML, Static_htXMLElement_EAP_Program);

            //------
            //Static_htXMLElement_EAP_Program にアクセスし、各子変数を格納する。
            Static_EAP_Program_Version = Static_GetXMLElement_EAP_Program()["EAP_Program_Version"].ToString();
            // Each lookup needs its key in the program XML; a missing key yields null from the
            // Hashtable and ToString throws, which stops initialization partway with the earlier
            // fields already set.
            Static_EAPDB_System_Version = Static_GetXMLElement_EAP_Program()["EAPDB_System_Version"].ToString();
            Static_EAPDB_Weldaria_Version = Static_GetXMLElement_EAP_Program()["EAPDB_Weldaria_Version"].ToString();
            Static_EAPDB_User_Version = Static_GetXMLElement_EAP_Program()["EAPDB_User_Version"].ToString();
            Static_EAP_System_Path_1 = Static_GetXMLElement_EAP_Program()["EAP_System_Path_1"].ToString();
            Static_EAP_System_Path_2 = Static_GetXMLElement_EAP_Program()["EAP_System_Path_2"].ToString();
            Static_EAP_System_Path_3 = Static_GetXMLElement_EAP_Program()["EAP_System_Path_3"].ToString();

            //------
            //Static_EAPSystemPath, Static_EAPSystemEnviromentPath, Static_EAPSystemLogPath と、
            //それぞれのディレクトリを作成する
            Static_MakeEAPSystemPath();

            //------
            //System.Version.X000X00.xmlファイルを読み、HashTableに格納する
            Static_htXMLElement_EAP_System = new Hashtable();
            // Depends on Static_MakeEAPSystemPath having just set the environment path; if it ran
            // before that, the path would be null and only the file name would be looked up.
            CaD_XMLFile.Static_ReadXMLFile(Static_GetEAPSystemEnviromentPath() + CAD_DEFINE_ENVIROMENT.EAP_System_Ver0000100_XML, Static_htXMLElement_EAP_System);

            //------
            //Static_htXMLElement_EAP_System にアクセスし、各子変数を格納する。
            Static_EAP_System_Debug_User = Static_GetXMLElement_EAP_System()["EAP_System_Debug_User"].ToString();
            // Convert.ToBoolean on the Hashtable value turns a missing key (null) into false, but
            // throws FormatException for text other than True or False.
            Static_bEAP_System_Defult_ASPX_LoginAutoPopUp = Convert.ToBoolean(Static_GetXMLElement_EAP_System()["EAP_System_Defult_ASPX_LoginAutoPopUp"]);
            Static_bEAP_System_Debug = Convert.ToBoolean(Static_GetXMLElement_EAP_System()["EAP_System_Debug"]);
            // The debug password is stored RC2-encrypted in the XML and decrypted here; an empty
            // entry stays empty.
            Static_EAP_System_Debug_Pass = CaD_EncryptAndDecrypt.Static_DecryptByRC2(Static_GetXMLElement_EAP_System()["EAP_System_Debug_Pass"].ToString());
            Static_bEAP_System_VisibleCheckLog = Convert.ToBoolean(Static_GetXMLElement_EAP_System()["EAP_System_VisibleCheckLog"]);

            Static_EAPDB_System_DBServer = Static_GetXMLElement_EAP_System()["EAPDB_System_DBServer"].ToString();
            Static_EAPDB_System_DBName = Static_GetXMLElement_EAP_System()["EAPDB_System_DBName"].ToString();
            Static_EAPDB_System_DBUser = Static_GetXMLElement_EAP_System()["EAPDB_System_DBUser"].ToString();
            // Unlike the debug password, the database password is kept exactly as written in the
            // XML.
            Static_EAPDB_System_DBPass = Static_GetXMLElement_EAP_System()["EAPDB_System_DBPass"].ToString();
            // int.Parse throws on a non-numeric entry, which stops initialization.
            Static_EAPDB_System_ConnectionTimeOut = int.Parse(Static_GetXMLElement_EAP_System()["EAPDB_System_ConnectionTimeOut"].ToString());
            Static_EAPDB_System_CommandTimeOut = int.Parse(Static_GetXMLElement_EAP_System()["EAPDB_System_CommandTimeOut"].ToString());

            Static_EAPDB_System_LogKind_Level = int.Parse(Static_GetXMLElement_EAP_System()["EAPDB_System_LogKind_Level"].ToString());
            Static_bEAPDB_System_LogInUserIDConservation = Convert.ToBoolean(Static_GetXMLElement_EAP_System()["EAPDB_System_LogInUserIDConservation"]);
            Static_bEAPDB_System_LogInUserPASSWORDConservation = Convert.ToBoolean(Static_GetXMLElement_EAP_System()["EAPDB_System_LogInUserPASSWORDConservation"]);

            //------
            //Static_JavaVersionTime の現在時刻を格納する。
            DateTime dt = DateTime.Now;
            // Builds "?ver=" plus the start time as yyyyMMdd_HHmmss, an underscore and
            // Environment.TickCount, so the value changes with each initialization; TickCount can
            // be negative on a long-running machine, which puts a minus sign in the string.
            Static_JavaVersionTime = "?ver=" + dt.ToString("yyyyMMdd_HHmmss") + "_" + Environment.TickCount.ToString();

            //------
            //Static_JavaVariableOnHTML の内容を作成する
            string strDebugMessage = "";

            // The debug flag is written as the JavaScript literal true or false rather than the
            // "True" or "False" that bool.ToString would give.
            if (Static_GetEAP_System_Debug() == true)
            {
                strDebugMessage = "true";
            }
            else
            {
                strDebugMessage = "false";
            }

            // Must come after the version string above, which this snippet embeds as
            // g_Version_JavaScript next to g_IsDebug.
            Static_JavaVariableOnHTML = "<script language='javascript' type='text/javascript'>var g_IsDebug=" + strDebugMessage + ";  var g_Version_JavaScript = '" + Static_GetJavaVersionTime() + "';</script>";

            //------
            //Static_JavaLoginAutoPopUpOnHTML の内容を作成する
            if (Static_bEAP_System_Defult_ASPX_LoginAutoPopUp == true)
            {
                // When the auto-popup setting is on, pages get a script that calls GoLoginPage
                // when the window loads.
                Static_JavaLoginAutoPopUpOnHTML = "<script language='javascript' type='text/javascript'>window.onload = function() { GoLoginPage() }; </script>";
            }
            else
            {
                // Empty rather than null, so callers get text in either case.
                Static_JavaLoginAutoPopUpOnHTML = "";
            }
        }

        /// <summary>
        /// EAPの設定ファイルが存在するPath１、Path2、Path3の優先順位で、
        /// Static_EAPSystemPath = [] パスを作成する。
        /// </summary>
        private static void Static_MakeEAPSystemPath()
        {
            // Directory.Exists returns false for a null or empty path, so a missing path entry in
            // the XML just falls through to the next candidate.
            if (Directory.Exists(Static_GetEAP_System_Path_1()) == true)
            {
                Static_EAPSystemPath = Static_GetEAP_System_Path_1();
            }
            else
                if (Directory.Exists(Static_GetEAP_System_Path_2()) == true)
                {
                    Static_EAPSystemPath = Static_GetEAP_System_Path_2();
                }
                else
                    if (Directory.Exists(Static_GetEAP_System_Path_3()) == true)
                    {
                        Static_EAPSystemPath = Static_GetEAP_System_Path_3();
                    }
                    else
                    {
                        // When none of the three folders exists, a fixed path built from the C
                        // drive constant is used and created; the candidate folders themselves are
                        // never created.
                        Static_EAPSystemPath = CAD_DEFINE_ENVIROMENT.C_DrivePath + CAD_DEFINE_ENVIROMENT.EAPDB_SystemPath;

                        Directory.CreateDirectory(Static_EAPSystemPath);
                    }

            // The "/" is appended after the choice, so the environment and log folders are always
            // built as system folder + "/" + subfolder name.
            Static_EAPSystemPath = Static_EAPSystemPath + "/";

            Static_EAPSystemEnviromentPath = Static_EAPSystemPath + CAD_DEFINE_ENVIROMENT.EnviromentPath;
            // CreateDirectory also creates any missing parent folders, and each subfolder is made
            // only when it is absent.
            if (Directory.Exists(Static_EAPSystemEnviromentPath) == false)
            {
                Directory.CreateDirectory(Static_EAPSystemEnviromentPath);
            }

            Static_EAPSystemLogPath = Static_EAPSystemPath + CAD_DEFINE_ENVIROMENT.LogPath;
            if (Directory.Exists(Static_EAPSystemLogPath) == false)
            {
                Directory.CreateDirectory(Static_EAPSystemLogPath);
            }
        }

        #endregion セットメソッド

        #region ゲットメソッド

        /// <summary>Application Path　
        /// </summary>
        /// <returns>Application Path</returns>
        public static String Static_GetPhysicalApplicationPath()
        {
            return Static_PhysicalApplicationPath;
        }

        /// <summary>EAP_Program.Ver0000100.xmlファイルを読み、HashTable
        /// </summary>
        /// <returns> HashTable </returns>
        private static Hashtable Static_GetXMLElement_EAP_Program()
        {
            // Private and used only inside Static_Initialize to read the program XML values.
            return Static_htXMLElement_EAP_Program;
        }

        public static string Static_GetEAP_Program_Version()
        {
            return Static_EAP_Program_Version;
        }

        public static string Static_GetEAPDB_System_Version()
        {
            return Static_EAPDB_System_Version;
        }

        public static string Static_GetEAPDB_Weldaria_Version()
        {
            return Static_EAPDB_Weldaria_Version;
        }

        public static string Static_GetEAPDB_User_Version()
        {
            return Static_EAPDB_User_Version;
        }

        private static string Static_GetEAP_System_Path_1()
        {
            return Static_EAP_System_Path_1;
        }

        private static string Static_GetEAP_System_Path_2()
        {
            return Static_EAP_System_Path_2;
        }

        private static string Static_GetEAP_System_Path_3()
        {
            return Static_EAP_System_Path_3;
        }

        private static Hashtable Static_GetXMLElement_EAP_System()
        {
            // Private counterpart for the system XML, likewise used only during initialization.
            return Static_htXMLElement_EAP_System;
        }

        /// <summary>Static_EAPSystemEnviromentPath
        /// </summary>
        /// <returns>Static_EAPSystemEnviromentPath</returns>
        public static string Static_GetEAPSystemEnviromentPath()
        {
            return Static_EAPSystemEnviromentPath;
        }

        /// <summary>Static_EAPSystemLogPath
        /// </summary>
        /// <returns>Static_EAPSystemLogPath</returns>
        public static string Static_GetEAPSystemLogPath()
        {
            return Static_EAPSystemLogPath;
        }

        /// <summary>EAP_System_Defult_ASPX_LoginAutoPopUp
        /// </summary>
        /// <returns>EAP_System_Defult_ASPX_LoginAutoPopUp</returns>
        public static bool Static_GetEAP_System_Defult_ASPX_LoginAutoPopUp()
        {
            return Static_bEAP_System_Defult_ASPX_LoginAutoPopUp;
        }

        /// <summary>EAP_System_Debug
        /// </summary>
        /// <returns>EAP_System_Debug</returns>
        public static bool Static_GetEAP_System_Debug()
        {
            return Static_bEAP_System_Debug;
        }

        /// <summary>EAP_System_Debug_User
        /// </summary>
        /// <returns>EAP_System_Debug_User</returns>
        public static string Static_GetEAP_System_Debug_User()
        {
            return Static_EAP_System_Debug_User;
        }

        /// <summary>EAP_System_Debug_Pass
        /// </summary>
        /// <returns>EAP_System_Debug_Pass</returns>
        public static string Static_GetEAP_System_Debug_Pass()
        {
            // Returns the decrypted password, not the text stored in the XML.
            return Static_EAP_System_Debug_Pass;
        }

        /// <summary>EAP_System_VisibleCheckLog
        /// </summary>
        /// <returns>EAP_System_VisibleCheckLog</returns>
        public static bool Static_GetEAP_System_VisibleCheckLog()
        {
            return Static_bEAP_System_VisibleCheckLog;
        }

        /// <summary>EAP_System_LogInUserIDConservation
        /// </summary>
        /// <returns>EAP_System_LogInUserIDConservation</returns>
        public static bool Static_GetEAPDB_System_LogInUserIDConservation()
        {
            return Static_bEAPDB_System_LogInUserIDConservation;
        }

        public static bool Static_GetEAPDB_System_LogInUserPASSWORDConservation()
        {
            return Static_bEAPDB_System_LogInUserPASSWORDConservation;
        }

        /// <summary>JavaVersion用の文字列
        /// </summary>
        /// <returns>JavaVersionTime</returns>
        public static string Static_GetJavaVersionTime()
        {
            return Static_JavaVersionTime;
        }

        /// <summary>JavaVariableOnHTML用の文字列
        /// </summary>
        /// <returns>JavaVariableOnHTML</returns>
        public static string Static_GetJavaVariableOnHTML()
        {
            return Static_JavaVariableOnHTML;
        }

        /// <summary>Defult_ASPX_LoginAutoPopUp用の文字列
        /// </summary>
        /// <returns>JavaLoginAutoPopUpOnHTML</returns>
        public static string Static_EAP_System_Defult_ASPX_LoginAutoPopUpOnHTML()
        {
            return Static_JavaLoginAutoPopUpOnHTML;
        }


        public static string Static_GetEAPDB_System_DBServer()
        {
            return Static_EAPDB_System_DBServer;
        }

        public static string Static_GetEAPDB_System_DBName()
        {
            return Static_EAPDB_System_DBName;
        }

        public static string Static_GetEAPDB_System_DBUser()
        {
            return Static_EAPDB_System_DBUser;
        }

        public static string Static_GetEAPDB_System_DBPass()
        {
            // Returned exactly as read from the system XML.
            return Static_EAPDB_System_DBPass;
        }

        public static int Static_GetEAPDB_System_ConnectionTimeOut()
        {
            // Both timeouts return -1 until Static_Initialize has parsed them.
            return Static_EAPDB_System_ConnectionTimeOut;
        }

        public static int Static_GetEAPDB_System_CommandTimeOut()
        {
            return Static_EAPDB_System_CommandTimeOut;
        }

        public static int Static_GetEAPDB_System_LogKind_Level()
        {
            // Numeric log kind level from the system XML, or -1 before initialization.
            return Static_EAPDB_System_LogKind_Level;
        }

        #endregion ゲットメソッド
    }


    #endregion static EAP Object Class(EAPオブジェクト)
}
