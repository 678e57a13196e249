using System;
using System.Diagnostics;
using System.IO;
using Xunit;

// The project keeps its settings in static fields and the WinForms tests share one UI thread: run one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Weldaria.Tests
{
    static class TestPaths
    {
        /// <summary>The test output folder, where 001's settings files are copied: the appPath of Static_Initialize.</summary>
        internal static readonly string AppPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";

        /// <summary>Runs a script of stubs/ (such as "ldap/start.sh") and asserts that it ended well in time.</summary>
        internal static void RunStub(string script, int timeoutMs)
        {
            using (Process p = Process.Start(new ProcessStartInfo("bash", Path.GetFullPath(AppPath + "../../../../../stubs/" + script)) { UseShellExecute = false }))
                Assert.True(p.WaitForExit(timeoutMs) && p.ExitCode == 0, "stubs/" + script + " failed");
        }
    }
}
