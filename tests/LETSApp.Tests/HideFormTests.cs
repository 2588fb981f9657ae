/*
 * xUnit tests that build the resident HideForm with NewHideForm in a fresh home from NewHome. They
 * drive its private handlers and fields by name with Call, Get and Set, and serve the lists it
 * fetches with Server and FileServer. Dialogs collects the windows shown as "form type: text"
 * strings, both joined (All) and in order (Seen), and can pick an answer. Opened lists the URLs
 * that were opened. Where a licence check refuses in this home, a test runs the step that comes
 * after that check directly. Program and Managed write executables that leave a ".ran" file beside
 * themselves, and WaitFor polls for it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using static LETSApp.Tests.TestSupport;

namespace LETSApp.Tests
{
    /// <summary>LETS-App's tray, timer and dialog jobs, through its resident form as Program makes it.</summary>
    public class HideFormTests
    {
        static string Notices(params string[] lines)
        {
            // Example: Notices("a", "b") gives "a\nb\n". Each line is number, flag, date, title
            // and URL, separated by tabs.
            return string.Join("\n", lines) + "\n";
        }

        [Fact]
        public void TrayMenu_ALeftClickOpensItWithActivationForEveryLETS()
        {
            NewHome();
            HideForm form = NewHideForm();
            Set(form, "_curOpenDate", DateTime.MinValue);
            // a single left click: the double-click interval passes, then the quick menu opens
            Call(form, "notifyIcon_Click", null, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            // One tick per 100 ms of the system double-click time, so the click is treated as
            // single without waiting in real time; a 500 ms setting gives 5 ticks.
            for (int ms = 0; ms < SystemInformation.DoubleClickTime; ms += 100)
            {
                Call(form, "doubleClickTimer_tick", null, EventArgs.Empty);
            }
            var quickMenu = Get<ContextMenuStrip>(form, "contextMenuStrip");
            Assert.True(quickMenu.Visible);

            // Seven menus, one for each LETS type. In a fresh home each offers only the item that
            // enables use on this PC.
            foreach (string item in new[] { "toolStripMenuItemLETS", "toolStripMenuItemIwataLETS", "toolStripMenuItemMotoyaLETS", "toolStripMenuItemMonotypeLETS",
                "toolStripMenuItemHouseiLETS", "toolStripMenuItemShowashotaiLETS", "toolStripMenuItemYoonLETS" })
            {
                var menu = Get<ToolStripMenuItem>(form, item);
                Assert.True(menu.Enabled);
                Assert.Equal(new[] { "この PC での利用を有効にする..." }, menu.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text).ToArray());
            }
            quickMenu.Close();
        }

        [Fact]
        public void Activate_KeyEntryRefused_ThenBehindTheLicenceDownloadsThatLETSsInstallers()
        {
            NewHome();
            HideForm form = NewHideForm();
            using (var server = new FileServer())
            using (var dialogs = new Dialogs())
            {
                Call(form, "tsmActivateProc", Const.LETSType.Iwata);
                // The fresh home has no licence, so activation ends with this modeless OK message.
                Assert.Equal("ModelessFormOK: 有効にできませんでした。", dialogs.All);

                // Only entries 8, 9 and 10 point at served files, each with its own bytes, so the
                // final check proves exactly these three were fetched.
                var urls = Enumerable.Repeat("", 27).ToArray();
                foreach (int i in new[] { 8, 9, 10 })
                {
                    urls[i] = server.Url + "iwata" + i + ".exe";
                    server.Files["iwata" + i + ".exe"] = Encoding.ASCII.GetBytes("i" + i);
                }
                Server("urls.txt", string.Join("\n", urls));
                // Created here and read back below because Util.getPath puts downloaded installers
                // in this FontInstaller folder.
                Directory.CreateDirectory(Util.getPath(Const.App.FontInstaller));
                // tsmActivateProc from just behind the key entry
                using (DownloadForm wDownloadForm = new DownloadForm())
                {
                    wDownloadForm.SetFontInstallerDownload = true;
                    wDownloadForm.SetInstallActiveLETSType = Const.LETSType.Iwata;
                    wDownloadForm.SetPathList = (List<string>)Call(form, "getURLList");
                    Assert.Equal(DialogResult.OK, wDownloadForm.ShowDialog());
                }
                // The default string order sorts "iwata10" before "iwata8", since '1' comes before
                // '8'.
                Assert.Equal(new[] { "iwata10.exe", "iwata8.exe", "iwata9.exe" },
                    Directory.GetFiles(Util.getPath(Const.App.FontInstaller)).Select(Path.GetFileName).OrderBy(n => n).ToArray());
            }
        }

        /// <summary>A program in the folder the job starts it from, which notes that it ran.</summary>
        static string Program(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The script writes "$0.ran", which is the script's own path plus ".ran".
            File.WriteAllText(path, "#!/bin/sh\necho ran > \"$0.ran\"\n");
            // WaitForExit ensures the file is executable before the path is returned.
            Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
            return path;
        }

        [Fact]
        public void FontInstallAndUninstall_RefusedByTheLicence_GlyfPickStartsWhereTheLETSDownloadPutIt()
        {
            string home = NewHome();
            HideForm form = NewHideForm();
            // The handlers take the LETS type from the clicked item's Tag.
            var menu = new ToolStripMenuItem { Tag = Const.LETSType.LETS };
            using (var server = new FileServer())
            using (var dialogs = new Dialogs())
            {
                // the licence check refuses: nothing starts, nothing is shown, nothing stays busy
                Call(form, "tsmInstallOpenType_Click", menu, EventArgs.Empty);
                // The flag stays false after each refusal, so a refused action leaves no job
                // marked as running.
                Assert.False(Get<bool>(form, "mDuplicateProcessRunning"));
                Call(form, "tsmUnInstall_Click", menu, EventArgs.Empty);
                Assert.False(Get<bool>(form, "mDuplicateProcessRunning"));
                Assert.Empty(dialogs.Seen);

                // GlyfPick: missing, then downloaded with the LETS installers and started from where they are
                Call(form, "toolStripMenuItemGlyfPick_Click", null, EventArgs.Empty);
                Assert.Equal("ModelessFormOK: 必要なファイルが見つかりません。\n「LETS アプリ」を再インストールしてください。", dialogs.All);
                var urls = Enumerable.Repeat("", 27).ToArray();
                foreach (string exe in new[] { Const.EXE_LETSInstallerOTF, Const.EXE_LETSInstallerTTF, Const.EXE_LETSInstallerEmoji, Const.EXE_LETSUninstaller })
                {
                    server.Files[exe] = Encoding.ASCII.GetBytes(exe);
                }
                // GlyfPick is served as a real Mono program compiled by Managed, so starting it
                // leaves a ".ran" file.
                server.Files[Const.EXE_GLYFPICK] = File.ReadAllBytes(Managed(Path.Combine(home, Const.EXE_GLYFPICK)));
                // Positions come from Const.URLIndex names, the same names that Util.getUrlIndex
                // builds.
                urls[(int)Const.URLIndex.IndexLETSOpenTypeFontInstaller] = server.Url + Const.EXE_LETSInstallerOTF;
                urls[(int)Const.URLIndex.IndexLETSTrueTypeFontInstaller] = server.Url + Const.EXE_LETSInstallerTTF;
                urls[(int)Const.URLIndex.IndexLETSEmojiFontInstaller] = server.Url + Const.EXE_LETSInstallerEmoji;
                urls[(int)Const.URLIndex.IndexLETSFontUninstaller] = server.Url + Const.EXE_LETSUninstaller;
                urls[(int)Const.URLIndex.IndexLETSGlyfPick] = server.Url + Const.EXE_GLYFPICK;
                Server("urls.txt", string.Join("\n", urls));
                Directory.CreateDirectory(Util.getPath(Const.App.FontInstaller));
                using (DownloadForm wDownloadForm = new DownloadForm())
                {
                    wDownloadForm.SetFontInstallerDownload = true;
                    wDownloadForm.SetInstallActiveLETSType = Const.LETSType.LETS;
                    wDownloadForm.SetPathList = (List<string>)Call(form, "getURLList");
                    Assert.Equal(DialogResult.OK, wDownloadForm.ShowDialog());
                }
                Call(form, "toolStripMenuItemGlyfPick_Click", null, EventArgs.Empty);
                // The ".ran" file appears in the FontInstaller folder because Util.getPath maps
                // LETSGlyfPick there too, beside the downloaded installers.
                Assert.True(WaitFor(() => File.Exists(Path.Combine(Util.getPath(Const.App.FontInstaller), Const.EXE_GLYFPICK + ".ran"))));
                // The only dialog is the earlier missing-file message; the successful start shows
                // nothing.
                Assert.Single(dialogs.Seen);
            }
        }

        [Fact]
        public void Deactivate_AsksAndRefusesWithTheLicenceAndNeedsTheUninstaller()
        {
            NewHome();
            HideForm form = NewHideForm();
            var urls = Enumerable.Repeat("", 27).ToArray();
            // The uninstaller is listed, but no server answers at this address.
            urls[(int)Const.URLIndex.IndexMotoyaLETSFontUninstaller] = "http://127.0.0.1/" + Const.EXE_MotoyaLETSUninstaller;
            Server("urls.txt", string.Join("\n", urls));
            using (var dialogs = new Dialogs((f, text) => "キャンセル"))
            {
                // The Dialogs answer "キャンセル" makes the confirmation return Cancel after asking.
                Assert.Equal(DialogResult.Cancel, Call(form, "tsmDeActivateConfirm", Const.LETSType.Motoya, true, true));
                Assert.Equal("ModelessForm: 本当に無効にしますか？", dialogs.All);
            }
            using (var dialogs = new Dialogs())
            {
                // The uninstaller file is not there yet, so this first call shows the missing-file
                // message.
                Call(form, "tsmDeActivateProc", Const.LETSType.Motoya, true, 0);
                // Util.getPath maps FontUnInstaller to the FontInstaller folder, so the script
                // lands where the uninstaller is looked for.
                Program(Path.Combine(Util.getPath(Const.App.FontUnInstaller), Const.EXE_MotoyaLETSUninstaller));
                // With the file in place the second call gets as far as the licence, which
                // refuses.
                Call(form, "tsmDeActivateProc", Const.LETSType.Motoya, true, 0);
                Assert.Equal(new[] { "ModelessFormOK: 必要なファイルが見つかりません。\n「LETS アプリ」を再インストールしてください。", "ModelessFormOK: 有効にできませんでした。" }, dialogs.Seen);
            }
        }

        /// <summary>A Mono program at the given path, which notes that it ran.</summary>
        static string Managed(string exe)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(exe));
            string source = exe + ".cs";
            File.WriteAllText(source, "class P { static void Main() { System.IO.File.WriteAllText(System.Reflection.Assembly.GetEntryAssembly().Location + \".ran\", \"\"); } }\n");
            // WaitForExit ensures the compiled program exists before the path is returned.
            Process.Start("mcs", "-out:\"" + exe + "\" \"" + source + "\"").WaitForExit();
            return exe;
        }

        [Fact]
        public void FontACE_LicenceRefusesThenStartsBehindIt()
        {
            NewHome();
            HideForm form = NewHideForm();
            // The default branches of getPath and getAppFullPath put FontACE at FontACE folder +
            // EXE_FONTACE.
            string exe = Managed(Util.getAppFullPath(Const.App.LETSFontACE));
            using (var dialogs = new Dialogs())
            {
                Call(form, "toolStripMenuItemFontACE_Click", null, EventArgs.Empty);
                // The licence refuses silently: no dialog is shown and the program does not run.
                Assert.Empty(dialogs.Seen);
                Assert.False(File.Exists(exe + ".ran"));

                // behind the licence and its version rule: the start (libExecNormalUser cannot, so directly)
                Call(form, "mLaunchFontACE", exe);
                Assert.True(WaitFor(() => File.Exists(exe + ".ran")));
                // The busy flag must clear after the launch, or later menu jobs would see a job
                // still running.
                Assert.True(WaitFor(() => !Get<bool>(form, "mDuplicateProcessRunning")));
            }
        }

        [Fact]
        public void Notices_NoneThenListedOpenedAndDeleted()
        {
            NewHome();
            HideForm form = NewHideForm();
            using (var dialogs = new Dialogs())
            {
                // The notice store starts empty in a fresh home.
                Call(form, "toolStripMenuItemInfomation_Click", null, EventArgs.Empty);
                Assert.Equal("ModelessFormOK: LETS からのお知らせは何もありません。", dialogs.All);

                Server("notifications.txt", Notices("1\t0\t2099/01/01\t一つ目\thttp://a/1", "2\t0\t2099/01/01\t二つ目\thttp://a/2"));
                Call(form, "infoCheck");

                // a double click on the icon
                var click = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
                // Two clicks in a row make a double click, which opens the notice list.
                Call(form, "notifyIcon_Click", null, click);
                Call(form, "notifyIcon_Click", null, click);
                Assert.True(WaitFor(() => Get<LETSInfoForm>(form, "mInfoForm") != null));
                LETSInfoForm info = Get<LETSInfoForm>(form, "mInfoForm");
                ListBox list = Get<ListBox>(info, "lstNotification");
                Assert.Equal(new[] { "一つ目", "二つ目" }, list.Items.Cast<object>().Select(o => o.ToString()).ToArray());

                list.SelectedIndex = 1;
                Call(info, "btnOpen_Click", null, EventArgs.Empty);
                Assert.Equal(new[] { "http://a/2" }, Opened());
                Call(info, "btnDelete_Click", null, EventArgs.Empty);
                Assert.Equal(new[] { "一つ目" }, list.Items.Cast<object>().Select(o => o.ToString()).ToArray());
                // Delete removes the notice from the list and from the stored notices, leaving
                // only notice 1.
                Assert.Equal(new[] { 1 }, new NotificationDao(true).Select().Select(m => m.no).ToArray());
                info.Close();
            }
        }

        [Fact]
        public void SiteAndHelp_OpenTheServersURLsOrShowTheCommunicationError()
        {
            NewHome();
            HideForm form = NewHideForm();
            // site.txt is not served yet, so the failure shows only as the tray balloon text.
            Call(form, "toolStripMenuItemLetsHelp_Click", null, EventArgs.Empty);
            Assert.Equal("通信エラーが発生しました。", Get<NotifyIcon>(form, "notifyIcon").BalloonTipText);

            // The first line is opened by the update check and the second by Help, in that order.
            Server("site.txt", "http://site.example/lets\nhttp://site.example/help\n");
            Call(form, "toolStripMenuItemUpdateCheck_Click", null, EventArgs.Empty);
            Assert.True(WaitFor(() => Opened().Length == 1));
            Call(form, "toolStripMenuItemLetsHelp_Click", null, EventArgs.Empty);
            Assert.True(WaitFor(() => Opened().Length == 2));
            Assert.Equal(new[] { "http://site.example/lets", "http://site.example/help" }, Opened());
        }

        [Fact]
        public void TwoHourCheck_NewerToolIsOfferedDownloadedAndRenamed()
        {
            NewHome();
            HideForm form = NewHideForm();
            using (var server = new FileServer())
            using (var dialogs = new Dialogs())
            {
                server.Files["LETS-FontACE.exe"] = Encoding.ASCII.GetBytes("new FontACE");
                // The apps list has three zero rows, so no app update is offered. The tools row is
                // tool id, version, URL and forced flag. Version 9999 beats the 0 that
                // Util.getVersion gives for the missing FontACE file.
                Server("apps.txt", "0\t\t0\n0\t\t0\n0\t\t0\n",
                       "tools.txt", (int)Const.ToolID.FontACE + "\t9999\t" + server.Url + "LETS-FontACE.exe\t0\n");
                Directory.CreateDirectory(Util.getPath(Const.App.LETSFontACE));
                // Three hours back makes the timed check due on the next MyClock call.
                Set(form, "_curTimerCheckDate1", DateTime.Now.AddHours(-3));
                Call(form, "MyClock", null, EventArgs.Empty);

                Assert.True(WaitFor(() => File.Exists(Util.getAppFullPath(Const.App.LETSFontACE))));
                Assert.Equal("new FontACE", File.ReadAllText(Util.getAppFullPath(Const.App.LETSFontACE)));
                Assert.Equal("UpdateForm: " + Message.MSG_UPDATE_TOOL, dialogs.All);

                // a forced update asks with a Yes/No message box instead
                server.Files["LETS-FontACE.exe"] = Encoding.ASCII.GetBytes("forced FontACE");
                // A forced flag of 1 turns the offer into the Yes/No box, seen as the second
                // dialog.
                Server("tools.txt", (int)Const.ToolID.FontACE + "\t9999\t" + server.Url + "LETS-FontACE.exe\t1\n");
                Set(form, "_curTimerCheckDate1", DateTime.Now.AddHours(-3));
                Call(form, "MyClock", null, EventArgs.Empty);
                Assert.Equal("forced FontACE", File.ReadAllText(Util.getAppFullPath(Const.App.LETSFontACE)));
                Assert.Equal("MessageBoxForm: " + Message.MSG_M30, dialogs.Seen[1]);
            }
        }

        [Fact]
        public void DayCheck_ExpiryAlertOpensTheSiteAndNoticesAreStoredAndShown()
        {
            NewHome();
            HideForm form = NewHideForm();
            Server("site.txt", "http://site.example/lets\n",
                   "notifications.txt", Notices(Enumerable.Range(1, 7).Select(no =>
                       no + "\t" + (no <= 2 ? 2 : no <= 4 ? 1 : 0) + "\t2099/12/31\tお知らせ" + no + "\thttp://a/" + no).ToArray()));
            using (var dialogs = new Dialogs())
            {
                // Two days back makes the daily check due.
                Set(form, "_curTimerCheckDate2", DateTime.Now.AddDays(-2));
                Call(form, "MyClock", null, EventArgs.Empty);

                Assert.Equal(7, new NotificationDao(true).SelectMaxNo());
                Assert.Equal(7, new NotificationDao(true).Select().Count);
                // the alert and the two important notices slide in; the last ordinary one is the balloon
                Assert.True(WaitFor(() => dialogs.Seen.Count == 3 && Get<NotifyIcon>(form, "notifyIcon").BalloonTipText == "お知らせ4", 30000), dialogs.All);
                Assert.Equal(new[] { "UpdateForm: LETS のライセンス有効期限を過ぎています。", "MessageForm: お知らせ1", "MessageForm: お知らせ2" }, dialogs.Seen);
                // Answering the expiry alert opens the single URL from site.txt.
                Assert.Equal(new[] { "http://site.example/lets" }, Opened());
            }
        }

        [Fact]
        public void NoticeIcon_FollowsTheStoredNotices()
        {
            NewHome();
            HideForm form = NewHideForm();
            NotifyIcon icon = Get<NotifyIcon>(form, "notifyIcon");
            // The pixel at (8, 8) tells the plain icon from the notice icon.
            Color Pixel() { return icon.Icon.ToBitmap().GetPixel(8, 8); }
            Color normal = Pixel();
            // A notice that expires tomorrow is still current, so the icon changes.
            new NotificationDao(true).Insert(new List<NotificationModel> { new NotificationModel(3, 0, DateTime.Now.AddDays(1), "x", "") });
            Call(form, "setNotificationIcon", new NotificationDao(true).Select());
            Assert.NotEqual(normal, Pixel());
            // An empty list brings back the plain icon.
            Call(form, "setNotificationIcon", new List<NotificationModel>());
            Assert.Equal(normal, Pixel());
        }

        [Fact]
        public void ProxySignIn_On407AsksKeepsTheXoredPasswordAndTheRetriedToolIsInPlace()
        {
            NewHome();
            HideForm form = NewHideForm();
            // Passing false means a missing key causes no error, so the test starts with no saved
            // proxy sign-in.
            Registry.CurrentUser.DeleteSubKeyTree(Const.LETSAPP_REGKEY_PROXY, false);
            using (var server = new FileServer())
            using (var dialogs = new Dialogs())
            {
                // Fills in the proxy sign-in window as soon as it is shown and asks for the
                // details to be remembered.
                dialogs.OnShown = f =>
                {
                    var proxy = f as ProxyIDPWForm;
                    if (proxy != null)
                    {
                        proxy.userName.Text = "user";
                        proxy.password.Text = "pässword";
                        proxy.remember.Checked = true;
                    }
                };
                server.Files["LETS-FontACE.exe"] = Encoding.ASCII.GetBytes("new FontACE");
                server.ProxyOnce.Add("LETS-FontACE.exe");
                Server("tools.txt", (int)Const.ToolID.FontACE + "\t9999\t" + server.Url + "LETS-FontACE.exe\t0\n");
                Directory.CreateDirectory(Util.getPath(Const.App.LETSFontACE));
                try
                {
                    Call(form, "toolUpdateCheck", false);
                    Assert.StartsWith("ProxyIDPWForm", dialogs.All);
                    // The file is requested twice: once refused by the proxy, then retried with
                    // the entered sign-in.
                    Assert.Equal(new[] { "LETS-FontACE.exe", "LETS-FontACE.exe" }, server.Requests.ToArray());
                    Assert.Equal("new FontACE", File.ReadAllText(Util.getAppFullPath(Const.App.LETSFontACE)));
                    using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Const.LETSAPP_REGKEY_PROXY))
                    {
                        Assert.Equal("user", key.GetValue("userName"));
                        // The password is kept as its Shift_JIS bytes, each XORed with 0xA5.
                        Assert.Equal(Encoding.GetEncoding("shift_jis").GetBytes("pässword").Select(b => (byte)(b ^ 0xA5)).ToArray(), (byte[])key.GetValue("password"));
                    }
                }
                finally
                {
                    // Removed even when an assertion fails, so saved sign-ins do not reach other
                    // tests.
                    Registry.CurrentUser.DeleteSubKeyTree(Const.LETSAPP_REGKEY_PROXY, false);
                }
            }
        }
    }
}
