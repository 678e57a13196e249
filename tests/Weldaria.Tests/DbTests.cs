/*
 * Runs xUnit tests of the DB macro classes against a local SQL Server, covering login checks,
 * reading the organization environment into the sys and app Hashtables, direct and ID-based SQL,
 * row edits with audit columns, transactions, stored procedures, logging, sequence numbers and the
 * Excel export. Every macro a test builds is given the instance's session ID and the same two
 * Hashtables. That means a login and environment read must fill them before a user-DB macro is
 * useful, and Macro enforces this through Join. Each test inserts rows under a fresh table code
 * and deletes them, and Dispose forces finalizers and clears the pools because connections stay
 * open.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Weldaria.Common.Object;
using Xunit;
using static Weldaria.Tests.TestPaths;

namespace Weldaria.Tests
{
    /// <summary>Jobs 5 to 14: login, organization environment and the DB macro, against the SQL Server stand-in
    /// (stubs/SqlServer, started here when it does not answer). Each test joins as a caller does and owns its rows
    /// (table codes made from a fresh Guid); log rows are told apart by the test's own session ID.</summary>
    public class DbTests : IDisposable
    {
        /// <summary>
        /// CAD_M_SQL row IDs that the tests pass to Fill, Execute, Fill_Schema, Fill_Cache and
        /// Fill_SP in place of SQL text. What each stored statement does is shown only by how its
        /// test uses it.
        /// </summary>
        const int SEQ = 260200001, ROWS = 260200002, CACHED = 260200003, SET_SEQ = 260200004, TOUCH_ALL = 260200005, SP = 260200006, SEQ_ALL = 260200007;
        /// <summary>
        /// Compared whole with the exception text that Update raises when the database row changed
        /// after Fill, so any change in the macro's wording fails the test.
        /// </summary>
        const string ConcurrencyMessage = "他のユーザが変更しているデータがあります。再検索してください。";
        /// <summary>
        /// Static because xUnit makes a new instance for every test, and the port probe and
        /// possible server start should run once per test process.
        /// </summary>
        static bool serverChecked;

        /// <summary>
        /// Unique per instance and handed to every macro as its session ID, so LogRows can select
        /// only the log rows this test wrote.
        /// </summary>
        readonly string session = "DbTests-" + Guid.NewGuid().ToString("N");
        /// <summary>
        /// sys receives the system and organization settings and app the logged-in user's scope;
        /// the macros keep and fill these same objects, so a later Macro call sees what Join wrote.
        /// </summary>
        readonly Hashtable sys = new Hashtable(), app = new Hashtable();

        public DbTests()
        {
            // Set before Static_Initialize and any environment read, so relative paths resolve
            // under the application folder.
            Environment.CurrentDirectory = AppPath;
            if (!serverChecked) StartServerUnlessUp();
            serverChecked = true;
            CaD_Static.Static_Initialize(AppPath);
        }

        /// <summary>The macro never closes its connections: let the pool drop the ones this test left behind.</summary>
        public void Dispose()
        {
            // Collecting and waiting for finalizers lets the connections the macro left
            // unreferenced be finalized before ClearAllPools, so the pool drops them instead of
            // keeping them for the next test.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            SqlConnection.ClearAllPools();
        }

        static void StartServerUnlessUp()
        {
            // A TCP connect is the probe: if it succeeds the server answers and the client is
            // disposed at once; a SocketException means nothing listens, so the start script runs
            // with a 300000 ms limit.
            try { using (new TcpClient("127.0.0.1", 14330)) return; } catch (SocketException) { }
            RunStub("SqlServer/start.sh", 300000);
        }

        CaD_DBMacro1_2_0_0_Login_EnviromentXML_SystemDB NewLogin()
        {
            // The System slot's settings come from the XML read into sys here, so the login macro
            // cannot reach the system database without it.
            Assert.True(CaD_Enviroment.ReadEnviromentSystemDB_FromXML(sys));
            return new CaD_DBMacro1_2_0_0_Login_EnviromentXML_SystemDB("127.0.0.1", session, "admin", "browser", "DbTests", sys, app);
        }

        /// <summary>Login as admin and read the organization's environment, as example/Program.cs does.</summary>
        CaD_DBMacro1_2_0_0_Login_EnviromentXML_SystemDB Join()
        {
            CaD_DBMacro1_2_0_0_Login_EnviromentXML_SystemDB login = NewLogin();
            string strMessage = "";
            // CheckLogin must succeed first, because it writes the user's organization into app
            // and the environment read that follows selects its M_Environment row by that
            // organization.
            Assert.True(login.CheckLogin("admin", "admin123", ref strMessage), strMessage);
            // Fills the User, User_Key and Weldaria connection infos and the organization settings
            // in sys; the Job 6 test checks each value.
            CaD_Enviroment.ReadEnviromentDBs_FromSystemDB(login, sys, app);
            return login;
        }

        CaD_DBMacro1_3_0_0_M_SQL_WeldariaDB_UserDB Macro()
        {
            // sys["Title"] is set only by the organization environment read, so a null means Join
            // has not run for this instance; Join's macro is discarded because only the filled
            // Hashtables are needed.
            if (sys["Title"] == null) Join();
            return new CaD_DBMacro1_3_0_0_M_SQL_WeldariaDB_UserDB("127.0.0.1", session, "admin", "browser", "DbTests", sys, app);
        }

        /// <summary>
        /// The prefix plus the first 12 hex digits of a new Guid, e.g. "D" gives a 13-character
        /// code, so no two runs or tests share rows.
        /// </summary>
        static string NewCode(string prefix) { return prefix + Guid.NewGuid().ToString("N").Substring(0, 12); }

        static DataTable Seq(CaD_DBMacro1_0_0_0_Functions_DBState m, DBMacro_DB_Index db, string code)
        {
            // Doubling quotes keeps codes with an apostrophe valid as literals. The table name
            // includes the slot, so reads through User and User_Key land in separate DataTables of
            // the macro's DataSet.
            return m.Fill(db, "SELECT * FROM M_SequenceManagement WHERE TableCode = '" + code.Replace("'", "''") + "' ORDER BY SequenceNo", "DT_CHECK_" + db);
        }

        static void InsertSeq(CaD_DBMacro1_0_0_0_Functions_DBState m, string code, int n)
        {
            // DeleteFlg is stored as false so the row counts as live for the queries that filter
            // on it.
            Assert.Equal(1, m.Execute(DBMacro_DB_Index.User, "INSERT INTO M_SequenceManagement (TableCode, SequenceNo, DeleteFlg) VALUES ('" + code.Replace("'", "''") + "', " + n + ", 'false')"));
        }

        DataTable LogRows(CaD_DBMacro1_0_0_0_Functions_DBState m, DBMacro_DB_Index db, string like)
        {
            // Selects only this session's rows that match the caller's LIKE pattern, ordered by
            // SEQNo so they come back in the order they were written.
            return m.Fill(db, "SELECT KindID, Description FROM [000_T_Log] WHERE SessionID = '" + session + "' AND Description LIKE '" + like + "' ORDER BY SEQNo", "DT_LOG");
        }

        static string[] Descriptions(DataTable dt) { return dt.Rows.Cast<DataRow>().Select(r => r["Description"].ToString()).ToArray(); }

        /// <summary>
        /// NPOI reads the whole file in the constructor, so the stream can be closed on return.
        /// </summary>
        static HSSFWorkbook Read(string file) { using (FileStream fs = File.OpenRead(file)) return new HSSFWorkbook(fs); }

        // Job 5
        [Fact]
        public void CheckLoginFillsTheScopeOrGivesEachMessage()
        {
            // NewLogin without Join, so app starts empty and the failed logins can be shown to
            // leave it empty.
            CaD_DBMacro1_2_0_0_Login_EnviromentXML_SystemDB login = NewLogin();
            string strMessage = "";

            // Quotes are blocked: unblocked, this user ID would match all four users ("duplicate").
            Assert.False(login.CheckLogin("x' OR 'a'='a", "pw", ref strMessage));
            Assert.StartsWith("ユーザーID が存在しません。", strMessage);
            Assert.False(login.CheckLogin("dup", "dup123", ref strMessage));
            // For a duplicate user ID the message ends with the number of matching users.
            Assert.Equal("ユーザーID が重複しています。システム管理者にユーザIDを確認してください。; Count=2", strMessage);
            Assert.False(login.CheckLogin("admin", "wrong", ref strMessage));
            Assert.StartsWith("パスワードが一致しません。", strMessage);
            Assert.False(login.CheckLogin("nogroup", "nogroup123", ref strMessage));
            Assert.StartsWith("組織ID(M_UserGroup) が存在しません。", strMessage);
            // None of the four refused logins wrote any of the user's scope into app.
            Assert.Empty(app);

            Assert.True(login.CheckLogin("admin", "admin123", ref strMessage));
            // After a successful login app holds the user's sequence number, ID, name, group and
            // organization, all as strings.
            Assert.Equal("1", app[CAD_DEFINE_M_Enviroment.USERSEQNO]);
            Assert.Equal("admin", app["UserID"]);
            Assert.Equal("Administrator", app["UserName"]);
            Assert.Equal("1", app["GroupSEQNo"]);
            Assert.Equal("1", app["OrganizationSEQNo"]);
        }

        // Job 6
        [Fact]
        public void OrganizationEnvironmentFillsTheSlotsAndTheScope()
        {
            CaD_DBMacro1_2_0_0_Login_EnviromentXML_SystemDB login = Join();

            // The infos array is indexed by the DBMacro_DB_Index value cast to int.
            DBMacro_ConnectionInfo[] infos = (DBMacro_ConnectionInfo[])sys["DBMacro_ConnectionInfos"];
            const string User = "data source=127.0.0.1,14330;initial catalog=EAPDB_User;user=eapuser;password=eappass;Connect Timeout=30;";
            // User and User_Key get the same connection string: two connections to one database.
            foreach (DBMacro_DB_Index db in new[] { DBMacro_DB_Index.User, DBMacro_DB_Index.User_Key })
            {
                Assert.Equal(User, infos[(int)db].ConnectionString);
                // Only the password value is replaced, with five asterisks.
                Assert.Equal(User.Replace("eappass", "*****"), infos[(int)db].ConnectionString_PasswordMask);
                Assert.Equal(User, infos[(int)db].ConnectionString_Log);
                Assert.Equal(102, infos[(int)db].nLogKind_Level);
                Assert.Equal(30, infos[(int)db].nCommandTimeOut);
            }
            DBMacro_ConnectionInfo weldaria = infos[(int)DBMacro_DB_Index.Weldaria];
            // The Weldaria database name carries the organization's version suffix, while its log
            // connection still points at the User database.
            Assert.Equal(User.Replace("EAPDB_User", "EAPDB_Weldaria_0000100"), weldaria.ConnectionString);
            Assert.Equal(User, weldaria.ConnectionString_Log);
            Assert.Equal(102, weldaria.nLogKind_Level);
            Assert.Equal("127.0.0.1,14330/EAPDB_User", sys["EAPDB_User_Key_DBNameForInfomation"]);
            Assert.Equal("127.0.0.1,14330/EAPDB_Weldaria_0000100", sys["EAPDB_Weldaria_DBNameForInfomation"]);
            Assert.Equal(AppPath + "Private/EAP_System/Log", sys["FilePath_Application_Organization_Temporary"]);
            Assert.Equal("/img/logo.gif", sys["URLPath_Organization_Image_LogoFileName"]);
            Assert.Equal("Weldaria", sys["Title"]);
            Assert.Equal(20, sys["SessionTimeOut"]);
            Assert.Equal(1, sys["ColorSEQNo"]);
            Assert.Equal("様", sys["LogInUser_HonorificTitle"]);
            Assert.Equal("255,0,0,0", sys["ARGB_Spread_Sheet_ColumnHeader_DefaultStyle_ForeColor"]);
            Assert.Equal("255,204,255,204", sys["ARGB_Spread_Sheet_ColumnHeader_DefaultStyle_BackColor"]);

            // A database whose name lacks the program's Weldaria version is refused.
            Assert.Equal(1, login.Execute(DBMacro_DB_Index.System, "UPDATE M_Environment SET EAPDB_Weldaria_DBName = 'EAPDB_Weldaria_0000099' WHERE OrganizationSEQNo = 1"));
            try
            {
                Exception ex = Assert.Throws<Exception>(() => CaD_Enviroment.ReadEnviromentDBs_FromSystemDB(login, sys, app));
                Assert.Contains("DBバージョンが違う", ex.Message);
            }
            finally
            {
                login.Execute(DBMacro_DB_Index.System, "UPDATE M_Environment SET EAPDB_Weldaria_DBName = 'EAPDB_Weldaria_0000100' WHERE OrganizationSEQNo = 1");
            }
            // An organization without an M_Environment row is refused.
            app["OrganizationSEQNo"] = "99";
            Exception missing = Assert.Throws<Exception>(() => CaD_Enviroment.ReadEnviromentDBs_FromSystemDB(login, sys, app));
            Assert.Contains("M_Enviromentテーブルに該当がありません", missing.Message);
        }

        // Job 7
        [Fact]
        public void DirectSqlFillExecuteAndDataSet()
        {
            CaD_DBMacro1_3_0_0_M_SQL_WeldariaDB_UserDB m = Macro();
            string code = NewCode("D");

            InsertSeq(m, code, 7);
            // Fill returns the DataTable named by its third argument and keeps it in the slot's
            // DataSet, as the Assert.Same below confirms.
            DataTable dt = m.Fill(DBMacro_DB_Index.User, "SELECT TableCode, SequenceNo, DeleteFlg FROM M_SequenceManagement WHERE TableCode = '" + code + "'", "DT_DIRECT");
            Assert.Equal(1, dt.Rows.Count);
            Assert.Equal(7, dt.Rows[0]["SequenceNo"]);
            // The DeleteFlg column reads back as a bool, not as the string used in the INSERT.
            Assert.False((bool)dt.Rows[0]["DeleteFlg"]);
            Assert.Same(dt, m.GetDataSet(DBMacro_DB_Index.User).Tables["DT_DIRECT"]);

            // A failing statement raises the server's error and leaves the slot usable.
            Assert.ThrowsAny<SqlException>(() => m.Execute(DBMacro_DB_Index.User, "UPDATE NoSuchTable SET x = 1"));
            // The same slot runs the cleanup after the failed statement, which shows it still
            // works.
            Assert.Equal(1, m.Execute(DBMacro_DB_Index.User, "DELETE FROM M_SequenceManagement WHERE TableCode = '" + code + "'"));
            Assert.Equal(0, Seq(m, DBMacro_DB_Index.User, code).Rows.Count);
            // An empty DataTable name is refused with an exception.
            Assert.Contains("Data TableNameに名前を指定してください", Assert.Throws<Exception>(() => m.Fill(DBMacro_DB_Index.User, "SELECT 1", "")).Message);
        }

        // Job 8
        [Fact]
        public void SqlByIdWithConditionsSchemaAndCache()
        {
            CaD_DBMacro1_3_0_0_M_SQL_WeldariaDB_UserDB m = Macro();
            string code = NewCode("E'");   // the conditions are values: an apostrophe stays data
            InsertSeq(m, code, 1);

            // The schema comes with its key (the command builder of Update needs it) and no rows.
            m.Fill_Schema(ROWS);
            // Tables(id) gives the DataTable that Fill_Schema made for that SQL ID: ten columns,
            // SEQNo as its key, no rows.
            DataTable dt = m.Tables(ROWS);
            Assert.Equal(0, dt.Rows.Count);
            Assert.Equal(10, dt.Columns.Count);
            Assert.Equal("SEQNo", Assert.Single(dt.PrimaryKey).ColumnName);

            // Filling by ID refills that same DataTable rather than making a new one; the
            // condition array must match the statement's ? count, as the two-value call below
            // shows.
            Assert.Same(dt, m.Fill(ROWS, new[] { code }));
            Assert.Equal(code, Assert.Single(dt.Select())["TableCode"]);

            // SET_SEQ takes its conditions in order: the new sequence number, then the table code.
            Assert.Equal(1, m.Execute(SET_SEQ, new[] { "4321", code }));
            Assert.Equal(4321, Seq(m, DBMacro_DB_Index.User, code).Rows[0]["SequenceNo"]);
            int nLive = m.Fill(DBMacro_DB_Index.User, "SELECT SEQNo FROM M_SequenceManagement WHERE DeleteFlg = 'false'", "DT_LIVE").Rows.Count;
            // TOUCH_ALL affects every live row, so its count equals the number of live rows
            // counted just before, and it writes "system" as UpdateUser.
            Assert.Equal(nLive, m.Execute(TOUCH_ALL));
            Assert.Equal("system", Seq(m, DBMacro_DB_Index.User, code).Rows[0]["UpdateUser"]);

            // Rows marked IsCache are read once, when CAD_M_SQL is first read; others are not cached.
            // Fill_Cache may be the process's first call: the statics are cleared as at a start.
            foreach (string name in new[] { "Static_m_ht_CacheTable", "Static_m_dt_CAD_M_SQL" })
                typeof(CaD_DBMacro1_0_0_0_Functions_DBState).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            DataTable cache = m.Fill_Cache(CACHED);
            Assert.True(cache.Rows.Count >= 3);
            Assert.Equal(new[] { "TableCode", "SequenceNo" }, new[] { cache.Columns[0].ColumnName, cache.Columns[1].ColumnName });
            // An ID not marked IsCache gives null from Fill_Cache.
            Assert.Null(m.Fill_Cache(ROWS));
            // A Fill by ID of the cached statement still queries the database and finds the row
            // inserted above.
            Assert.Single(m.Fill(CACHED).Select("TableCode = '" + code.Replace("'", "''") + "'"));

            Assert.Contains("?の数と条件の数が一致していません", Assert.Throws<Exception>(() => m.Fill(ROWS, new[] { "a", "b" })).Message);
            // ID 999 matches no CAD_M_SQL row, so the lookup does not find exactly one.
            Assert.Contains("CAD_M_SQL に1件以外がみつかりました", Assert.Throws<Exception>(() => m.Fill(999)).Message);
            m.Execute(DBMacro_DB_Index.User, "DELETE FROM M_SequenceManagement WHERE TableCode = '" + code.Replace("'", "''") + "'");
        }

        // Job 8: CAD_M_SQL rows marked IsRowRock select WITH (XLOCK,ROWLOCK): another writer waits for the transaction.
        [Fact]
        public async Task RowLockOfIsRowRockHoldsTheRowUntilTheTransactionEnds()
        {
            // Two macros with separate connections but the same session ID, so one can block the
            // other.
            CaD_DBMacro1_3_0_0_M_SQL_WeldariaDB_UserDB m = Macro(), other = Macro();
            string code = NewCode("L");
            InsertSeq(m, code, 1);

            // The SEQ fill runs inside this User_Key transaction, and its row lock is held until
            // the rollback.
            m.BeginTran_ReadCommitted(DBMacro_DB_Index.User_Key);
            Assert.Single(m.Fill(SEQ, new[] { code }).Select());
            // The write goes through the other macro's User slot, a separate connection, so it
            // must wait for the lock.
            Task<int> write = Task.Run(() => other.Execute(DBMacro_DB_Index.User, "UPDATE M_SequenceManagement SET SequenceNo = 2 WHERE TableCode = '" + code + "'"));
            // If the delay finishes first, the write is still blocked after 1.5 s.
            Assert.NotSame(write, await Task.WhenAny(write, Task.Delay(1500)));   // the row is locked
            m.RollbackTran(DBMacro_DB_Index.User_Key);
            // After the rollback releases the lock, the write must finish within 15 s and report
            // one row.
            Assert.Same(write, await Task.WhenAny(write, Task.Delay(15000)));
            Assert.Equal(1, await write);
            Assert.Single(m.Fill(SEQ_ALL).Select("TableCode = '" + code + "'"));   // the table name may end the SQL
            m.Execute(DBMacro_DB_Index.User, "DELETE FROM M_SequenceManagement WHERE TableCode = '" + code + "'");
        }

        // Job 9
        [Fact]
        public void RowEditsAndUpdateSetTheAuditColumns()
        {
            CaD_DBMacro1_3_0_0_M_SQL_WeldariaDB_UserDB m = Macro();
            string code = NewCode("U");
            // Starts the allowed window two seconds early, so server and client clocks may differ
            // slightly.
            DateTime start = DateTime.Now.AddSeconds(-2);

            // A Fill that matches nothing still prepares the ID's table, so rows can be added to
            // it.
            Assert.Empty(m.Fill(ROWS, new[] { code }).Select());
            DataRow added = m.AddDataRow(ROWS);
            added["TableCode"] = code; added["SequenceNo"] = 2; added["DeleteFlg"] = false;
            // Index 0 places the new row before the appended one, as the Assert.Same checks.
            DataRow inserted = m.InsertDataRow(ROWS, 0);
            inserted["TableCode"] = code; inserted["SequenceNo"] = 1; inserted["DeleteFlg"] = false;
            Assert.Same(inserted, m.Tables(ROWS).Rows[0]);
            // Update writes both added rows and returns how many it wrote.
            Assert.Equal(2, m.Update(ROWS));

            DataTable dt = m.Fill(ROWS, new[] { code });
            Assert.Equal(2, dt.Rows.Count);
            foreach (DataRow row in dt.Rows)
            {
                // New rows get AddNew* audit values, "1" being the user sequence number Job 5
                // shows for the admin, and no UpdateUser.
                Assert.Equal("1", row["AddNewUser"]);
                Assert.InRange((DateTime)row["AddNewDate"], start, DateTime.Now.AddSeconds(2));
                Assert.Equal(DBNull.Value, row["UpdateUser"]);
            }
            // A changed row gets Update*, a row flagged deleted gets Delete* instead.
            DataRow first = dt.Select("SequenceNo = 1")[0], second = dt.Select("SequenceNo = 2")[0];
            first["SequenceNo"] = 10;
            second["DeleteFlg"] = true;
            Assert.Equal(2, m.Update(ROWS));
            dt = Seq(m, DBMacro_DB_Index.User, code);
            // Seq orders by SequenceNo, so row 0 is the deleted row (2) and row 1 the changed row
            // (10→10): each got only its own audit pair.
            Assert.Equal(new object[] { 2, DBNull.Value, "1", true }, new[] { dt.Rows[0]["SequenceNo"], dt.Rows[0]["UpdateUser"], dt.Rows[0]["DeleteUser"], dt.Rows[0]["DeleteFlg"] });
            Assert.IsType<DateTime>(dt.Rows[0]["DeleteDate"]);
            Assert.Equal(new object[] { 10, "1", DBNull.Value }, new[] { dt.Rows[1]["SequenceNo"], dt.Rows[1]["UpdateUser"], dt.Rows[1]["DeleteUser"] });
            Assert.IsType<DateTime>(dt.Rows[1]["UpdateDate"]);

            m.Fill(ROWS, new[] { code });
            // Deletes one of the two filled rows; after Update one row remains in the database.
            m.DeleteDataRow(ROWS, 0);
            Assert.Equal(1, m.Update(ROWS));
            Assert.Equal(1, Seq(m, DBMacro_DB_Index.User, code).Rows.Count);
            // DataTableClear empties the local table only; the database row counted above stays.
            m.DataTableClear(ROWS);
            Assert.Empty(m.Tables(ROWS).Select());

            // Changed by someone else between Fill and Update.
            m.Fill(ROWS, new[] { code });
            // Another macro changes the row after this Fill, so the local copy is out of date.
            Assert.Equal(1, Macro().Execute(DBMacro_DB_Index.User, "UPDATE M_SequenceManagement SET SequenceNo = 99 WHERE TableCode = '" + code + "'"));
            m.Tables(ROWS).Rows[0]["SequenceNo"] = 11;
            // Update refuses the stale row, and the database keeps the other writer's 99.
            Assert.Equal(ConcurrencyMessage, Assert.Throws<Exception>(() => m.Update(ROWS)).Message);
            Assert.Equal(99, Seq(m, DBMacro_DB_Index.User, code).Rows[0]["SequenceNo"]);
            m.Execute(DBMacro_DB_Index.User, "DELETE FROM M_SequenceManagement WHERE TableCode = '" + code + "'");
        }

        // Job 10: the User_Key slot is a second connection to the same database, so it sees committed data only.
        [Fact]
        public void TransactionsRollBackCommitAndNeedABegin()
        {
            CaD_DBMacro1_3_0_0_M_SQL_WeldariaDB_UserDB m = Macro();
            string code = NewCode("X");
            // {0} takes the sequence number through string.Format.
            string update = "UPDATE M_SequenceManagement SET SequenceNo = {0} WHERE TableCode = '" + code + "'";
            InsertSeq(m, code, 1);

            m.BeginTran_ReadCommitted(DBMacro_DB_Index.User);
            m.Execute(DBMacro_DB_Index.User, string.Format(update, 555));
            // The User connection sees its own uncommitted 555, while User_Key still reads the
            // committed 1.
            Assert.Equal(555, Seq(m, DBMacro_DB_Index.User, code).Rows[0]["SequenceNo"]);
            Assert.Equal(1, Seq(m, DBMacro_DB_Index.User_Key, code).Rows[0]["SequenceNo"]);
            m.RollbackTran(DBMacro_DB_Index.User);
            Assert.Equal(1, Seq(m, DBMacro_DB_Index.User, code).Rows[0]["SequenceNo"]);

            // The same check with a snapshot transaction, this time committed: User_Key sees 777
            // only after CommitTran.
            m.BeginTran_Snapshot(DBMacro_DB_Index.User);
            m.Execute(DBMacro_DB_Index.User, string.Format(update, 777));
            Assert.Equal(1, Seq(m, DBMacro_DB_Index.User_Key, code).Rows[0]["SequenceNo"]);
            m.CommitTran(DBMacro_DB_Index.User);
            Assert.Equal(777, Seq(m, DBMacro_DB_Index.User_Key, code).Rows[0]["SequenceNo"]);

            // With no transaction open on the slot, both CommitTran and RollbackTran throw.
            Assert.Contains("トランザクションが開始されていません", Assert.Throws<Exception>(() => m.CommitTran(DBMacro_DB_Index.User)).Message);
            Assert.Contains("トランザクションが開始されていません", Assert.Throws<Exception>(() => m.RollbackTran(DBMacro_DB_Index.User)).Message);
            m.Execute(DBMacro_DB_Index.User, "DELETE FROM M_SequenceManagement WHERE TableCode = '" + code + "'");
        }

        // Job 11: usp_SequenceList returns the rows whose TableCode starts with @TableCode; its return value is their count.
        [Fact]
        public void StoredProcedureGivesRowsAndReturnValue()
        {
            CaD_DBMacro1_3_0_0_M_SQL_WeldariaDB_UserDB m = Macro();
            // Counts live rows, including those with a null DeleteFlg: the procedure called
            // without @TableCode returns all of them.
            int nAll = m.Fill(DBMacro_DB_Index.User, "SELECT SEQNo FROM M_SequenceManagement WHERE DeleteFlg IS NULL OR DeleteFlg = 'false'", "DT_LIVE").Rows.Count;
            int nT00 = m.Fill(DBMacro_DB_Index.User, "SELECT SEQNo FROM M_SequenceManagement WHERE TableCode LIKE 'T00%' AND DeleteFlg = 'false'", "DT_LIVE").Rows.Count;
            Assert.True(nT00 >= 3);
            int nReturn = -1;

            // Without parameters the return value and the row count both equal the live total.
            m.Fill_SP(SP, ref nReturn);
            Assert.Equal(nAll, nReturn);
            Assert.Equal(nAll, m.Tables(SP).Rows.Count);
            // Parameters come as parallel arrays of values, names and SQL types.
            m.Fill_SP(SP, new[] { "T00" }, new[] { "@TableCode" }, new[] { SqlDbType.VarChar }, ref nReturn);
            Assert.Equal(nT00, nReturn);
            // The first row returned for the prefix is T001.
            Assert.Equal("T001", m.Tables(SP).Rows[0]["TableCode"]);

            nReturn = -1;
            m.Execute_SP(SP, ref nReturn);
            Assert.Equal(nAll, nReturn);
            // The prefix T002 matches exactly one row.
            m.Execute_SP(SP, new[] { "T002" }, new[] { "@TableCode" }, new[] { SqlDbType.VarChar }, ref nReturn);
            Assert.Equal(1, nReturn);
        }

        // Job 12 / issue 5.1: the level (102, from the settings for System and from M_Environment for User) filters the DB log;
        // a slot that cannot be opened falls back to the text log.
        [Fact]
        public void LogLoggingWritesByLevelOrFallsBackToTheTextLog()
        {
            // Before login and environment read, the User slot has no connection info, so the
            // entry goes to the text log; the path returned is read as a file.
            CaD_DBMacro1_2_0_0_Login_EnviromentXML_SystemDB login = NewLogin();
            login.Log_Logging(DBMacro_DB_Index.User, CAD_DEFINE_M_Log_KindID.ERROR, CAD_DEFINE_M_Log_CategoryID.OTHER, CAD_DEFINE_M_Log_DETAILID.NOTHING, "fallback " + session, null);
            Assert.Contains("Description=fallback " + session, File.ReadAllText(CaD_TextLog.Static_Log_Logging_Text_GetDirectory()));

            string strMessage = "";
            Assert.True(login.CheckLogin("admin", "admin123", ref strMessage));
            CaD_Enviroment.ReadEnviromentDBs_FromSystemDB(login, sys, app);
            CaD_DBMacro1_3_0_0_M_SQL_WeldariaDB_UserDB m = Macro();
            // Pairs each macro with the slot whose level is tested: System through the login
            // macro, User through the user-DB macro.
            foreach (var pair in new[] { Tuple.Create((CaD_DBMacro1_0_0_0_Functions_DBState)login, DBMacro_DB_Index.System), Tuple.Create((CaD_DBMacro1_0_0_0_Functions_DBState)m, DBMacro_DB_Index.User) })
            {
                foreach (CAD_DEFINE_M_Log_KindID kind in new[] { CAD_DEFINE_M_Log_KindID.INFO, CAD_DEFINE_M_Log_KindID.INFO_IMPORTANT, CAD_DEFINE_M_Log_KindID.ERROR })
                    pair.Item1.Log_Logging(pair.Item2, kind, CAD_DEFINE_M_Log_CategoryID.OTHER, CAD_DEFINE_M_Log_DETAILID.NOTHING, "level " + kind, null);
                DataTable dt = LogRows(pair.Item1, pair.Item2, "level %");
                Assert.Equal(new[] { "level INFO_IMPORTANT", "level ERROR" }, Descriptions(dt));
                // The ERROR row is stored with KindID 301.
                Assert.Equal(301, dt.Rows[1]["KindID"]);
            }
        }

        // Job 12 / issue 5.2: each label carries its own database's (masked) connection string.
        [Fact]
        public void LogLoggingConnectionStringLabelsEachDatabase()
        {
            CaD_DBMacro1_3_0_0_M_SQL_WeldariaDB_UserDB m = Macro();
            // One call writes a labelled row for each of the three databases into the User log, in
            // the order System, User, Weldaria.
            m.Log_Logging_ConnectionString(DBMacro_DB_Index.User);

            DataTable dt = LogRows(m, DBMacro_DB_Index.User, "Connection String;%");
            const string Masked = "data source=127.0.0.1,14330;initial catalog={0};user=eapuser;password=*****;Connect Timeout=30;";
            // The User label is padded with extra spaces, and the expected text must match it
            // exactly.
            Assert.Equal(new[] { "Connection String; EAPDB_System; " + string.Format(Masked, "EAPDB_System"),
                                 "Connection String; EAPDB_User;   " + string.Format(Masked, "EAPDB_User"),
                                 "Connection String; EAPDB_Weldaria; " + string.Format(Masked, "EAPDB_Weldaria_0000100") },
                         Descriptions(dt));
        }

        // Job 13
        [Fact]
        public void GetSEQNoHandsOutConsecutiveNumbersAndFilePaths()
        {
            CaD_DBMacro1_3_0_0_M_SQL_WeldariaDB_UserDB m = Macro();

            // Each call hands out the next number and leaves the stored SequenceNo one higher:
            // after n2 the table holds n2 + 1.
            int n1 = m.GetSEQNo("T003"), n2 = m.GetSEQNo("T003");
            Assert.Equal(n1 + 1, n2);
            Assert.Equal(n2 + 1, Seq(m, DBMacro_DB_Index.User, "T003").Rows[0]["SequenceNo"]);
            // An unknown table code fails and rolls back, and the next number still comes.
            Assert.ThrowsAny<Exception>(() => m.GetSEQNo("NO_SUCH_CODE"));
            Assert.Equal(n2 + 1, m.GetSEQNo("T003"));

            Assert.Equal(AppPath + "Private/Enviroment", m.GetFilePath_Application_Template());
            Assert.Equal(AppPath + "Private/Enviroment", m.GetFilePath_Application_Organization_Template());
            Assert.Equal(AppPath + "Private/EAP_System/Log", m.GetFilePath_Application_Organization_Temporary());
            Assert.Equal("Private/EAP_System/Enviroment", m.GetFilePath_Organization_ImageData());
            Assert.Equal("Private/EAP_System/Log", m.GetFilePath_Organization_ImageData_Trush());
            // A temporary file name is the base name followed by _1_1_ and fourteen digits, inside
            // the organization's temporary folder.
            Assert.Matches("^" + AppPath + @"Private/EAP_System/Log/list_1_1_\d{14}\.xls$", m.GetFilePath_Application_Organization_Temporary_FileName("list.xls"));
        }

        // Job 14 / issue 5.4 and 5.5: the 1.3.1 macro made by its constructor writes the sheets, returns 0 and saves .xls.
        [Fact]
        public void DBToExcelFromSqlIdsAndDataTablesIntoTheTemplatesSheets()
        {
            // Called only so Join has filled sys and app, which the SpreadGear constructor needs.
            Macro();
            CaD_DBMacro1_3_1_0_SpreadGear m = new CaD_DBMacro1_3_1_0_SpreadGear("127.0.0.1", session, "admin", "browser", "DbTests", sys, app);
            // A folder named after the session keeps this run's files apart; the finally deletes
            // it.
            string dir = Path.Combine(Path.GetTempPath(), session), template = Path.Combine(dir, "template.xls"), out1 = Path.Combine(dir, "1.xls"), out2 = Path.Combine(dir, "2.xls");
            Directory.CreateDirectory(dir);
            try
            {
                HSSFWorkbook t = new HSSFWorkbook();
                foreach (string name in new[] { "Seq", "Cache", "Other" }) t.CreateSheet(name);
                // Row index 29 (sheet row 30) holds "old", which shows whether the export cleared
                // the sheet.
                t.GetSheet("Seq").CreateRow(29).CreateCell(0).SetCellValue("old");
                using (FileStream fs = File.Create(template)) t.Write(fs);

                // From SQL ids with conditions; clear, autofit, protect.
                Assert.Equal(0, m.DBToExcel(null, new[] { ROWS, CACHED }, new[] { new[] { "T002" }, null }, new[] { "Seq", "Cache" }, template, out1, true, true, true));
                DataTable seq = CaD_DBMacro1_3_1_0_SpreadGear.Static_ExcelToDataTable(out1, "Seq", true);
                Assert.Equal("T002", Assert.Single(seq.Select())["TableCode"]);   // "old" in row 30 was cleared
                // With the header row read as names, the Seq sheet has the ID's ten columns.
                Assert.Equal(10, seq.Columns.Count);
                Assert.Equal(m.Fill(CACHED).Rows.Count, CaD_DBMacro1_3_1_0_SpreadGear.Static_ExcelToDataTable(out1, "Cache", true).Rows.Count);
                HSSFWorkbook r1 = Read(out1);
                // Protection covers every sheet, including Other, which got no data.
                foreach (string name in new[] { "Seq", "Cache", "Other" }) Assert.True(r1.GetSheet(name).Protect, name);
                // NPOI widths are in 1/256 of a character, so a width other than
                // DefaultColumnWidth * 256 shows that autofit ran.
                Assert.NotEqual(r1.GetSheet("Seq").DefaultColumnWidth * 256, r1.GetSheet("Seq").GetColumnWidth(0));

                // From a DataTable, nothing else.
                DataTable dt = new DataTable();
                dt.Columns.Add("Code"); dt.Columns.Add("Amount", typeof(int));
                dt.Rows.Add("A", 5);
                Assert.Equal(0, m.DBToExcel(new[] { dt }, null, null, new[] { "Seq" }, template, out2, false, false, false));
                DataTable plain = CaD_DBMacro1_3_1_0_SpreadGear.Static_ExcelToDataTable(out2, "Seq", false);
                // Read without header, row 0 holds the column names, row 1 the data, and row 29
                // keeps "old" because clear was false.
                Assert.Equal(new object[] { "Code", "A", "old" }, new[] { plain.Rows[0][0], plain.Rows[1][0], plain.Rows[29][0] });
                Assert.Equal("5", plain.Rows[1][1].ToString());
                ISheet s2 = Read(out2).GetSheet("Seq");
                Assert.False(s2.Protect);
                Assert.Equal(s2.DefaultColumnWidth * 256, s2.GetColumnWidth(0));

                // A sheet missing from the template aborts the export: nothing is saved.
                string out3 = Path.Combine(dir, "3.xls");
                // The missing sheet's name is in the message, and the output file is never
                // created.
                Assert.Contains("SheetName=Nope", Assert.Throws<Exception>(() => m.DBToExcel(new[] { dt }, null, null, new[] { "Nope" }, template, out3, false, false, false)).Message);
                Assert.False(File.Exists(out3));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
