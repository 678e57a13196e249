/*
 * Checks that CaD_Static.Static_Initialize loads the program and system settings into static
 * state, finds the settings folder relative to the current directory and creates the log folder,
 * and that CaD_TextLog and CaD_Enviroment then work from that state. The state is static and
 * depends on the current directory, so every test first sets the directory and initializes again.
 * Dispose puts both back so that no test's leftover state reaches the next one.
 */
using System;
using System.Collections;
using System.IO;
using Weldaria.Common.Object;
using Xunit;
using static Weldaria.Tests.TestPaths;

namespace Weldaria.Tests
{
    /// <summary>Jobs 1, 2 and 4: start-up settings, the text log and the system DB connection info.</summary>
    public class SettingsTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so this runs before every test and makes the
        /// relative "Private/..." paths resolve under AppPath.
        /// </summary>
        public SettingsTests() { Environment.CurrentDirectory = AppPath; }

        public void Dispose()
        {
            Environment.CurrentDirectory = AppPath;
            // Initializing again undoes a test that left the static settings pointing somewhere
            // else, such as the one whose initialization fails.
            CaD_Static.Static_Initialize(AppPath);
        }

        [Fact]
        public void StaticInitializeReadsBothFilesAndMakesTheFolders()
        {
            CaD_Static.Static_Initialize(AppPath);

            // Returned folders are relative and end in "/", so callers append file names directly;
            // the log folder must also exist on disk afterwards.
            Assert.Equal("0000100", CaD_Static.Static_GetEAPDB_Weldaria_Version());
            Assert.Equal("Private/EAP_System/Enviroment/", CaD_Static.Static_GetEAPSystemEnviromentPath());
            Assert.Equal("Private/EAP_System/Log/", CaD_Static.Static_GetEAPSystemLogPath());
            Assert.True(Directory.Exists("Private/EAP_System/Log"));
            Assert.Equal("admin", CaD_Static.Static_GetEAP_System_Debug_User());
            Assert.Equal("admin123", CaD_Static.Static_GetEAP_System_Debug_Pass());
            Assert.True(CaD_Static.Static_GetEAP_System_Debug());
            Assert.Equal("EAPDB_System", CaD_Static.Static_GetEAPDB_System_DBName());
            Assert.Equal(102, CaD_Static.Static_GetEAPDB_System_LogKind_Level());
            // The debug flag read from the settings also appears in the script text meant for HTML
            // pages, and the login pop-up text is empty for these settings.
            Assert.Contains("var g_IsDebug=true;", CaD_Static.Static_GetJavaVariableOnHTML());
            Assert.Equal("", CaD_Static.Static_EAP_System_Defult_ASPX_LoginAutoPopUpOnHTML());
        }

        [Fact]
        public void AMissingFirstCandidateFolderTakesTheNext()
        {
            // A new empty subfolder has no Private folder, so the first candidate fails and the
            // lookup falls back to the parent, hence the "../" prefix.
            string strWork = Path.Combine(AppPath, "cwd_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strWork);
            try
            {
                Environment.CurrentDirectory = strWork;
                CaD_Static.Static_Initialize(AppPath);
                Assert.Equal("../Private/EAP_System/Enviroment/", CaD_Static.Static_GetEAPSystemEnviromentPath());
            }
            finally
            {
                // The directory is restored before the delete so that neither later tests nor
                // Dispose run inside a removed folder.
                Environment.CurrentDirectory = AppPath;
                Directory.Delete(strWork, true);
            }
        }

        [Fact]
        public void TextLogAppendsOneLineACallToTheDaysFile()
        {
            CaD_Static.Static_Initialize(AppPath);
            string strFile = CaD_TextLog.Static_Log_Logging_Text_GetDirectory();
            // Counting lines first proves exactly one line is appended, even when earlier tests
            // wrote to the same day's file.
            int nBefore = File.Exists(strFile) ? File.ReadAllLines(strFile).Length : 0;

            CaD_TextLog.Static_Log_Logging_Text(CAD_DEFINE_M_Log_KindID.WARNING, CAD_DEFINE_M_Log_CategoryID.OTHER, CAD_DEFINE_M_Log_DETAILID.NOTHING,
                "ip", "session", "user", "browser", "form", "1", "2", DBMacro_DB_Index.System, "text log line", new Exception("boom"));

            // The double slash comes from joining a folder that already ends in "/"; the file name
            // carries today's date as yyyyMMdd.
            Assert.StartsWith("Private/EAP_System/Log//Log_" + DateTime.Now.ToString("yyyyMMdd"), strFile);
            string[] lines = File.ReadAllLines(strFile);
            Assert.Equal(nBefore + 1, lines.Length);
            Assert.Contains("KindID=201;KindName=WARNING", lines[lines.Length - 1]);
            // The exception was never thrown, so its Source is empty and only its Message appears.
            Assert.Contains("Description=text log line; ErrorSource=; ErrorMessage=boom", lines[lines.Length - 1]);
        }

        [Fact]
        public void AMissingSettingsFileIsLoggedAndThrown()
        {
            CaD_Static.Static_Initialize(AppPath);
            string strMissing = Path.Combine(AppPath, "missing_app") + "/";

            // The failure is both thrown and written to the text log with the full path of the
            // missing program settings file, as checked below.
            Exception ex = Assert.Throws<Exception>(() => CaD_Static.Static_Initialize(strMissing));

            Assert.Contains("システムファイルが存在しません。", ex.Message);
            Assert.Contains("missing_app/Private/Enviroment/EAP_Program_Ver0000100.xml", File.ReadAllText(CaD_TextLog.Static_Log_Logging_Text_GetDirectory()));
        }

        [Fact]
        public void SystemDBConnectionInfoComesFromTheSystemSettings()
        {
            CaD_Static.Static_Initialize(AppPath);
            Hashtable htSystemScope = new Hashtable();

            // Results go into the caller's Hashtable, and the method returns true on success.
            Assert.True(CaD_Enviroment.ReadEnviromentSystemDB_FromXML(htSystemScope));

            // Connection infos are held in an array indexed by DBMacro_DB_Index, so the system
            // database is at (int)DBMacro_DB_Index.System.
            DBMacro_ConnectionInfo info = ((DBMacro_ConnectionInfo[])htSystemScope["DBMacro_ConnectionInfos"])[(int)DBMacro_DB_Index.System];
            Assert.Equal("data source=127.0.0.1,14330;initial catalog=EAPDB_System;user=eapuser;password=eappass;Connect Timeout=30;", info.ConnectionString);
            // The masked string differs only in the password, which becomes five asterisks; the
            // log string equals the plain one here.
            Assert.Equal("data source=127.0.0.1,14330;initial catalog=EAPDB_System;user=eapuser;password=*****;Connect Timeout=30;", info.ConnectionString_PasswordMask);
            Assert.Equal(info.ConnectionString, info.ConnectionString_Log);
            Assert.Equal(102, info.nLogKind_Level);
            Assert.Equal(30, info.nCommandTimeOut);
            // The information name joins the data source and catalog with "/", and both connection
            // strings are also copied into the scope under their own keys.
            Assert.Equal("127.0.0.1,14330/EAPDB_System", htSystemScope["EAPDB_System_DBNameForInfomation"]);
            Assert.Equal(info.ConnectionString, htSystemScope["EAPDB_System_ConnectionString"]);
            Assert.Equal(info.ConnectionString_PasswordMask, htSystemScope["EAPDB_System_ConnectionString_PasswordMask"]);
        }
    }
}
