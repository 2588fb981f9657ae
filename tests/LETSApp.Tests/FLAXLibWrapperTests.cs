using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using static LETSApp.Tests.TestSupport;

namespace LETSApp.Tests
{
    /// <summary>LETS-App's FLAXLibWrapper methods with server answers on this machine, and without them.</summary>
    public class FLAXLibWrapperTests
    {
        readonly FLAXLibWrapper mWrapper = new FLAXLibWrapper();
        TOKEN mToken = new TOKEN();

        [Fact]
        public void GetURL_GivesTheListInOrderWithEmptyEntries()
        {
            NewHome();
            Server("urls.txt", "http://a/0.exe\n\nhttp://a/2.exe\n");
            List<string> list = null;
            Assert.Equal(0, mWrapper.libfGetURL(ref list, ref mToken));
            Assert.Equal(new[] { "http://a/0.exe", "", "http://a/2.exe" }, list.ToArray());
        }

        [Fact]
        public void Notifications_GivesFiveAtATimeAndAsksAgainForMore()
        {
            NewHome();
            Server("notifications.txt", string.Join("\n", Enumerable.Range(1, 7).Reverse()
                .Select(no => no + "\t" + (no % 3) + "\t2030/01/0" + no + "\tお知らせ" + no + "\thttp://a/" + no)) + "\n");
            bool isRecursive = false;
            List<NotificationModel> models = null;

            Assert.Equal(0, mWrapper.libfGetLETS_Notifications(1, ref isRecursive, ref models, ref mToken));
            Assert.True(isRecursive);
            Assert.Equal(new[] { 2, 3, 4, 5, 6 }, models.Select(m => m.no).ToArray());
            Assert.Equal("お知らせ2", models[0].info);
            Assert.Equal("http://a/2", models[0].url);
            Assert.Equal(2, models[0].level);
            Assert.Equal(new DateTime(2030, 1, 2), models[0].expiredate);

            mWrapper.libfGetLETS_Notifications(6, ref isRecursive, ref models, ref mToken);
            Assert.False(isRecursive);
            Assert.Equal(new[] { 7 }, models.Select(m => m.no).ToArray());
        }

        [Fact]
        public void QuickMenuAndToolURLs_OnlyForNewerVersions()
        {
            NewHome();
            Server("apps.txt", "9999\thttp://a/LETS-App.cab\t0\n0\thttp://a/LETS-Fujin.exe\t1\n1\thttp://a/LETS-Raijin.exe\t1\n",
                   "tools.txt", (int)Const.ToolID.FontACE + "\t5300\thttp://a/LETS-FontACE.exe\t1\n" + (int)Const.ToolID.Reface + "\t0\thttp://a/Reface.exe\t1\n");
            List<string> urls = null;
            int forced = 0;
            Assert.Equal(0, mWrapper.libfGetQuickMenuURL(ref urls, ref mToken, ref forced));
            Assert.Equal(new[] { "http://a/LETS-App.cab", "", "http://a/LETS-Raijin.exe" }, urls.ToArray());
            Assert.Equal(1, forced);

            List<int> forcedList = null;
            Assert.Equal(0, mWrapper.libfGetFontACEURL(ref urls, ref mToken, ref forcedList));
            Assert.Equal(new[] { "http://a/LETS-FontACE.exe", "" }, urls.ToArray());
            Assert.Equal(new[] { 1, 0 }, forcedList.ToArray());
        }

        [Fact]
        public void Licence_AlwaysRefuses()
        {
            NewHome();
            Assert.Equal(0, mWrapper.libfExecRaijin(Const.ApplyType.ActivateConfirmation, Const.LETSType.LETS));
            Assert.Equal(-128, mWrapper.libfExecRaijin(Const.ApplyType.LETSKeyInput, Const.LETSType.Undefined));
            Assert.Equal(-128, mWrapper.libfExecRaijin(Const.ApplyType.DeActivate, Const.LETSType.Iwata));
            List<Const.LETSType> failed = null;
            Assert.Equal(-128, mWrapper.libfExecRaijin(Const.ApplyType.Activate, Const.LETSType.Undefined, ref failed));
            Assert.Empty(failed);
            Assert.Equal(30000, mWrapper.libfExecFujin());
            SLicenseInfo info = new SLicenseInfo();
            Assert.Equal(-38, mWrapper.libfGetLicenseInfoInfo(Const.LETSType.LETS, ref info));
            Assert.Equal(0, mWrapper.libfGetGlyfPickLicense(ref mToken));
        }

        [Fact]
        public void WithoutServer_EveryServerCallIsACommunicationError()
        {
            NewHome();
            List<string> list = null;
            List<int> forcedList = null;
            List<NotificationModel> models = null;
            string url = null;
            bool isRecursive = true;
            int forced = 0;
            Assert.Equal(-3204, mWrapper.libfGetURL(ref list, ref mToken));
            Assert.Equal(-3204, mWrapper.libfGetLETSURL(ref url, ref mToken));
            Assert.Equal(-3204, mWrapper.libfGetLETSHelpURL(ref url, ref mToken));
            Assert.Equal(-3204, mWrapper.libfGetQuickMenuURL(ref list, ref mToken, ref forced));
            Assert.Equal(-3204, mWrapper.libfGetGlyfPickURL(ref list, ref mToken, ref forcedList));
            Assert.Equal(-3204, mWrapper.libfGetToolURL(new List<Const.LETSType> { Const.LETSType.Housei }, ref list, ref mToken, ref forcedList));
            Assert.Equal(-3204, mWrapper.libfGetLETS_Notifications(0, ref isRecursive, ref models, ref mToken));
            Assert.Empty(models);
            Assert.Equal(-3204, mWrapper.libfGetFontVersionInfo(ref mToken, ref list));
        }

        [Fact]
        public void CheckFontVersion_MarksPresentFontsWithAnotherVersion()
        {
            string folder = Path.Combine(NewHome(), "fonts");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "a.dat"), "v2\n");
            File.WriteAllText(Path.Combine(folder, "b.dat"), "v1\n");
            int[] invalid = new int[3];
            mWrapper.libfCheckFontVersion(folder + "\\", "", 3, new[] { "a.dat", "b.dat", "c.dat" }, new[] { "v1", "v1", "v1" }, ref invalid);
            Assert.Equal(new[] { 1, 0, 0 }, invalid);
        }
    }
}
