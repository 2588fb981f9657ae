/*
 * Tests LETS-App's self-update and the pieces its timer jobs use. The self-update test builds a
 * cabinet holding a marked copy of the current build and serves it with a Fujin file from a local
 * server. It then runs the resident form in a separately compiled harness process and checks the
 * file swap, the Fujin download, the tmp cleanup and the restart with /up. The other tests check
 * how the message-form list stacks and removes windows, which fonts the update dialog lists and
 * how the remind choice is kept, and how a Fujin code maps to a LETS name and type.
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
    /// <summary>The LETS-App self-update and the rules the timer jobs rest on.</summary>
    public class TimerAndListTests
    {
        /// <summary>
        /// Reads a process's command line from /proc, where the arguments are separated by NUL
        /// characters.
        /// </summary>
        static string CommandLine(Process p)
        {
            try
            {
                return File.ReadAllText("/proc/" + p.Id + "/cmdline");
            }
            catch (IOException)
            {
                // An empty string never matches the Contains check, so a process that ended
                // between listing and reading is simply passed over.
                return "";
            }
        }

        [Fact]
        public void SelfUpdate_DownloadsExpandsSwapsAndRestartsWithUp()
        {
            string home = NewHome();
            string app = Path.GetDirectoryName(Install(home));

            // the new LETS-App.exe: this build with a mark at its end, among many files, so expand prints much
            string cab = Path.Combine(home, "LETS-App.cab");
            Directory.CreateDirectory(Path.Combine(home, "new", "data"));
            // The new executable is the current build plus the bytes "NEW", so the EndsWith check
            // later can tell the swapped file from the installed one.
            File.WriteAllBytes(Path.Combine(home, "new", "LETS-App.exe"), File.ReadAllBytes(Path.Combine(AppDir, "LETS-App.exe")).Concat(Encoding.ASCII.GetBytes("NEW")).ToArray());
            // Each name is "data/", the index, then 150 x's, so 400 names of about 156 characters
            // each.
            var data = Enumerable.Range(0, 400).Select(i => "data/" + i + new string('x', 150)).ToList();
            data.ForEach(file => File.WriteAllText(Path.Combine(home, "new", file), ""));
            // gcab -c packs the files relative to the "new" folder, and waiting for it ensures the
            // cabinet is complete before it is read into the server.
            Process.Start(new ProcessStartInfo("gcab", "-c \"" + cab + "\" LETS-App.exe " + string.Join(" ", data)) { WorkingDirectory = Path.Combine(home, "new"), UseShellExecute = false }).WaitForExit();
            string launcher = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "update-harness.exe");
            string source = Path.Combine(home, "harness.cs");
            // A one-line program whose Main calls UpdateHarness.Run, compiled with mcs against the
            // test assembly and LETS-App.exe, lets the update end that process instead of the test
            // runner.
            File.WriteAllText(source, "class H { static void Main() { LETSApp.Tests.UpdateHarness.Run(); } }");
            Process.Start(new ProcessStartInfo("mcs", "-out:\"" + launcher + "\" -r:LETSApp.Tests.dll -r:LETS-App.exe \"" + source + "\"")
                { WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory, UseShellExecute = false }).WaitForExit();

            using (var server = new FileServer())
            {
                server.Files["LETS-App.cab"] = File.ReadAllBytes(cab);
                server.Files["LETS-Fujin.exe"] = Encoding.ASCII.GetBytes("new Fujin");
                // Each tab-separated row points at one of the server's two files, and the list
                // ends with a "0\t\t0" row.
                Server("apps.txt", "9999\t" + server.Url + "LETS-App.cab\t0\n9999\t" + server.Url + "LETS-Fujin.exe\t0\n0\t\t0\n");
                Process harness = Start(launcher, "", home, app);
                Process restarted = null;
                try
                {
                    // Bounded to 60 seconds, so a hung update fails the test instead of blocking
                    // it.
                    Assert.True(harness.WaitForExit(60000));
                    Assert.Equal(0, harness.ExitCode);
                    Assert.Equal("new Fujin", File.ReadAllText(Util.getAppFullPath(Const.App.LETSFujin)));
                    Assert.EndsWith("NEW", File.ReadAllText(Path.Combine(app, "LETS-App.exe")));
                    // The expanded cabinet contents must have been moved out of tmp or removed.
                    Assert.Empty(Directory.GetFiles(Path.Combine(app, "tmp")));
                    // restarted with /up <pid>; its start removes the LETS-App.old the swap left
                    Assert.True(WaitFor(() => (restarted = Process.GetProcesses().FirstOrDefault(p => CommandLine(p).Contains("LETS-App.exe\0/up\0" + harness.Id))) != null));
                    Assert.True(WaitFor(() => !File.Exists(Path.Combine(app, "LETS-App.old"))));
                }
                finally
                {
                    // Kills whatever is still running, so a failed assertion leaves no harness or
                    // restarted app behind.
                    if (!harness.HasExited)
                    {
                        harness.Kill();
                    }
                    if (restarted != null)
                    {
                        restarted.Kill();
                    }
                }
            }
        }

        [Fact]
        public void MessageFormList_MakesRoomFadesInAndCloses()
        {
            NewHome();
            HideForm form = NewHideForm();
            var list = Get<MessageFormList>(form, "mMessageFormList");
            var first = new UpdateForm { Owner = form };
            var second = new UpdateForm { Owner = form };
            first.SetUpdateType = Const.UpdateType.Tool;
            second.SetUpdateType = Const.UpdateType.LETSApp;
            // The first form's starting Y is the bottom slot that the list stacks upward from.
            int bottom = first.Location.Y;

            list.mAddForm(first, Const.UpdateType.Tool);
            list.mAddForm(second, Const.UpdateType.LETSApp);
            // The list adds forms over time, so the count is polled.
            Assert.True(WaitFor(() => list.mMessageFormList.Count == 2));
            Assert.Equal(1.0, second.Opacity);
            // Adding a second form moves the earlier one up by MESSAGE_WINDOW_VMARGIN, and the
            // newest one takes the bottom slot.
            Assert.Equal(bottom - Const.MESSAGE_WINDOW_VMARGIN, first.Location.Y);
            Assert.Equal(bottom, second.Location.Y);

            list.mDelForm(second);
            Assert.True(WaitFor(() => list.mMessageFormList.Count == 1));
            Assert.Same(first, list.mMessageFormList[0].mForm);
            // After the top entry is removed, the remaining form drops back to the bottom slot.
            Assert.Equal(bottom, first.Location.Y);
            first.Close();
            second.Close();
        }

        [Fact]
        public void FontUpdateInfo_ShowsFontsToUpdateAndKeepsTheRemindChoice()
        {
            NewHome();
            string fonts = Util.getPath(Const.App.LETSFontFolder);
            Directory.CreateDirectory(fonts);
            // Local versions are a at 1.0 and b at 2.0, and the server offers 2.0 for a, b and c.
            // Only a is listed: b is already current and c is not installed.
            File.WriteAllText(Path.Combine(fonts, "a.dat"), "1.0\n");
            File.WriteAllText(Path.Combine(fonts, "b.dat"), "2.0\n");
            Server("fontversions.txt", "2.0\ta.dat\tフォントA\n2.0\tb.dat\tフォントB\n2.0\tc.dat\tフォントC\n");
            using (var dialogs = new Dialogs())
            {
                object[] listed = null;
                // Reads the list and ticks the don't-remind box while the dialog is open, before
                // it is answered.
                dialogs.OnShown = f =>
                {
                    listed = Get<ListBox>(f, "lstFont").Items.Cast<object>().ToArray();
                    Get<CheckBox>(f, "chkDontRemind").Checked = true;
                };
                // Creating the form runs the font check that raises the dialog.
                HideForm form = NewHideForm();
                Assert.True(WaitFor(() => dialogs.Seen.Count == 1));
                Assert.StartsWith("FontUpdateInfoForm: ", dialogs.All);
                Assert.Equal(new object[] { "フォントA" }, listed);

                var notification = Const.Remind.Remind;
                int days = 0;
                DateTime day = DateTime.MinValue;
                form.mReadFontUpateInfoFile(ref notification, ref days, ref day);
                Assert.Equal(Const.Remind.DontRemind, notification);

                // With DontRemind stored, a new form must not raise the dialog, which the Single
                // check confirms.
                NewHideForm();   // not shown again
                form.mUpdateFontUpdateInfoFile(Const.Remind.Remind);
                form.mReadFontUpateInfoFile(ref notification, ref days, ref day);
                Assert.Equal(Const.Remind.Remind, notification);
                // Storing Remind sets a 7-day interval and a next date of today plus 7.
                Assert.Equal(7, days);
                Assert.Equal(DateTime.Today.AddDays(7), day.Date);
                NewHideForm();   // reminded in 7 days
                // Waits 500 ms so a wrongly raised dialog would have time to appear.
                WaitFor(() => false, 500);
                Assert.Single(dialogs.Seen);
            }
        }

        [Fact]
        public void LETSName_FromTheFujinCode()
        {
            NewHome();
            HideForm form = NewHideForm();
            var expected = new Dictionary<string, object[]>
            {
                { "00", new object[] { "LETS", Const.LETSType.LETS } }, { "01", new object[] { "イワタ LETS", Const.LETSType.Iwata } },
                { "04", new object[] { "方正 LETS", Const.LETSType.Housei } }, { "08", new object[] { "モトヤ LETS", Const.LETSType.Motoya } },
                { "09", new object[] { "Monotype LETS", Const.LETSType.Monotype } }, { "10", new object[] { "昭和書体 LETS", Const.LETSType.Showashotai } },
                { "11", new object[] { "YOON LETS", Const.LETSType.Yoon } }
            };
            foreach (var code in expected)
            {
                // The array holds the code, name, type and unknown flag, and the reflection call
                // writes the by-ref values back into it. Elements 1 to 3 are compared afterward.
                var args = new object[] { code.Key, "", Const.LETSType.Undefined, false };
                Call(form, "getLETSName", args);
                Assert.Equal(new object[] { code.Value[0], code.Value[1], false }, args.Skip(1).ToArray());
            }
            // "05" is not in the table, so the unknown flag comes back true.
            var unknown = new object[] { "05", "", Const.LETSType.Undefined, false };
            Call(form, "getLETSName", unknown);
            Assert.True((bool)unknown[3]);
        }
    }
}
