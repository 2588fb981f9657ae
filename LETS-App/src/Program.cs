/*
 * Starts the program in a mode chosen from the raw command line. /install, /uninstall and
 * /fixTaskInfo each do their work and end the process through Environment.Exit, while /up first
 * waits for the previous process to end and then carries on into normal start-up. Normal start-up
 * deletes leftover *.old files and runs four environment checks, each of which ends the program
 * when it fails. It then creates a HideForm and runs a message loop with no main form. Install and
 * uninstall call FLAXLibWrapper and turn its negative return codes into messages, which are shown
 * in a modeless OK form pumped with Application.DoEvents until the user confirms.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Runtime.InteropServices;

namespace LETSApp
{
    static class Program
    {
        /// <summary>
        /// Holds the HideForm created just before Application.Run; the loop runs without a main
        /// form, and this field keeps that form referenced while the loop runs.
        /// </summary>
        private static HideForm hideForm;

        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]

        static int Main()
        {
            // Registered before any other step, so exceptions from every later step, the
            // command-line modes included, reach MyHandler, which logs them and calls
            // Application.Exit.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(MyHandler);

            // Visual styles and text rendering have to be set before the first window is created,
            // so they come ahead of every mode, since any mode may show a dialog.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Switches are found by case-insensitive substring search over the whole command line,
            // not by parsing arguments, so the first match in the order /uninstall, /install,
            // /fixTaskInfo, /up decides the mode; the first three return from Main, /up does not.
            String cmd = Environment.CommandLine;
            // uninstall
            if (cmd.IndexOf("/uninstall", StringComparison.CurrentCultureIgnoreCase) != -1)
            {
                return(uninstall());
            }
            // install
            if (cmd.IndexOf("/install", StringComparison.CurrentCultureIgnoreCase) != -1)
            {
                return(install());
            }
            // FixTaskInfo
            if (cmd.IndexOf("/fixTaskInfo", StringComparison.CurrentCultureIgnoreCase) != -1)
            {
                return (FixTaskInfo());
            }
            // Update
            if (cmd.IndexOf("/up", StringComparison.CurrentCultureIgnoreCase) != -1)
            {
                // After update returns, execution continues into normal start-up in this same
                // process.
                update();
            }

            // Every *.old file under the executable's folder, subfolders included, is removed; a
            // file that cannot be deleted is only logged and start-up goes on.
            DirectoryInfo dinfo = new DirectoryInfo(Path.GetDirectoryName(Application.ExecutablePath));
            foreach (FileInfo finfo in dinfo.GetFiles("*.old", SearchOption.AllDirectories))
            {
                // The file list is gathered before any deletion, so each entry is checked again in
                // case it is already gone.
                if (File.Exists(finfo.FullName))
                {
                    try
                    {
                        // アップデート前のファイルが残っていたら削除する
                        File.Delete(finfo.FullName);
                    }
                    catch (Exception ex)
                    {
                        Log.Debug(ex.ToString());
                    }
                }
            }



            // The four checks run in this order and each failure ends start-up with exit code 0;
            // only the registry check leaves without showing a dialog.
            if (!Util.isCheckReg())
            {
                Log.Debug("【レジストリキーの存在チェック】:レジストリキーなし");
                Log.Release("no Registry Key");
                Application.Exit();
                return 0;
            }
            if (!Util.checkProcess())
            {
                Log.Debug("【アプリケーションとOSのアーキテクチャ】：不一致");
                Log.Release("OS and Architecture Err");
                // Main shows each of its dialogs the same way mSetFwDialog does, so it blocks here
                // while the window keeps processing messages, until the user presses OK.
                ModelessFormOK objMFOK = new ModelessFormOK();
                objMFOK.mSetMessage(Message.MSG_M1);
                objMFOK.Show();
                while (objMFOK.mGetOKState != true)
                {
                    Application.DoEvents();
                }
                objMFOK.Close();

                Application.Exit();
                return 0;
            }

            if (!Util.checkOSVersion())
            {
                Log.Debug("【ＯＳのバージョンチェック】：エラー");
                Log.Release("OS Version Err");
                ModelessFormOK objMFOK = new ModelessFormOK();
                objMFOK.mSetMessage(Message.MSG_M1);
                objMFOK.Show();
                while (objMFOK.mGetOKState != true)
                {
                    Application.DoEvents();
                }
                objMFOK.Close();

                Application.Exit();
                return 0;
            }
            // Here a true result is the failing case, the reverse of the three checks above: as
            // the log line says, another instance is running, and MSG_M19 is shown.
            if (Util.isProcessCheck())
            {
                Log.Debug("【アプリケーション】:２重起動禁止");
                Log.Release("Double Launch");
                ModelessFormOK objMFOK = new ModelessFormOK();
                objMFOK.mSetMessage(Message.MSG_M19);
                objMFOK.Show();
                while (objMFOK.mGetOKState != true)
                {
                    Application.DoEvents();
                }
                objMFOK.Close();
                Application.Exit();
                return 0;
            }
            //通知バー表示更新対応
            Util.mFixTaskInfo();

            // Application.Run without a form keeps the loop going until Application.Exit is
            // called, for example by MyHandler; Main then returns 0.
            hideForm = new HideForm();
            Application.Run();
            return 0;
        }


        

        #region install コマンドライン引数　/install
        /// <summary>
        /// install処理。　　
        /// /install (引数付き)で起動された場合。
        /// </summary>
        static int install()
        {
            // Install mode returns -1 on any failure, but on success ends the process through
            // Environment.Exit(0) instead of returning to Main.
            Log.Debug("/install での起動");
            int rst = 0;

            // HttpWebRequestを使用する為、Windowsスタートアップで起動された場合に
            // System.Net.WebExceptionが発生する。
            // 処理対象となるフォームを起動してからライブラリを使う事で回避（ＯＳのバグ？）
            using (Form objF = new Form())
            {
                // The using block shows the form and disposes it at once; zero opacity and no
                // control box keep it out of sight.
                objF.Opacity = 0;
                objF.ControlBox = false;
                objF.Show();
            }

            FLAXLibWrapper wrapLib = new FLAXLibWrapper();

            try
            {
                // インストール
                rst = wrapLib.libfExecRaijin(Const.ApplyType.LETSKeyInput, Const.LETSType.Undefined);
                // A non-negative result is the activated LETS type: it is cast to Const.LETSType
                // and handed to the license and download forms below. A negative result is an
                // error code.
                Log.Debug("initRaijin  dll libExecRaijin ret:" + rst.ToString());
                Log.Release("initRaijin(KeyInput) ret:" + rst.ToString());

                String strMErr = string.Empty;

                // The codes -128, -38 and -3204 each get their own message, and any other negative
                // value gets a generic one; every error path returns -1 before the license and
                // download steps.
                if (rst >= 0)
                {
                    Log.Debug("【LETS雷神起動】正常\u3000インストール時にアクティベートしたLETS: " + (Const.LETSType)rst);
                }
                else if (rst == -128)
                {
                    ModelessFormOK objMFOK = new ModelessFormOK();
                    objMFOK.mSetMessage(strMErr + "有効にできませんでした。");
                    objMFOK.Show();
                    while (objMFOK.mGetOKState != true)
                    {
                        Application.DoEvents();
                    }
                    objMFOK.Close();

                    return -1;
                }
                else if (rst == -38)
                {
                    ModelessFormOK objMFOK = new ModelessFormOK();
                    objMFOK.mSetMessage(strMErr + "インストール可能なライセンス数が契約の上限に達しているか、\nまたは、有効期限が切れています。\nご契約内容をご確認ください。");
                    objMFOK.Show();
                    while (objMFOK.mGetOKState != true)
                    {
                        Application.DoEvents();
                    }
                    objMFOK.Close();
                    return -1;
                }
                else if (rst == -3204)
                {
                    mSetFwDialog(strMErr + "通信エラーが発生しました。");
                    return -1;
                }
                else
                {
                    mSetFwDialog(strMErr + "エラーが発生しました。");
                    return -1;
                }
            }
            catch (Exception ex)
            {
                // An exception from the library call is logged and reported to the user with the
                // fixed code 50103 in the message.
                Log.Debug(ex.ToString());
                mSetFwDialog(String.Format("エラーが発生しました（エラーコード{0}）。", "50103"));
                return -1;
            }

            // ライセンス状況
            using (LicenseInfoForm objLif = new LicenseInfoForm())
            {
                // The license form is modal, so the download only starts after the user closes it.
                objLif.SetLETSType = (Const.LETSType)rst;
                objLif.ShowDialog();
                objLif.BringToFront();
            }

            // フォント配布サーバよりダウンロード
            using (DownloadForm objDownloadForm = new DownloadForm())
            {
                objDownloadForm.SetFontInstallerDownload = true;
                objDownloadForm.SetInstall = true;
                objDownloadForm.SetInstallActiveLETSType = (Const.LETSType)rst;

                List<string> strPathList = null;
                // When GetURLS fails it has already shown its own dialog, so only -1 is returned
                // here; on success it has filled strPathList by reference.
                if (GetURLS(wrapLib, ref strPathList) == false)
                {
                    return -1;
                }

                // An empty list is reported with CODE_50105 and a cancelled download with
                // CODE_50108, both through MSG_M9.
                if (strPathList.Count == 0)
                {
                    mSetFwDialog(String.Format(Message.MSG_M9, Message.CODE_50105));
                    return -1;
                }

                objDownloadForm.SetPathList = strPathList;
                if (objDownloadForm.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                {
                    mSetFwDialog(String.Format(Message.MSG_M9, Message.CODE_50108));
                    return -1;
                }

                // ファイル結合
                String copyCmd = string.Empty;
                // Builds the source list for copy /b, which concatenates binary files: each saved
                // part is quoted and followed by " + ", and Substring removes the last three
                // characters. Parts a and b give "a" + "b" + , which is trimmed to "a" + "b".
                foreach (string path in objDownloadForm.GetSaveSplitFileList())
                {
                    copyCmd = copyCmd + "\"" + path + "\"" + " + ";
                }
                copyCmd = copyCmd.Substring(0, copyCmd.Length - 3);

                Process process = new Process();
                process.StartInfo.FileName = "cmd";
                // cmd /C runs the single copy command and exits, writing the joined file as
                // IFCat.dat in the LETSFujin folder; the ExitCode checked below is that command's
                // result.
                process.StartInfo.Arguments = "/C copy /b " + copyCmd
                    + " \"" + Path.Combine(Util.getPath(Const.App.LETSFujin), "IFCat.dat") + "\"";
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = true;
                process.Start();
                // WaitForExit makes sure the split parts are deleted only after cmd has finished
                // writing IFCat.dat; when the join fails, the parts are kept and the install fails.
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    mSetFwDialog(Message.MSG_M8);
                    return -1;
                }

                // Parts are deleted only after a successful join; a File.Delete failure here is
                // not caught and reaches the unhandled-exception handler.
                foreach (string path in objDownloadForm.GetSaveSplitFileList())
                {
                    File.Delete(path);
                }
            }
            Log.Debug("【LETS-App インストール完了】");
            // Environment.Exit ends the process with code 0, so on success Main never receives
            // this method's return value.
            Environment.Exit(0);
            return 0;
        }

        /// <summary>
        /// 最新フォントーインストーラのURL取得　※ドキュメントでは鍵情報ライセンス割当更新を行うＡＰＩ
        /// </summary>
        /// <returns></returns>
        private static bool GetURLS(FLAXLibWrapper flaxLibWrapper, ref List<string> pathList)
        {
            // The token is passed to libfGetURL by reference, with its expiry interval set to 0;
            // its contents afterwards are not read here.
            TOKEN tempToken = new TOKEN();
            tempToken.mTokenExpireInterval = 0;

            // Any non-negative iRet counts as success however many paths came back, so callers
            // check the list themselves. For -108, -3204 and any other negative value, a different
            // message is shown and false is returned.
            int iRet = flaxLibWrapper.libfGetURL(ref pathList, ref tempToken);
            string sPaths = string.Empty;
            if (iRet >= 0)
            {
                Log.Debug("【最新LETSツールのURL取得】正常");
                return true;
            }
            else if (iRet == -108)
            {
                ModelessFormOK objMFOK = new ModelessFormOK();
                objMFOK.mSetMessage(sPaths + Message.ERR_108);
                objMFOK.Show();
                while (objMFOK.mGetOKState != true)
                {
                    Application.DoEvents();
                }
                objMFOK.Close();
                return false;
            }
            else if (iRet == -3204)
            {
                mSetFwDialog(sPaths + Message.MSG_M7);
                return false;
            }
            else
            {
                // Error
                mSetFwDialog(sPaths + Message.MSG_M8);
                return false;
            }
        }
        #endregion

        #region uninstall コマンドライン引数　/uninstall
        /// <summary>
        /// uninstall処理　
        /// /uninstall (引数付き)で起動された場合。
        /// </summary>
        static int uninstall()
        {
            Log.Debug("/uninstall での起動");

            // 常駐アプリは終了しておく
            Util.processKill();
            
            UninstallDeActivateFontUnInstall();

            // 状態ファイルの削除
            string upGradePath = Path.Combine(Util.getPath(Const.App.LETSFujin), Const.LETS_FONT_UPDATEINFO_FILE);
            // A missing file is skipped and a failed delete is only logged, so uninstall still
            // finishes.
            if (File.Exists(upGradePath))
            {
                try
                {
                    File.Delete(upGradePath);
                }
                catch (Exception ex)
                {
                    Log.Debug(ex.ToString());
                }
            }

            // The process ends with code 0 whatever the steps above reported, unless one of them
            // throws.
            Environment.Exit(0);
            return 0;
        }
        /// <summary>
        /// アンインストール時のデアクティベート処理とフォントアンインストール処理
        /// </summary>
        private static void UninstallDeActivateFontUnInstall()
        {
            // Only types whose activation check returns 1 or 2 are uninstalled and deactivated;
            // any other result skips the type without a message.
            FLAXLibWrapper wrapLib = new FLAXLibWrapper();
            List<string> strPaths = null;

            foreach (Const.LETSType letsType in Util.getLETSTypeList())
            {
                int raijinActivateRet = wrapLib.libfExecRaijin(Const.ApplyType.ActivateConfirmation, letsType);
                if (raijinActivateRet == 1
                    || raijinActivateRet == 2)
                {
                    Log.Debug("【LETS雷神起動（アクティベート状況の確認）】LETS:" + letsType.ToString() + "　戻り値:" + raijinActivateRet);
                    Log.Release("Raijin(ActivateConfirm) LETS:" + letsType.ToString() + " ret:" + raijinActivateRet);

                    // The URL list is fetched once, at the first type that needs it, and reused
                    // for later types. If it is still null or empty, MSG_M9 with CODE_50105 is
                    // shown, possibly after GetURLS's own dialog, and the remaining types are not
                    // processed.
                    if (strPaths == null)
                    {
                        GetURLS(wrapLib, ref strPaths);
                        if (strPaths == null || strPaths.Count == 0)
                        {
                            mSetFwDialog(String.Format(Message.MSG_M9, Message.CODE_50105));
                            return;
                        }
                    }

                    // Only the file name of the selected URL is kept and looked up in the local
                    // FontUnInstaller folder, so a URL ending in /dir/u.exe maps to u.exe in that
                    // folder.
                    string path = strPaths[Util.getUrlIndex(letsType, Const.App.FontUnInstaller, Const.FontFormat.None)];

                    path = Path.Combine(Util.getPath(Const.App.FontUnInstaller), Path.GetFileName(path));
                    // A missing uninstaller shows a message and moves on to the next type without
                    // deactivating this one.
                    if (!File.Exists(path))
                    {
                        Log.Debug("フォントアンインストール：エラー（ファイルが存在しません。）");
                        Log.Release("FontUninstall:File Not Found " + path);
                        ModelessFormOK objMFOK = new ModelessFormOK();
                        objMFOK.mSetMessage(Message.MSG_FILE_NO_EXIST);
                        objMFOK.Show();
                        while (objMFOK.mGetOKState != true)
                        {
                            Application.DoEvents();
                        }
                        objMFOK.Close();
                    }
                    else
                    {
                        tsmDeActivateProc(letsType);
                    }
                }
            }
        }
        #endregion

        #region 解除処理
        /// <summary>
        /// アンインストール時のデアクティベート処理
        /// </summary>
        private static void tsmDeActivateProc(Const.LETSType LETSType)
        {
            // Fonts are removed first; deactivation is attempted only when the uninstaller returns
            // 0, and a non-zero result shows MSG_M14 and skips it.
            FLAXLibWrapper wrapLib = new FLAXLibWrapper();
            Log.Debug("アンインストール:" + LETSType);

            int ret = wrapLib.libfExecFontUninstaller(LETSType, 0);

            Log.Debug("【アンインストール　実行結果】LETS:" + LETSType
                + "　戻り値:" + ret);
            Log.Release("Uninstall LETS:" + LETSType + " ret:" + ret);

            if (ret != 0)
            {
                ModelessFormOK objMFOK = new ModelessFormOK();
                objMFOK.mSetMessage(Message.MSG_M14);
                objMFOK.Show();
                while (objMFOK.mGetOKState != true)
                {
                    Application.DoEvents();
                }
                objMFOK.Close();
                return;
            }

            int ret2 = wrapLib.libfExecRaijin(Const.ApplyType.DeActivate, LETSType);

            Log.Debug("【利用を無効にする。雷神起動 ディアクティベート】LETS:" + LETSType + "　戻り値:" + ret2);
            Log.Release("Raijinn(Deactivate) LETS:" + LETSType + " ret:" + ret2);

            // Deactivation errors use the same code-to-message mapping as install, including the
            // -128 text about not being able to enable; each branch only shows a dialog and
            // returns, so the caller goes on to the next type.
            if (ret2 != 0)
            {
                if (ret2 == -128)
                {
                    ModelessFormOK objMFOK = new ModelessFormOK();
                    objMFOK.mSetMessage("有効にできませんでした。");
                    objMFOK.Show();
                    while (objMFOK.mGetOKState != true)
                    {
                        Application.DoEvents();
                    }
                    objMFOK.Close();
                    return;
                }
                else if (ret2 == -38)
                {
                    ModelessFormOK objMFOK = new ModelessFormOK();
                    objMFOK.mSetMessage("インストール可能なライセンス数が契約の上限に達しているか、\nまたは、有効期限が切れています。\nご契約内容をご確認ください。");
                    objMFOK.Show();
                    while (objMFOK.mGetOKState != true)
                    {
                        Application.DoEvents();
                    }
                    objMFOK.Close();
                    return;
                }
                else if (ret2 == -3204)
                {
                    mSetFwDialog("通信エラーが発生しました。");
                    return;
                }
                else
                {
                    mSetFwDialog("エラーが発生しました。");
                    return;
                }
            }
        }
        #endregion
        #region FixTaskInfo コマンドライン引数　/fixTaskInfo
        /// <summary>
        /// FixTaskInfo処理　
        /// /fixTaskInfo (引数付き)で起動された場合。
        /// </summary>
        static int FixTaskInfo()
        {
            // This mode skips every start-up check in Main: it only calls Util.mFixTaskInfo and
            // exits with code 0.
            Log.Debug("/fixTaskInfo での起動");

            //通知バー表示更新対応
            Util.mFixTaskInfo();

            Environment.Exit(0);
            return 0;
        }
        #endregion


        #region update　　コマンドライン引数　/up
        /// <summary>
        /// update
        /// /up (引数付き)で起動された場合（アップデート後の新しいexeファイルが起動した場合）
        /// </summary>
        static void update()
        {
            // GetCommandLineArgs()[0] is the executable path, so index 2 is the second argument
            // after it, read as the old process ID; if it is missing or not a number, the
            // exception is not caught here and goes to MyHandler.
            int pid = Convert.ToInt32(Environment.GetCommandLineArgs()[2]);
            Log.Debug("アップデートされたexe(ver:" + Util.getFileVersion(Const.App.LETSApp) + ")が起動しました。 旧exe PID:" + pid + "  新exe PID:" + Process.GetCurrentProcess().Id);

            // アップデート前のexeの終了を待つ
            try
            {
                Log.Debug("アップデート前exeの終了待ち...");
                // Mono の WaitForExit は自分が起動していないプロセスを待たないので、終了を確認しながら待つ
                Process oldProcess = Process.GetProcessById(pid);
                // Polls every 100 ms until the old process has exited; when the ID names no
                // running process, GetProcessById throws ArgumentException, which is treated as
                // already exited.
                while (!oldProcess.HasExited)
                {
                    System.Threading.Thread.Sleep(100);
                }
                Log.Debug("アップデート前exeが終了しました。");
            }
            catch (ArgumentException)
            {
                Log.Debug("アップデート前exeは既に終了していました。");
            }
        }
        #endregion update

        static void MyHandler(object sender, UnhandledExceptionEventArgs args)
        {
            // The try/finally makes Application.Exit run even when formatting or logging throws,
            // for example when ExceptionObject is not an Exception and the cast fails.
            try
            {
                Log.Debug(GetExceptionInfoString((Exception)args.ExceptionObject));
            }
            finally
            {
                Application.Exit();
            }
        }

        /// <summary>
        /// 例外エラーの出力
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        static string GetExceptionInfoString(Exception ex)
        {
            // Builds a block framed by asterisk lines with one Name=value line per exception
            // property, each ending in \n.
            StringBuilder b = new StringBuilder();
            b.Append("*********************************************\n");
            b.AppendFormat("Message={0}\n", ex.Message);
            b.AppendFormat("Source={0}\n", ex.Source);
            b.AppendFormat("HelpLink={0}\n", ex.HelpLink);
            b.AppendFormat("TargetSite={0}\n", ex.TargetSite.ToString());
            b.AppendFormat("StackTrace={0}\n", ex.StackTrace);
            b.Append("*********************************************\n");

            return b.ToString();

        }


        private static void mSetFwDialog(String inInfo)
        {
            // Blocks the caller while keeping the UI responsive: the modeless form is shown,
            // Application.DoEvents runs in a tight loop until the form reports its OK state, and
            // only then is the form closed.
            ModelessFormOK objMFOK = new ModelessFormOK();
            objMFOK.mSetMessage(inInfo);
            objMFOK.Show();
            while (objMFOK.mGetOKState != true)
            {
                Application.DoEvents();
            }
            objMFOK.Close();
        }


    }
}
