/*
 * Wraps a native library's licensing, URL, notification and font-synchronization entry points
 * behind instance methods that hand back the native status code. Wrappers with output allocate
 * unmanaged CoTaskMem buffers, often pre-filled with a default structure, pass the pointers to the
 * native call, copy the result into managed structures, lists or ref parameters, then destroy and
 * free the buffers. Nearly every wrapper catches any exception, logs it and returns the status
 * held so far: 0 before the native call returns, or -1 in several sync-related wrappers. The only
 * shared state is an optional quick-menu callback, which the two execution wrappers may fire with
 * false before calling native code.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO;

namespace LETSApp
{
    /********FLAXLibWrapper********/
    public class FLAXLibWrapper
    {
        /// <summary>
        /// Imports declared without a CharSet use the default ANSI marshaling; the font-sync
        /// imports further down declare Unicode, so their string paths cross as wide strings.
        /// </summary>
        [DllImport("FLAXLibWrapper.dll")]
        static extern int libExecFujin();
        /// <summary>
        /// Alternate execution entry that takes only the error buffer; libfExecRaijin calls it
        /// instead of libExecRaijin only for key input while a marker file exists in the temp
        /// folder.
        /// </summary>
        [DllImport("FLAXLibWrapper.dll", CharSet = CharSet.Ansi)]
        static extern int libExecRaiji4InstallByStealth(IntPtr outLicenseError);
        [DllImport("FLAXLibWrapper.dll", CharSet = CharSet.Ansi)]
        static extern int libExecRaijin(int inApply, int inLETS, IntPtr outLicenseError);
        [DllImport("FLAXLibWrapper.dll", CharSet = CharSet.Ansi)]
        static extern int libExecFontUninstaller(int inLETS, int inParam);
        [DllImport("FLAXLibWrapper.dll", CharSet = CharSet.Ansi)]
        static extern int libGetLicenseInfo(int inLETS, IntPtr outLicenseeInfo);
        [DllImport("FLAXLibWrapper.dll", CharSet = CharSet.Ansi)]
        static extern int libGetLETSURL(ref TOKEN ioToken, IntPtr outURL);
        [DllImport("FLAXLibWrapper.dll", CharSet = CharSet.Ansi)]
        static extern int libGetURL(ref TOKEN ioToken, IntPtr outURLs);
        [DllImport("FLAXLibWrapper.dll", CharSet = CharSet.Ansi)]
        static extern int libGetQuickMenuURL(ref TOKEN ioToken, int quickMenuVersion, int fujinVersion, int raijinVersion, IntPtr outURLs, ref int outForced);
        /// <summary>
        /// The five notification pointers are fixed-size slots; the count written through
        /// out_nLETS_Notifications tells the caller how many of them hold data.
        /// </summary>
        [DllImport("FLAXLibWrapper.dll", CharSet = CharSet.Ansi)]
        static extern int libGetLETS_Notifications(ref TOKEN ioToken, int inNo, IntPtr out_nLETS_Notifications,
            IntPtr outNotification1, IntPtr outNotification2, IntPtr outNotification3, IntPtr outNotification4, IntPtr outNotification5);
        [DllImport("FLAXLibWrapper.dll", CharSet = CharSet.Ansi)]
        static extern int libGetGlyfPickLicense(ref TOKEN ioToken);
        [DllImport("FLAXLibWrapper.dll")]
        static extern int libExecNormalUser(char[] inPath);
        /// <summary>
        /// Single entry shared by every per-tool URL wrapper: the tool ID picks the tool, the
        /// installed version is sent along, and a URL plus a forced flag come back.
        /// </summary>
        [DllImport("FLAXLibWrapper.dll", CharSet = CharSet.Ansi)]
        static extern int libGetURL2(ref TOKEN ioToken, int inToolID, int inMyVersion, IntPtr outURL, ref int outForced);
        [DllImport("FLAXLibWrapper.dll", CharSet = CharSet.Ansi)]
        static extern int libGetInvisibleFlag(ref TOKEN ioTOKEN, int inLETS);
        [DllImport("FLAXLibWrapper.dll", CharSet = CharSet.Ansi)]
        static extern int libGetSynchroFlag(ref TOKEN ioToken);
        [DllImport("FLAXLibWrapper.dll", CharSet = CharSet.Unicode)]
        static extern void libOpenFontRes(string inInvisFontInfoPath, string inInvisFontFolder, int inAdd);
        [DllImport("FLAXLibWrapper.dll", CharSet = CharSet.Unicode)]
        static extern int libSynchro(string inFontInfoPath, string inInvisFontInfoPath, string inInvisFontFolder, string inFontCatPath, int inLETS, 
            int inInvisible);
        [DllImport("FLAXLibWrapper.dll", CharSet = CharSet.Unicode)]
        static extern int libCheckSynchro(string inFontInfoPath, string inInvisFontInfoPath, string inInvisFontFolder, string inFontCatPath, int inLETS,
            int inInvisible, IntPtr outCheckSynchro);
        [DllImport("FLAXLibWrapper.dll", CharSet = CharSet.Unicode)]
        static extern int libCheckFixFonts(string inFontInfoPath, string inInvisFontInfoPath, string inInvisFontFolder, string inFontCatPath, IntPtr outCheckedFont1);
        [DllImport("FLAXLibWrapper.dll", CharSet = CharSet.Unicode)]
        static extern int libSetACL(string inFilePath);
        /// <summary>
        /// The native side returns the version data as one tab-separated string, and reports its
        /// status and the record count through the two ref ints.
        /// </summary>
        [DllImport("FLAXLibWrapper.dll", CharSet = CharSet.Ansi)]
        [return: MarshalAs(UnmanagedType.LPTStr)]
        static extern String libGetFontVersionInfo(ref TOKEN ioTOKEN, ref int outRet, ref int outDatCount);
        [DllImport("FLAXLibWrapper.dll", CharSet = CharSet.Unicode)]
        static extern int libCheckFontVersion(string inInvisFontFolder, string inFontCatPath, int inCount, string[] inFontName, string[] inVersion, int[] ioInvalidFont);

        [DllImport("FLAXLibWrapper.dll", CharSet = CharSet.Ansi)]
        static extern int libGetLETSHelpURL(ref TOKEN ioToken, IntPtr outURL);
        
        /// <summary>
        /// Optional callback for updating the quick menu; it stays null until
        /// setQuickMenuUpdateDelegate is called, and a null value just means no menu update is
        /// sent.
        /// </summary>
        private QuickMenuUpdateDelegate mMenuUpdateDelegate = null;
        /// <summary>
        /// In the code shown the callback is only ever invoked with false, from
        /// checkFujinRaijinFileExit.
        /// </summary>
        public delegate void QuickMenuUpdateDelegate(bool isConfirm);

        /// <summary>
        /// Runs the native execution entry after the file check; it returns the native status, or 0
        /// if an exception is thrown before the call returns.
        /// </summary>
        public int libfExecFujin()
        {
            int ret = 0;
            try
            {
                // The file check comes first so the menu can be updated even when the native call
                // then fails or throws.
                this.checkFujinRaijinFileExit();
                ret = libExecFujin();
            }
            catch (Exception e2)
            {
                Log.Debug(e2.ToString());
            }
            return ret;
        }

        /// <summary>
        /// Runs the native execution step for an apply type and license type, choosing between the
        /// normal entry and the marker-file entry; it returns the native status, or 0 if an
        /// exception occurs before the native call assigns it.
        /// </summary>
        public int libfExecRaijin(Const.ApplyType inApply, Const.LETSType inLETS)
        {
            int ret = 0;
            try
            {
                this.checkFujinRaijinFileExit();
                // One int-sized unmanaged buffer receives the license error code written by
                // whichever native entry runs; it is read, then freed below.
                IntPtr outLicenseError = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(int)));
                // stealthアプリ経由ライセンスキー投入の場合専用APIを呼ぶ
                string stealthFilePath = Path.GetTempPath() + "stealth_ins.txt";
                // Both conditions must hold: any other apply type, or key input with no marker
                // file, goes to the normal entry, which also receives the license type.
                if (inApply == Const.ApplyType.LETSKeyInput && File.Exists(stealthFilePath))
                {
                    ret = libExecRaiji4InstallByStealth(outLicenseError);
                }
                else
                {
                    ret = libExecRaijin((int)inApply, (int)inLETS, outLicenseError);
                }

                int outError = (Int32)Marshal.PtrToStructure(outLicenseError, typeof(int));
                // DestroyStructure on an int has no reference fields to release; FreeCoTaskMem is
                // what returns the buffer.
                Marshal.DestroyStructure(outLicenseError, typeof(int));
                Marshal.FreeCoTaskMem(outLicenseError);
            }
            catch (Exception e2)
            {
                Log.Debug(e2.ToString());
            }
            return ret;
        }

        /// <summary>
        /// Same native call as the overload above but without the marker-file branch; additionally,
        /// on status -38 it decodes the returned error word as a bit field and fills outLETS with
        /// the license types whose bit is set.
        /// </summary>
        public int libfExecRaijin(Const.ApplyType inApply, Const.LETSType inLETS, ref List<Const.LETSType> outLETS)
        {
            int ret = 0;
            // outLETS is replaced before the try block, so callers always get a fresh list, empty
            // unless the -38 branch adds entries.
            outLETS = new List<Const.LETSType>();

            try
            {
                // These release-level log lines mark progress, so the log shows which step was
                // reached when a failure happens.
                Log.Release("libExecRaijin1");

                this.checkFujinRaijinFileExit();

                Log.Release("libExecRaijin2");

                IntPtr outLicenseError = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(int)));

                ret = libExecRaijin((int)inApply, (int)inLETS, outLicenseError);

                Log.Release("libExecRaijin3 ret:" + ret);

                int outError = (Int32)Marshal.PtrToStructure(outLicenseError, typeof(int));
                // Only this status triggers decoding; for any other status outLETS stays empty
                // even if the error word is nonzero.
                if (ret == -38)
                {
                    // Convert.ToString with base 2 gives the binary digits with the most
                    // significant bit first, e.g. 5 becomes "101"; a negative value gives all 32
                    // digits in two's complement.
                    string tempError = Convert.ToString(outError, 2);

                    //エラーになっている書体会社のリストを作る
                    foreach (Const.LETSType t in Util.getLETSTypeList())
                    {
                        // A type whose integer value is n is mapped to bit n, counted from the
                        // right starting at 1; e.g. value 0 maps to the last character and value 2
                        // to the third from the end.
                        int loc = (int)t + 1;
                        // Types whose bit lies beyond the highest set bit are skipped; e.g. with
                        // "101" (length 3), a type of value 3 needs length 4 and is never added.
                        if (tempError.Length >= loc)
                        {
                            // Worked example for "101": value 0 reads index 2 ('1', added), value
                            // 1 reads index 1 ('0', skipped), value 2 reads index 0 ('1', added).
                            if ("1".Equals(tempError.Substring(tempError.Length - loc, 1)))
                            {
                                outLETS.Add(t);
                            }
                        }
                    }
                }
                // Cleanup runs after decoding because the error word is read from this buffer
                // first.
                Marshal.DestroyStructure(outLicenseError, typeof(int));
                Marshal.FreeCoTaskMem(outLicenseError);
            }
            catch (Exception e2)
            {
                Log.Debug(e2.ToString());
                Log.Release(e2.ToString());
            }
            return ret;
        }

        // Fujin or Raijin ファイルがない場合はメニューを消す
        private void checkFujinRaijinFileExit()
        {
            // When the helper reports the files as missing, the callback is told false, which
            // hides the menu; if no callback is registered the check has no effect.
            if (Util.isFujinRaijinFileNotExist())
            {
                if (this.mMenuUpdateDelegate != null)
                {
                    this.mMenuUpdateDelegate(false);
                }
            }
        }

        /// <summary>
        /// Replaces any earlier callback; passing null turns the menu update off.
        /// </summary>
        public void setQuickMenuUpdateDelegate(QuickMenuUpdateDelegate menuUpdate)
        {
            this.mMenuUpdateDelegate = menuUpdate;
        }

        /// <summary>
        /// Fetches one URL into the caller's string; url is written only when the native status is
        /// 0, so on any failure it keeps the value the caller passed in.
        /// </summary>
        public int libfGetLETSURL(ref string url, ref TOKEN ioAuthToken)
        {
            int ret = 0;

            try
            {
                // The buffer is sized for the structure and filled with a default instance so the
                // native side starts from initialized memory.
                IntPtr outURL = Marshal.AllocCoTaskMem(Marshal.SizeOf(new LetsURL()));
                Marshal.StructureToPtr(new LetsURL(), outURL, false);

                ret = libGetLETSURL(ref ioAuthToken, outURL);

                // The structure is read back only on success, so a failed call leaves url
                // untouched.
                if (ret == 0)
                {
                    LetsURL letsURL = (LetsURL)Marshal.PtrToStructure(outURL, typeof(LetsURL));
                    url = letsURL.url;
                }
                // DestroyStructure releases any memory the structure's marshaled fields own before
                // the block itself is freed.
                Marshal.DestroyStructure(outURL, typeof(LetsURL));
                Marshal.FreeCoTaskMem(outURL);
            }
            catch (Exception e2)
            {
                Log.Debug(e2.ToString());
            }
            return ret;
        }

        /// <summary>
        /// Same allocate, call, read-on-success and free sequence as libfGetLETSURL, but for the
        /// help URL entry.
        /// </summary>
        public int libfGetLETSHelpURL(ref string url, ref TOKEN ioAuthToken)
        {
            int ret = 0;

            try
            {
                IntPtr outURL = Marshal.AllocCoTaskMem(Marshal.SizeOf(new LetsURL()));
                Marshal.StructureToPtr(new LetsURL(), outURL, false);

                ret = libGetLETSHelpURL(ref ioAuthToken, outURL);

                if (ret == 0)
                {
                    LetsURL letsURL = (LetsURL)Marshal.PtrToStructure(outURL, typeof(LetsURL));
                    url = letsURL.url;
                }
                Marshal.DestroyStructure(outURL, typeof(LetsURL));
                Marshal.FreeCoTaskMem(outURL);
            }
            catch (Exception e2)
            {
                Log.Debug(e2.ToString());
            }
            return ret;
        }

        /// <summary>
        /// Fetches a tab-separated list of URLs and splits it into pathList, logging each piece; it
        /// returns the native status.
        /// </summary>
        public int libfGetURL(ref List<string> pathList, ref TOKEN ioAuthToken)
        {
            int ret = 0;
            try
            {
                // The list is replaced inside the try, so on an early exception the caller still
                // gets a new empty list.
                pathList = new List<string>();

                IntPtr outURL = Marshal.AllocCoTaskMem(Marshal.SizeOf(new URL()));
                Marshal.StructureToPtr(new URL(), outURL, false);

                Log.Release("libGetURL");
                ret = libGetURL(ref ioAuthToken, outURL);
                Log.Debug("dll libGetURL ret:" + ret);
                Log.Release("dll libGetURL ret:" + ret);

                // Unlike libfGetLETSURL, the result is read whatever the status is, so pathList is
                // filled even when ret is nonzero.
                URL definedURL = (URL)Marshal.PtrToStructure(outURL, typeof(URL));
                // Splitting keeps empty pieces: "a\t\tb" gives three entries with an empty middle
                // one, and an empty string gives one empty entry.
                string[] urls = definedURL.url.Split('\t');
                for (int i = 0; i < urls.Length; i++)
                {
                    Log.Debug("dll libGetURL url-" + (i + 1) + "：" + urls[i]);
                    Log.Release("dll libGetURL url-" + (i + 1) + "：" + urls[i]);
                    pathList.Add(urls[i]);
                }

                Marshal.DestroyStructure(outURL, typeof(URL));
                Marshal.FreeCoTaskMem(outURL);
            }
            catch (Exception e2)
            {
                Log.Debug(e2.ToString());
                Log.Release(e2.ToString());
            }
            return ret;
        }

        /// <summary>
        /// Fetches the quick-menu URL list, sending the installed versions of the three application
        /// files so the native side can decide; the forced flag is written into forcedResult
        /// through ref.
        /// </summary>
        public int libfGetQuickMenuURL(ref List<string> quickMenuList, ref TOKEN ioAuthToken, ref int forcedResult)
        {
            int ret = 0;
            quickMenuList = new List<string>();

            try
            {
                IntPtr outURL = Marshal.AllocCoTaskMem(Marshal.SizeOf(new URL()));
                Marshal.StructureToPtr(new URL(), outURL, false);

                // The three versions are read fresh on each call, so a file updated between calls
                // is reported with its new version.
                int quickMenuVersion = Util.getFileVersion(Const.App.LETSApp);
                int fujinVersion = Util.getFileVersion(Const.App.LETSFujin);
                int raijinVersion = Util.getFileVersion(Const.App.LETSRaijin);

                // Returned entries follow the same tab-split rule as libfGetURL and are read
                // whatever the status is.
                ret = libGetQuickMenuURL(ref ioAuthToken, quickMenuVersion, fujinVersion, raijinVersion, outURL, ref forcedResult);
                Log.Debug("dll libGetQuickMenuURL ret:" + ret);

                URL definedURL = (URL)Marshal.PtrToStructure(outURL, typeof(URL));
                string[] urls = definedURL.url.Split('\t');
                for (int i = 0; i < urls.Length; i++)
                {
                    Log.Debug("dll libGetQuickMenuURL url-" + (i + 1) + "：" + urls[i]);
                    quickMenuList.Add(urls[i]);
                }

                Marshal.DestroyStructure(outURL, typeof(URL));
                Marshal.FreeCoTaskMem(outURL);
            }
            catch (Exception e2)
            {
                Log.Debug(e2.ToString());
            }
            return ret;
        }

        /// <summary>
        /// Queries two tools in turn with one shared buffer, filling faceList and forcedList as
        /// parallel lists: index 0 belongs to the first query, index 1 to the second.
        /// </summary>
        public int libfGetFontACEURL(ref List<string> faceList, ref TOKEN ioAuthToken, ref List<int> forcedList)
        {
            int ret = 0;
            faceList = new List<string>();
            forcedList = new List<int>();

            try
            {
                IntPtr outURL = Marshal.AllocCoTaskMem(Marshal.SizeOf(new URL()));
                Marshal.StructureToPtr(new URL(), outURL, false);

                int toolVersion = 0;
                int forced = 0;

                // Each query sends the installed version of its own tool, so the native side can
                // compare it against what it offers.
                toolVersion = Util.getToolVersion(Const.Tool.LETSFontACE);

                // forced is reset to 0 before each call, so a value from one query cannot carry
                // over into the next entry of forcedList.
                forced = 0;
                ret = libGetURL2(ref ioAuthToken, (int)Const.ToolID.FontACE, toolVersion, outURL, ref forced);
                Log.Debug("dll libGetToolURL FontACE ret:" + ret);
                // The structure is read right after each call because the next call writes into
                // the same buffer.
                URL definedURLACE = (URL)Marshal.PtrToStructure(outURL, typeof(URL));
                faceList.Add(definedURLACE.url);
                forcedList.Add(forced);

                toolVersion = Util.getToolVersion(Const.Tool.Reface);

                forced = 0;
                // ret is overwritten here, so the method returns the second query's status only;
                // the first one's status shows up only in the debug log.
                ret = libGetURL2(ref ioAuthToken, (int)Const.ToolID.Reface, toolVersion, outURL, ref forced);
                Log.Debug("dll libGetToolURL Reface ret:" + ret);
                URL definedURLReface = (URL)Marshal.PtrToStructure(outURL, typeof(URL));
                faceList.Add(definedURLReface.url);
                forcedList.Add(forced);

                // The shared buffer is destroyed and freed once, after both reads.
                Marshal.DestroyStructure(outURL, typeof(URL));
                Marshal.FreeCoTaskMem(outURL);

            }
            catch (Exception e2)
            {
                Log.Debug(e2.ToString());
            }
            return ret;
        }

        /// <summary>
        /// Single-tool form of the same pattern: at most one URL and one forced flag are added to
        /// the parallel lists, and the status of that query is returned.
        /// </summary>
        public int libfGetGlyfPickURL(ref List<string> glyfpickList, ref TOKEN ioAuthToken, ref List<int> forcedList)
        {
            int ret = 0;
            glyfpickList = new List<string>();
            forcedList = new List<int>();

            try
            {
                IntPtr outURL = Marshal.AllocCoTaskMem(Marshal.SizeOf(new URL()));
                Marshal.StructureToPtr(new URL(), outURL, false);

                int toolVersion = 0;
                int forced = 0;

                toolVersion = Util.getToolVersion(Const.Tool.GlyfPick);


                forced = 0;
                // forced starts at 0, so whatever the native side leaves there is what goes into
                // forcedList.
                ret = libGetURL2(ref ioAuthToken, (int)Const.ToolID.GlyfPick, toolVersion, outURL, ref forced);
                Log.Debug("dll libGetToolURL FontACE ret:" + ret);
                URL definedURLACE = (URL)Marshal.PtrToStructure(outURL, typeof(URL));
                glyfpickList.Add(definedURLACE.url);
                forcedList.Add(forced);


                Marshal.DestroyStructure(outURL, typeof(URL));
                Marshal.FreeCoTaskMem(outURL);

            }
            catch (Exception e2)
            {
                Log.Debug(e2.ToString());
            }
            return ret;
        }

        /// <summary>
        /// For each license type in activateLETS, queries that type's installer and uninstaller
        /// tools and appends their URLs and forced flags to two parallel lists in query order; it
        /// returns the status of the last query made.
        /// </summary>
        public int libfGetToolURL(List<Const.LETSType> activateLETS, ref List<string> toolList, ref TOKEN ioAuthToken,  ref List<int> forcedList)
        {
            int ret = 0;
            toolList = new List<string>();
            forcedList = new List<int>();

            try
            {
                // One buffer serves every query in the loop; each result is read into a managed
                // structure before the next call overwrites it.
                IntPtr outURL = Marshal.AllocCoTaskMem(Marshal.SizeOf(new URL()));
                Marshal.StructureToPtr(new URL(), outURL, false);

                int toolVersion = 0;
                int forced = 0;

                // Output order follows activateLETS; a type listed twice is queried twice and its
                // entries appear twice, and an empty list leaves both outputs empty with ret still
                // 0.
                foreach (Const.LETSType l in activateLETS)
                {
                    // A license type with no case here adds nothing to either list.
                    switch (l)
                    {
                        // This case queries four tools, so it adds four entries to each list.
                        case Const.LETSType.LETS:
                            toolVersion = Util.getToolVersion(Const.Tool.FWLETSOpenTypeInstaller);
                            // Resetting forced before every call keeps each forcedList entry tied
                            // to its own query.
                            forced = 0;
                            ret = libGetURL2(ref ioAuthToken, (int)Const.ToolID.FWOT, toolVersion, outURL, ref forced);
                            Log.Debug("dll libGetToolURL FWOT ret:" + ret);
                            URL definedURLFWOT = (URL)Marshal.PtrToStructure(outURL, typeof(URL));
                            toolList.Add(definedURLFWOT.url);
                            forcedList.Add(forced);

                            toolVersion = Util.getToolVersion(Const.Tool.FWLETSTrueTypeInstaller);
                            forced = 0;
                            ret = libGetURL2(ref ioAuthToken, (int)Const.ToolID.FWTT, toolVersion, outURL, ref forced);
                            Log.Debug("dll libGetToolURL FWTT ret:" + ret);
                            URL definedURLFWTT = (URL)Marshal.PtrToStructure(outURL, typeof(URL));
                            toolList.Add(definedURLFWTT.url);
                            forcedList.Add(forced);

                            toolVersion = Util.getToolVersion(Const.Tool.FWLETSEmojiInstaller);
                            forced = 0;
                            ret = libGetURL2(ref ioAuthToken, (int)Const.ToolID.FWEmoji, toolVersion, outURL, ref forced);
                            Log.Debug("dll libGetToolURL FWEmoji ret:" + ret);
                            URL definedURLFWEmj = (URL)Marshal.PtrToStructure(outURL, typeof(URL));
                            toolList.Add(definedURLFWEmj.url);
                            forcedList.Add(forced);

                            toolVersion = Util.getToolVersion(Const.Tool.FWLETSUninstaller);
                            forced = 0;
                            ret = libGetURL2(ref ioAuthToken, (int)Const.ToolID.FWUninst, toolVersion, outURL, ref forced);
                            Log.Debug("dll libGetToolURL FWUninst ret:" + ret);
                            URL definedURLFWUninst = (URL)Marshal.PtrToStructure(outURL, typeof(URL));
                            toolList.Add(definedURLFWUninst.url);
                            forcedList.Add(forced);
                            break;
                        // This case and most of the ones after it query three tools: an OpenType
                        // installer, a TrueType installer and an uninstaller.
                        case Const.LETSType.Iwata:
                            toolVersion = Util.getToolVersion(Const.Tool.IwataLETSOpenTypeInstaller);
                            forced = 0;
                            ret = libGetURL2(ref ioAuthToken, (int)Const.ToolID.IwataOT, toolVersion, outURL, ref forced);
                            Log.Debug("dll libGetToolURL IwataOT ret:" + ret);
                            URL definedURLIwataOT = (URL)Marshal.PtrToStructure(outURL, typeof(URL));
                            toolList.Add(definedURLIwataOT.url);
                            forcedList.Add(forced);

                            toolVersion = Util.getToolVersion(Const.Tool.IwataLETSTrueTypeInstaller);
                            forced = 0;
                            ret = libGetURL2(ref ioAuthToken, (int)Const.ToolID.IwataTT, toolVersion, outURL, ref forced);
                            Log.Debug("dll libGetToolURL IwataTT ret:" + ret);
                            URL definedURLIwataTT = (URL)Marshal.PtrToStructure(outURL, typeof(URL));
                            toolList.Add(definedURLIwataTT.url);
                            forcedList.Add(forced);

                            toolVersion = Util.getToolVersion(Const.Tool.IwataLETSUninstaller);
                            forced = 0;
                            ret = libGetURL2(ref ioAuthToken, (int)Const.ToolID.IwataUninst, toolVersion, outURL, ref forced);
                            Log.Debug("dll libGetToolURL IwataUninst ret:" + ret);
                            URL definedURLIwataUninst = (URL)Marshal.PtrToStructure(outURL, typeof(URL));
                            toolList.Add(definedURLIwataUninst.url);
                            forcedList.Add(forced);
                            break;
                        // This case has no OpenType query, so it adds only two entries to each
                        // list.
                        case Const.LETSType.Housei:
                            toolVersion = Util.getToolVersion(Const.Tool.HouseiLETSTrueTypeInstaller);
                            forced = 0;
                            ret = libGetURL2(ref ioAuthToken, (int)Const.ToolID.HouseiTT, toolVersion, outURL, ref forced);
                            Log.Debug("dll libGetToolURL HouseiTT ret:" + ret);
                            URL definedURLHouseiTT = (URL)Marshal.PtrToStructure(outURL, typeof(URL));
                            toolList.Add(definedURLHouseiTT.url);
                            forcedList.Add(forced);

                            toolVersion = Util.getToolVersion(Const.Tool.HouseiLETSUninstaller);
                            forced = 0;
                            ret = libGetURL2(ref ioAuthToken, (int)Const.ToolID.HouseiUninst, toolVersion, outURL, ref forced);
                            Log.Debug("dll libGetToolURL HouseiUninst ret:" + ret);
                            URL definedURLHouseiUninst = (URL)Marshal.PtrToStructure(outURL, typeof(URL));
                            toolList.Add(definedURLHouseiUninst.url);
                            forcedList.Add(forced);
                            break;
                        case Const.LETSType.Motoya:
                            toolVersion = Util.getToolVersion(Const.Tool.MotoyaLETSOpenTypeInstaller);
                            forced = 0;
                            ret = libGetURL2(ref ioAuthToken, (int)Const.ToolID.MotoyaOT, toolVersion, outURL, ref forced);
                            Log.Debug("dll libGetToolURL MotoyaOT ret:" + ret);
                            URL definedURLMotoyaOT = (URL)Marshal.PtrToStructure(outURL, typeof(URL));
                            toolList.Add(definedURLMotoyaOT.url);
                            forcedList.Add(forced);

                            toolVersion = Util.getToolVersion(Const.Tool.MotoyaLETSTrueTypeInstaller);
                            forced = 0;
                            ret = libGetURL2(ref ioAuthToken, (int)Const.ToolID.MotoyaTT, toolVersion, outURL, ref forced);
                            Log.Debug("dll libGetToolURL MotoyaTT ret:" + ret);
                            URL definedURLMotoyaTT = (URL)Marshal.PtrToStructure(outURL, typeof(URL));
                            toolList.Add(definedURLMotoyaTT.url);
                            forcedList.Add(forced);

                            toolVersion = Util.getToolVersion(Const.Tool.MotoyaLETSUninstaller);
                            forced = 0;
                            ret = libGetURL2(ref ioAuthToken, (int)Const.ToolID.MotoyaUninst, toolVersion, outURL, ref forced);
                            Log.Debug("dll libGetToolURL MotoyaUninst ret:" + ret);
                            URL definedURLMotoyaUninst = (URL)Marshal.PtrToStructure(outURL, typeof(URL));
                            toolList.Add(definedURLMotoyaUninst.url);
                            forcedList.Add(forced);
                            break;
                        case Const.LETSType.Monotype:
                            toolVersion = Util.getToolVersion(Const.Tool.MonotypeLETSOpenTypeInstaller);
                            forced = 0;
                            ret = libGetURL2(ref ioAuthToken, (int)Const.ToolID.MonotypeOT, toolVersion, outURL, ref forced);
                            Log.Debug("dll libGetToolURL MonotypeOT ret:" + ret);
                            URL definedURLMonotypeOT = (URL)Marshal.PtrToStructure(outURL, typeof(URL));
                            toolList.Add(definedURLMonotypeOT.url);
                            forcedList.Add(forced);

                            toolVersion = Util.getToolVersion(Const.Tool.MonotypeLETSTrueTypeInstaller);
                            forced = 0;
                            ret = libGetURL2(ref ioAuthToken, (int)Const.ToolID.MonotypeTT, toolVersion, outURL, ref forced);
                            Log.Debug("dll libGetToolURL MonotypeTT ret:" + ret);
                            URL definedURLMonotypeTT = (URL)Marshal.PtrToStructure(outURL, typeof(URL));
                            toolList.Add(definedURLMonotypeTT.url);
                            forcedList.Add(forced);

                            toolVersion = Util.getToolVersion(Const.Tool.MonotypeLETSUninstaller);
                            forced = 0;
                            ret = libGetURL2(ref ioAuthToken, (int)Const.ToolID.MonotypeUninst, toolVersion, outURL, ref forced);
                            Log.Debug("dll libGetToolURL MonotypeUninst ret:" + ret);
                            URL definedURLMonotypeUninst = (URL)Marshal.PtrToStructure(outURL, typeof(URL));
                            toolList.Add(definedURLMonotypeUninst.url);
                            forcedList.Add(forced);
                            break;
                        case Const.LETSType.Showashotai:
                            toolVersion = Util.getToolVersion(Const.Tool.ShowashotaiLETSOpenTypeInstaller);
                            forced = 0;
                            ret = libGetURL2(ref ioAuthToken, (int)Const.ToolID.ShowashotaiOT, toolVersion, outURL, ref forced);
                            Log.Debug("dll libGetToolURL ShowashotaiOT ret:" + ret);
                            URL definedURLShowashotaiOT = (URL)Marshal.PtrToStructure(outURL, typeof(URL));
                            toolList.Add(definedURLShowashotaiOT.url);
                            forcedList.Add(forced);

                            toolVersion = Util.getToolVersion(Const.Tool.ShowashotaiLETSTrueTypeInstaller);
                            forced = 0;
                            ret = libGetURL2(ref ioAuthToken, (int)Const.ToolID.ShowashotaiTT, toolVersion, outURL, ref forced);
                            Log.Debug("dll libGetToolURL ShowashotaiTT ret:" + ret);
                            URL definedURLShowashotaiTT = (URL)Marshal.PtrToStructure(outURL, typeof(URL));
                            toolList.Add(definedURLShowashotaiTT.url);
                            forcedList.Add(forced);

                            toolVersion = Util.getToolVersion(Const.Tool.ShowashotaiLETSUninstaller);
                            forced = 0;
                            ret = libGetURL2(ref ioAuthToken, (int)Const.ToolID.ShowashotaiUninst, toolVersion, outURL, ref forced);
                            Log.Debug("dll libGetToolURL ShowashotaiUninst ret:" + ret);
                            URL definedURLShowashotaiUninst = (URL)Marshal.PtrToStructure(outURL, typeof(URL));
                            toolList.Add(definedURLShowashotaiUninst.url);
                            forcedList.Add(forced);
                            break;
                        case Const.LETSType.Yoon:
                            toolVersion = Util.getToolVersion(Const.Tool.YoonLETSOpenTypeInstaller);
                            forced = 0;
                            ret = libGetURL2(ref ioAuthToken, (int)Const.ToolID.YoonOT, toolVersion, outURL, ref forced);
                            Log.Debug("dll libGetToolURL YoonOT ret:" + ret);
                            URL definedURLYoonOT = (URL)Marshal.PtrToStructure(outURL, typeof(URL));
                            toolList.Add(definedURLYoonOT.url);
                            forcedList.Add(forced);

                            toolVersion = Util.getToolVersion(Const.Tool.YoonLETSTrueTypeInstaller);
                            forced = 0;
                            ret = libGetURL2(ref ioAuthToken, (int)Const.ToolID.YoonTT, toolVersion, outURL, ref forced);
                            Log.Debug("dll libGetToolURL YoonTT ret:" + ret);
                            URL definedURLYoonTT = (URL)Marshal.PtrToStructure(outURL, typeof(URL));
                            toolList.Add(definedURLYoonTT.url);
                            forcedList.Add(forced);

                            toolVersion = Util.getToolVersion(Const.Tool.YoonLETSUninstaller);
                            forced = 0;
                            ret = libGetURL2(ref ioAuthToken, (int)Const.ToolID.YoonUninst, toolVersion, outURL, ref forced);
                            Log.Debug("dll libGetToolURL YoonUninst ret:" + ret);
                            URL definedURLYoonUninst = (URL)Marshal.PtrToStructure(outURL, typeof(URL));
                            toolList.Add(definedURLYoonUninst.url);
                            forcedList.Add(forced);
                            break;
                    }
                }
                // Freed once after the loop; an exception partway through skips this cleanup, but
                // entries already added stay in the lists.
                Marshal.DestroyStructure(outURL, typeof(URL));
                Marshal.FreeCoTaskMem(outURL);

            }
            catch (Exception e2)
            {
                Log.Debug(e2.ToString());
            }
            return ret;
        }

        /// <summary>
        /// Fetches one page of notifications into five fixed slots, converts as many as the native
        /// count says into models, and sets isRecursive when the count exceeds the five slots; it
        /// returns the native status.
        /// </summary>
        public int libfGetLETS_Notifications(int maxNo, ref bool isRecursive ,ref List<NotificationModel> modelList, ref TOKEN ioAuthToken)
        {
            int ret = 0;
            // isRecursive is cleared first so a failed call never reports more pages.
            isRecursive = false;

            try
            {
                modelList = new List<NotificationModel>();

                // Five slots are allocated and filled with defaults on every call, however many
                // notifications arrive.
                IntPtr outNoti1 = Marshal.AllocCoTaskMem(Marshal.SizeOf(new SLETS_Notification()));
                Marshal.StructureToPtr(new SLETS_Notification(), outNoti1, false);
                IntPtr outNoti2 = Marshal.AllocCoTaskMem(Marshal.SizeOf(new SLETS_Notification()));
                Marshal.StructureToPtr(new SLETS_Notification(), outNoti2, false);
                IntPtr outNoti3 = Marshal.AllocCoTaskMem(Marshal.SizeOf(new SLETS_Notification()));
                Marshal.StructureToPtr(new SLETS_Notification(), outNoti3, false);
                IntPtr outNoti4 = Marshal.AllocCoTaskMem(Marshal.SizeOf(new SLETS_Notification()));
                Marshal.StructureToPtr(new SLETS_Notification(), outNoti4, false);
                IntPtr outNoti5 = Marshal.AllocCoTaskMem(Marshal.SizeOf(new SLETS_Notification()));
                Marshal.StructureToPtr(new SLETS_Notification(), outNoti5, false);

                int outCount = 0;
                // The count buffer is not initialized; its value comes entirely from the native
                // call.
                IntPtr lpOutCount = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Int32)));

                // maxNo is passed through as the native inNo argument unchanged.
                ret = libGetLETS_Notifications(ref ioAuthToken, maxNo, lpOutCount, outNoti1, outNoti2, outNoti3, outNoti4, outNoti5);
                Log.Debug("dll libGetLETS_Notifications ret:" + ret);

                // The count decides how many slots are used below; all five slots are still read
                // back whatever the count is.
                outCount = (Int32)Marshal.PtrToStructure(lpOutCount, typeof(Int32));
                Log.Debug("dll libGetLETS_Notifications out_nLETS_Notifications:" + outCount);

                SLETS_Notification notice1 = (SLETS_Notification)Marshal.PtrToStructure(outNoti1, typeof(SLETS_Notification));
                SLETS_Notification notice2 = (SLETS_Notification)Marshal.PtrToStructure(outNoti2, typeof(SLETS_Notification));
                SLETS_Notification notice3 = (SLETS_Notification)Marshal.PtrToStructure(outNoti3, typeof(SLETS_Notification));
                SLETS_Notification notice4 = (SLETS_Notification)Marshal.PtrToStructure(outNoti4, typeof(SLETS_Notification));
                SLETS_Notification notice5 = (SLETS_Notification)Marshal.PtrToStructure(outNoti5, typeof(SLETS_Notification));

                // Slots are used in order. With a count of 3, models from slots 1 to 3 are added
                // and slots 4 and 5 are ignored; a count of 0 or less adds none.
                if (outCount >= 1)
                    modelList.Add(new NotificationModel(notice1));
                if (outCount >= 2)
                    modelList.Add(new NotificationModel(notice2));
                if (outCount >= 3)
                    modelList.Add(new NotificationModel(notice3));
                if (outCount >= 4)
                    modelList.Add(new NotificationModel(notice4));
                if (outCount >= 5)
                    modelList.Add(new NotificationModel(notice5));
                // With a count of 7, all five slots become models and isRecursive is set, which
                // tells the caller more notifications remain beyond this page.
                if (outCount >= 6)
                    isRecursive = true;

                // Every slot and the count buffer are destroyed and freed, including slots that
                // were not used.
                Marshal.DestroyStructure(outNoti1, typeof(SLETS_Notification));
                Marshal.FreeCoTaskMem(outNoti1);
                Marshal.DestroyStructure(outNoti2, typeof(SLETS_Notification));
                Marshal.FreeCoTaskMem(outNoti2);
                Marshal.DestroyStructure(outNoti3, typeof(SLETS_Notification));
                Marshal.FreeCoTaskMem(outNoti3);
                Marshal.DestroyStructure(outNoti4, typeof(SLETS_Notification));
                Marshal.FreeCoTaskMem(outNoti4);
                Marshal.DestroyStructure(outNoti5, typeof(SLETS_Notification));
                Marshal.FreeCoTaskMem(outNoti5);
                Marshal.DestroyStructure(lpOutCount, typeof(Int32));
                Marshal.FreeCoTaskMem(lpOutCount);
            }
            catch (Exception e2)
            {
                Log.Debug(e2.ToString());
            }
            return ret;
        }

        /// <summary>
        /// Passes straight through with no try/catch, so any exception raised by the interop call
        /// itself reaches the caller.
        /// </summary>
        public int libfExecFontUninstaller(Const.LETSType inLETS, int  inParam)
        {
            return libExecFontUninstaller((int)inLETS, inParam);
        }

        /// <summary>
        /// Reads license details for one license type into a temporary structure and copies four
        /// fields into the caller's licenseInfo; other fields of licenseInfo keep their values.
        /// </summary>
        public int libfGetLicenseInfo(Const.LETSType inLETS, ref SLicenseInfo licenseInfo)
        {
            int ret = 0;
            try
            {
                IntPtr outLicenseeInfo = Marshal.AllocCoTaskMem(Marshal.SizeOf(new SLicenseInfo()));
                // The native side starts from a default instance so every field has a defined
                // value before it writes.
                Marshal.StructureToPtr(new SLicenseInfo(), outLicenseeInfo, false);
                ret = libGetLicenseInfo((int)inLETS, outLicenseeInfo);
                Log.Debug("dll libGetLicenseInfo ret:" + ret);

                // The structure is read and copied whatever the status is, so on failure
                // licenseInfo takes whatever the native side left in the buffer.
                SLicenseInfo inLicenseeInfo = (SLicenseInfo)Marshal.PtrToStructure(outLicenseeInfo, typeof(SLicenseInfo));
                licenseInfo.mLETS = inLicenseeInfo.mLETS;
                licenseInfo.mLETS_ID = inLicenseeInfo.mLETS_ID;
                licenseInfo.mLicenseName = inLicenseeInfo.mLicenseName;
                licenseInfo.mAccountName = inLicenseeInfo.mAccountName;

                Log.Debug("dll libGetLicenseInfo mLETS:" + licenseInfo.mLETS);
                Log.Debug("dll libGetLicenseInfo mLETS_ID:" + licenseInfo.mLETS_ID);
                Log.Debug("dll libGetLicenseInfo mLicenseName:" + Util.ByteToString(licenseInfo.mLicenseName));
                Log.Debug("dll libGetLicenseInfo mAccountName:" + Util.ByteToString(licenseInfo.mAccountName));

                Marshal.DestroyStructure(outLicenseeInfo, typeof(SLicenseInfo));
                Marshal.FreeCoTaskMem(outLicenseeInfo);
            }
            catch (Exception e2)
            {
                Log.Debug(e2.ToString());
            }
            return ret;
        }

        /// <summary>
        /// Calls the native check with the token, which may be updated through ref, and returns its
        /// status, or 0 if an exception is thrown.
        /// </summary>
        public int libfGetGlyfPickLicense(ref TOKEN ioAuthToken)
        {
            int ret = 0;
            try
            {
                ret = libGetGlyfPickLicense(ref ioAuthToken);
                Log.Debug("dll libGetGlyfPickLicense ret:" + ret);
            }
            catch (Exception e2)
            {
                Log.Debug(e2.ToString());
            }
            return ret;
        }

        /// <summary>
        /// Returns the native status, or 0 if an exception occurs.
        /// </summary>
        public int libfExecNormalUser(string inPath)
        {
            int ret = 0;
            try
            {
                // The path is passed as a character array through the default ANSI marshaling of
                // this import, with a terminating null so that the native side reads it as a C string.
                ret = libExecNormalUser((inPath + "\0").ToCharArray());

            }
            catch (Exception e2)
            {
                Log.Debug(e2.ToString());
            }
            return ret;
        }

        // ver.4.0追加(2016.08.24) インビジブル書体同期フラグ取得(引数：認証トークン、取得対象ライセンス(LETSType.xxx))
        public int libfGetInvisibleFlag(ref TOKEN ioAuthToken, int inLETS)
        {
            // Returns the native flag value for the given license, with the token passed by ref so
            // the native side may update it; an exception gives 0.
            int ret = 0;
            try
            {
                ret = libGetInvisibleFlag(ref ioAuthToken, inLETS);
                Log.Debug("dll libGetInvisibleFlag ret:" + ret);
            }
            catch (Exception e2)
            {
                Log.Debug(e2.ToString());
            }
            return ret;
        }

        // ver.4.0追加(2016.08.24) 書体同期フラグ取得(引数：認証トークン)
        public int libfGetSynchroFlag(ref TOKEN ioAuthToken)
        {
            // Unlike the wrappers above, an exception here returns -1, so callers can tell a
            // failed call apart from a flag value of 0.
            int ret = 0;
            try
            {
                ret = libGetSynchroFlag(ref ioAuthToken);
                Log.Debug("dll libGetSynchroFlag ret:" + ret);
            }
            catch (Exception e2)
            {
                Log.Debug(e2.ToString());
                ret = -1;
            }
            return ret;
        }

        // ver.4.0追加(2016.08.24) PairFiles.infoで指定して、使用中書体の欠けを補う関数(引数：PairFiles.infoパス、リソース追加フォルダパス)
        public void libfOpenFontRes(string inInvisFontInfoPath, string inInvisFontFolder, int inAdd)
        {
            // No try/catch and no return value: any exception from the interop call itself goes to
            // the caller, and the native side reports nothing back.
            libOpenFontRes(inInvisFontInfoPath, inInvisFontFolder, inAdd);
        }

        // ver.4.0追加(2016.08.24) PackageReflect.infoとPairFiles.infoを使ってインビジブル書体と認証済み書体を突き合わせ(引数：同期対象のメインインストールのCurrentUserフォルダ+IBrowseCurrentUser.pinfo、PairFiles.infoのパス、リソース追加フォルダ、同期対象のフォント情報フォルダ、ライセンスコード、インビジブル書体|同期対象書体フラグ)
        public int libfSynchro(string inFontInfoPath, string inInvisFontInfoPath, string inInvisFontFolder, string inFontCatPath, int inLETS, int inInvisible)
        {
            // Forwards all six arguments unchanged and returns the native status; an exception
            // gives -1.
            int ret = 0;
            try
            {
                ret = libSynchro(inFontInfoPath, inInvisFontInfoPath, inInvisFontFolder, inFontCatPath, inLETS, inInvisible);
            }
            catch (Exception e2)
            {
                Log.Debug(e2.ToString());
                ret = -1;
            }
            return ret;
        }

        // ver.4.0追加(2016.08.24) PackageReflect.infoとPairFiles.infoを使ってインビジブル書体と認証済み書体を突き合わせ(引数：同期対象のメインインストールのCurrentUserフォルダ+IBrowseCurrentUser.pinfo、PairFiles.infoのパス、リソース追加フォルダ、同期対象のフォント情報フォルダ、ライセンスコード、インビジブル書体|同期対象書体フラグ、出力データ(int)
        public int libfCheckSynchro(string inFontInfoPath, string inInvisFontInfoPath, string inInvisFontFolder, string inFontCatPath, int inLETS, int inInvisible, ref int outCheckSynchro)
        {
            // Same inputs as libfSynchro plus an int output read from an unmanaged buffer; it
            // returns the native status, or -1 on exception.
            int ret = 0;
            try
            {
                int[] buf = new int[1];

                IntPtr outsIntPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(int)));

                ret = libCheckSynchro(inFontInfoPath, inInvisFontInfoPath, inInvisFontFolder, inFontCatPath, inLETS, inInvisible, outsIntPtr);
                // データ取得
                Marshal.Copy(outsIntPtr, buf, 0, 1);
                // The buffer is freed right after the copy; outCheckSynchro is assigned only when
                // no exception occurred, so on failure the caller's value is left unchanged.
                Marshal.FreeCoTaskMem(outsIntPtr);
                outCheckSynchro = buf[0];

            }
            catch (Exception e2)
            {
                Log.Debug(e2.ToString());
                ret = -1;
            }
            return ret;
        }

        // ver.4.0追加(2016.08.24) ファイルのACL設定(引数：ファイルパス)
        public int libfSetACL(string inFilePath)
        {
            // Returns the native status for the given file path, or -1 if the call throws.
            int ret = 0;
            try
            {
                ret = libSetACL(inFilePath);
            }
            catch (Exception e2)
            {
                Log.Debug(e2.ToString());
                ret = -1;
            }
            return ret;
        }

        // ver.4.0追加(2016.08.24) 欠け書体の確認(引数：同期対象のメインインストールのCurrentUserフォルダ+IBrowseCurrentUser.pinfo、PairFiles.infoのパス、リソース追加フォルダ、同期対象のフォント情報フォルダ、出力データ(int)
        public int libfCheckFixFonts(string inFontInfoPath, string inInvisFontInfoPath, string inInvisFontFolder, string inFontCatPath, ref int outCheckedFont1)
        {
            // Same output pattern as libfCheckSynchro: one int comes back through a freed buffer
            // into outCheckedFont1, and an exception gives -1 with that argument left unchanged.
            int ret = 0;
            try
            {
                int[] buf = new int[1];

                IntPtr outsIntPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(int)));

                ret = libCheckFixFonts(inFontInfoPath, inInvisFontInfoPath, inInvisFontFolder, inFontCatPath, outsIntPtr);

                // データ取得
                Marshal.Copy(outsIntPtr, buf, 0, 1);
                Marshal.FreeCoTaskMem(outsIntPtr);
                outCheckedFont1 = buf[0];

            }
            catch (Exception e2)
            {
                Log.Debug(e2.ToString());
                ret = -1;
            }
            return ret;
        }

        // ver.4.0追加(2016.08.24) :書体の更新版インストールを促すダイアログを表示するべきか判断するために、獲得したフォントバージョンのリストを受け取る関数
        public int libfGetFontVersionInfo(ref TOKEN ioAuthToken, ref List<string> aMsgList)
        {
            // ret is filled by the native call through ref, so the returned status comes from
            // there, not from a separate return value.
            int ret = 0;
            try
            {
                int dat_count = 0;

                // The native string and the record count come back together; a null string throws
                // on Split, is caught, and the status already written into ret is returned.
                string[] fields = libGetFontVersionInfo(ref ioAuthToken, ref ret, ref dat_count).Split('\t');
                // Each record takes three tab-separated fields; with dat_count 2, fields 0 to 5
                // are appended. aMsgList is appended to, not cleared, and must already exist.
                for (int i = 0; i < dat_count * 3; i++)
                {
                    Log.Debug("str-" + (i + 1) + "：" + fields[i]);
                    Log.Release("str-" + (i + 1) + "：" + fields[i]);
                    aMsgList.Add(fields[i]);
                }
            }
            catch (Exception e2)
            {
                Log.Debug(e2.ToString());
            }
            return ret;
        }

        // ver.5.0追加(2017.12.04) :PrimaryFonts.txt、Pickフォルダ内.dat,.metrics,.pushのフォントバージョンチェック関数
        public int libfCheckFontVersion(string inInvisFontFolder, string inFontCatPath, int inCount, string[] inFontName, string[] inVersion, ref int[] ioInvalidFont)
        {
            // The arrays go straight to the native side with inCount as their length; results come
            // back in ioInvalidFont, and an exception gives 0.
            int ret = 0;
            try
            {
                ret = libCheckFontVersion(inInvisFontFolder, inFontCatPath, inCount, inFontName, inVersion, ioInvalidFont);
            }
            catch (Exception e2)
            {
                Log.Debug(e2.ToString());
            }
            return ret;
        }
    }
    /********FLAXLibWrapper End ********/
}
