/*
 * Runs LETS-App under Mono, each test in a fresh home, and checks the log it writes, the files it
 * leaves and its exit codes for the plain start and the /uninstall, /fixTaskInfo and /up switches.
 * The process tests launch the installed copy through TestSupport.Start or Run. The install tests
 * instead call Program's private methods by reflection inside this process, with Dialogs pressing
 * the buttons and a server answer file plus FileServer providing the downloads. The two tests that
 * leave a resident process running kill it in a finally block, so a failed assertion does not
 * leave it behind.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;
using static LETSApp.Tests.TestSupport;

namespace LETSApp.Tests
{
    /// <summary>LETS-App's command-line jobs and its start, run as the user runs it after the setup.</summary>
    public class LETSAppStartTests
    {
        /// <summary>
        /// Program is looked up by name in the assembly that holds HideForm; Call invokes its
        /// static members with a null instance because the target passed is this Type.
        /// </summary>
        static readonly Type PROGRAM = typeof(HideForm).Assembly.GetType("LETSApp.Program");

        static string LogOf(string home)
        {
            // The log sits in the home's tmp folder, which Start passes to the app as TMPDIR, and
            // is read as Shift-JIS; a missing log reads as empty, so WaitFor conditions keep
            // polling until the app has written it.
            string log = Path.Combine(home, "tmp", "LETS-App.txt");
            return File.Exists(log) ? File.ReadAllText(log, Encoding.GetEncoding("shift_jis")) : "";
        }

        static Process StartResident(string home, string exe)
        {
            Process resident = Start(exe, "", home);
            // The start counts as resident only when both the database file in the LETS-Fujin
            // folder exists and the log has a launch line; otherwise the assertion fails after
            // WaitFor's default 20 seconds.
            Assert.True(WaitFor(() => File.Exists(Path.Combine(Util.getPath(Const.App.LETSFujin), "LETS-App.db")) && LogOf(home).Contains("launch")), "not resident");
            return resident;
        }

        [Fact]
        public void Start_StaysResidentDeletesOldFilesAndRefusesASecondStart()
        {
            string home = NewHome();
            string exe = Install(home);
            // An .old file beside the installed exe, the kind the setup helper's move-aside
            // leaves, must be gone once the resident has started.
            string old = Path.Combine(Path.GetDirectoryName(exe), "FLAXLibWrapper.old");
            File.WriteAllText(old, "");
            Process resident = StartResident(home, exe);
            Process second = null;
            try
            {
                Assert.False(File.Exists(old));
                Assert.False(resident.HasExited);

                // The second start uses the same home, so it finds the running one; it is judged
                // by its log line rather than by an exit code, since it does not exit on its own.
                second = Start(exe, "", home);
                Assert.True(WaitFor(() => LogOf(home).Contains("Double Launch")));
                Assert.False(second.HasExited);   // 「既に起動しています。」 waits for OK
            }
            finally
            {
                // Kill in finally so neither process outlives a failed assertion and holds the
                // home for later tests.
                resident.Kill();
                if (second != null && !second.HasExited)
                {
                    second.Kill();
                }
            }
        }

        [Fact]
        public void Start_WithoutTheSetupsRegistryKey_EndsQuietly()
        {
            string home = NewHome();
            string exe = Install(home, false);
            // Without the key folder the Mono registry has no key for the app; the start must end
            // with 0 within 20 seconds instead of Run's default 60.
            Assert.Equal(0, Run(exe, "", home, null, 20000));
            Assert.Contains("no Registry Key", LogOf(home));
        }

        [Fact]
        public void Uninstall_EndsTheResidentAppAndDeletesTheUpdateNoticeSetting()
        {
            string home = NewHome();
            string exe = Install(home);
            string cfg = Path.Combine(Util.getPath(Const.App.LETSFujin), Const.LETS_FONT_UPDATEINFO_FILE);
            // The update-notice setting is written before the resident starts; /uninstall, run as
            // a separate process, must make the resident exit within 10 seconds and remove the
            // file.
            File.WriteAllText(cfg, "Notification=1");
            Process resident = StartResident(home, exe);
            try
            {
                Assert.Equal(0, Run(exe, "/uninstall", home));
                Assert.True(resident.WaitForExit(10000));
                Assert.False(File.Exists(cfg));
            }
            finally
            {
                if (!resident.HasExited)
                {
                    resident.Kill();
                }
            }
        }

        [Fact]
        public void FixTaskInfo_WritesTheTaskInfoFileAndExits()
        {
            string home = NewHome();
            string exe = Install(home, false);
            Assert.Equal(0, Run(exe, "/fixTaskInfo", home));
            // Assert.Equal compares the whole file, so it must hold exactly the exe's full path
            // with nothing around it.
            Assert.Equal(exe, File.ReadAllText(Path.Combine(Util.getPath(Const.App.LETSApp), Const.TASK_INFO_FILE_NAME)));
        }

        [Fact]
        public void Up_WaitsForTheOldProcessBeforeStarting()
        {
            string home = NewHome();
            string exe = Install(home, false);
            // sleep 3 serves as the old process; Run returns only after LETS-App ends, and the old
            // process must already have exited by then.
            using (Process old = Process.Start("sleep", "3"))
            {
                Assert.Equal(0, Run(exe, "/up " + old.Id, home));
                Assert.True(old.HasExited);
            }
            // A pid that no process is expected to hold must also end with 0.
            Assert.Equal(0, Run(exe, "/up 999999", home));   // already ended
        }

        [Fact]
        public void Install_LicenceRefused_ShowsItsMessageAndReturnsMinusOne()
        {
            NewHome();
            using (var dialogs = new Dialogs())
            {
                // With the fresh home from NewHome and no server answers, install returns -1, and
                // the message box it shows is recorded by Dialogs.
                Assert.Equal(-1, Call(PROGRAM, "install"));
                Assert.Contains("ModelessFormOK: 有効にできませんでした。", dialogs.All);
            }
        }

        [Fact]
        public void Install_BehindTheLicence_ShowsTheLicenceAndDownloadsTheCatalogueParts()
        {
            NewHome();
            using (var server = new FileServer())
            using (var dialogs = new Dialogs())
            {
                // The server answer urls.txt gives one URL per line for 34 slots, blank where
                // unused; only the slots filled here point at the local server, and slots 20 and
                // 21 carry the two catalogue parts.
                var urls = Enumerable.Repeat("", 34).ToArray();
                foreach (int i in new[] { 0, 2, 4, 5, 6, 7, 19 })
                {
                    urls[i] = server.Url + "file" + i + ".exe";
                    server.Files["file" + i + ".exe"] = Encoding.ASCII.GetBytes("file" + i);
                }
                urls[20] = server.Url + "IFCat.dat.001";
                urls[21] = server.Url + "IFCat.dat.002";
                server.Files["IFCat.dat.001"] = Encoding.ASCII.GetBytes("part1-");
                server.Files["IFCat.dat.002"] = Encoding.ASCII.GetBytes("part2");
                Server("urls.txt", string.Join("\n", urls) + "\n");
                // The target folders are made beforehand; the asserts at the end show where each
                // slot is saved: 0 in LETS-Fujin, 2 in LETS-FontACE, and 4 to 7 and 19 in
                // FontInstaller.
                Directory.CreateDirectory(Util.getPath(Const.App.LETSFujin));
                Directory.CreateDirectory(Util.getPath(Const.App.LETSFontACE));
                Directory.CreateDirectory(Util.getPath(Const.App.FontInstaller));
                // install() from just behind the key entry (libfExecRaijin(LETSKeyInput) answered LETS)
                var rst = Const.LETSType.LETS;
                using (LicenseInfoForm objLif = new LicenseInfoForm())
                {
                    objLif.SetLETSType = rst;
                    objLif.ShowDialog();
                }
                using (DownloadForm objDownloadForm = new DownloadForm())
                {
                    objDownloadForm.SetFontInstallerDownload = true;
                    objDownloadForm.SetInstall = true;
                    objDownloadForm.SetInstallActiveLETSType = rst;
                    // GetURLS hands its list back through its second parameter, which reflection
                    // writes back into the args array after the call, so args[1] holds the path
                    // list afterwards.
                    var args = new object[] { new FLAXLibWrapper(), null };
                    Assert.True((bool)Call(PROGRAM, "GetURLS", args));
                    objDownloadForm.SetPathList = (List<string>)args[1];
                    // Dialogs skips DownloadForm, so the form has to finish its downloads and
                    // close with OK by itself.
                    Assert.Equal(DialogResult.OK, objDownloadForm.ShowDialog());
                    // what install() joins with cmd /C copy /b: the downloaded parts, in order
                    Assert.Equal(new[] { "IFCat.dat.001", "IFCat.dat.002" }.Select(n => Path.Combine(Util.getPath(Const.App.LETSFujin), n)), objDownloadForm.GetSaveSplitFileList());
                    Assert.Equal("part1-", File.ReadAllText(objDownloadForm.GetSaveSplitFileList()[0]));
                }

                // StartsWith checks that the licence form was the first dialog Dialogs recorded.
                Assert.StartsWith("LicenseInfoForm: ", dialogs.All);
                Assert.Equal("file0", File.ReadAllText(Path.Combine(Util.getPath(Const.App.LETSFujin), "file0.exe")));
                Assert.Equal("file2", File.ReadAllText(Path.Combine(Util.getPath(Const.App.LETSFontACE), "file2.exe")));
                foreach (int i in new[] { 4, 5, 6, 7, 19 })
                {
                    Assert.True(File.Exists(Path.Combine(Util.getPath(Const.App.FontInstaller), "file" + i + ".exe")));
                }
            }
        }

        [Fact]
        public void GetURLS_WithoutServer_ShowsTheCommunicationError()
        {
            NewHome();
            using (var dialogs = new Dialogs())
            {
                var args = new object[] { new FLAXLibWrapper(), null };
                // NewHome has cleared the server answers, so GetURLS returns false and its error
                // message box is recorded.
                Assert.False((bool)Call(PROGRAM, "GetURLS", args));
                Assert.Contains("通信エラーが発生しました。", dialogs.All);
            }
        }
    }
}
