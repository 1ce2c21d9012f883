/*
 * Runs InstallToolbox.exe under mono as a separate process and checks its exit code and standard
 * output for help, for an install that reports a problem, and for too few arguments. The path of
 * the executable is derived from the test's own output directory.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace MelriLia.GTP.Tests
{
    public class InstallToolboxTests
    {
        static (int code, string output) Run(string arguments)
        {
            // tests/MelriLia.GTP.Tests/bin/<Configuration>/net48/ -> InstallToolbox/bin/<Configuration>/net48/
            string testDir = Path.GetFullPath(System.AppDomain.CurrentDomain.BaseDirectory);
            // The configuration name is the parent of the net48 directory. The five ".." steps
            // then climb to the directory that holds tests.
            string configuration = new DirectoryInfo(testDir).Parent.Name;
            string exe = Path.Combine(testDir, "..", "..", "..", "..", "..", "InstallToolbox", "bin", configuration, "net48", "InstallToolbox.exe");
            var info = new ProcessStartInfo("mono", "\"" + Path.GetFullPath(exe) + "\" " + arguments)
            {
                UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = Path.GetTempPath()
            };
            using (var p = Process.Start(info))
            {
                // Standard output is read to the end before WaitForExit, so a full output pipe
                // cannot stall the child process.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return (p.ExitCode, output);
            }
        }

        [Theory]
        [InlineData("/?")]
        [InlineData("")]
        public void HelpIsPrinted(string arguments)
        {
            var (code, output) = Run(arguments);
            Assert.Equal(0, code);
            Assert.StartsWith("This tool uses DTE to register toolbox tab and components", output);
            Assert.Contains(" -UnInstall TabName", output);
        }

        [Fact]
        public void InstallEndsInItsOwnProblemLine()
        {
            // The install reports its failure as text and still exits with 0. The output starts
            // with the InstallControl line and ends with the problem line.
            var (code, output) = Run("-Install Tab path");
            Assert.Equal(0, code);
            string[] lines = output.Trim().Split('\n');
            Assert.Equal("InstallControl Tab VisualStudio.DTE.9.0", lines[0].Trim());
            Assert.StartsWith("install problem: ", lines[lines.Length - 1]);
        }

        [Fact]
        public void InstallWithTooFewArguments()
        {
            var (code, output) = Run("-Install");
            Assert.Equal(0, code);
            // With no tab name or path, the index error is caught and printed as an install
            // problem. The exit code stays 0.
            Assert.Equal("install problem: Index was outside the bounds of the array.", output.Trim());
        }
    }
}
