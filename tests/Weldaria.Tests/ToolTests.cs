/*
 * Exercises helpers that need no server: RC2 round trip, file copy, move, delete and zip, process
 * start, account display names, XNPV, 1-based string cuts, date bounds, access types, colour
 * parsing, directory path splitting and the named data adapter list. Each test instance gets its
 * own random temp folder, made in the constructor and removed with its contents in Dispose, and
 * Put writes files into it. Script and WaitFor are shared with WinTests to prove that a started
 * process really ran: the script creates a marker file, and WaitFor polls until that file appears.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using Weldaria.Common.Object;
using Xunit;

namespace Weldaria.Tests
{
    // Jobs of part 001 that need no server: RC2, files, processes, accounts, tools, data adapters.
    public class ToolTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets a fresh folder.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "wt_" + Path.GetRandomFileName());

        public ToolTests() { Directory.CreateDirectory(dir); }
        public void Dispose() { Directory.Delete(dir, true); }

        string Put(string name, string text = "x")
        {
            // Parent folders are made first, so nested names such as "z/sub/c.txt" work.
            string p = Path.Combine(dir, name);
            Directory.CreateDirectory(Path.GetDirectoryName(p));
            File.WriteAllText(p, text);
            return p;
        }

        /// <summary>Writes an executable shell script into folder that creates marker, and returns marker's path.</summary>
        internal static string Script(string folder, string name, string marker)
        {
            string path = Path.Combine(folder, name), m = Path.Combine(folder, marker);
            // The script needs a POSIX shell; single quotes keep paths with spaces intact.
            File.WriteAllText(path, "#!/bin/sh\necho ran > '" + m + "'\n");
            // Waiting for chmod to exit makes sure the file is executable before the caller starts
            // it.
            using (var p = Process.Start(new ProcessStartInfo("chmod", "+x '" + path + "'") { UseShellExecute = false })) p.WaitForExit();
            return m;
        }

        internal static bool WaitFor(string path)
        {
            // Polls every 50 ms for up to 15 s and returns false on timeout, so a failed run fails
            // the assertion instead of hanging.
            for (var until = DateTime.Now.AddSeconds(15); DateTime.Now < until; Thread.Sleep(50))
                if (File.Exists(path)) return true;
            return false;
        }

        [Fact]
        public void Rc2RoundTripAndEmpty()
        {
            // Mixed ASCII and Japanese text checks that multi-byte characters survive the round
            // trip.
            string plain = "Weldaria パスワード 1";
            string enc = CaD_EncryptAndDecrypt.Static_EncryptByRC2(plain);
            Assert.NotEqual(plain, enc);
            Assert.Equal(enc, CaD_EncryptAndDecrypt.Static_EncryptByRC2(plain));   // fixed key and IV: the licence check relies on it
            Assert.Equal(plain, CaD_EncryptAndDecrypt.Static_DecryptByRC2(enc));
            // Empty input gives empty output in both directions, not an encrypted empty block.
            Assert.Equal("", CaD_EncryptAndDecrypt.Static_EncryptByRC2(""));
            Assert.Equal("", CaD_EncryptAndDecrypt.Static_DecryptByRC2(""));
        }

        [Fact]
        public void FileCopyMoveDelete()
        {
            string a = Put("a.txt", "A"), b = Put("b.txt", "old"), c = Path.Combine(dir, "c.txt");
            // Static_CopyFile takes folder and name separately, so the folder is passed with its
            // trailing separator.
            string sep = dir + Path.DirectorySeparatorChar;
            CaD_File.Static_CopyFile(sep, "a.txt", sep, "b.txt");   // overwrites the existing target
            Assert.Equal("A", File.ReadAllText(b));
            CaD_File.Static_MoveFile(b, c);
            Assert.False(File.Exists(b));
            Assert.Equal("A", File.ReadAllText(c));
            File.SetAttributes(a, FileAttributes.ReadOnly);
            // A read-only file is still removed.
            CaD_File.Static_DeleteFile(a);
            Assert.False(File.Exists(a));
            CaD_File.Static_DeleteFile(a);   // a missing file is no error
            // Moving a file that no longer exists surfaces an IOException.
            Assert.ThrowsAny<IOException>(() => CaD_File.Static_MoveFile(a, c));
        }

        [Fact]
        public void FullPathFixZipAndUserConfigPath()
        {
            // With true a trailing separator is added; with false, a name ending in an ideographic
            // space gets "." appended and other names stay unchanged.
            Assert.Equal(@"C:\data\", CaD_File.GetFullPathFix(@"C:\data", true));
            Assert.Equal("name\u3000.", CaD_File.GetFullPathFix("name\u3000", false));
            Assert.Equal("name", CaD_File.GetFullPathFix("name", false));

            Put("z/a.txt", "A"); Put("z/b.txt"); Put("z/sub/c.txt");
            string zipPath = Path.Combine(dir, "out.zip");
            // Only files directly in the folder are zipped, so sub/c.txt is left out; entries are
            // compared by file name alone.
            CaD_File.Static_ZipFromFullPath(Path.Combine(dir, "z"), zipPath);
            using (var zip = Ionic.Zip.ZipFile.Read(zipPath))
            {
                Assert.Equal(new[] { "a.txt", "b.txt" }, zip.Entries.Select(e => Path.GetFileName(e.FileName)).OrderBy(n => n));
                var ms = new MemoryStream();
                zip.Entries.First(e => e.FileName.EndsWith("a.txt")).Extract(ms);
                Assert.Equal("A", System.Text.Encoding.UTF8.GetString(ms.ToArray()));
            }

            string cfg = CaD_File.PerUserRoamingAndLocal_FileFullPath;
            // The per-user config path must be absolute and point to a file named user.config.
            Assert.True(Path.IsPathRooted(cfg));
            Assert.Equal("user.config", Path.GetFileName(cfg));
        }

        [Fact]
        public void StartProcessRunsExecutableFile()
        {
            string marker = Script(dir, "run.sh", "marker");
            // With a null first argument the executable still starts; a missing file throws.
            CaD_Process.StartProcess(null, Path.Combine(dir, "run.sh"));
            Assert.True(WaitFor(marker));
            Assert.ThrowsAny<Exception>(() => CaD_Process.StartProcess(null, Path.Combine(dir, "missing.sh")));
        }

        [Fact]
        public void AccountNames()
        {
            // Domain accounts display as "name (name@DOMAIN)", while NT AUTHORITY and BUILTIN
            // accounts keep the backslash form in brackets, and a bare name is left as it is.
            Assert.Equal("taro (taro@CORP)", CaD_Account.ConvertAccountNameDisplay(@"CORP\taro"));
            Assert.Equal(@"SYSTEM (NT AUTHORITY\SYSTEM)", CaD_Account.ConvertAccountNameDisplay(@"NT AUTHORITY\SYSTEM"));
            Assert.Equal(@"Users (BUILTIN\Users)", CaD_Account.ConvertAccountNameDisplay(@"BUILTIN\Users"));
            Assert.Equal("taro", CaD_Account.ConvertAccountNameDisplay("taro"));
            // The identity is an NTAccount that keeps the text as given.
            IdentityReference id = CaD_Account.GetIdentityReference(@"CORP\taro");
            Assert.IsType<NTAccount>(id);
            Assert.Equal(@"CORP\taro", id.Value);
        }

        [Fact]
        public void XnpvOfKnownCashFlow()
        {
            // XNPV discounts each flow by (1 + rate) raised to the days since the first date over
            // 365, with dates given as yyyy/MM/dd strings; the result must match to 4 decimals.
            double v = CaD_MATH.Static_XNPV(0.09, new double[] { -10000, 2750, 4250, 3250, 2750 },
                new[] { "2008/01/01", "2008/03/01", "2008/10/30", "2009/02/15", "2009/04/01" });
            Assert.Equal(2086.6476, v, 4);   // Excel's XNPV of the same flow
        }

        [Fact]
        public void ToolStringAndDateCondition()
        {
            // Left, Mid and Right clip to the string length instead of throwing; a start past the
            // end gives "".
            Assert.Equal("abc", CaD_ToolString.Left("abcdef", 3));
            Assert.Equal("ab", CaD_ToolString.Left("ab", 5));
            Assert.Equal("cdef", CaD_ToolString.Mid("abcdef", 3));   // 1-based start
            Assert.Equal("", CaD_ToolString.Mid("abc", 5));
            // Mid with a length counts from the 1-based start: start 2, length 3 on "abcdef" gives
            // "bcd", and a length past the end is cut to "ef".
            Assert.Equal("bcd", CaD_ToolString.Mid("abcdef", 2, 3));
            Assert.Equal("ef", CaD_ToolString.Mid("abcdef", 5, 10));
            Assert.Equal("", CaD_ToolString.Mid("abc", 5, 1));
            Assert.Equal("ef", CaD_ToolString.Right("abcdef", 2));
            Assert.Equal("ab", CaD_ToolString.Right("ab", 5));
            // Each single quote is doubled for use in an SQL literal, and null passes through.
            Assert.Equal("O''Neil''s", CaD_ToolString.ReplaceChar_ForSQLDatabaseItem("O'Neil's"));
            Assert.Null(CaD_ToolString.ReplaceChar_ForSQLDatabaseItem(null));
            // The suffix goes before the extension, and the folder part is dropped.
            Assert.Equal("report_01.xls", CaD_ToolString.MakeFileNameAddSufix(Path.Combine("d", "report.xls"), "_01"));

            // A null or empty date gives the outer bound for its kind, lowest for From and highest
            // for To; a given date is returned unchanged.
            Assert.Equal("1900/01/01", CaD_ToolDateTime.GetDateCondition(null, CaD_ToolDateTime.CaD_CheckDateKind.From));
            Assert.Equal("2999/12/31", CaD_ToolDateTime.GetDateCondition("", CaD_ToolDateTime.CaD_CheckDateKind.To));
            Assert.Equal("2020/05/05", CaD_ToolDateTime.GetDateCondition("2020/05/05", CaD_ToolDateTime.CaD_CheckDateKind.To));
        }

        [Fact]
        public void AccessControlTypeAndColor()
        {
            // 0 maps to Allow and 1 to Deny.
            Assert.Equal(AccessControlType.Allow, CaD_FileRights.GetAccessControlType(0));
            Assert.Equal(AccessControlType.Deny, CaD_FileRights.GetAccessControlType(1));

            // Spaces around the four parts are tolerated, with alpha first; three parts throw with
            // the input named in the message.
            Assert.Equal(Color.FromArgb(128, 10, 20, 30), CaD_Color.Static_GetColorFromARGB("128, 10,20 ,30"));
            Assert.Equal(Color.Empty, CaD_Color.Static_GetColorFromARGB(null));
            Assert.Equal(Color.Empty, CaD_Color.Static_GetColorFromARGB(""));
            var ex = Assert.ThrowsAny<Exception>(() => CaD_Color.Static_GetColorFromARGB("10,20,30"));
            Assert.Contains("strARGB=10,20,30", ex.Message);
        }

        [Fact]
        public void DirectoryPathDivideAndFormat()
        {
            string path = "CN=Taro,OU=Sales,OU=Tokyo,DC=example,DC=local";
            // Only the CN and OU values are kept, in their order, with the "key=" prefixes and DC
            // parts removed.
            Assert.Equal(new[] { "Taro", "Sales", "Tokyo" }, CaD_DirectoryManager.DivideDirectoryPath(path));
            Assert.Equal("/Tokyo/Sales", CaD_DirectoryManager.FormatDirectoryPath(path));   // root first, the object itself left out
        }

        [Fact]
        public void DataAdaptersByName()
        {
            var adapters = new CaD_DataAdapters();
            // Add returns an index; adding an existing name returns its first index again.
            int a = adapters.Add("A"), b = adapters.Add("B");
            Assert.NotEqual(a, b);
            Assert.Equal(a, adapters.Add("A"));   // found in the list
            Assert.Equal(a, adapters.Add("A"));   // the last name looked up
            Assert.NotNull(adapters["A"]);
            Assert.Same(adapters[a], adapters["A"]);
            Assert.NotSame(adapters["A"], adapters["B"]);
            Assert.Null(adapters["unknown"]);

            // The schema flag is kept per index: false until set, and false for an index that is
            // out of range such as -1.
            Assert.False(adapters.IsInitializedSchema(a));
            adapters.InitializedSchema(a);
            Assert.True(adapters.IsInitializedSchema(a));
            Assert.False(adapters.IsInitializedSchema(b));
            Assert.False(adapters.IsInitializedSchema(-1));
        }
    }
}
