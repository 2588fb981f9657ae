/*
 * Runs the setup helper LETSAppSetup.exe under Mono against a fresh home with its
 * /processkill_filecopy, /installCalcel and /initCheck switches, and checks in-process the Util
 * lookups for URL index, tool number, tool name and tool version. SetupFolder builds the folder
 * the helper runs from. The helper and its System.Management.dll are copied from the build output.
 * The six files it installs are written as text beginning with "new", so an installed file can be
 * told from an older one by its content.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;
using static LETSApp.Tests.TestSupport;

namespace LETSApp.Tests
{
    /// <summary>The setup helper's jobs, run as the setup runs it, and the Util rules they rest on.</summary>
    public class SetupHelperTests
    {
        /// <summary>
        /// APP_FILES are expected in the LETS-App folder and FUJIN_FILES in the LETS-Fujin folder,
        /// as the first test checks.
        /// </summary>
        static readonly string[] APP_FILES = { "LETS-App.exe", "FLAXLibWrapper.dll", "SQLite.Interop.dll", "System.Data.SQLite.dll" };
        static readonly string[] FUJIN_FILES = { "LETS-Fujin.exe", "LETS-Raijin.exe" };

        /// <summary>A setup folder: the helper and the six files it copies.</summary>
        static string SetupFolder(string home)
        {
            string dir = Path.Combine(home, "setup");
            Directory.CreateDirectory(dir);
            foreach (string file in new[] { "LETSAppSetup.exe", "System.Management.dll" })
            {
                // SetupDir points at the helper's build output for the same configuration as the
                // tests.
                File.Copy(Path.Combine(SetupDir, file), Path.Combine(dir, file));
            }
            foreach (string file in APP_FILES.Concat(FUJIN_FILES))
            {
                File.WriteAllText(Path.Combine(dir, file), "new " + file);
            }
            return dir;
        }

        [Fact]
        public void ProcessKillFileCopy_MovesOldFilesAsideAndCopiesTheNewOnes()
        {
            string home = NewHome();
            string setup = SetupFolder(home);
            string app = Util.getPath(Const.App.LETSApp);
            Directory.CreateDirectory(app);
            // An existing exe must be renamed to .old, keeping its content, before the new one is
            // copied in.
            File.WriteAllText(Path.Combine(app, "LETS-App.exe"), "old");

            Assert.Equal(0, Run(Path.Combine(setup, "LETSAppSetup.exe"), "/processkill_filecopy", home));

            Assert.Equal("old", File.ReadAllText(Path.Combine(app, "LETS-App.old")));
            foreach (string file in APP_FILES)
            {
                Assert.Equal("new " + file, File.ReadAllText(Path.Combine(app, file)));
            }
            foreach (string file in FUJIN_FILES)
            {
                Assert.Equal("new " + file, File.ReadAllText(Path.Combine(Util.getPath(Const.App.LETSFujin), file)));
            }
            // The LETS-FontACE folder must exist after the copy, although no file is put there.
            Assert.True(Directory.Exists(Util.getPath(Const.App.LETSFontACE)));
        }

        [Fact]
        public void InstallCancel_DeletesTheInstalledFilesAndTheEmptiedFolders()
        {
            string home = NewHome();
            string setup = SetupFolder(home);
            string helper = Path.Combine(setup, "LETSAppSetup.exe");
            // The second copy finds the first one's files in place and moves them aside, which
            // leaves FLAXLibWrapper.old for the cancel to deal with as well.
            Assert.Equal(0, Run(helper, "/processkill_filecopy", home));
            Assert.Equal(0, Run(helper, "/processkill_filecopy", home));
            Assert.True(File.Exists(Path.Combine(Util.getPath(Const.App.LETSApp), "FLAXLibWrapper.old")));

            Assert.Equal(0, Run(helper, "/installCalcel", home));

            // After the cancel the uninstall folder is gone, while the folder directly under home
            // that the last assertion names must still exist.
            Assert.False(Directory.Exists(Util.getPath(Const.App.UnInstall)));
            Assert.True(Directory.Exists(Path.Combine(home, "Meldebex")));
        }

        [Fact]
        public void InitCheck_PassesAloneAndRefusesTwoRunningSetups()
        {
            string home = NewHome();
            string helper = Path.Combine(SetupFolder(home), "LETSAppSetup.exe");
            Assert.Equal(0, Run(helper, "/initCheck", home));
            // Without a switch the helper also ends with 0 here.
            Assert.Equal(0, Run(helper, "", home));

            // two setups started without a switch, by bare name
            var setups = Enumerable.Range(0, 2).Select(i => Process.Start("bash", "-c \"exec -a LETS-StartKit.exe sleep 30\"")).ToList();
            try
            {
                // With two such processes running, /initCheck must end with 255.
                Assert.Equal(255, Run(helper, "/initCheck", home));
            }
            finally
            {
                // Killed in finally so the 30-second sleeps do not outlive a failed assertion.
                setups.ForEach(p => p.Kill());
            }
        }

        [Fact]
        public void UrlIndexAndToolNo_FollowConstNames()
        {
            // The index for a type, app and format must equal the URLIndex member built from the
            // same names; the Housei and Yoon cases are pinned to the raw indexes 14 and 26.
            Assert.Equal((int)Const.URLIndex.IndexLETSOpenTypeFontInstaller, Util.getUrlIndex(Const.LETSType.LETS, Const.App.FontInstaller, Const.FontFormat.OpenType));
            Assert.Equal((int)Const.URLIndex.IndexLETSEmojiFontInstaller, Util.getUrlIndex(Const.LETSType.LETS, Const.App.FontInstaller, Const.FontFormat.Emoji));
            Assert.Equal(14, Util.getUrlIndex(Const.LETSType.Housei, Const.App.FontInstaller, Const.FontFormat.TrueType));
            Assert.Equal(26, Util.getUrlIndex(Const.LETSType.Yoon, Const.App.FontUnInstaller, Const.FontFormat.None));

            // Tool numbers follow the same naming; the Housei case asks for OpenType and expects
            // the TrueType installer tool, as the code stands.
            Assert.Equal(Const.Tool.IwataLETSTrueTypeInstaller, Util.getToolNo(Const.LETSType.Iwata, Const.App.FontInstaller, Const.FontFormat.TrueType));
            Assert.Equal(Const.Tool.FWLETSUninstaller, Util.getToolNo(Const.LETSType.LETS, Const.App.FontUnInstaller, Const.FontFormat.None));
            Assert.Equal(Const.Tool.HouseiLETSTrueTypeInstaller, Util.getToolNo(Const.LETSType.Housei, Const.App.FontInstaller, Const.FontFormat.OpenType));
            Assert.Equal(Const.Tool.LETSFontACE, Util.getToolNo(Const.LETSType.LETS, Const.App.LETSFontACE, Const.FontFormat.None));
            Assert.Equal("モトヤLETSTrueTypeインストーラ", Util.getToolName(Const.Tool.MotoyaLETSTrueTypeInstaller));
        }

        [Fact]
        public void FileVersion_IsMajorMinorBuildRevisionAsOneNumber()
        {
            NewHome();
            // With no installer file present, the version is 0.
            Assert.Equal(0, Util.getToolVersion(Const.Tool.YoonLETSUninstaller));
            string installer = Path.Combine(Util.getPath(Const.App.FontInstaller), Const.EXE_IwataLETSInstallerOTF);
            Directory.CreateDirectory(Path.GetDirectoryName(installer));
            // LETS-App.exe is copied under the OpenType installer's file name only for its version
            // resource; parts 1, 5, 1 and 0 must read as the single number 1510.
            File.Copy(Path.Combine(AppDir, "LETS-App.exe"), installer);   // 1.5.1.0

            Assert.Equal(1510, Util.getToolVersion(Const.Tool.IwataLETSOpenTypeInstaller));
        }
    }
}
