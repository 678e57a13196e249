/*
 * Tests the LDAP directory wrapper and the user management control against a slapd that the class
 * fixture restarts. The first two tests call CaD_DirectoryManager directly: filters, properties to
 * load, row limits, the RootDSE and bind checks. The last two put the control on a shown Form
 * through Host, click its buttons and read results from its SpreadsheetGear sheet. Host installs
 * the Queue context and a timer that answers message boxes, and Press pumps both until the
 * expected message appears, so the control's worker callbacks run on the test thread.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;
using Weldaria.Common.Object;
using Weldaria.Win.UserControl;
using Xunit;

namespace Weldaria.Tests
{
    /// <summary>Restarts the slapd of stubs/ldap once for the class, so every run starts from users.ldif.</summary>
    public class LdapRestart
    {
        /// <summary>
        /// xUnit creates this fixture once before the class's tests; the script gets 60000 ms.
        /// </summary>
        public LdapRestart() { TestPaths.RunStub("ldap/start.sh", 60000); }
    }

    // Jobs 17 (CaD_DirectoryManager) and 27 (CaD_UC_SpUserManagement) against the slapd stand-in.
    public class DirectoryTests : IClassFixture<LdapRestart>
    {
        const string Server = "127.0.0.1:3890";
        const string Users = "LDAP://" + Server + "/CN=Users,DC=weldaria,DC=test";

        /// <summary>
        /// Runs FindAll with the current filter and returns each result's first samaccountname
        /// sorted, so the server's order does not matter; the result collection is disposed.
        /// </summary>
        static List<string> Accounts(CaD_DirectoryManager dm)
        {
            using (SearchResultCollection rs = dm.FindAll())
                return rs.Cast<SearchResult>().Select(r => (string)r.Properties["samaccountname"][0]).OrderBy(s => s).ToList();
        }

        [Fact]
        public void DirectoryManager_SearchesWithEachFilter()
        {
            using (CaD_DirectoryManager dm = new CaD_DirectoryManager(Users, "Administrator", "Admin#123"))
            {
                Assert.Equal(Users, dm.GetDirectoryPath());
                Assert.Equal(Server + "/CN=Users,DC=weldaria,DC=test", dm.GetFormatDirectoryPath());

                // Only these two properties are loaded; the empty displayname check below relies
                // on that.
                dm.SetPropertiesToLoad(new[] { "samaccountname", "mail" });
                dm.SetFilterUserAccounts();
                Assert.Equal(new[] { "Administrator", "hanako", "jiro", "taro" }, Accounts(dm));
                SearchResult taro = dm.FindAll().Cast<SearchResult>().Single(r => "taro".Equals(r.Properties["samaccountname"][0]));
                Assert.Equal("taro@weldaria.test", taro.Properties["mail"][0]);
                Assert.Empty(taro.Properties["displayname"]);   // only the properties asked for

                dm.SetFilterUserAccountName("hanako");
                Assert.EndsWith("/CN=hanako,CN=Users,DC=weldaria,DC=test", (string)dm.FindOne().Properties["adspath"][0]);
                dm.SetFilterUserAccountName("*a*");               // escaped: no wildcard
                Assert.Null(dm.FindOne());

                dm.SetFilterSamAccountName(false, "jiro");
                Assert.Equal(new[] { "jiro" }, Accounts(dm));
                dm.SetFilterSamAccountNamePrifix(true, "ta");
                Assert.Equal(new[] { "taro" }, Accounts(dm));
                // An empty prefix matches all four accounts.
                dm.SetFilterSamAccountNamePrifix(false, "");
                Assert.Equal(4, Accounts(dm).Count);
            }
            // The extra int argument caps how many results FindAll returns.
            using (CaD_DirectoryManager dm = new CaD_DirectoryManager(Users, 2, "Administrator", "Admin#123"))
            {
                dm.SetFilterUserAccounts();
                Assert.Equal(2, dm.FindAll().Count);              // nMaxRow limits FindAll
            }
            using (CaD_DirectoryManager dm = new CaD_DirectoryManager(CaD_DirectoryManager.GetLDAPRootDSE()))
            {
                dm.SetFilterFolderAndOUs();
                // Each search base is reduced to its first RDN: the last path segment split at the
                // first comma.
                Assert.Equal(new[] { "CN=Computers", "CN=Users", "OU=Sales" },
                    dm.FindAll().Cast<SearchResult>().Select(r => ((string)r.Properties["adspath"][0]).Split('/').Last().Split(',')[0]).OrderBy(s => s));
            }
        }

        [Fact]
        public void DirectoryManager_NTAuthenticationAndRootDSE()
        {
            // Only the account's own password binds; a wrong password and an unknown account both
            // fail.
            Assert.True(CaD_DirectoryManager.NTAuthentication(Server, "jiro", "Jiro#123"));
            Assert.False(CaD_DirectoryManager.NTAuthentication(Server, "jiro", "Taro#123"));
            Assert.False(CaD_DirectoryManager.NTAuthentication(Server, "nobody", "Jiro#123"));
            Assert.Equal("LDAP://DC=weldaria,DC=test", CaD_DirectoryManager.GetLDAPRootDSE());
        }

        /// <summary>The control on a shown Form with the template beside the executable; a UI timer
        /// answers every MessageBox with OK and keeps its text.</summary>
        sealed class Host : IDisposable
        {
            public readonly Form Form = new Form { Text = "UserManagement" };
            public readonly CaD_UC_SpUserManagement Uc = new CaD_UC_SpUserManagement { Dock = DockStyle.Fill, NTAccount = "Administrator" };
            public readonly List<string> Messages = new List<string>();
            /// <summary>
            /// Every 50 ms the tick closes whatever message boxes are open.
            /// </summary>
            readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            /// <summary>
            /// Captured so Dispose can put back the context that was current before Host.
            /// </summary>
            readonly SynchronizationContext old = SynchronizationContext.Current;
            readonly Queue queue = new Queue();
            /// <summary>
            /// The template has to sit beside the executable; it is copied there and deleted in
            /// Dispose.
            /// </summary>
            readonly string template = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "UserManagementDesiner.xlsx");

            public Host()
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UserManagementDesiner.xlsx"), template, true);
                Uc.NTPassword = "Admin#123";
                Form.Controls.Add(Uc);
                Form.Show();
                // Turned off after Show so WinForms does not install its own context over the
                // queue set next.
                WindowsFormsSynchronizationContext.AutoInstall = false;
                SynchronizationContext.SetSynchronizationContext(queue);
                timer.Tick += (s, e) =>
                {
                    // Any open form other than the host is treated as a message box: its text
                    // comes from a private msgbox_text field when the type has one, else from its
                    // title, and setting DialogResult closes it with OK.
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != Form).ToList())
                    {
                        FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        Messages.Add(text == null ? f.Text : (string)text.GetValue(f));
                        f.DialogResult = DialogResult.OK;
                    }
                };
                timer.Start();
            }

            /// <summary>
            /// Searches all nested controls; Single throws when the name is missing or repeated.
            /// </summary>
            public T Find<T>(string name) where T : Control { return (T)Uc.Controls.Find(name, true).Single(); }
            public WorkbookView View { get { return Find<WorkbookView>("workbookView1"); } }

            /// <summary>Clicks the button and pumps the UI thread until a message holding expected
            /// appears and the buttons are enabled again.</summary>
            public void Press(string button, string expected)
            {
                // Messages recorded before the click are skipped, so an old message cannot satisfy
                // the wait.
                int seen = Messages.Count;
                Find<Button>(button).PerformClick();
                DateTime end = DateTime.Now.AddSeconds(30);
                // Waits for both a new matching message and the button enabled again, so the
                // worker has fully finished.
                while (!(Messages.Skip(seen).Any(m => m.Contains(expected)) && Find<Button>(button).Enabled))
                {
                    // Fails after 30 s and lists the messages seen since the click.
                    Assert.True(DateTime.Now < end, "no '" + expected + "' after " + button + ": " + string.Join(" | ", Messages.Skip(seen)));
                    // Runs the callbacks posted to the queue, then lets WinForms process its
                    // messages, including the timer's ticks.
                    queue.Run();
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
            }

            public void Dispose()
            {
                timer.Dispose();
                Form.Dispose();
                // Undoes Host's setup: restores the earlier context and AutoInstall, then removes
                // the copied template.
                SynchronizationContext.SetSynchronizationContext(old);
                WindowsFormsSynchronizationContext.AutoInstall = true;
                File.Delete(template);
            }
        }

        /// <summary>Runs the worker's progress and completion on the test thread, whichever thread xunit gives
        /// the test (Mono's WinForms context posts to the thread that first made it).</summary>
        sealed class Queue : SynchronizationContext
        {
            readonly System.Collections.Concurrent.ConcurrentQueue<Action> actions = new System.Collections.Concurrent.ConcurrentQueue<Action>();
            /// <summary>
            /// Post only queues the callback; nothing runs until Press calls Run on the test
            /// thread.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) { actions.Enqueue(() => d(state)); }
            /// <summary>
            /// Drains until empty, so callbacks queued while others run also execute in this call.
            /// </summary>
            public void Run() { Action a; while (actions.TryDequeue(out a)) a(); }
        }

        /// <summary>
        /// Looks in column 2 of rows 9 to 19 for the account name and throws when it is not there.
        /// </summary>
        static int Row(IWorksheet ws, string account)
        {
            for (int r = 9; r < 20; r++)
                if (account.Equals(ws.Cells[r, 2].Value)) return r;
            throw new Exception("no row for " + account);
        }

        [Fact]
        public void UserManagement_ListsUsersWithAndWithoutDetail()
        {
            using (Host h = new Host())
            {
                // With no DirectoryPath the control only reports the missing directory and creates
                // no sheet.
                h.Press("buttonListUser", "ディレクトリを選択");   // no DirectoryPath: nothing runs
                Assert.Null(h.View.ActiveWorksheet);

                h.Uc.DirectoryPath = Users;
                h.Press("buttonListUser", "4個の処理を完了しました。");
                IWorksheet ws = h.View.ActiveWorksheet;
                // The directory path goes in cell (6,2) and a timestamp in (2,2); the user rows
                // start at row 9, numbered from 1 in column 0.
                Assert.Equal(Users, ws.Cells[6, 2].Value);
                Assert.IsType<DateTime>(ws.Cells[2, 2].Value);
                Assert.Equal(new[] { 1, 2, 3, 4 }, Enumerable.Range(9, 4).Select(r => Convert.ToInt32(ws.Cells[r, 0].Value)));
                int t = Row(ws, "taro");
                // Columns 1, 2, 6, 7 and 8 hold path, account, display name, mail and detail;
                // detail stays empty unless the checkbox is on.
                Assert.Equal(new object[] { "/Users", "taro", "Yamada Taro", "taro@weldaria.test", null },
                    new[] { 1, 2, 6, 7, 8 }.Select(c => ws.Cells[t, c].Value));
                Assert.Null(ws.Cells[Row(ws, "Administrator"), 6].Value);   // no displayName: only that cell blank

                h.Find<CheckBox>("checkBoxDetailInfomation").Checked = true;
                h.Press("buttonListUser", "4個の処理を完了しました。");
                // Listing again creates a new sheet rather than overwriting the old one.
                Assert.NotSame(ws, h.View.ActiveWorksheet);
                ws = h.View.ActiveWorksheet;
                t = Row(ws, "hanako");
                Assert.Equal("Suzuki Hanako", ws.Cells[t, 6].Value);
                string detail = (string)ws.Cells[t, 8].Value;
                Assert.Contains("[mail=hanako@weldaria.test]", detail);
                Assert.Contains("[sn=Suzuki]", detail);
                Assert.Contains("[adspath=" + Users.Replace("CN=Users", "CN=hanako,CN=Users") + "]", detail);
            }
        }

        [Fact]
        public void UserManagement_UpdatesPasswordAndPwdLastSetFromRows()
        {
            using (Host h = new Host())
            {
                h.Uc.DirectoryPath = Users;
                h.Press("buttonListUser", "4個の処理を完了しました。");
                IWorksheet ws = h.View.ActiveWorksheet;
                int taro = Row(ws, "taro"), hanako = Row(ws, "hanako"), jiro = Row(ws, "jiro"), admin = Row(ws, "Administrator");
                // Cells are edited only while holding the view's lock, and the finally always
                // releases it.
                h.View.GetLock();
                try
                {
                    // Column 3 takes the new password and column 4 the pwdLastSet value; 2 is
                    // outside 0 and 1, and renaming a row's account to nobody makes the search
                    // fail.
                    ws.Cells[taro, 3].Value = "Taro#456";
                    ws.Cells[taro, 4].Value = 1;
                    ws.Cells[hanako, 3].Value = "Hanako#456";
                    ws.Cells[hanako, 4].Value = 2;
                    ws.Cells[admin, 2].Value = "nobody";
                }
                finally { h.View.ReleaseLock(); }

                h.Press("buttonUpdatePassword", "3個の処理を完了しました。");   // the wrong account is not counted
                Assert.Equal("OK", ws.Cells[taro, 5].Value);
                Assert.Equal("NG; Error(pwdLastSet)=0or1以外が指定されました。", ws.Cells[hanako, 5].Value);
                // A row left blank is skipped and still reported OK.
                Assert.Equal("OK; Info(Password)=SKIP; Info(pwdLastSet)=SKIP", ws.Cells[jiro, 5].Value);
                Assert.Equal("NG; Error(Account)=ADの検索に失敗しました。", ws.Cells[admin, 5].Value);
                // The update writes its timestamp to cell (4,2).
                Assert.IsType<DateTime>(ws.Cells[4, 2].Value);
            }
            // After Host is disposed the directory shows the new password in use, the old one
            // refused, and the untouched account unchanged.
            Assert.True(CaD_DirectoryManager.NTAuthentication(Server, "taro", "Taro#456"));
            Assert.False(CaD_DirectoryManager.NTAuthentication(Server, "taro", "Taro#123"));
            Assert.True(CaD_DirectoryManager.NTAuthentication(Server, "jiro", "Jiro#123"));
            using (CaD_DirectoryManager dm = new CaD_DirectoryManager(Users, "Administrator", "Admin#123"))
            {
                dm.SetFilterUserAccountName("taro");
                Assert.Equal("-1", dm.FindOne().Properties["pwdlastset"][0]);   // the sheet's 1 is the directory's -1
            }
        }
    }
}
