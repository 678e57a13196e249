/*
 * Drives WinForms code of the Win library on the test thread: the licence file, the settings XML
 * beside the executable, starting a script from that folder, the SpreadsheetGear save and designer
 * dialogs, and the company link control. A modal dialog blocks the code under test, so an
 * Answerer's timer, which still fires inside the dialog's own message loop, finds each new modal
 * form and runs the next step on it. Host shows a control on a form and pumps messages so its
 * handles exist before use, and files written beside the executable are deleted in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using SpreadsheetGear.Windows.Forms;
using Weldaria.Win.Class;
using Weldaria.Win.UserControl;
using Xunit;

namespace Weldaria.Tests
{
    // Jobs of parts 002 and 003 that need no server: licence, settings, executable folder, workbook dialogs, company link.
    // Forms are made and pumped on the test thread; dialogs are answered by an Answerer.
    public class WinTests
    {
        /// <summary>Answers, from a WinForms timer on the test thread, the modal dialogs the code opens, in order. A dialog
        /// beyond the steps is closed and counted in Stray; a failing step, or a dialog still open 10 s after its step,
        /// is closed and kept in Error.</summary>
        sealed class Answerer : IDisposable
        {
            /// <summary>
            /// This Timer ticks on the UI thread's message loop, so it keeps firing while a modal
            /// dialog runs; 100 ms sets how quickly dialogs are answered.
            /// </summary>
            readonly Timer timer = new Timer { Interval = 100 };
            /// <summary>
            /// Holds every modal form handled so far with the time it was first seen; a form is
            /// never answered twice.
            /// </summary>
            readonly Dictionary<Form, DateTime> seen = new Dictionary<Form, DateTime>();
            public int Done, Stray;
            public Exception Error;

            public Answerer(params Action<Form>[] steps)
            {
                timer.Tick += (s, e) =>
                {
                    // A handled form still visible after 10 s is recorded as a timeout and closed
                    // so the blocked call can return; MaxValue keeps it from timing out again.
                    foreach (var old in seen.Where(p => p.Key.Visible && DateTime.Now - p.Value > TimeSpan.FromSeconds(10)).ToList())
                    {
                        Error = new TimeoutException("still open: " + old.Key.Text);
                        seen[old.Key] = DateTime.MaxValue;
                        old.Key.Close();
                    }
                    // LastOrDefault takes the most recently opened modal form not yet handled,
                    // which is the one on top.
                    var f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Modal && x.Visible && !seen.ContainsKey(x));
                    if (f == null) return;
                    seen[f] = DateTime.Now;
                    if (Done >= steps.Length) { Stray++; f.Close(); return; }
                    // Done is counted before the step runs, so a step that throws still counts as
                    // done.
                    try { steps[Done++](f); }
                    catch (Exception ex) { Error = ex; f.Close(); }
                };
                timer.Start();
            }

            /// <summary>Asserts that exactly the given steps ran, without fault.</summary>
            public void Check()
            {
                Assert.Null(Error);
                Assert.Equal(0, Stray);
            }

            public void Dispose() { timer.Dispose(); }
        }

        /// <summary>
        /// Walks the control tree depth-first, the root included, so nested buttons and boxes are
        /// found.
        /// </summary>
        static IEnumerable<Control> All(Control c) => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(All));

        /// <summary>
        /// Button text is compared without "&amp;" mnemonic markers; First throws when no button
        /// matches, and the Answerer records that as its Error.
        /// </summary>
        static Action<Form> Click(string text) =>
            f => All(f).OfType<Button>().First(b => b.Text.Replace("&", "") == text).PerformClick();

        static Form Host(Control c)
        {
            var form = new Form { Text = "test", Width = 800, Height = 300 };
            c.Dock = DockStyle.Fill;
            form.Controls.Add(c);
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Builds the path of a file in the folder the code under test uses as the executable
        /// directory.
        /// </summary>
        static string ExeFile(string name) => Path.Combine(CaD_FileWin.GetExecutableDirectoryPath(), name);

        [Fact]
        public void LicenceStaysFreeEdition()
        {
            string lic = ExeFile("lic");
            // The two edition strings must differ, or the checks below could not tell them apart.
            Assert.NotEqual(CaD_LicenceFile.GetLicenceString_Professional(), CaD_LicenceFile.GetLicenceString_FreeEdition());
            using (var form = new Form { Text = "test" })
            try
            {
                CaD_LicenceFile.Delete();
                // With no file, Read leaves the free edition in place; CheckLicence with false
                // shows nothing and returns false.
                CaD_LicenceFile.Read(form);   // no file
                Assert.False(CaD_LicenceFile.CheckLicence(form, false));
                Assert.Equal(CaD_LicenceFile.GetLicenceString_FreeEdition(), CaD_LicenceFile.GetLicenceString());

                // Write stores the text exactly as given, and a wrong key reads back as not
                // passed, with an empty key.
                CaD_LicenceFile.Write("not-the-licence-key");
                Assert.Equal("not-the-licence-key", File.ReadAllText(lic));
                CaD_LicenceFile.Read(form);
                Assert.False(CaD_LicenceFile.GetLicencePassed());
                Assert.Equal("", CaD_LicenceFile.GetLicenceKey());
                using (var a = new Answerer(Click("OK")))
                {
                    // The default CheckLicence shows exactly one message box, answered with OK.
                    Assert.False(CaD_LicenceFile.CheckLicence(form));   // tells the user it is a professional feature
                    Assert.Equal(1, a.Done);
                    a.Check();
                }
                CaD_LicenceFile.Delete();
                Assert.False(File.Exists(lic));
            }
            finally { File.Delete(lic); }
        }

        [Fact]
        public void SettingsXmlSaveLoad()
        {
            string xml = ExeFile("Settings.xml");
            try
            {
                File.Delete(xml);
                // Load returns null when the file is missing rather than an empty array.
                Assert.Null(CaD_XMLFileWin.XMLAtExecutablePathLoad());
                CaD_XMLFileWin.XMLAtExecutablePathSave(new[] { new SettingsAtExecutePath { UNC = @"\\server\share" }, new SettingsAtExecutePath { UNC = "D:/data" } });
                Assert.True(File.Exists(xml));
                Assert.Equal(new[] { @"\\server\share", "D:/data" }, CaD_XMLFileWin.XMLAtExecutablePathLoad().Select(s => s.UNC));
            }
            finally { File.Delete(xml); }
        }

        [Fact]
        public void StartProcessOnExecutableDirectory()
        {
            // The executable directory is the folder of Application.ExecutablePath.
            Assert.Equal(Path.GetDirectoryName(Application.ExecutablePath), CaD_FileWin.GetExecutableDirectoryPath());
            string name = "wt_" + Path.GetRandomFileName();
            string marker = ToolTests.Script(CaD_FileWin.GetExecutableDirectoryPath(), name + ".sh", name + ".ran");
            try
            {
                // Only the file name is given; it is resolved against the executable directory.
                CaD_MISC.StartProcessOnExecutableDirectoryPath(null, name + ".sh");
                Assert.True(ToolTests.WaitFor(marker));
            }
            finally { File.Delete(ExeFile(name + ".sh")); File.Delete(marker); }
        }

        [Fact]
        public void WorkbookSaveFileDialog()
        {
            string target = Path.Combine(Path.GetTempPath(), "wt_" + Path.GetRandomFileName() + ".xlsx");
            var view = new WorkbookView();
            using (var form = Host(view))
            try
            {
                // The default name offered starts with the given prefix plus "_" and ends in
                // .xlsx, and is replaced with the target path.
                Action<Form> name = f =>
                {
                    var box = All(f).OfType<ComboBox>().First(c => c.Text.EndsWith(".xlsx"));
                    Assert.StartsWith("book_", box.Text);
                    box.Text = target;
                };
                // Delegate + joins two actions, so the first step types the name and then clicks
                // Save.
                using (var a = new Answerer(name + Click("Save"), Click("OK")))
                {
                    CaD_SpreadGearWin.SaveFileDialog(form, view, "book");
                    Assert.Equal(2, a.Done);   // the dialog, then the message naming the saved file
                    a.Check();
                }
                // An .xlsx file is a zip archive, so a saved file starts with the zip signature
                // bytes.
                Assert.Equal(new byte[] { (byte)'P', (byte)'K' }, File.ReadAllBytes(target).Take(2));   // an .xlsx is a zip

                File.Delete(target);
                // After Cancel no file is written and no message follows.
                using (var a = new Answerer(Click("Cancel")))
                {
                    CaD_SpreadGearWin.SaveFileDialog(form, view, "book");
                    Assert.Equal(1, a.Done);
                    a.Check();   // no message after Cancel
                }
                Assert.False(File.Exists(target));
                // the lock is given back: another thread can take it
                Assert.True(Task.Run(() => { view.GetLock(); view.ReleaseLock(); }).Wait(5000));
            }
            finally { File.Delete(target); }
        }

        [Fact]
        public void ShowWorkbookAsksThenOpensDesigner()
        {
            var view = new WorkbookView();
            using (var form = Host(view))
            {
                // The designer opens as an ordinary form, so it is looked up among the open forms.
                Func<WorkbookDesigner> designer = () => Application.OpenForms.OfType<WorkbookDesigner>().FirstOrDefault();
                using (var a = new Answerer(Click("No")))
                {
                    // ShowWorkboook asks first, and No opens nothing.
                    CaD_SpreadGearWin.ShowWorkboook(form, view);
                    Assert.Equal(1, a.Done);
                    a.Check();
                }
                Assert.Null(designer());

                using (var a = new Answerer(Click("Yes")))
                {
                    // Yes opens a WorkbookDesigner that stays open after the call returns.
                    CaD_SpreadGearWin.ShowWorkboook(form, view);
                    Assert.Equal(1, a.Done);
                    a.Check();
                }
                var d = designer();
                Assert.NotNull(d);
                try
                {
                    // The designer must show the same workbook set as the view, not a copy.
                    Assert.Same(view.ActiveWorkbookSet, All(d).OfType<WorkbookView>().Single().ActiveWorkbookSet);
                }
                finally { d.Close(); }
            }
        }

        [Fact]
        public void CompanyLinkAsksBeforeOpening()
        {
            var uc = new CaD_UC_CompanyLink { TargetURL = "http://127.0.0.1:9/" };
            using (var form = Host(uc))
            {
                var link = All(uc).OfType<LinkLabel>().Single();
                // OnLinkClicked is protected, so it is invoked through reflection to raise
                // LinkClicked as a user click would.
                MethodInfo onClicked = typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance);
                Action click = () => onClicked.Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
                using (var a = new Answerer(Click("No")))
                {
                    click();
                    Assert.Equal(1, a.Done);
                    a.Check();
                }
                // Answering No leaves the link unvisited.
                Assert.False(link.LinkVisited);

                using (var a = new Answerer(Click("Yes")))
                {
                    click();   // Mono 6.8 cannot open the URL; the code catches that
                    Assert.Equal(1, a.Done);
                    a.Check();
                }
                // The visited mark is set once Yes is answered.
                Assert.True(link.LinkVisited);
            }
        }
    }
}
