using System;
using System.Collections.Generic;
using System.ComponentModel;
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
            return string.Join("\n", lines) + "\n";
        }

        [Fact]
        public void TrayMenu_OffersActivationForEveryLETS()
        {
            NewHome();
            HideForm form = NewHideForm();
            Set(form, "_curOpenDate", DateTime.MinValue);
            Call(form, "contextMenuStrip_Opening", null, new CancelEventArgs());

            foreach (string item in new[] { "toolStripMenuItemLETS", "toolStripMenuItemIwataLETS", "toolStripMenuItemMotoyaLETS", "toolStripMenuItemMonotypeLETS",
                "toolStripMenuItemHouseiLETS", "toolStripMenuItemShowashotaiLETS", "toolStripMenuItemYoonLETS" })
            {
                var menu = Get<ToolStripMenuItem>(form, item);
                Assert.True(menu.Enabled);
                Assert.Equal(new[] { "この PC での利用を有効にする..." }, menu.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text).ToArray());
            }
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
                Assert.Equal("ModelessFormOK: 有効にできませんでした。", dialogs.All);

                var urls = Enumerable.Repeat("", 27).ToArray();
                foreach (int i in new[] { 8, 9, 10 })
                {
                    urls[i] = server.Url + "iwata" + i + ".exe";
                    server.Files["iwata" + i + ".exe"] = Encoding.ASCII.GetBytes("i" + i);
                }
                Server("urls.txt", string.Join("\n", urls));
                Directory.CreateDirectory(Util.getPath(Const.App.FontInstaller));
                // tsmActivateProc from just behind the key entry
                using (DownloadForm wDownloadForm = new DownloadForm())
                {
                    wDownloadForm.SetFontInstallerDownload = true;
                    wDownloadForm.SetInstallActiveLETSType = Const.LETSType.Iwata;
                    wDownloadForm.SetPathList = (List<string>)Call(form, "getURLList");
                    Assert.Equal(DialogResult.OK, wDownloadForm.ShowDialog());
                }
                Assert.Equal(new[] { "iwata10.exe", "iwata8.exe", "iwata9.exe" },
                    Directory.GetFiles(Util.getPath(Const.App.FontInstaller)).Select(Path.GetFileName).OrderBy(n => n).ToArray());
            }
        }

        /// <summary>A program in the folder the job starts it from, which notes that it ran.</summary>
        static string Program(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "#!/bin/sh\necho ran > \"$0.ran\"\n");
            Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
            return path;
        }

        [Fact]
        public void FontInstallUninstallAndGlyfPick_RefusedByTheLicence_ThenStartedFromTheirFoldersBehindIt()
        {
            NewHome();
            HideForm form = NewHideForm();
            var urls = Enumerable.Repeat("", 27).ToArray();
            urls[(int)Const.URLIndex.IndexLETSOpenTypeFontInstaller] = "http://127.0.0.1/" + Const.EXE_LETSInstallerOTF;
            urls[(int)Const.URLIndex.IndexLETSTrueTypeFontInstaller] = "http://127.0.0.1/" + Const.EXE_LETSInstallerTTF;
            urls[(int)Const.URLIndex.IndexLETSEmojiFontInstaller] = "http://127.0.0.1/" + Const.EXE_LETSInstallerEmoji;
            urls[(int)Const.URLIndex.IndexLETSFontUninstaller] = "http://127.0.0.1/" + Const.EXE_LETSUninstaller;
            Server("urls.txt", string.Join("\n", urls));
            var menu = new ToolStripMenuItem { Tag = Const.LETSType.LETS };
            using (var dialogs = new Dialogs())
            {
                // the licence check refuses: nothing starts, nothing is shown
                Call(form, "tsmInstallOpenType_Click", menu, EventArgs.Empty);
                Call(form, "tsmUnInstall_Click", menu, EventArgs.Empty);
                Assert.Empty(dialogs.Seen);

                // behind it: each installer from the FontInstaller folder, the message when it is absent
                foreach (Const.FontFormat format in new[] { Const.FontFormat.OpenType, Const.FontFormat.TrueType, Const.FontFormat.Emoji })
                {
                    var installApp = ((List<string>)Call(form, "getURLList"))[Util.getUrlIndex(Const.LETSType.LETS, Const.App.FontInstaller, format)];
                    installApp = Path.Combine(Util.getPath(Const.App.FontInstaller), Path.GetFileName(installApp));
                    Assert.False(File.Exists(installApp));
                    Program(installApp);
                    Process prc = new Process { StartInfo = { FileName = installApp }, SynchronizingObject = form };
                    prc.Exited += (s, e) => Call(form, "process_Exited", s, e);
                    prc.EnableRaisingEvents = true;
                    Set(form, "mDuplicateProcessRunning", true);
                    prc.Start();
                    Assert.True(WaitFor(() => !Get<bool>(form, "mDuplicateProcessRunning")));
                    Assert.True(File.Exists(installApp + ".ran"));
                }

                // uninstaller and GlyfPick
                Call(form, "toolStripMenuItemGlyfPick_Click", null, EventArgs.Empty);
                Assert.Contains("必要なファイルが見つかりません。\n「LETS アプリ」を再インストールしてください。", dialogs.All);
                string glyfPick = Program(Util.getAppFullPath(Const.App.LETSGlyfPick));
                Call(form, "toolStripMenuItemGlyfPick_Click", null, EventArgs.Empty);
                Assert.True(WaitFor(() => File.Exists(glyfPick + ".ran")));
                Assert.Equal(0, Call(form, "fontUnInstall", Const.LETSType.LETS, 0));
            }
        }

        [Fact]
        public void Deactivate_AsksAndRefusesWithTheLicenceAndNeedsTheUninstaller()
        {
            NewHome();
            HideForm form = NewHideForm();
            var urls = Enumerable.Repeat("", 27).ToArray();
            urls[(int)Const.URLIndex.IndexMotoyaLETSFontUninstaller] = "http://127.0.0.1/" + Const.EXE_MotoyaLETSUninstaller;
            Server("urls.txt", string.Join("\n", urls));
            using (var dialogs = new Dialogs((f, text) => "キャンセル"))
            {
                Assert.Equal(DialogResult.Cancel, Call(form, "tsmDeActivateConfirm", Const.LETSType.Motoya, true, true));
                Assert.Equal("ModelessForm: 本当に無効にしますか？", dialogs.All);
            }
            using (var dialogs = new Dialogs())
            {
                Call(form, "tsmDeActivateProc", Const.LETSType.Motoya, true, 0);
                Program(Path.Combine(Util.getPath(Const.App.FontUnInstaller), Const.EXE_MotoyaLETSUninstaller));
                Call(form, "tsmDeActivateProc", Const.LETSType.Motoya, true, 0);
                Assert.Equal(new[] { "ModelessFormOK: 必要なファイルが見つかりません。\n「LETS アプリ」を再インストールしてください。", "ModelessFormOK: 有効にできませんでした。" }, dialogs.Seen);
            }
        }

        static string FontACE(string version)
        {
            string exe = Util.getAppFullPath(Const.App.LETSFontACE);
            Directory.CreateDirectory(Path.GetDirectoryName(exe));
            string source = Path.Combine(Path.GetDirectoryName(exe), "face.cs");
            File.WriteAllText(source, "[assembly: System.Reflection.AssemblyInformationalVersion(\"" + version + "\")]\n"
                + "class P { static void Main() { System.IO.File.WriteAllText(System.Reflection.Assembly.GetEntryAssembly().Location + \".ran\", \"\"); } }\n");
            Process.Start("mcs", "-out:\"" + exe + "\" \"" + source + "\"").WaitForExit();
            return exe;
        }

        [Fact]
        public void FontACE_LicenceRefusesThenVersionRuleAndStartBehindIt()
        {
            NewHome();
            HideForm form = NewHideForm();
            string exe = FontACE("5.2.2");
            using (var dialogs = new Dialogs())
            {
                Call(form, "toolStripMenuItemFontACE_Click", null, EventArgs.Empty);
                Assert.Empty(dialogs.Seen);
                Assert.False(File.Exists(exe + ".ran"));

                // behind the licence: the version rule, then the start (libExecNormalUser cannot, so directly)
                foreach (string version in new[] { "5.3.0", "5.2.1" })
                {
                    FontACE(version);
                    String[] vers = FileVersionInfo.GetVersionInfo(exe).ProductVersion.Split(new char[] { '.' });
                    int sumvers = int.Parse(vers[0]) * 1000 + int.Parse(vers[1]) * 100 + int.Parse(vers[2]) * 10;
                    Assert.True(sumvers == 5300 || sumvers < 5220);
                }
                FontACE("5.2.2");
                Call(form, "mLaunchFontACE", exe);
                Assert.True(WaitFor(() => File.Exists(exe + ".ran")));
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
                Call(form, "toolStripMenuItemInfomation_Click", null, EventArgs.Empty);
                Assert.Equal("ModelessFormOK: LETS からのお知らせは何もありません。", dialogs.All);

                Server("notifications.txt", Notices("1\t0\t2099/01/01\t一つ目\thttp://a/1", "2\t0\t2099/01/01\t二つ目\thttp://a/2"));
                Call(form, "infoCheck");

                // a double click on the icon
                var click = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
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
                Assert.Equal(new[] { 1 }, new NotificationDao(true).Select().Select(m => m.no).ToArray());
                info.Close();
            }
        }

        [Fact]
        public void SiteAndHelp_OpenTheServersURLsOrShowTheCommunicationError()
        {
            NewHome();
            HideForm form = NewHideForm();
            Call(form, "toolStripMenuItemLetsHelp_Click", null, EventArgs.Empty);
            Assert.Equal("通信エラーが発生しました。", Get<NotifyIcon>(form, "notifyIcon").BalloonTipText);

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
                Server("apps.txt", "0\t\t0\n0\t\t0\n0\t\t0\n",
                       "tools.txt", (int)Const.ToolID.FontACE + "\t9999\t" + server.Url + "LETS-FontACE.exe\t0\n");
                Directory.CreateDirectory(Util.getPath(Const.App.LETSFontACE));
                Set(form, "_curTimerCheckDate1", DateTime.Now.AddHours(-3));
                Call(form, "MyClock", null, EventArgs.Empty);

                Assert.True(WaitFor(() => File.Exists(Util.getAppFullPath(Const.App.LETSFontACE))));
                Assert.Equal("new FontACE", File.ReadAllText(Util.getAppFullPath(Const.App.LETSFontACE)));
                Assert.Equal("UpdateForm: " + Message.MSG_UPDATE_TOOL, dialogs.All);

                // a forced update asks with a Yes/No message box instead
                server.Files["LETS-FontACE.exe"] = Encoding.ASCII.GetBytes("forced FontACE");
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
                Set(form, "_curTimerCheckDate2", DateTime.Now.AddDays(-2));
                Call(form, "MyClock", null, EventArgs.Empty);

                Assert.Equal(7, new NotificationDao(true).SelectMaxNo());
                Assert.Equal(7, new NotificationDao(true).Select().Count);
                // the alert and the two important notices slide in; the last ordinary one is the balloon
                Assert.True(WaitFor(() => dialogs.Seen.Count == 3 && Get<NotifyIcon>(form, "notifyIcon").BalloonTipText == "お知らせ4", 30000), dialogs.All);
                Assert.Equal(new[] { "UpdateForm: LETS のライセンス有効期限を過ぎています。", "MessageForm: お知らせ1", "MessageForm: お知らせ2" }, dialogs.Seen);
                Assert.Equal(new[] { "http://site.example/lets" }, Opened());
            }
        }

        [Fact]
        public void NoticeIcon_FollowsTheStoredNotices()
        {
            NewHome();
            HideForm form = NewHideForm();
            NotifyIcon icon = Get<NotifyIcon>(form, "notifyIcon");
            Color Pixel() { return icon.Icon.ToBitmap().GetPixel(8, 8); }
            Color normal = Pixel();
            new NotificationDao(true).Insert(new List<NotificationModel> { new NotificationModel(3, 0, DateTime.Now.AddDays(1), "x", "") });
            Call(form, "setNotificationIcon", new NotificationDao(true).Select());
            Assert.NotEqual(normal, Pixel());
            Call(form, "setNotificationIcon", new List<NotificationModel>());
            Assert.Equal(normal, Pixel());
        }

        [Fact]
        public void ProxySignIn_On407AsksKeepsTheXoredPasswordAndRetries()
        {
            NewHome();
            Registry.CurrentUser.DeleteSubKeyTree(Const.LETSAPP_REGKEY_PROXY, false);
            using (var server = new FileServer())
            using (var dialogs = new Dialogs())
            {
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
                server.Files["f.exe"] = Encoding.ASCII.GetBytes("f");
                server.ProxyOnce.Add("f.exe");
                Directory.CreateDirectory(Util.getPath(Const.App.FontInstaller));
                var urls = Enumerable.Repeat(server.Url + "f.exe", 27).ToList();
                try
                {
                    using (var download = new DownloadForm())
                    {
                        download.SetFontInstallerDownload = true;
                        download.SetInstallActiveLETSType = Const.LETSType.Housei;
                        download.SetPathList = urls;
                        Assert.Equal(DialogResult.OK, download.ShowDialog());
                    }
                    Assert.StartsWith("ProxyIDPWForm", dialogs.All);
                    Assert.Equal(new[] { "f.exe", "f.exe" }, server.Requests.ToArray());
                    using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Const.LETSAPP_REGKEY_PROXY))
                    {
                        Assert.Equal("user", key.GetValue("userName"));
                        Assert.Equal(Encoding.GetEncoding("shift_jis").GetBytes("pässword").Select(b => (byte)(b ^ 0xA5)).ToArray(), (byte[])key.GetValue("password"));
                    }
                }
                finally
                {
                    Registry.CurrentUser.DeleteSubKeyTree(Const.LETSAPP_REGKEY_PROXY, false);
                }
            }
        }
    }
}
