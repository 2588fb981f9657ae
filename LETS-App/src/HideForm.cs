/*
 * Runs a hidden form that lives in the notification area and drives the whole tray application.
 * The constructor runs start-up checks, publishes an IPC object through which another process can
 * close this one, and starts a one-minute timer. That timer's MyClock handler runs license,
 * self-update, tool-update, expiry and notice checks on two staggered schedules. The tray menu is
 * rebuilt each time it opens, from each license type's activation state, and launches installers,
 * uninstallers and tools either as child processes or on pool threads. Shared flags such as
 * mQuickMenuUpdateConfirmVisited and mDuplicateProcessRunning keep dialogs from stacking and grey
 * out menu items while work runs, and many waits spin Application.DoEvents so timers and clicks
 * keep firing during them.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security.Principal;
using System.ComponentModel;
using System.Reflection;
using Timer = System.Windows.Forms.Timer;

namespace LETSApp
{
    public partial class HideForm : Form
    {
        #region スレッドビルダー

        /// <summary>
        /// Wraps a value-returning method and a callback into one Thread that is not yet started,
        /// so the caller must call Start. The callback then runs on that new thread with the
        /// result, not on the UI thread, so it should only touch state the UI side polls;
        /// synchroCheck uses it this way with mSynchroJobFinish.
        /// </summary>
        public static class ThreadBuilder
        {
            public delegate void CallbackDelegate<T>(T retunValue);
            public delegate T MethodDelegate<T>();

            static public Thread NewThread<T>(MethodDelegate<T> method, CallbackDelegate<T> callback)
            {
                // The thread parameter o is ignored. A null callback just discards the method's
                // result.
                return new Thread((o) =>
                { var retunValue = method();
                    if (callback != null)
                        callback(retunValue);
                });
            }
        }
        #endregion

        /// <summary>
        /// _timer drives MyClock once a minute. The two dates are the last run times of the 2-hour
        /// and 24-hour checks, and the constructor backdates both to stagger their first run.
        /// </summary>
        private Timer _timer;
        private DateTime _curTimerCheckDate1 = DateTime.Now;
        private DateTime _curTimerCheckDate2 = DateTime.Now;

        private FLAXLibWrapper mFLAXLibWrapper;
        /// <summary>
        /// doubleClickTimer, isFirstClick, isDoubleClick and milliseconds together tell a single
        /// left click on the tray icon from a double click. milliseconds counts up in 100 ms steps
        /// while the timer runs.
        /// </summary>
        private Timer doubleClickTimer = new Timer();
        private bool isFirstClick = true;
        private bool isDoubleClick = false;
        private int milliseconds = 0;
        private TOKEN m_token;                                  //トークン
        private LETSInfoForm mInfoForm;
        /// <summary>
        /// Set while an update, notice or activation error flow is active, so that timer checks and
        /// other paths do not open a second dialog. Paths that set it clear it again on exit,
        /// including the catch in updateCheck and the end of UpdateForm_FormClosed.
        /// </summary>
        private bool mQuickMenuUpdateConfirmVisited = false;
        /// <summary>
        /// True while a sync confirmation is queued or the sync menu item is running. It greys out
        /// the license menus in contextMenuStripEnabledRefresh and stops synchroCheckOnly from
        /// queueing another dialog.
        /// </summary>
        private bool mSynchroUpdateConfirmVisited = false;
        /// <summary>
        /// Written by the worker thread's callback and polled by synchroCheck's DoEvents loop to
        /// learn that SynchroJob has returned.
        /// </summary>
        private bool mSynchroJobFinish = false;
        /// <summary>
        /// True while an installer, uninstaller, tool or license action runs. It greys out the
        /// license menus and makes synchroCheck wait. It is cleared by process_Exited,
        /// action_Exited and each early-return branch.
        /// </summary>
        private bool mDuplicateProcessRunning = false;
        /// <summary>
        /// The tool whose launch set mDuplicateProcessRunning. synchroCheck turns it into a name
        /// for its waiting message.
        /// </summary>
        private Const.Tool mToolNo;
        private bool mIsAdministrator = false;
        private FontUpdateInfoForm mFontUpdateInfoForm;
        private MessageFormList mMessageFormList = new MessageFormList();
        private DateTime _curOpenDate = DateTime.Now;           //メニューを開いた時間（連続クリック防止用）
        private bool isAppExit = false;         //アプリ終了中フラグ
        private IpcObject _IpcSend;
        /// <summary>
        /// Cached URL list from libfGetURL. Null means it has not been fetched yet; see getURLList.
        /// </summary>
        private List<string> _pathList = null;

        #region 初期化処理
        /// <summary>
        /// Builds state in a fixed order. The wrapper and its update callback must exist before
        /// SearchFontsProc and mDispFontUpdateInfo call into it. The timer is created last, so
        /// MyClock cannot tick during the DoEvents waits of those start-up checks.
        /// </summary>
        public HideForm()
        {
            InitializeComponent();

            doubleClickTimer.Interval = 100;
            doubleClickTimer.Tick += new EventHandler(doubleClickTimer_tick);
            mIsAdministrator = Util.isAdministrator();
            mFLAXLibWrapper = new FLAXLibWrapper();
            // Lets the wrapper call updateCheck itself, so a self-update can start from inside the
            // library as well as from MyClock.
            mFLAXLibWrapper.setQuickMenuUpdateDelegate(new FLAXLibWrapper.QuickMenuUpdateDelegate(updateCheck));
            m_token.mTokenExpireInterval = 0;
            notifyIcon.Icon = Properties.Resources.IconDefault;

            if (mIsAdministrator == true)
            {
                // 【SQLite】初回起動時、データベースを作成する。（すでにあれば、すでに存在するテーブルは無視される）
                var sql = new SQLiteDBHelper();
                sql.CreateDB();
            }

            // 起動時は０〜１００分の範囲で毎回起動タイミングをずらす
            //   １）最初の2時間定時処理が毎回同じタイミングになって、オフィスから同時に何百ものアクセスが集中しサーバーエラーを引き起こす可能性を防止する
            //   ２）普段使われる午前中は早い時間帯にして、毎回タイミングをずらし起動失敗しても午前遅い時間やさらに翌日に定時処理が回らないことを回避する
            int launchMinutes = new Random(_curTimerCheckDate1.Millisecond).Next(0, 6) * 20;
            Log.Release(string.Format("launch {0} minits", launchMinutes));
            // The 2-hour check runs once the elapsed time strictly exceeds INTERVAL_TIMER_2_HOUR.
            // Backdating by that interval minus launchMinutes makes the elapsed time already that
            // large, so the first run comes about launchMinutes later. launchMinutes is Next(0, 6)
            // * 20, so one of 0, 20, 40, 60, 80 or 100, seeded from the current millisecond. With
            // 40, both the 2-hour and the 24-hour checks first run on the tick just after 40
            // minutes.
            _curTimerCheckDate1 = _curTimerCheckDate1.AddMinutes(-(Const.INTERVAL_TIMER_2_HOUR - launchMinutes));
            _curTimerCheckDate2 = _curTimerCheckDate2.AddMinutes(-(Const.INTERVAL_TIMER_24_HOUR - launchMinutes));

            // Runs before the timer exists. It may show the font-removal dialogs of
            // mUninstallHakusyuFonts during start-up.
            SearchFontsProc();
            mDispFontUpdateInfo();
            initIPC();

            _timer = new Timer();
            _timer.Tick += new EventHandler(MyClock);
            // The tick only samples the clock; the real intervals come from the two dates compared
            // in MyClock. A check can therefore run up to one minute later than its interval.
            _timer.Interval = 1000 * 60;        //１分
            _timer.Enabled = true;
        }

        /// <summary>
        /// Publishes an IpcObject named processKill on an IPC server channel named LETSApp, so
        /// another process can make this one exit. Only one process can own a channel name. In a
        /// second running instance RegisterChannel throws, and the catch only logs, leaving that
        /// instance without a receiver.
        /// </summary>
        private void initIPC()
        {
            try
            {
                // IPCの設定です。（終了通知を UI スレッドに渡すためのハンドルを作成）
                CreateHandle();
                ChannelServices.RegisterChannel(new IpcServerChannel("LETSApp"), false);
                _IpcSend = new IpcObject();
                _IpcSend._sendEvent += ipcProcessKill;
                RemotingServices.Marshal(_IpcSend, "processKill", typeof(IpcObject));
            }
            catch (Exception)
            {
                Log.Debug("IPC ポート(受信側)の重複起動エラー");
            }
        }

        /// <summary>
        /// Hides the tray icon before Application.Exit so it does not linger. Invoke relies on the
        /// handle created in initIPC, since this form is never shown.
        /// </summary>
        private void ipcProcessKill()
        {
            // 受信したリモートのスレッドから UI スレッドに移して終了する
            Invoke((MethodInvoker)delegate
            {
                notifyIcon.Visible = false;
                Application.Exit();
            });
        }

        #endregion

        /// <summary>
        /// Fills _pathList from the library and reports failures. A non-negative result is success.
        /// -108 shows Message.ERR_108 and waits for OK, -3204 logs and shows MSG_M7, and any other
        /// negative result logs and shows MSG_M8 as a balloon. An empty list afterwards is reported
        /// separately with code 50105, even when the call itself succeeded.
        /// </summary>
        private void initGetURL()
        {
            //dll libfGetURL呼び出し
            int ret = mFLAXLibWrapper.libfGetURL(ref _pathList, ref m_token);
            // loginInfo stays empty in this method; it only prefixes the messages.
            string loginInfo = string.Empty;
            Log.Release("GetURL ret:" + ret.ToString());

            if (ret >= 0)
            {
                Log.Debug("【最新LETSツールのURL取得】正常");
            }
            else if (-108 == ret)
            {
                var tempF = new ModelessFormOK();
                tempF.mSetMessage(loginInfo + Message.ERR_108);
                tempF.Show();
                // Shows a modeless form, then spins Application.DoEvents until OK is pressed. This
                // blocks the method while the message pump keeps running, so timer ticks and menu
                // clicks can reenter this form's code during the wait. The same pattern recurs
                // throughout the file.
                while (tempF.mGetOKState != true)
                {
                    Application.DoEvents();
                }
                tempF.Close();
            }
            else if (-3204 == ret)
            {
                Log.ErrorLog(loginInfo + Message.MSG_M7);
                mSetBalloon(loginInfo + Message.MSG_M7);
            }
            else
            {
                Log.ErrorLog(loginInfo + Message.MSG_M8);
                mSetBalloon(loginInfo + Message.MSG_M8);
            }

            if (_pathList.Count == 0)
            {
                Log.ErrorLog(string.Format(Message.MSG_M9, Message.CODE_50105));
                mSetBalloon(string.Format(Message.MSG_M9, Message.CODE_50105));
            }

        }

        /// <summary>
        /// Lazy accessor. The library is asked only while _pathList is null; once a list is stored,
        /// even an empty one, later calls reuse it. Callers index the result with Util.getUrlIndex.
        /// </summary>
        private List<string> getURLList()
        {
            if (_pathList == null)
            {
                initGetURL();
            }
            return _pathList;
        }

        #region クイックメニューの自動更新

        /// <summary>
        /// Queues a hidden LETSApp UpdateForm when the self-update URL list has at least one
        /// non-empty entry, without downloading anything. The update itself happens when that form
        /// closes with OK and UpdateForm_FormClosed calls updateCheck(false). Nothing is queued for
        /// non-administrators or while another update flow is marked active.
        /// </summary>
        private void updateCheckOnly()
        {
            int outType = 0;

            //LETSアプリ
            if (mQuickMenuUpdateConfirmVisited == true)
            {
                return;
            }

            if (mIsAdministrator == false)
            {
                return;
            }

            // QuickMenuのURLリストを取得する
            List<string> paths = null;

            // QuickMenuの更新
            mFLAXLibWrapper.libfGetQuickMenuURL(ref paths, ref m_token, ref outType);

            // ダウンロードURLが設定されていない場合は、更新しない
            bool isNoPath = true;
            // A single non-empty URL is enough to go on; a list holding only empty strings counts
            // as nothing to update.
            foreach (string url in paths)
            {
                if (!string.IsNullOrEmpty(url))
                {
                    isNoPath = false;
                }
            }

            if (isNoPath == true)
            {
                return;
            }

            // Set before queueing, so later timer checks stay quiet until UpdateForm_FormClosed
            // clears it.
            mQuickMenuUpdateConfirmVisited = true;
            var f = new UpdateForm();
            f.Owner = this;
            f.SetMessageIndex = 0;
            f.SetUpdateType = Const.UpdateType.LETSApp;
            f.FormClosed += UpdateForm_FormClosed;
            f.Hide();
            mMessageFormList.mAddForm(f, Const.UpdateType.LETSApp);

        }

        //クイックメニューアップデート確認ダイアログを閉じた時の処理
        private void UpdateForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Dispatches on the closed dialog's update type. OK on LETSApp or Tool runs the update
            // without a cancel option, and OK on the two Dl types runs it with cancelling allowed.
            // OK on the three expiry alerts opens the management page through
            // toolStripMenuItemUpdateCheck_Click. Cancel on a Dl type exits the application, and
            // Cancel on the alerts does nothing further.
            UpdateForm f = (UpdateForm)sender;

            if (f != null)
            {
                // Result and type are read before Dispose, since both come from the form being
                // released.
                DialogResult result = f.DialogResult;
                Const.UpdateType parentUpdateType = f.GetUpdateType;
                f.Dispose();
                mMessageFormList.mDelForm(f);
                if (result == DialogResult.OK)
                {
                    if (parentUpdateType == Const.UpdateType.LETSApp)
                    {
                        updateCheck(false);

                    }
                    else if (parentUpdateType == Const.UpdateType.Tool)
                    {
                        toolUpdateCheck(false);
                    }
                    else if (parentUpdateType == Const.UpdateType.LETSAppDl)
                    {
                        // isConfirm is true here. If Const.FORM_CLOSED_METHOD names this handler,
                        // updateCheck's caller check skips a second confirmation, and true only
                        // makes the download cancellable.
                        updateCheck(true);
                    }
                    else if (parentUpdateType == Const.UpdateType.ToolDl)
                    {
                        toolUpdateCheck(true);
                    }
                    else if (parentUpdateType == Const.UpdateType.ExpiredAlert ||
                             parentUpdateType == Const.UpdateType.TodayAlert ||
                             parentUpdateType == Const.UpdateType.SoonToBeExpierdAlert)
                    {
                        toolStripMenuItemUpdateCheck_Click(null, null);
                    }
                }
                else if (result == DialogResult.Cancel)
                {
                    if (parentUpdateType == Const.UpdateType.LETSAppDl)
                    {
                        mQuickMenuUpdateConfirmVisited = false;
                        Application.Exit();
                        return;
                    }
                    else if (parentUpdateType == Const.UpdateType.ToolDl)
                    {
                        mQuickMenuUpdateConfirmVisited = false;
                        Application.Exit();
                        return;
                    }
                    else if (parentUpdateType == Const.UpdateType.TodayAlert ||
                        parentUpdateType == Const.UpdateType.SoonToBeExpierdAlert)
                    {
                        //何もしない
                    }
                    else if (parentUpdateType == Const.UpdateType.ExpiredAlert)
                    {
                        ToolStripMenuItem wk = new ToolStripMenuItem();
                        wk.Tag = f.GetUninstallLETSType;
                    }
                }
            }

            // Reached on every path that does not exit, so the next timer check can show a dialog
            // again.
            mQuickMenuUpdateConfirmVisited = false;
        }

        //同期ダイアログを閉じた時の処理
        private void SynchroForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Counterpart for sync dialogs: only OK on a Synchro dialog runs synchroCheck. The
            // flag is cleared afterwards whatever the result. Because synchroCheck spins DoEvents,
            // the flag stays set for the whole sync.
            UpdateForm f = (UpdateForm)sender;

            if (f != null)
            {
                DialogResult result = f.DialogResult;
                Const.UpdateType mainUpdateType = f.GetUpdateType;
                f.Dispose();
                mMessageFormList.mDelForm(f);
                if (result == DialogResult.OK)
                {
                    if (mainUpdateType == Const.UpdateType.Synchro)
                    {
                        synchroCheck();
                    }
                }
            }
            mSynchroUpdateConfirmVisited = false;
        }

        //LETS アプリの更新処理
        private void updateCheck(bool isConfirm)
        {
            // Self-update: fetches the update URLs, may confirm, downloads through DownloadForm,
            // replaces files beside the installed program and restarts it. An outType of 1 from
            // the library selects a Yes/No message box. Any other value queues an UpdateForm and
            // returns, leaving the download to UpdateForm_FormClosed. Declining the box or
            // cancelling the download exits the application. Any exception is logged and only
            // resets the flag.
            int outType = 0;

            try
            {
                //LETSアプリ
                if (mIsAdministrator == false)
                {
                    return;
                }
                // QuickMenuのURLリストを取得する
                List<string> paths = null;

                // QuickMenuの更新
                mFLAXLibWrapper.libfGetQuickMenuURL(ref paths, ref m_token, ref outType);

                // ダウンロードURLが設定されていない場合は、更新しない
                bool isNoPath = true;
                foreach (string url in paths)
                {
                    if (!string.IsNullOrEmpty(url))
                    {
                        isNoPath = false;
                    }
                }

                if (isNoPath == true)
                {
                    return;
                }


                bool isRelease = false; //製品版か？

                //製品版のパスが含まれているかチェックする
                if (outType == 1)   //製品版
                {
                    isRelease = true;   //製品版

                }

                // Looks up the name of the calling method. When it equals
                // Const.FORM_CLOSED_METHOD, the call is treated as already confirmed and the
                // confirmation is skipped, so renaming the caller changes this behaviour.
                string methodName = new StackFrame(1).GetMethod().Name;

                if (isConfirm && (!methodName.Equals(Const.FORM_CLOSED_METHOD)))
                {
                    // A second confirmation started while one is pending returns quietly.
                    if (mQuickMenuUpdateConfirmVisited == true)
                    {
                        return;
                    }
                    mQuickMenuUpdateConfirmVisited = true;
                    if (isRelease)  //製品版
                    {
                        if (Message.Show(Message.MSG_M29, MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.No)
                        {
                            mQuickMenuUpdateConfirmVisited = false;
                            Application.Exit();
                            // isAppExit tells MyClock not to start toolUpdateCheck after this
                            // call. Application.Exit only ends the message loop once control
                            // returns to it.
                            isAppExit = true;
                            return;
                        }
                    }
                    else
                    {

                        var f = new UpdateForm();
                        f.Owner = this;
                        f.SetMessageIndex = 0;
                        f.SetUpdateType = Const.UpdateType.LETSApp;
                        f.FormClosed += UpdateForm_FormClosed;

                        f.Hide();
                        mMessageFormList.mAddForm(f, Const.UpdateType.LETSApp);
                        return;
                    }
                }

                string quickMenuInstallPath;
                List<string> fujinRaijinInstallPathList;
                // The dialog downloads the listed files. Its two results are copied out before the
                // using block disposes it.
                using (DownloadForm wDownloadForm = new DownloadForm())
                {
                    wDownloadForm.SetIsQuickMenu = true;
                    wDownloadForm.SetQuickMenuPathList = paths;
                    // Only the confirmable path lets the user cancel, and a cancel exits the
                    // application.
                    wDownloadForm.SetIsCanCancel = isConfirm;
                    wDownloadForm.Text = Message.MSG_M12;
                    List<Const.App> list = new List<Const.App>();
                    list.Add(Const.App.LETSApp);
                    list.Add(Const.App.LETSFujin);
                    list.Add(Const.App.LETSRaijin);
                    wDownloadForm.SetQuickMenuFileTargetList = list;

                    if (wDownloadForm.ShowDialog() == DialogResult.Cancel)
                    {
                        mQuickMenuUpdateConfirmVisited = false;
                        Application.Exit();
                        return;
                    }

                    quickMenuInstallPath = wDownloadForm.GetQuickMenuInstallPath();
                    fujinRaijinInstallPathList = wDownloadForm.GetQuickMenuFujinRaijinInstallPathList();
                }

                // Each downloaded helper arrives with the Const.EXT_TMP extension. Any file with
                // the same name and Const.EXT_EXE is deleted, and the temp file is renamed over
                // it. Missing files are logged and skipped.
                foreach (string path in fujinRaijinInstallPathList)
                {
                    if (!File.Exists(path))
                    {
                        Log.Debug("クイックメニューインストール：エラー（ファイルが存在しません。）");
                        Log.Release("QuickMenuInstall:File Not Found " + path);
                        continue;
                    }
                    File.Delete(path.Replace(Const.EXT_TMP, Const.EXT_EXE));
                    File.Move(path, path.Replace(Const.EXT_TMP, Const.EXT_EXE));
                }

                if (!string.IsNullOrEmpty(quickMenuInstallPath))
                {
                    if (!File.Exists(quickMenuInstallPath))
                    {
                        Log.Debug("クイックメニューインストール：エラー（ファイルが存在しません。）");
                        Log.Release("QuickMenuInstall:File Not Found " + quickMenuInstallPath);
                    }
                    else
                    {
                        // The package is unpacked with the Windows expand command into a fresh tmp
                        // folder beside it. Deleting any old tmp folder first keeps stale files
                        // from being swapped in.
                        string folder = Path.GetDirectoryName(quickMenuInstallPath);
                        string tempFolder = Path.Combine(folder, "tmp");
                        if (Directory.Exists(tempFolder))
                        {
                            Directory.Delete(tempFolder, true);
                        }
                        Directory.CreateDirectory(tempFolder);
                        Process p = new Process();
                        p.StartInfo.FileName = "expand";
                        // The arguments are the quoted package path, -f:* for every file, and the
                        // quoted destination ending in a backslash.
                        p.StartInfo.Arguments = "\"" + quickMenuInstallPath + "\" -f:*" + " \"" + tempFolder + "\\ \"";
                        p.StartInfo.RedirectStandardOutput = true;
                        p.StartInfo.UseShellExecute = false;
                        p.StartInfo.CreateNoWindow = true;
                        p.Start();
                        // 出力を読み切らないとパイプが一杯になって expand が止まり、終了待ちが戻らない
                        p.StandardOutput.ReadToEnd();
                        p.WaitForExit();

                        DirectoryInfo di = new DirectoryInfo(tempFolder);
                        // Only extracted files whose names already exist in the install folder
                        // with the Const.EXT_DLL or Const.EXT_EXE extension are swapped. For such
                        // a file A, the previous Const.EXT_OLD copy of A is deleted, the current A
                        // is renamed to that name, and the new A moves in from tmp. New names and
                        // other extensions stay in tmp.
                        foreach (FileInfo file in di.GetFiles("*.*", System.IO.SearchOption.AllDirectories))
                        {
                            Console.WriteLine(file.FullName);
                            string oldfileName = Path.Combine(folder, Path.GetFileName(file.FullName));

                            if(File.Exists(oldfileName))
                            {
                                if(Path.GetExtension(oldfileName) == Const.EXT_DLL)
                                {
                                    File.Delete(oldfileName.Replace(Const.EXT_DLL, Const.EXT_OLD));
                                    File.Move(oldfileName, oldfileName.Replace(Const.EXT_DLL, Const.EXT_OLD));
                                    File.Move(file.FullName, oldfileName);
                                }

                                if (Path.GetExtension(oldfileName) == Const.EXT_EXE)
                                {
                                    File.Delete(oldfileName.Replace(Const.EXT_EXE, Const.EXT_OLD));
                                    File.Move(oldfileName, oldfileName.Replace(Const.EXT_EXE, Const.EXT_OLD));
                                    File.Move(file.FullName, oldfileName);
                                }
                            }
                        }

                        // Starts the new executable with /up and this process id. This instance
                        // then ends with Environment.Exit(0), which does not wait for the message
                        // loop, so the icon is hidden first.
                        Process.Start(Const.EXE_LETS_APP, "/up " + Process.GetCurrentProcess().Id);

                        Log.Debug("クイックメニューの自動更新　元のexe(ver:" + Util.getFileVersion(Const.App.LETSApp) + ")を終了します。 PID:" + Process.GetCurrentProcess().Id);

                        notifyIcon.Visible = false;
                        mQuickMenuUpdateConfirmVisited = false;
                        Environment.Exit(0);
                    }
                }
                // Reached when there was no package path or the package file was missing.
                mQuickMenuUpdateConfirmVisited = false;

            }
            catch (Exception ex)
            {
                Log.Debug(ex.ToString());
                mQuickMenuUpdateConfirmVisited = false;
            }
        }

        #endregion

        #region ツールの自動更新

        /// <summary>
        /// Same queueing as updateCheckOnly, but for tools. FontACE URLs, GlyfPick URLs (when the
        /// GlyfPick license call returns 1) and tool URLs for the activated license types are
        /// merged into one list. A hidden Tool UpdateForm is queued if any entry is non-empty.
        /// </summary>
        private void toolUpdateCheckOnly()
        {
            //LETSアプリ
            if (mQuickMenuUpdateConfirmVisited == true)
            {
                return;
            }

            if (mIsAdministrator == false)
            {
                return;
            }

            //フォントアイのURL取得
            List<string> fontACEpaths = null;
            List<int> fontACEoutType = null;
            mFLAXLibWrapper.libfGetFontACEURL(ref fontACEpaths, ref m_token, ref fontACEoutType);

            //グリフピックURLを取得

            List<string> glyfPickPaths = null;
            List<int> glyfPickOutType = null;
            if(mFLAXLibWrapper.libfGetGlyfPickLicense(ref m_token) == 1)
            {
                mFLAXLibWrapper.libfGetGlyfPickURL(ref glyfPickPaths, ref m_token, ref glyfPickOutType);
            }
            else
            {
                // Without a GlyfPick license, one empty URL with type 0 is added. It keeps the URL
                // and type lists the same length but never counts as something to update.
                glyfPickPaths = new List<string>();
                glyfPickPaths.Add("");
                glyfPickOutType = new List<int>();
                glyfPickOutType.Add(0);
            }

            if (glyfPickPaths != null)
            {
                if (glyfPickPaths.Count() > 0)
                {
                    fontACEpaths.AddRange(glyfPickPaths);
                    fontACEoutType.AddRange(glyfPickOutType);
                }
            }

            //LETSツールのURL取得
            List<string> toolpaths = null;
            List<int> tooloutType = null;
            List<Const.LETSType> actLETSList = null;
            // Tool URLs are requested only for the types getActivateLETS returns, which are those
            // whose confirmation result is 1.
            actLETSList = getActivateLETS();
            mFLAXLibWrapper.libfGetToolURL(actLETSList, ref toolpaths, ref m_token, ref tooloutType);
            if (toolpaths != null)
            {
                if (toolpaths.Count() > 0)
                {
                    fontACEpaths.AddRange(toolpaths);
                }

            }

            // ダウンロードURLが設定されていない場合は、更新しない
            bool isNoPath = true;
            foreach (string url in fontACEpaths)
            {
                if (!string.IsNullOrEmpty(url))
                {
                    isNoPath = false;
                    break;
                }
            }

            if (isNoPath == true)
            {
                return;
            }

            mQuickMenuUpdateConfirmVisited = true;
            var f = new UpdateForm();
            f.Owner = this;
            f.SetMessageIndex = 0;
            f.SetUpdateType = Const.UpdateType.Tool;
            f.FormClosed += UpdateForm_FormClosed;

            f.Hide();
            mMessageFormList.mAddForm(f, Const.UpdateType.Tool);
        }

        /// <summary>
        /// Tool update: builds the same merged URL list as toolUpdateCheckOnly, then follows
        /// updateCheck's order of confirm, download and rename. It does no unpacking and no
        /// restart; only the renamed helper files change. A failed rename is logged per file rather
        /// than ending the method.
        /// </summary>
        private void toolUpdateCheck(bool isConfirm)
        {
            //LETSアプリ
            if (mIsAdministrator == false)
            {
                return;
            }

            //フォントアイのURL取得
            List<string> fontACEpaths = null;
            List<int> fontACEoutType = null;
            mFLAXLibWrapper.libfGetFontACEURL(ref fontACEpaths, ref m_token, ref fontACEoutType);

            //グリフピックURLを取得

            List<string> glyfPickPaths = null;
            List<int> glyfPickOutType = null;
            if (mFLAXLibWrapper.libfGetGlyfPickLicense(ref m_token) == 1)
            {
                mFLAXLibWrapper.libfGetGlyfPickURL(ref glyfPickPaths, ref m_token, ref glyfPickOutType);
            }
            else
            {
                glyfPickPaths = new List<string>();
                glyfPickPaths.Add("");
                glyfPickOutType = new List<int>();
                glyfPickOutType.Add(0);
            }

            if (glyfPickPaths != null)
            {
                if (glyfPickPaths.Count() > 0)
                {
                    fontACEpaths.AddRange(glyfPickPaths);
                    fontACEoutType.AddRange(glyfPickOutType);
                }
            }

            //LETSツールのURL取得
            List<string> toolpaths = null;
            List<int> tooloutType = null;
            List<Const.LETSType> actLETSList = null;
            actLETSList = getActivateLETS();
            mFLAXLibWrapper.libfGetToolURL(actLETSList, ref toolpaths, ref m_token, ref tooloutType);
            if (toolpaths != null)
            {
                if (toolpaths.Count() > 0)
                {
                    fontACEpaths.AddRange(toolpaths);
                    // Types are appended together with the tool URLs, keeping the URL and type
                    // lists the same length.
                    fontACEoutType.AddRange(tooloutType);
                }

            }

            // ダウンロードURLが設定されていない場合は、更新しない
            bool isNoPath = true;
            foreach (string url in fontACEpaths)
            {
                if (!string.IsNullOrEmpty(url))
                {
                    isNoPath = false;
                    break;
                }
            }

            if (isNoPath == true)
            {
                return;
            }


            // One type of 1 anywhere among the FontACE, GlyfPick or tool entries selects the
            // Yes/No path. For example, types 0, 0, 1 make isRelease true.
            bool isRelease = false; //製品版

            //製品版のパスが含まれているかチェックする
            foreach (int outType in fontACEoutType)
            {
                if (outType == 1)   //製品版
                {
                    isRelease = true;   //製品版
                    break;
                }
            }


            // Same caller check as in updateCheck.
            string methodName = new StackFrame(1).GetMethod().Name;

            if (isConfirm && (!methodName.Equals(Const.FORM_CLOSED_METHOD)))
            {
                if (mQuickMenuUpdateConfirmVisited == true)
                {
                    return;
                }
                mQuickMenuUpdateConfirmVisited = true;
                if (isRelease)  //製品版
                {
                    if (Message.Show(Message.MSG_M30, MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.No)
                    {
                        mQuickMenuUpdateConfirmVisited = false;
                        Application.Exit();

                        return;
                    }
                }
                else
                {
                    var f = new UpdateForm();
                    f.Owner = this;
                    f.SetMessageIndex = 0;
                    f.SetUpdateType = Const.UpdateType.Tool;
                    f.FormClosed += UpdateForm_FormClosed;

                    f.Hide();
                    mMessageFormList.mAddForm(f, Const.UpdateType.Tool);

                    return;
                }

            }


            List<string> fujinRaijinInstallPathList;
            using (var wDownloadForm = new DownloadForm())
            {
                wDownloadForm.SetToolUpdateDownload = true;
                wDownloadForm.SetPathList = fontACEpaths;
                wDownloadForm.SetIsCanCancel = isConfirm;
                wDownloadForm.Text = Message.MSG_M20_2;
                if (wDownloadForm.ShowDialog() == DialogResult.Cancel)
                {
                    mQuickMenuUpdateConfirmVisited = false;
                    Application.Exit();
                    return;
                }

                fujinRaijinInstallPathList = wDownloadForm.GetQuickMenuFujinRaijinInstallPathList();
            }

            // A failing delete or rename is logged, and the loop continues with the next file, so
            // one failure does not stop the rest.
            foreach (string path in fujinRaijinInstallPathList)
            {
                try
                {
                    File.Delete(path.Replace(Const.EXT_TMP, Const.EXT_EXE));
                    File.Move(path, path.Replace(Const.EXT_TMP, Const.EXT_EXE));
                }
                catch (Exception ex)
                {
                    Log.Debug(ex.ToString());
                    Log.Release(ex.ToString());
                    continue;
                }
            }

            mQuickMenuUpdateConfirmVisited = false;

        }

        #endregion

        /// <summary>
        /// Returns the library status and sets outCheckSynchro to the need-sync value. When
        /// libfGetSynchroFlag returns 0, nothing is checked and both are 0. Otherwise each
        /// activated type is checked with its invisible flag. The loop stops at the first non-zero
        /// status or the first type that needs a sync, so outCheckSynchro reflects that type. With
        /// no activated types, both stay 0.
        /// </summary>
        private int mCheckNeedSynchro(ref int outCheckSynchro)
        {
            int ret = 0;
            int needSynchro = 0;

            if (mFLAXLibWrapper.libfGetSynchroFlag(ref m_token) != 0)
            {
                //FontACEフォント情報フルパス(FontInfo.dict)
                string fontInfo = Path.Combine(Util.getPath(Const.App.LETSFujin), Const.FACE_FONT_INFO);

                //LETSツールフォント情報フルパス(LETSFontInfo.dict)
                string LETSFontInfo = Path.Combine(Util.getPath(Const.App.LETSFujin), Const.LETS_FONT_INFO);

                //フォントフォルダーフルパス
                string fontFolder = Util.getPath(Const.App.LETSFontFolder);

                //風神アドオンデータベースフルパス(FontCat.awfc)
                string LETSFontCatInfo = Path.Combine(Util.getPath(Const.App.LETSFujin), Const.FONTCAT_FILE);

                foreach (Const.LETSType LETStype in getActivateLETS())
                {
                    // The invisible flag is read per type and passed unchanged to the check.
                    int invisible = mFLAXLibWrapper.libfGetInvisibleFlag(ref m_token, (int)LETStype);
                    ret = mFLAXLibWrapper.libfCheckSynchro(fontInfo, LETSFontInfo, fontFolder, LETSFontCatInfo, (int)LETStype, invisible, ref needSynchro);
                    if (ret != 0)
                    {
                        break;
                    }

                    if (needSynchro != 0)
                    {
                        break;
                    }
                }
            }

            outCheckSynchro = needSynchro;
            return ret;

        }

        /// <summary>
        /// Timer-side counterpart of synchroCheck. When the check succeeds and reports a needed
        /// sync, it queues a hidden Synchro UpdateForm whose close handler runs synchroCheck.
        /// Errors and no-need results return without any message.
        /// </summary>
        private void synchroCheckOnly()
        {
            if (mSynchroUpdateConfirmVisited == true)
            {
                return;
            }

            //同期チェックの確認
            int checkSyncho = 0;
            int ret = mCheckNeedSynchro(ref checkSyncho);
            if (ret != 0)
            {
                return;
            }
            
            if (checkSyncho == 0)
            {
                return;
            }

            mSynchroUpdateConfirmVisited = true;
            var f = new UpdateForm();
            f.Owner = this;
            f.SetMessageIndex = 0;
            f.SetUpdateType = Const.UpdateType.Synchro;
            f.FormClosed += SynchroForm_FormClosed;

            f.Hide();
            mMessageFormList.mAddForm(f, Const.UpdateType.Synchro);
        }

        /// <summary>
        /// Interactive sync. It reports an error or that no sync is needed; otherwise it waits for
        /// any running tool, runs SynchroJob on a worker thread behind a ProgressForm, and reports
        /// the result. mDuplicateProcessRunning is held for the whole job, so the menus stay
        /// disabled.
        /// </summary>
        private void synchroCheck()
        {
            //現在の同期状況を取得する
            int checkSyncho = 0;
            int ret = mCheckNeedSynchro(ref checkSyncho);
            if (ret != 0)
            {
                Log.ErrorLog(Message.MSG_M8);
                mSetBalloon(Message.MSG_M8);
                return;
            }


            if (checkSyncho == 0)
            {
                var t = new ModelessFormOK();
                t.mSetMessage(Message.MSG_M20_SYNC);
                t.Show();
                while (t.mGetOKState != true)
                {
                    Application.DoEvents();
                }
                t.Close();
                return;
            }

            // While a tool launched from the menu is still running, a cancellable message names it
            // through mToolNo. The wait ends when process_Exited or action_Exited clears the flag,
            // or when the user cancels, and a cancel abandons the sync.
            if (mDuplicateProcessRunning == true)
            {
                var t = new ModelessForm();
                string processName = Util.getToolName(mToolNo);
                t.mSetMessage(string.Format(Message.MSG_M21, processName));
                t.Show();
                while ((mDuplicateProcessRunning == true) && (t.mGetCancelState != true))
                {
                    Application.DoEvents();
                }

                t.Close();
                if (t.mGetCancelState == true)
                {
                    return;
                }
            }

            mDuplicateProcessRunning = true;
            ProgressForm pf = new ProgressForm();
            pf.Show();

            int aRetSynchroJob = 0;
            this.mSynchroJobFinish = false;
            

            
           // The callback runs on the worker thread and only stores the result and sets
           // mSynchroJobFinish. The UI thread below spins DoEvents until it sees the flag, which
           // keeps the progress form responsive.
           var thread = ThreadBuilder.NewThread(() => SynchroJob(), (int returnValue) =>
            {
                aRetSynchroJob = returnValue;
                this.mSynchroJobFinish = true;
            });
            thread.Start();

            while (mSynchroJobFinish == false)
            {
                Application.DoEvents();
            }

            pf.Close();

            // Only a negative result counts as failure. SynchroJob returns the status of the last
            // type it synchronised.
            if (aRetSynchroJob < 0)
            {
                Log.ErrorLog(Message.MSG_M8);
                mSetBalloon(Message.MSG_M8);
                mDuplicateProcessRunning = false;
                return;
            }

            var tf = new ModelessFormOK();
            tf.mSetMessage(Message.MSG_M23);
            tf.Show();
            while (tf.mGetOKState != true)
            {
                Application.DoEvents();
            }
            tf.Close();
            mDuplicateProcessRunning = false;
        }

        /// <summary>
        /// Runs on the worker thread started by synchroCheck. It synchronises each activated type
        /// in turn, using the same four paths as mCheckNeedSynchro. Each call's status replaces the
        /// previous one, and with no activated types the method returns 0.
        /// </summary>
        private int SynchroJob()
        {
            int ret = 0;

            //FontACEフォント情報フルパス(FontInfo.dict)
            string fontInfo = Path.Combine(Util.getPath(Const.App.LETSFujin), Const.FACE_FONT_INFO);

            //LETSツールフォント情報フルパス(LETSFontInfo.dict)
            string LETSFontInfo = Path.Combine(Util.getPath(Const.App.LETSFujin), Const.LETS_FONT_INFO);

            //フォントフォルダーフルパス
            string fontFolder = Util.getPath(Const.App.LETSFontFolder);

            //風神アドオンデータベースフルパス(FontCat.awfc)
            string LETSFontCatInfo = Path.Combine(Util.getPath(Const.App.LETSFujin), Const.FONTCAT_FILE);

            foreach (Const.LETSType LETStype in getActivateLETS())
            {
                int invisible = mFLAXLibWrapper.libfGetInvisibleFlag(ref m_token, (int)LETStype);
                ret = mFLAXLibWrapper.libfSynchro(fontInfo, LETSFontInfo, fontFolder, LETSFontCatInfo, (int)LETStype, invisible);
            }

            return ret;
        }

        /// <summary>
        /// Start-up check that runs only when Const.LETSType.LETS is activated. libfCheckFixFonts
        /// fills outFixCnt, and a positive count leads to mUninstallHakusyuFonts. Returns the
        /// library status, or 0 when that type is not activated.
        /// </summary>
        private int SearchFontsProc()
        {
            int ret = 0;
            int outFixCnt = 0;
            foreach (Const.LETSType LETStype in getActivateLETS())
            {
                if (LETStype == Const.LETSType.LETS)
                {
                    //FontACEフォント情報フルパス(FontInfo.dict)
                    string fontInfo = Path.Combine(Util.getPath(Const.App.LETSFujin), Const.FACE_FONT_INFO);

                    //LETSツールフォント情報フルパス(LETSFontInfo.dict)
                    string LETSFontInfo = Path.Combine(Util.getPath(Const.App.LETSFujin), Const.LETS_FONT_INFO);

                    //フォントフォルダーフルパス
                    string fontFolder = Util.getPath(Const.App.LETSFontFolder);

                    //風神アドオンデータベースフルパス(FontCat.awfc)
                    string LETSFontCatInfo = Path.Combine(Util.getPath(Const.App.LETSFujin), Const.FONTCAT_FILE);

                    ret = mFLAXLibWrapper.libfCheckFixFonts(fontInfo, LETSFontInfo, fontFolder, LETSFontCatInfo, ref outFixCnt);
                    // One call is enough, so the loop stops at the LETS entry.
                    break;
                }
            }

            if (outFixCnt > 0)
            {
                mUninstallHakusyuFonts();
            }

            return ret;
        }

        const Int32 MinorVerHakusyu = 5100;                   // 5.1.0.0 からフォント自動アンインストール対応（白朱・万葉）

        /// <summary>
        /// Guides the removal of fonts under Const.LETSType.LETS, behind several gates: that type
        /// must be activated, LETSUninstaller.exe must exist with a product version of at least
        /// MinorVerHakusyu, and today must be on or after a start day. Before a second cut-off day,
        /// the user is asked and removal runs only on agreement. From that cut-off on, removal runs
        /// first and an explanation follows. Removal calls tsmDeActivateProc in mode 2.
        /// </summary>
        private void mUninstallHakusyuFonts()
        {
            ModelessForm.HakusyuDays HakusyuDay;
            UInt32 curDays;
            UInt32 StartDays;
            UInt32 afterDays;

            bool flgLETS = false;

            bool uninstReq = false;

            foreach (Const.LETSType LETStype in getActivateLETS())
            {
                //LETS Base以外は白朱はインストールできないため、ここで抜ける
                if (LETStype == Const.LETSType.LETS)
                {
                    flgLETS = true;
                    break;
                }
            }

            if (!flgLETS)
            {
                return;
            }

            // アプリのバージョンから白朱・万葉のフォントがあるか確認
            String unInsPath = Path.Combine(Util.getPath(Const.App.LETSFontUnInstaller), "LETSUninstaller.exe");
            if (!File.Exists(unInsPath))
            {
                return;
            }

            // The product version is split on commas and folded as major*1000 + minor*100 +
            // build*10 + revision. Parts 5,1,0,0 give 5100 and pass; parts 5,0,9,9 give 5099 and
            // stop. Fewer than four parts ends the check, and a part that fails to parse counts as
            // 0.
            string[] AppVer = FileVersionInfo.GetVersionInfo(unInsPath).ProductVersion.Split(new char[] { ',' });
            int nMajorVer = 0;
            int nMinorVer = 0;
            int nBuildVer = 0;
            int nRevisionVer = 0;
            int nSumVer;
            if(AppVer.Length >= 4) { 
                Int32.TryParse(AppVer[0], out nMajorVer);
                Int32.TryParse(AppVer[1], out nMinorVer);
                Int32.TryParse(AppVer[2], out nBuildVer);
                Int32.TryParse(AppVer[3], out nRevisionVer);
            }
            else
            {
                return;
            }

            nSumVer = ((nMajorVer * 1000) + (nMinorVer * 100) + (nBuildVer * 10) + (nRevisionVer));

            if (nSumVer < MinorVerHakusyu)
            {
                return;
            }

            //配布・表示開始日付と終了日付
            StartDays = Convert.ToUInt32("20190617");
            afterDays = Convert.ToUInt32("20190625");
            Convert.ToUInt32("20190701");

            //現在の日付
            DateTime dtNow = DateTime.Now;
            // Today is read as an eight-digit yyyyMMdd number, so plain numeric comparison with
            // the fixed start and cut-off numbers matches calendar order.
            curDays = UInt32.Parse(dtNow.ToString("yyyyMMdd"));

            //表示開始日前は非表示
            if (curDays < StartDays)
            {
                return;
            }

            if(curDays < afterDays)
            {
                HakusyuDay = ModelessForm.HakusyuDays.kBeforeDays;
            }
            else
            {
                HakusyuDay = ModelessForm.HakusyuDays.kAfterDays;
            }
            
            // kBeforeDays is the only other value, so this branch covers the days before the
            // cut-off.
            if ((HakusyuDay != ModelessForm.HakusyuDays.kAfterDays))
            {
                var d = new ModelessForm();
                d.mSetupHakusyuDlg(HakusyuDay);
                d.Show();
                while ((d.mGetCancelState != true) && (d.mGetOKState != true))
                {
                    Application.DoEvents();
                }
                d.Close();

                //表示開始・終了期間中は「次回起動時に移行する」が案内時にチェックされているか確認
                if (d.mGetCancelBtnDisp && d.mGetOKState)
                {
                    //期間前は自動アンインストール行うか確認
                    var d1 = new ModelessForm();
                    d1.mSetMessage("白舟書体フォント・万葉シリーズフォントの\nアンインストールを開始します。");
                    d1.mSetupModelessDisplay(ModelessForm.ModelessDisplay.OkCancel);
                    d1.Show();
                    while ((d1.mGetCancelState != true) && (d1.mGetOKState != true))
                    {
                        Application.DoEvents();
                    }

                    if (d1.mGetOKState == true)
                    {
                        d1.Close();
                        uninstReq = true;
                    }
                    else
                    {
                        d1.Close();
                        uninstReq = false;
                    }

                }
                else if ((!d.mGetCancelBtnDisp) && (d.mGetOKState))
                {
                    //表示開始直後の場合は、自動アンインストールを行う
                    uninstReq = true;
                }

                // uninstReq is set either by the second confirmation or by OK alone when the guide
                // dialog showed no cancel button. Cancelling either dialog leaves it false.
                if ((uninstReq == true))
                {
                    // Runs synchronously on the UI thread with inMode 2, so tsmDeActivateProc
                    // stops after the uninstall, with no deactivation and no failure message.
                    tsmDeActivateProc(Const.LETSType.LETS, false, 2);
                }
            }
            else
            {
                //配布終了日を経過しているので、自動でアンインストール処理を行う
                tsmDeActivateProc(Const.LETSType.LETS, false, 2);
                //表示期間経過済みの文章表示
                var d = new ModelessForm();
                d.mSetupHakusyuDlg(HakusyuDay);
                d.Show();
                // This closing dialog is waited on through its cancel state only.
                while (d.mGetCancelState != true)
                {
                    Application.DoEvents();
                }
                d.Close();
            }
        }

        /// <summary>
        /// Fetches new notices in pages. Each request starts after the highest number already
        /// stored; the page is inserted and collected, and the loop repeats while the library sets
        /// outIsNext. The collected notices become windows through setNotification, and the tray
        /// icon reflects everything stored. Any exception is logged and shown as a balloon with
        /// code 50006.
        /// </summary>
        private void infoCheck()
        {
            //LETSアプリ
            if (mIsAdministrator == false)
            {
                return;
            }

            bool outIsNext = true;

            try
            {
                var notification = new NotificationDao(mIsAdministrator);
                var models = new List<NotificationModel>();

                do
                {

                    // Read again every round, so each page starts after the rows just inserted.
                    var maxNo = notification.SelectMaxNo();
                    List<NotificationModel> infoMessages = null;
                    mFLAXLibWrapper.libfGetLETS_Notifications(maxNo, ref outIsNext, ref infoMessages, ref m_token);
                    // An empty page inserts nothing, but the loop still follows outIsNext.
                    if (infoMessages.Count > 0)
                    {
                        notification.Insert(infoMessages);

                        models.AddRange(infoMessages);
                    }

                } while (outIsNext);

                setNotification(models);
                setNotificationIcon(notification.Select());
            }
            catch (Exception ex)
            {
                Log.Debug(ex.ToString());
                Log.Release(ex.ToString());
                Log.ErrorLog(string.Format(Message.MSG_M9, Message.CODE_50006));
                mSetBalloon(string.Format(Message.MSG_M9, Message.CODE_50006));
            }
            return;
        }

        /// <summary>
        /// The icon shows the notified image while any stored notice exists. An open info form
        /// receives the same list, so the two stay in step.
        /// </summary>
        private void setNotificationIcon(List<NotificationModel> modelList)
        {
            if (modelList.Count > 0)
            {
                notifyIcon.Icon = Properties.Resources.IconNotified;
            }
            else
            {
                notifyIcon.Icon = Properties.Resources.IconDefault;
            }

            if (mInfoForm != null)
            {
                mInfoForm.SetNotificationList = modelList;
            }
        }

        /// <summary>
        /// Turns new notices into hidden MessageForms queued in mMessageFormList. Each High notice
        /// gets one, queued as Info, and only the last Medium notice gets one, queued as Balloon.
        /// Low and unknown levels get no window. For example, two High and three Medium notices
        /// queue three forms, the third Medium one being the Balloon form.
        /// </summary>
        private void setNotification(List<NotificationModel> modelList)
        {
            var lowLevelList = new List<NotificationModel>();
            var middleLevelList = new List<NotificationModel>();
            var highLevelList = new List<NotificationModel>();

            // notifyIconのバルーンに情報を表示する
            // →通知で１番最後に作った情報を表示する
            foreach (var model in modelList)
            {
                switch ((Const.NotificationLevel)model.level)
                {
                    case Const.NotificationLevel.Low:
                        lowLevelList.Add(model);
                        break;
                    case Const.NotificationLevel.Medium:
                        middleLevelList.Add(model);
                        break;
                    case Const.NotificationLevel.High:
                        highLevelList.Add(model);
                        break;
                    default:
                        break;
                }
            }

            // お知らせ（お知らせ）の最後の1件を取得する
            var startModel = (NotificationModel)null;
            // Keeping the last item of the loop picks the last Medium notice in the order the
            // library returned them.
            foreach (var model in middleLevelList)
            {
                startModel = model;
            }

            // お知らせ（重大）の個数と表示位置の計算
            var maxCount = highLevelList.Count;
            if (startModel != null)
            {
                maxCount++;
            }

            // Every High notice gets its own window, in list order.
            foreach (var model in highLevelList)
            {
                var f = new MessageForm();
                f.Owner = this;
                f.TargetNotification = model;

                maxCount--;
                f.SetNotificationIndex = 0;

                f.FormClosed += MessageForm_FormClosed;
                f.Hide();
                mMessageFormList.mAddForm(f, Const.UpdateType.Info);
            }

            // お知らせ（お知らせ）の窓を作る
            if (startModel != null)
            {
                var f = new MessageForm();
                f.Owner = this;
                f.TargetNotification = startModel;
                f.SetNotificationIndex = 0;

                f.FormClosed += MessageForm_FormClosed;

                f.Hide();
                mMessageFormList.mAddForm(f, Const.UpdateType.Balloon);
            }
        }

        /// <summary>
        /// Public so other forms can report through the tray. The balloon is shown with a 30000 ms
        /// timeout. Closing or clicking it calls mDelBalloon on the form list through
        /// BalloonTipClosed.
        /// </summary>
        public void mSetBalloon(string inInfo)
        {
            notifyIcon.BalloonTipTitle = "お知らせ";
            notifyIcon.BalloonTipText = inInfo;
            // 呼ばれるたびに登録が重ならないよう、前の登録を外してから登録する
            notifyIcon.BalloonTipClosed -= new EventHandler(BalloonTipClosed);
            notifyIcon.BalloonTipClicked -= new EventHandler(BalloonTipClosed);
            notifyIcon.BalloonTipClosed += new EventHandler(BalloonTipClosed);
            notifyIcon.BalloonTipClicked += new EventHandler(BalloonTipClosed);
            notifyIcon.ShowBalloonTip(30000);
        }

        private void BalloonTipClosed(object sender, EventArgs e)
        {
            mMessageFormList.mDelBalloon();
        }

        /// <summary>
        /// Refreshes the icon from the database first, then disposes the closed form and removes it
        /// from mMessageFormList. A sender that is not a MessageForm only gets the icon refresh.
        /// </summary>
        private void MessageForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            var notification = new NotificationDao(mIsAdministrator);
            setNotificationIcon(notification.Select());

            var f = sender as MessageForm;
            if (f != null)
            {
                f.Dispose();
                mMessageFormList.mDelForm(f);
                f = null;
            }
        }

        #region メニュー表示

        /// <summary>
        /// Activation check across all license types. Returns true for a non-negative result or
        /// -39. For -128 it offers to deactivate each activated type; a cancel stops the loop and
        /// runs this check again recursively, so each cancel leads to another prompt. For -38 it
        /// shows a message and deactivates each type listed in LETStypeChange without asking. -3204
        /// is silent and other failures show a balloon; these cases return false.
        /// </summary>
        private bool initRaijin()
        {
            List<Const.LETSType> LETStypeChange = null;
            int retRaijin = mFLAXLibWrapper.libfExecRaijin(Const.ApplyType.Activate, Const.LETSType.Undefined, ref LETStypeChange);
            //dll libExecRaijin呼び出し = libfExecRaijin
            Log.Debug("initRaijin  dll libExecRaijin ret:" + retRaijin.ToString());
            Log.Release("initRaijin ret:" + retRaijin.ToString());
            string loginInfo = string.Empty;
            if (retRaijin >= 0)
            {
                Log.Debug("【LETS雷神起動】正常");
                Log.Release("initRaijin normal");
                return true;
            }
            
            if (-128 == retRaijin)
            {
                DialogResult dlr = DialogResult.None;
                foreach (Const.LETSType LETStype in getActivateLETS())
                {
                    // isConfirm true is passed on as isLETSAppUninstall, so deactivating the last
                    // type also starts the application uninstaller.
                    dlr = tsmDeActivateConfirm(LETStype, true, true);
                    if (dlr == DialogResult.Cancel)
                    {
                        break;
                    }
                };
                if (dlr == DialogResult.Cancel)
                {
                    initRaijin();
                }
            }
            else if (-38 == retRaijin)
            {
                var tempF = new ModelessFormOK();
                tempF.mSetMessage(loginInfo + "利用が無効になりました。");
                tempF.Show();
                while (tempF.mGetOKState != true)
                {
                    Application.DoEvents();
                }
                tempF.Close();
                //ディアクティベート(有効を無効に変更し、必要ならばLETSアプリも終了させる)
                foreach(Const.LETSType LETStype in LETStypeChange)
                {
                    // With no confirmation form, each type is deactivated on a pool thread.
                    // isLETSAppUninstall false keeps the application installed.
                    tsmDeActivateConfirm(LETStype,false, false);
                }
            }
            else
            {
                if (retRaijin == -3204)
                {
                    //通信エラーは"利用を無効できませんでした。"のメッセージは出さない
                    ;
                }
                else if (-39 == retRaijin)
                {
                    //すでに有効ライセンスだから呼び出さなくてよい
                    return true;
                }
                else
                {
                    Log.ErrorLog(loginInfo + "エラーが発生しました。");
                    mSetBalloon(loginInfo + "エラーが発生しました。");
                }
            }

            return false;
        }

        /// <summary>
        /// Expiry check run from the 24-hour branch of MyClock. A result of 0 means nothing to
        /// report. Otherwise the decimal text is read as one category digit, a two-digit license
        /// code for getLETSName and a two-digit day count. Category 3 queues an ExpiredAlert
        /// UpdateForm and 2 a TodayAlert. Category 1 queues a SoonToBeExpierdAlert when the days
        /// are above 0, and otherwise shows an immediate Update/Cancel prompt. Any other leading
        /// character, including a minus sign, shows an error balloon.
        /// </summary>
        private void initFujin()
        {
            //アップデートダイアログ表示中は、ダイアログ表示しない
            if (mQuickMenuUpdateConfirmVisited == true)
            {
                return;
            }

            //風神呼出し
            int retValue = mFLAXLibWrapper.libfExecFujin();
            string strRetValue = retValue.ToString();
            bool bretValue = false;
            string strLETS = "";
            string strData = "";
            Const.LETSType outLETSType = Const.LETSType.Undefined;

            // Resetting _curTimerCheckDate2 is what rearms the 24-hour schedule. The early return
            // above skips it, so while an update flow is active MyClock retries on the next
            // minute.
            _curTimerCheckDate2 = DateTime.Now;

            Log.Release("initFujin ret:" + retValue.ToString());
            string loginInfo = string.Empty;
            if (retValue == 0)
            {
                Log.Debug("【LETS風神起動】正常");
                return;
            }

            if (-3204 == retValue)
            {
                //通信エラー
                return;
            }
            else if (strRetValue.Substring(0,1).Equals("3"))
            {
                //blank～3Days
                strData = strRetValue.Substring(3,2);

                // For a result of 30105, the text splits into category 3, code 01 and days 05. The
                // code is mapped through getLETSName, and 05 is passed on as the day count.
                getLETSName(strRetValue.Substring(1, 2), ref strLETS, ref outLETSType, ref bretValue);
                if (bretValue)
                {
                    Log.ErrorLog(loginInfo + "エラーが発生しました。");
                    mSetBalloon(loginInfo + "エラーが発生しました。");
                    return;
                }
                var f = new UpdateForm();
                f.Owner = this;
                f.SetMessageIndex = 0;
                f.SetUpdateType = Const.UpdateType.ExpiredAlert;
                f.updateFujinMessage(strLETS, strData);
                f.FormClosed += UpdateForm_FormClosed;
                // The alert remembers which type expired, which UpdateForm_FormClosed reads back
                // on Cancel.
                f.SetUninstallLETSType = outLETSType;

                f.Hide();
                mMessageFormList.mAddForm(f, Const.UpdateType.ExpiredAlert);
                return;
            }
            else if (strRetValue.Substring(0, 1).Equals("2"))
            {
                //TODAY
                strData = strRetValue.Substring(3, 2);

                getLETSName(strRetValue.Substring(1, 2), ref strLETS, ref outLETSType, ref bretValue);
                if(bretValue)
                {
                    Log.ErrorLog(loginInfo + "エラーが発生しました。");
                    mSetBalloon(loginInfo + "エラーが発生しました。");
                    return;
                }
                //No Uninstall
                var f = new UpdateForm();
                f.Owner = this;
                f.SetMessageIndex = 0;
                f.SetUpdateType = Const.UpdateType.TodayAlert;
                f.updateFujinMessage(strLETS, strData);
                f.FormClosed += UpdateForm_FormClosed;

                f.Hide();
                mMessageFormList.mAddForm(f, Const.UpdateType.TodayAlert);
                return;
            }
            else if (strRetValue.Substring(0, 1).Equals("1"))
            {
                //1Days～，（現時点では未定だが、将来的な）有効期限が切れていないが残りわずかな場合などのための処理
                strData = strRetValue.Substring(3, 2);

                getLETSName(strRetValue.Substring(1, 2), ref strLETS, ref outLETSType, ref bretValue);
                if (bretValue)
                {
                    Log.ErrorLog(loginInfo + "エラーが発生しました。");
                    mSetBalloon(loginInfo + "エラーが発生しました。");
                    return;
                }
                // Days 00 fall through to the direct prompt below instead of a queued alert.
                if (int.Parse(strData) > 0)
                {
                    var f = new UpdateForm();
                    f.Owner = this;
                    f.SetMessageIndex = 0;
                    f.SetUpdateType = Const.UpdateType.SoonToBeExpierdAlert;

                    f.updateFujinMessage(strLETS, strData);

                    f.FormClosed += UpdateForm_FormClosed;

                    f.Hide();
                    mMessageFormList.mAddForm(f, Const.UpdateType.SoonToBeExpierdAlert);
                    return;
                }
                else
                {
                    var t = new ModelessForm();
                    string loginInfo1 = "＜LETS名＞ のライセンス有効期限まで XX 日です。";
                    loginInfo1 = loginInfo1.Replace("＜LETS名＞", strLETS);
                    loginInfo1 = loginInfo1.Replace("XX", strData);

                    t.mSetupModelessDisplay(ModelessForm.ModelessDisplay.UpdateCancel);
                    t.mSetMessage(loginInfo1);
                    t.Show();
                    while ((t.mGetCancelState != true) && (t.mGetOKState != true))
                    {
                        Application.DoEvents();
                    }
                    t.Close();

                    // OK opens the management page the same way as the menu's update item.
                    if (t.mGetOKState == true)
                    {
                        //LETS管理サイトのWEBページを開く
                        toolStripMenuItemUpdateCheck_Click(null, null);
                    }
                    else if (t.mGetCancelState == true)
                    {
                        //何もしない
                    }
                    return;
                }
            }
            else
            {
                Log.ErrorLog(loginInfo + "エラーが発生しました。");
                mSetBalloon(loginInfo + "エラーが発生しました。");
                return;
            }
        }

        /// <summary>
        /// Maps a two-digit license code to a display name and LETSType for codes 00, 01, 04, 08,
        /// 09, 10 and 11. Any other code leaves name and type unchanged and sets isError. isError
        /// is never cleared here, so callers pass it in as false.
        /// </summary>
        private void getLETSName(string LETSCode, ref string LETSName, ref Const.LETSType LETSType, ref bool isError)
        {
            if (LETSCode.Equals("00"))
            {
                LETSName = "LETS";
                LETSType = Const.LETSType.LETS;
                return;
            }
            else if (LETSCode.Equals("01"))
            {
                LETSName = "イワタ LETS";
                LETSType = Const.LETSType.Iwata;
                return;
            }
            else if (LETSCode.Equals("04"))
            {
                LETSName = "方正 LETS";
                LETSType = Const.LETSType.Housei;
                return;
            }
            else if (LETSCode.Equals("08"))
            {
                LETSName = "モトヤ LETS";
                LETSType = Const.LETSType.Motoya;
                return;
            }
            else if (LETSCode.Equals("09"))
            {
                LETSName = "Monotype LETS";
                LETSType = Const.LETSType.Monotype;
                return;
            }
            else if (LETSCode.Equals("10"))
            {
                LETSName = "昭和書体 LETS";
                LETSType = Const.LETSType.Showashotai;
                return;
            }
            else if (LETSCode.Equals("11"))
            {
                LETSName = "YOON LETS";
                LETSType = Const.LETSType.Yoon;
                return;
            }
            else
            {
                isError = true;
            }
        }

        /// <summary>
        /// Called every minute. The 2-hour branch rearms itself first, then checks activation,
        /// self-update and, unless the self-update began exiting, tool updates. The 24-hour branch
        /// does not reset its own date; initFujin does. That branch therefore repeats each minute
        /// until initFujin gets past its early return.
        /// </summary>
        private void MyClock(object sender, EventArgs e)
        {
            //LETSアプリの定期呼出処理
            TimeSpan wk1 = DateTime.Now - _curTimerCheckDate1;
            if (wk1.TotalMinutes > Const.INTERVAL_TIMER_2_HOUR)
            {
                Log.Debug("２時間毎の定時処理:" + DateTime.Now.ToLongTimeString());
                Log.Release("２時間毎の定時処理:" + DateTime.Now.ToLongTimeString());
                _curTimerCheckDate1 = DateTime.Now;
                //雷神初期処理（ライセンス： Activation 状況の取得・確認）
                initRaijin();
                //リモートバージョンチェック
                updateCheck(true);
                // updateCheck sets isAppExit when the user declined a release update and
                // Application.Exit was called.
                if (isAppExit == false)
                {
                    //リモートバージョンチェック
                    toolUpdateCheck(true);
                }
            }

            //LETSアプリ以外の定期呼び出し処理
            TimeSpan wk2 = DateTime.Now - _curTimerCheckDate2;
            if (wk2.TotalMinutes > Const.INTERVAL_TIMER_24_HOUR)
            {
                Log.Debug("２４時間毎の定時処理:" + DateTime.Now.ToLongTimeString());
                Log.Release("２４時間毎の定時処理:" + DateTime.Now.ToLongTimeString());

                //風神初期処理（期限チェック）
                initFujin();
                //お知らせチェック
                infoCheck();
            }
        }
        #endregion

        private void HideForm_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Rebuilds the license submenus at most once per second. An opening within one second of
        /// the last rebuild, for example 0.4 s later, reuses the existing items. Each rebuild makes
        /// at least one library call per type. The Enabled states are reapplied at the end, so a
        /// running tool still greys items out.
        /// </summary>
        private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            //クリック連続対応
            TimeSpan wk = DateTime.Now - _curOpenDate;
            if (wk.TotalSeconds > 1)
            {
                _curOpenDate = DateTime.Now;
                // Resets the tooltip, which createMenuItem replaces when a type reports result 2.
                notifyIcon.Text = Application.ProductName;

                createMenuItem(toolStripMenuItemLETS, Const.LETSType.LETS);
                createMenuItem(toolStripMenuItemIwataLETS, Const.LETSType.Iwata);
                createMenuItem(toolStripMenuItemMotoyaLETS, Const.LETSType.Motoya);
                //LETSアプリでは消さない（最低1つはフォントアカウント発行しているはずのため。発行する必要がなくなったら本処理入れても良い…？）
                createMenuItem(toolStripMenuItemMonotypeLETS, Const.LETSType.Monotype);
                //Monotypeは常に表示
                toolStripMenuItemMonotypeLETS.Visible = true;
                createMenuItem(toolStripMenuItemHouseiLETS, Const.LETSType.Housei);
                createMenuItem(toolStripMenuItemShowashotaiLETS, Const.LETSType.Showashotai);
                createMenuItem(toolStripMenuItemYoonLETS, Const.LETSType.Yoon);
                contextMenuStripEnabledRefresh();
            }
        }

        /// <summary>
        /// The seven license menus and FontACE are enabled only when the user is an administrator,
        /// no tool or license action is running, and no sync confirmation is active; otherwise all
        /// eight are disabled together. The remaining items keep their state.
        /// </summary>
        private void contextMenuStripEnabledRefresh()
        {
            if (mIsAdministrator == true
                && mDuplicateProcessRunning == false
              && mSynchroUpdateConfirmVisited == false)
            {
                toolStripMenuItemLETS.Enabled = true;
                toolStripMenuItemIwataLETS.Enabled = true;
                toolStripMenuItemMotoyaLETS.Enabled = true;
                toolStripMenuItemMonotypeLETS.Enabled = true;
                toolStripMenuItemHouseiLETS.Enabled = true;
                toolStripMenuItemShowashotaiLETS.Enabled = true;
                toolStripMenuItemYoonLETS.Enabled = true;

                toolStripMenuItemFontACE.Enabled = true;
            }
            else
            {
                toolStripMenuItemLETS.Enabled = false;
                toolStripMenuItemIwataLETS.Enabled = false;
                toolStripMenuItemMotoyaLETS.Enabled = false;
                toolStripMenuItemMonotypeLETS.Enabled = false;
                toolStripMenuItemHouseiLETS.Enabled = false;
                toolStripMenuItemShowashotaiLETS.Enabled = false;
                toolStripMenuItemYoonLETS.Enabled = false;

                toolStripMenuItemFontACE.Enabled = false;
            }
        }

        //スレッドセーフ化
        delegate void contextMenuStripEnabledRefreshInvoke();
        /// <summary>
        /// Marshals the refresh onto the menu's UI thread. It is used by process_Exited,
        /// action_Exited and tsmDeActivateProc, which can run on other threads.
        /// </summary>
        private void contextMenuStripEnabledRefreshInvoker()
        {
            contextMenuStrip.Invoke(new contextMenuStripEnabledRefreshInvoke(contextMenuStripEnabledRefresh));
        }

        /// <summary>
        /// Clears and refills one license submenu from the library's activation confirmation for
        /// eType. A result of 0 offers only activation. Results 1 and 2 offer install, uninstall
        /// and deactivate, and 2 also sets the tray tooltip. Any other value shows an error and
        /// leaves the submenu empty. Non-administrators get a disabled, empty item without any
        /// library call.
        /// </summary>
        private void createMenuItem(ToolStripMenuItem toolStripMenuItem, Const.LETSType eType)
        {
            ToolStripItemCollection items = toolStripMenuItem.DropDownItems;
            items.Clear();
            contextMenuStrip.ShowImageMargin = false;
            ((ToolStripDropDownMenu)toolStripMenuItem.DropDown).ShowImageMargin = false;

            //管理者権限が無い場合には、種類の選択メニューを非表示に
            if (mIsAdministrator == false)
            {
                toolStripMenuItem.Enabled = false;
                Log.Debug("【LETSメニュー使用権限チェック】:管理者権限なし");
                Log.Release("LETSMenu:noAdmin");
                return;
            }

            //雷神（ライセンス： Activation 状況の取得・確認）
            int retValue = mFLAXLibWrapper.libfExecRaijin(Const.ApplyType.ActivateConfirmation, eType);
            Log.Release("Raijin(ActivateConfirm) LETS:" + eType + " ret:" + retValue.ToString());

            if (retValue == 0)
            {
                Log.Debug("【LETS雷神起動（アクティベート状況の確認）】LETS:" + eType + "　戻り値:" + retValue.ToString());
                ToolStripMenuItem wk = new ToolStripMenuItem();
                wk.Text = "この PC での利用を有効にする...";
                wk.Click += tsmActivate_Click;
                wk.Tag = eType;
                items.Add(wk);
            }
            else if (retValue == 1 || retValue == 2)
            {
                bool bEnabled = true;

                if (retValue == 2)
                {
                    notifyIcon.Text = "ライセンス有効期限を過ぎています。";
                }
                Log.Debug("【LETS雷神起動（アクティベート状況の確認）】LETS:" + eType + "　戻り値:" + retValue.ToString());

                //FontInstaller
                var lLETSInstall = new ToolStripMenuItem();
                lLETSInstall.Text = "フォントインストール";
                // Each item's Tag carries the LETSType, which the click handlers cast back.
                lLETSInstall.Tag = eType;
                lLETSInstall.Enabled = bEnabled;

                items.Add(lLETSInstall);

                // Const.LETSType.Housei gets no OpenType entry. TrueType is offered for every
                // type, and emoji only for Const.LETSType.LETS.
                if(!Const.LETSType.Housei.Equals(eType))
                {
                    //LETSFont OpenType install
                    var lOpenTypeInstall = new ToolStripMenuItem();
                    lOpenTypeInstall.Text = "OpenType";
                    lOpenTypeInstall.Click += tsmInstallOpenType_Click;
                    lOpenTypeInstall.Tag = eType;
                    lLETSInstall.DropDownItems.Add(lOpenTypeInstall);
                }
                //LETSFont TrueType install
                var lTrueTypeInstall = new ToolStripMenuItem();
                lTrueTypeInstall.Text = "TrueType";
                lTrueTypeInstall.Click += tsmInstallTrueType_Click;
                lTrueTypeInstall.Tag = eType;
                lLETSInstall.DropDownItems.Add(lTrueTypeInstall);

                if (Const.LETSType.LETS.Equals(eType))
                {
                    //LETSFont emoji install
                    var lemoji = new ToolStripMenuItem();
                    lemoji.Text = "絵文字";
                    lemoji.Click += tsmInstallEmoji_Click;
                    lemoji.Tag = eType;

                    lLETSInstall.DropDownItems.Add(lemoji);
                }
                ((ToolStripDropDownMenu)lLETSInstall.DropDown).ShowImageMargin = false;

                //アンインストール
                var lUninstall = new ToolStripMenuItem();
                lUninstall.Text = "フォントの削除 (アンインストール)";
                lUninstall.Click += tsmUnInstall_Click;
                lUninstall.Tag = eType;

                items.Add(lUninstall);

                //DeActivate
                var lLETSDeActivate = new ToolStripMenuItem();
                lLETSDeActivate.Text = "この PC での利用を無効にする...";
                lLETSDeActivate.Click += tsmDeActivate_Click;
                lLETSDeActivate.Tag = eType;

                items.Add(lLETSDeActivate);

                if (Const.LETSType.LETS.Equals(eType))
                {
                    //セパレータ
                    bool isGlyfPickLicense = false;
                    // The GlyfPick entry is added under Const.LETSType.LETS in every case, but it
                    // is enabled only when the license call returns 1.
                    if (mFLAXLibWrapper.libfGetGlyfPickLicense(ref m_token) == 1)
                    {
                        isGlyfPickLicense = true;
                    }

                    var sepOnly = new ToolStripSeparator();

                    items.Add(sepOnly);

                    var item = new ToolStripMenuItem();
                    item.Text = "GlyfPick";
                    item.Enabled = isGlyfPickLicense;
                    item.Click += toolStripMenuItemGlyfPick_Click;
                    items.Add(item);
                }
            }
            else
            {
                Message.ErrorShow("【LETS雷神起動（アクティベート状況の確認）】LETS:" + eType + "　エラー:" + retValue.ToString());
                Log.Debug("【LETS雷神起動（アクティベート状況の確認）】LETS:" + eType + "　エラー:" + retValue.ToString());
            }

        }


        /// <summary>
        /// The three install handlers differ only in the font format they pass to fontInstall.
        /// </summary>
        private void tsmInstallOpenType_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            Log.Debug("OpenType インストール:" + (Const.LETSType)item.Tag);
            Log.Release("OpenType Install:" + (Const.LETSType)item.Tag);
            fontInstall((Const.LETSType)item.Tag, Const.FontFormat.OpenType, Const.App.FontInstaller);
        }

        private void tsmInstallTrueType_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            Log.Debug("TrueType インストール:" + (Const.LETSType)item.Tag);
            Log.Release("TrueType install:" + (Const.LETSType)item.Tag);
            fontInstall((Const.LETSType)item.Tag, Const.FontFormat.TrueType, Const.App.FontInstaller);
        }

        private void tsmInstallEmoji_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            Log.Debug("Emoji インストール:" + (Const.LETSType)item.Tag);
            Log.Release("Emoji install:" + (Const.LETSType)item.Tag);
            fontInstall((Const.LETSType)item.Tag, Const.FontFormat.Emoji, Const.App.FontInstaller);
        }

        /// <summary>
        /// Checks activation and resolves the uninstaller's file name from the URL list. It then
        /// looks for that file in the FontUnInstaller folder and runs fontUnInstallProc on a pool
        /// thread. action_Exited clears mDuplicateProcessRunning when the action ends, and each
        /// early exit clears the flag itself.
        /// </summary>
        private void tsmUnInstall_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            Log.Debug("アンインストール:" + (Const.LETSType)item.Tag);
            Log.Release("Uninstall:" + (Const.LETSType)item.Tag);
            mDuplicateProcessRunning = true;
            mToolNo = Util.getToolNo((Const.LETSType)item.Tag, Const.App.FontUnInstaller, Const.FontFormat.None);

            if (initRaijin() == true)
            {
                // Only the file name of the download URL is used; the program must already be in
                // the local FontUnInstaller folder.
                var uninstallApp = getURLList()[Util.getUrlIndex((Const.LETSType)item.Tag, Const.App.FontUnInstaller, Const.FontFormat.None)];
                uninstallApp = Path.Combine(Util.getPath(Const.App.FontUnInstaller), Path.GetFileName(uninstallApp));
                if (!File.Exists(uninstallApp))
                {
                    mDuplicateProcessRunning = false;
                    Log.Debug("フォントアンインストール：エラー（ファイルが存在しません。）");
                    Log.Release("FontUninstall:File Not Found " + uninstallApp);
                    var t = new ModelessFormOK();
                    t.mSetMessage(Message.MSG_FILE_NO_EXIST);
                    t.Show();
                    while (t.mGetOKState != true)
                    {
                        Application.DoEvents();
                    }
                    t.Close();
                    return;
                }
                
                new Action<Const.LETSType>(fontUnInstallProc).BeginInvoke((Const.LETSType)item.Tag, new AsyncCallback(action_Exited), null);
            }
            else
            {
                mDuplicateProcessRunning = false;
            }
        }

        /// <summary>
        /// Launches the font installer for one type and format. After initRaijin, the installer
        /// file is located the same way as the uninstaller and the type is activated. On success
        /// the installer starts as a child process. Its Exited event, raised on this form's thread
        /// through SynchronizingObject, clears mDuplicateProcessRunning.
        /// </summary>
        private void fontInstall(Const.LETSType LETSType, Const.FontFormat fontFormat, Const.App app)
        {
            Log.Debug("インストール:" + LETSType);
            Log.Release("install:" + LETSType);
            mDuplicateProcessRunning = true;
            mToolNo = Util.getToolNo(LETSType, app, fontFormat);

            if (initRaijin() == true)
            {
                Log.Release("initRaijin OK");
                var installApp = getURLList()[Util.getUrlIndex(LETSType, app, fontFormat)];
                installApp = Path.Combine(Util.getPath(Const.App.FontInstaller), Path.GetFileName(installApp));
                Log.Release("installApp:" + installApp);
                if (!File.Exists(installApp))
                {
                    mDuplicateProcessRunning = false;
                    Log.Debug("フォントインストール：エラー（ファイルが存在しません。）");
                    Log.Release("FontInstall:File Not Found " + installApp);
                    var t = new ModelessFormOK();
                    t.mSetMessage(Message.MSG_FILE_NO_EXIST);
                    t.Show();
                    while (t.mGetOKState != true)
                    {
                        Application.DoEvents();
                    }
                    t.Close();
                    return;
                }

                int retActive = mFLAXLibWrapper.libfExecRaijin(Const.ApplyType.Activate, LETSType);
                Log.Release("Raijin(ActivateConfirm) LETS:" + LETSType + " ret:" + retActive.ToString());

                // A negative activation is reported only when no update flow is active. The flag
                // is held while the message waits, so a timer check does not open an update dialog
                // on top of it.
                if (retActive < 0)
                {
                    //アップデートダイアログ表示中は、表示しない。
                    if (mQuickMenuUpdateConfirmVisited == false)
                    {
                        mQuickMenuUpdateConfirmVisited = true;
                        var error = new ModelessFormOK();
                        error.mSetMessage("ライセンスが有効ではないLETSがあるため、起動できません。");
                        error.Show();
                        while (error.mGetOKState != true)
                        {
                            Application.DoEvents();
                        }
                        error.Close();
                        mQuickMenuUpdateConfirmVisited = false;
                    }
                    mDuplicateProcessRunning = false;
                    return;
                }

                Log.Debug("フォントインストーラ起動：" + LETSType);
                Log.Release("launch font installer:" + LETSType);
                Process prc = new Process
                {
                    StartInfo =
                        {
                            FileName=installApp
                        },
                    SynchronizingObject = this    //呼び出し元コントロールがDisposeされた場合にExitedイベントで落ちる為
                };
                prc.Exited += process_Exited;
                prc.EnableRaisingEvents = true;

                Log.Release("launch start");
                prc.Start();
                Log.Release("launch end");
            }
            else
            {
                mDuplicateProcessRunning = false;
            }
        }

        private void fontUnInstallProc(Const.LETSType LETSType)
        {
            fontUnInstall(LETSType, 0);

        }

        /// <summary>
        /// Logs and returns the library result. inParam is 0 from the menu path and 2 from
        /// mUninstallHakusyuFonts.
        /// </summary>
        private int fontUnInstall(Const.LETSType LETSType, int inParam)
        {
            int retUninstall = mFLAXLibWrapper.libfExecFontUninstaller(LETSType, inParam);
            Log.Debug("dll libExecFontUninstaller ret:" + retUninstall.ToString());
            Log.Release("FontUninstaller ret:" + retUninstall.ToString());
            return retUninstall;
        }
        #region メニュー
        private void tsmDeActivate_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            tsmDeActivateConfirm((Const.LETSType)item.Tag, true, true);
        }

        /// <summary>
        /// Marks a run, may ask with an OK/Cancel form, and on agreement runs tsmDeActivateProc on
        /// a pool thread with mode 0. Cancel clears the flag, refreshes the menu and returns
        /// Cancel. Otherwise the method returns None at once, before the deactivation finishes.
        /// isConfirm is passed on as isLETSAppUninstall.
        /// </summary>
        private DialogResult tsmDeActivateConfirm(Const.LETSType eType, bool isConfirm, bool isShowConfirm)
        {
            mDuplicateProcessRunning = true;
            mToolNo = Util.getToolNo(eType, Const.App.FontUnInstaller, Const.FontFormat.None);
            if (isShowConfirm == true)
            {
                var f = new ModelessForm();
                f.mSetMessage(Message.MSG_M16);
                f.mSetupModelessDisplay(ModelessForm.ModelessDisplay.OkCancel);
                f.Show();
                while ((f.mGetCancelState != true) && (f.mGetOKState != true))
                {
                    Application.DoEvents();
                }
                f.Close();
                if (f.mGetCancelState == true)
                {
                    mDuplicateProcessRunning = false;
                    contextMenuStripEnabledRefresh();
                    return DialogResult.Cancel;
                }
            }

            new Action<Const.LETSType, bool, int>(tsmDeActivateProc).BeginInvoke(eType, isConfirm, 0, new AsyncCallback(action_Exited), null);
            return DialogResult.None;
        }

        /// <summary>
        /// Uninstalls a type's fonts, then deactivates its license. It runs on a pool thread from
        /// the menu and synchronously from mUninstallHakusyuFonts. Mode 2 stops after the
        /// uninstall. A non-zero uninstall result shows MSG_M14 and skips deactivation. After a
        /// successful deactivation with isLETSAppUninstall set and no activated type left, the
        /// application uninstaller starts and the application exits.
        /// </summary>
        private void tsmDeActivateProc(Const.LETSType eType, bool isLETSAppUninstall, int inMode)
        {
            // As in tsmUnInstall_Click, only the uninstaller's file name is taken from the cached
            // URL list.
            var uninstallApp = getURLList()[Util.getUrlIndex(eType, Const.App.FontUnInstaller, Const.FontFormat.None)];
            uninstallApp = Path.Combine(Util.getPath(Const.App.FontUnInstaller), Path.GetFileName(uninstallApp));
            if (!File.Exists(uninstallApp))
            {
                mDuplicateProcessRunning = false;
                contextMenuStripEnabledRefreshInvoker();
                Log.Debug("フォントアンインストール：エラー（ファイルが存在しません。）");
                Log.Release("FontUninstall:File Not Found " + uninstallApp);
                var t = new ModelessFormOK();
                t.mSetMessage(Message.MSG_FILE_NO_EXIST);
                t.Show();
                while (t.mGetOKState != true)
                {
                    Application.DoEvents();
                }
                t.Close();
                return;
            }
            Log.Debug("アンインストール:" + eType);
            Log.Release("Uninstall:" + eType);

            int retUninstall = fontUnInstall(eType, inMode);
            Log.Debug("【アンインストール　実行結果】LETS:" + eType + "　戻り値:" + retUninstall.ToString());
            Log.Release("FontUninstaller LETS:" + eType + " ret:" + retUninstall.ToString());

            if (inMode == 2)
            {
                //雷神コールする別口でコールされた場合は
                //利用無効にできませんでしたなどのメッセージを出さない
                return;
            }
            else if (retUninstall != 0)
            {
                //アンインストール失敗の場合
                var f = new ModelessFormOK();
                f.mSetMessage(Message.MSG_M14);
                f.Show();
                while (f.mGetOKState != true)
                {
                    Application.DoEvents();
                }
                f.Close();
                return;
            }

            //雷神（ライセンス： Deactivation ）
            int retValue = mFLAXLibWrapper.libfExecRaijin(Const.ApplyType.DeActivate, eType);
            string loginInfo = string.Empty;

            Log.Debug("【利用を無効にする。雷神起動 ディアクティベート】LETS:" + eType + "　戻り値:" + retValue.ToString());
            Log.Release("Raijinn(Deactivate) LETS:" + eType + " ret:" + retValue.ToString());
            if (retValue == 0)
            {
                // The application uninstall happens only when the caller asked for it and
                // getActivateCount, which queries every type again, returns 0.
                if (isLETSAppUninstall && (getActivateCount() == 0))
                {
                    var f = new ModelessFormOK();
                    f.mSetMessage(loginInfo + "すべてのLETS が無効にされたので、LETS ソフトウェアをアンインストールします。");
                    f.Show();
                    while (f.mGetOKState != true)
                    {
                        Application.DoEvents();
                    }
                    f.Close();
                    string UnInstallPath = Util.getAppFullPath(Const.App.UnInstall);
                    if (!File.Exists(UnInstallPath))
                    {
                        Log.Debug("LETSアプリのアンインストール：エラー（アンインストーラが存在しません。）");
                        Log.Release("LETSAppUninstall:File Not Found " + UnInstallPath);
                    }
                    else
                    {
                        Process.Start(UnInstallPath);
                    }
                    notifyIcon.Visible = false;
                    Application.Exit();
                }
            }
            else if (retValue == -128)
            {
                // -128 and -38 show a message that blocks this thread until OK, then return. Other
                // failures go to a balloon and the error log.
                var f = new ModelessFormOK();
                f.mSetMessage(loginInfo + "有効にできませんでした。");
                f.Show();
                while (f.mGetOKState != true)
                {
                    Application.DoEvents();
                }
                f.Close();
                return;
            }
            else if (retValue == -38)
            {
                var f = new ModelessFormOK();
                f.mSetMessage(loginInfo + "インストール可能なライセンス数が契約の上限に達しているか、\n" +
                               "または、有効期限が切れています。\n" +
                               "ご契約内容をご確認ください。");
                f.Show();
                while (f.mGetOKState != true)
                {
                    Application.DoEvents();
                }
                f.Close();
                return;
            }
            else
            {
                if (retValue == -3204)
                {
                    mSetBalloon(loginInfo + "通信エラーが発生しました。");
                    Log.ErrorLog(loginInfo + "通信エラーが発生しました。");
                }
                else
                {
                    mSetBalloon(loginInfo + "エラーが発生しました。");
                    Log.ErrorLog(loginInfo + "エラーが発生しました。");
                }
            }
        }

        private int getActivateCount()
        {
            return getActivateLETS().Count;
        }

        /// <summary>
        /// Asks the library about every type in Util.getLETSTypeList and keeps only those returning
        /// exactly 1. A type returning 2 is left out, although createMenuItem still shows install
        /// items for it.
        /// </summary>
        private List<Const.LETSType> getActivateLETS()
        {
            List<Const.LETSType> outList = new List<Const.LETSType>();
            foreach (Const.LETSType LETSType in Util.getLETSTypeList())
            {
                int ret = mFLAXLibWrapper.libfExecRaijin(Const.ApplyType.ActivateConfirmation, LETSType);
                if (ret == 1)
                {
                    outList.Add(LETSType);
                    Log.Debug("【LETS雷神起動（アクティベート状況の確認）】LETS:" + LETSType + "　戻り値:" + ret.ToString());
                    Log.Release("Raijinn(ActivateConfirm) LETS:" + LETSType + " ret:" + ret.ToString());
                }
            }
            return outList;
        }

        /// <summary>
        /// Runs license key entry on a pool thread. action_Exited clears the busy flag once
        /// tsmActivateProc returns.
        /// </summary>
        private void tsmActivate_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            mDuplicateProcessRunning = true;
            mToolNo = Util.getToolNo((Const.LETSType)item.Tag, Const.App.FontInstaller, Const.FontFormat.OpenType);
            new Action<Const.LETSType>(tsmActivateProc).BeginInvoke((Const.LETSType)item.Tag, new AsyncCallback(action_Exited), null);
        }

        /// <summary>
        /// A non-negative key-entry result opens DownloadForm for the activated type, using the
        /// cached URL list. -128, -38 and other failures map to the same messages as in
        /// tsmDeActivateProc.
        /// </summary>
        private void tsmActivateProc(Const.LETSType eType)
        {
            //雷神（ライセンスのkey入力）
            int ret = mFLAXLibWrapper.libfExecRaijin(Const.ApplyType.LETSKeyInput, eType);
            string loginInfo = string.Empty;
            Log.Debug("【利用を有効にする。雷神起動 アクティベート】LETS:" + eType + "　戻り値:" + ret.ToString());
            Log.Release("Raijinn(KeyInput) LETS:" + eType + " ret:" + ret.ToString());
            if (ret >= 0)
            {
                //フォントインストーラのダウンロード
                using (DownloadForm wDownloadForm = new DownloadForm())
                {
                    wDownloadForm.SetFontInstallerDownload = true;
                    wDownloadForm.SetInstallActiveLETSType = eType;
                    wDownloadForm.SetPathList = getURLList();
                    wDownloadForm.ShowDialog();
                }
            }
            else
            {
                if (ret == -128)
                {
                    var f = new ModelessFormOK();
                    f.mSetMessage(loginInfo + "有効にできませんでした。");
                    f.Show();
                    while (f.mGetOKState != true)
                    {
                        Application.DoEvents();
                    }
                    f.Close();
                    return;
                }
                else if (ret == -38)
                {
                    var f = new ModelessFormOK();
                    f.mSetMessage(loginInfo + "インストール可能なライセンス数が契約の上限に達しているか、\n" +
                                   "または、有効期限が切れています。\n" +
                                   "ご契約内容をご確認ください。");
                    f.Show();
                    while (f.mGetOKState != true)
                    {
                        Application.DoEvents();
                    }
                    f.Close();
                    return;
                }
                else
                {

                    if (ret == -3204)
                    {
                        mSetBalloon(loginInfo + "通信エラーが発生しました。");
                        Log.ErrorLog(loginInfo + "通信エラーが発生しました。");
                    }
                    else
                    {
                        mSetBalloon(loginInfo + "エラーが発生しました。");
                        Log.ErrorLog(loginInfo + "エラーが発生しました。");
                    }
                }
            }
        }

        /// <summary>
        /// Calls libfOpenFontRes with the font info path, the font folder and 0, then hides the
        /// icon and exits. This item is hidden in the designer.
        /// </summary>
        private void ToolStripMenuItemColse_Click(object sender, EventArgs e)
        {
            string LETSFontInfo = Util.getPath(Const.App.LETSFontInfo);
            string LETSFontFolder = Util.getPath(Const.App.LETSFontFolder);

            mFLAXLibWrapper.libfOpenFontRes(LETSFontInfo, LETSFontFolder, 0);
            notifyIcon.Visible = false;
            Application.Exit();
        }

        /// <summary>
        /// Launches FontACE after several gates: initRaijin must succeed, the program must exist,
        /// its version must pass, and activating all types must not fail.
        /// </summary>
        private void toolStripMenuItemFontACE_Click(object sender, EventArgs e)
        {
            //アクティベート状態チェック
            if (initRaijin() == true)
            {
                var appPath = Util.getAppFullPath(Const.App.LETSFontACE);

                if (!File.Exists(appPath))
                {
                    Log.Debug("LETS FontACE起動：エラー（ファイルが存在しません。）");
                    Log.Release("FontACE:File Not Found " + appPath);
                    var t = new ModelessFormOK();
                    t.mSetMessage(Message.MSG_FILE_NO_EXIST);
                    t.Show();
                    while (t.mGetOKState != true)
                    {
                        Application.DoEvents();
                    }
                    t.Close();
                    return;
                }

                //バージョンが 5.2.2 未満、または 5.3.0 の FontACE は起動しない
                bool isStart = true;
                // Only the first three dot-separated parts are read, and rev stays 0. So 5.2.2.x
                // folds to 5*1000 + 2*100 + 2*10 = 5220. A value equal to
                // Const.LETSv140_FONTACE_VER, or below Const.LETSv135_FONTACE_VER, blocks the
                // launch.
                String[] vers = FileVersionInfo.GetVersionInfo(appPath).ProductVersion.Split(new char[] { '.' });
                int major = 0;
                int minor = 0;
                int build = 0;
                int rev = 0;
                if (vers.Length >= 3)
                {
                    Int32.TryParse(vers[0], out major);
                    Int32.TryParse(vers[1], out minor);
                    Int32.TryParse(vers[2], out build);
                }
                else
                {
                    return;
                }
                Int32 sumvers = ((major * 1000) + (minor * 100) + (build * 10) + (rev));
                if (sumvers == Const.LETSv140_FONTACE_VER)
                {
                    isStart = false;
                }
                if (sumvers < Const.LETSv135_FONTACE_VER)
                {
                    isStart = false;
                }
                if (!isStart)
                {
                    var f = new ModelessForm();
                    f.mSetMessage(Message.MSG_M28);
                    f.mSetupModelessDisplay(ModelessForm.ModelessDisplay.OkCancel);

                    f.Show();
                    while ((f.mGetCancelState != true) && (f.mGetOKState != true))
                    {
                        Application.DoEvents();
                    }
                    f.Close();

                    return;
                }

                mDuplicateProcessRunning = true;

                List<Const.LETSType> LETStypeChange = null;
                //雷神呼出し（ライセンスのアクティベート）
                int retRaijin = mFLAXLibWrapper.libfExecRaijin(Const.ApplyType.Activate, Const.LETSType.Undefined, ref LETStypeChange);
                //dll libExecRaijin呼び出し = libfExecRaijin
                Log.Debug("initRaijin  dll libExecRaijin ret:" + retRaijin.ToString());
                Log.Release("initRaijin ret:" + retRaijin.ToString());

                if (retRaijin < 0)
                {
                    //アップデートダイアログ表示中は、表示しない。
                    if (mQuickMenuUpdateConfirmVisited == false)
                    {
                        mQuickMenuUpdateConfirmVisited = true;
                    }
                    var error = new ModelessFormOK();
                    error.mSetMessage("ライセンスが有効ではないLETSがあるため、起動できません。");
                    error.Show();
                    while (error.mGetOKState != true)
                    {
                        Application.DoEvents();
                    }
                    error.Close();
                    mDuplicateProcessRunning = false;
                    mQuickMenuUpdateConfirmVisited = false;
                    return;
                }

                Log.Debug("LETS FontACEを起動");
                Log.Release("LETS FontACE launch");
                mLaunchFontACE(appPath);
            }
        }

        /// <summary>
        /// Starts GlyfPick as a tracked child process after checking that the file exists. No
        /// license check is made here; the menu item is enabled only when the GlyfPick license call
        /// returned 1.
        /// </summary>
        private void toolStripMenuItemGlyfPick_Click(object sender, EventArgs e)
        {
            var appPath = Util.getAppFullPath(Const.App.LETSGlyfPick);

            if (!File.Exists(appPath))
            {
                Log.Debug("LETS GlyfPick起動：エラー（ファイルが存在しません。）");
                Log.Release("GlyfPick:File Not Found " + appPath);
                var t = new ModelessFormOK();
                t.mSetMessage(Message.MSG_FILE_NO_EXIST);
                t.Show();
                while (t.mGetOKState != true)
                {
                    Application.DoEvents();
                }
                t.Close();
                return;
            }

            Log.Debug("LETS GlyfPickを起動");
            Log.Release("LETS GlyfPick launch");
            toolStripMenuItem_Click(appPath);

        }
        #endregion

        /// <summary>
        /// Runs on the thread from mLaunchFontACE. A result of 1 from libfExecNormalUser means the
        /// program started; that start is not tracked, so process_Exited is called at once to clear
        /// the busy flag. Any other result falls back to a direct launch.
        /// </summary>
        private void Worker(object inObj)
        {
            string strPath = (string)inObj;
            int iRet = mFLAXLibWrapper.libfExecNormalUser(strPath);
            if (1 == iRet)          //0:起動失敗 1:起動成功
            {
                // process_Exited refreshes the menu through Invoke, so calling it from this worker
                // thread still updates the menu on the UI thread.
                process_Exited(this, null);
                return;
            }

            //起動失敗時の処理
            WorkerFailed(strPath, iRet);
        }

        private void WorkerFailed(string inPath, int inRet)
        {
            Log.Debug("(デバッグ用）FontACEの起動に失敗しました。特別起動します。" + inRet.ToString());
            Log.Release("FontACE NormalUser Launch Failed ret:" + inRet.ToString());
            //ユーザ権限起動
            toolStripMenuItem_Click(inPath);
            //起動したのは FontACE（toolStripMenuItem_Click は GlyfPick として記録する）
            mToolNo = Util.getToolNo(Const.LETSType.LETS, Const.App.LETSFontACE, Const.FontFormat.None);
        }

        /// <summary>
        /// Sets the busy flag and tool before starting a separate thread, so the library launch
        /// call does not hold up the UI thread.
        /// </summary>
        private void mLaunchFontACE(string appPath)
        {
            mDuplicateProcessRunning = true;
            mToolNo = Util.getToolNo(Const.LETSType.LETS, Const.App.LETSFontACE, Const.FontFormat.None);
            //NormalUser権限起動
            Thread th = new Thread(Worker);
            th.Start(appPath);
        }

        #region メニュー
        /// <summary>
        /// Starts the given program as a child process and tracks it. SynchronizingObject makes
        /// Exited run on this form's thread, where process_Exited clears the busy flag. mToolNo
        /// records GlyfPick whichever program is passed.
        /// </summary>
        private void toolStripMenuItem_Click(string appPath)
        {
            mDuplicateProcessRunning = true;
            mToolNo = Util.getToolNo(Const.LETSType.LETS, Const.App.LETSGlyfPick, Const.FontFormat.None);
            Process prc = new Process
            {
                StartInfo =
                {
                    FileName =appPath 
                },
                SynchronizingObject = this    //呼び出し元コントロールがDisposeされた場合にExitedイベントで落ちる為
            };
            prc.Exited += process_Exited;
            prc.EnableRaisingEvents = true;
            prc.Start();
        }

        /// <summary>
        /// Clears the busy flag and refreshes the menu enabled states through the Invoke wrapper.
        /// </summary>
        private void process_Exited(object sender, EventArgs e)
        {
            Log.Debug("プロセスが終了しました。");
            Log.Release("process end");
            mDuplicateProcessRunning = false;
            contextMenuStripEnabledRefreshInvoker();
        }

        /// <summary>
        /// AsyncCallback for the BeginInvoke delegates. It runs on the pool thread after the action
        /// ends, hence the Invoke-based refresh.
        /// </summary>
        private void action_Exited(IAsyncResult result)
        {
            Log.Debug("アクションが終了しました。");
            Log.Release("action end");
            mDuplicateProcessRunning = false;
            contextMenuStripEnabledRefreshInvoker();
        }

        private void toolStripMenuItemInfomation_Click(object sender, EventArgs e)
        {
            dispNotification();
        }

        /// <summary>
        /// Used for a double click and for the info menu item. With no stored notice, a message is
        /// shown; otherwise an info form that is already open is brought forward instead of opening
        /// a second one.
        /// </summary>
        private void dispNotification()
        {
            var selectNotification = new NotificationDao(mIsAdministrator);
            var modelList = selectNotification.Select();
            if (modelList.Count() == 0)
            {
                var f = new ModelessFormOK();

                f.mSetMessage(Message.MSG_M18);
                f.Show();
                while (f.mGetOKState != true)
                {
                    Application.DoEvents();
                }

                f.Close();
                return;
            }

            if (mInfoForm != null)
            {
                mInfoForm.Activate();
            }
            else
            {
                mInfoForm = new LETSInfoForm();
                mInfoForm.Owner = this;
                mInfoForm.SetNotificationList = modelList;
                mInfoForm.FormClosed += InfoForm_FormClosed;
                mInfoForm.Show();
            }

        }

        //通知ウィンドウを閉じてから、お知らせを削除する
        public void NotificationDelete(NotificationModel model)
        {
            //すでに通知ウィンドウに表示されている場合
            if (mMessageFormList.mMessageFormList.Count() > 0)
            {
                // Closes the queued Info MessageForm that shows the same notice number before
                // deleting the notice. Leaving the loop right after Close avoids continuing over a
                // list that MessageForm_FormClosed may change.
                foreach (MessageFormList.MessageInfo messageInfo in mMessageFormList.mMessageFormList)
                {
                    if (messageInfo.mUpdateType == Const.UpdateType.Info)
                    {
                        MessageForm f = messageInfo.mForm as MessageForm;
                        if (model.no == f.TargetNotification.no)
                        {
                            f.Close();
                            break;
                        }
                    }
                }
            }

            // The icon is refreshed from what remains stored after the delete.
            var deleteNotification = new NotificationDao(mIsAdministrator);
            deleteNotification.Delete(model);
            setNotificationIcon(deleteNotification.Select());
        }

        /// <summary>
        /// Drops the reference so dispNotification creates a new form next time. It also clears
        /// mDuplicateProcessRunning.
        /// </summary>
        private void InfoForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            mInfoForm.Dispose();
            mInfoForm = null;
            mDuplicateProcessRunning = false;
        }

        /// <summary>
        /// Opens the management page URL from the library. On success, new Uri only validates the
        /// text, and a UriFormatException shows the text with the error. -50 and -108 show their
        /// Message texts, -3204 shows a MSG_M7 balloon, and other results a MSG_M8 balloon. Dialog
        /// handlers and the expiry prompt also call this with null arguments.
        /// </summary>
        private void toolStripMenuItemUpdateCheck_Click(object sender, EventArgs e)
        {
            string _path = string.Empty;
            //dll libfGetLETSURL呼び出し
            int ret = mFLAXLibWrapper.libfGetLETSURL(ref _path, ref m_token);
            Log.Release("GetLETSURL ret:" + ret.ToString());
            string loginInfo = string.Empty;
            if (ret == 0)
            {
                try
                {
                    // The Uri object is discarded; building it is only a validity test.
                    new Uri(_path);
                    mOpenURL(_path);
                }
                catch (UriFormatException ex)
                {
                    var tempF = new ModelessFormOK();
                    tempF.mSetMessage("正しくないURLが指定されました。\n 【" + _path + "】\n" + ex.ToString());
                    tempF.Show();
                    while (tempF.mGetOKState != true)
                    {
                        Application.DoEvents();
                    }
                    tempF.Close();
                }
            }
            else if (-50 == ret)
            {
                var tempF = new ModelessFormOK();
                tempF.mSetMessage(loginInfo + Message.ERR_50);
                tempF.Show();
                while (tempF.mGetOKState != true)
                {
                    Application.DoEvents();
                }
                tempF.Close();
                return;
            }
            else if (-108 == ret)
            {
                var tempF = new ModelessFormOK();
                tempF.mSetMessage(loginInfo + Message.ERR_108);
                tempF.Show();
                while (tempF.mGetOKState != true)
                {
                    Application.DoEvents();
                }
                tempF.Close();
                return;
            }
            else
            {
                if (-3204 == ret)
                {
                    mSetBalloon(loginInfo + Message.MSG_M7);
                    Log.ErrorLog(loginInfo + Message.MSG_M7);
                }
                else
                {
                    mSetBalloon(loginInfo + Message.MSG_M8);
                    Log.ErrorLog(loginInfo + Message.MSG_M8);
                }
            }

        }

        /// <summary>
        /// URL を既定のブラウザで開きます（Mono はシェル実行で URL を開けないため xdg-open に渡す）。
        /// </summary>
        public static void mOpenURL(string url)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                Process.Start("xdg-open", "\"" + url + "\"");
            }
            else
            {
                Process.Start(url);
            }
        }

        /// <summary>
        /// Same flow as toolStripMenuItemUpdateCheck_Click, for the help URL from
        /// libfGetLETSHelpURL.
        /// </summary>
        private void toolStripMenuItemLetsHelp_Click(object sender, EventArgs e)
        {
            string _path = string.Empty;
            //dll libfGetLETSHelpURL呼び出し
            int ret = mFLAXLibWrapper.libfGetLETSHelpURL(ref _path, ref m_token);
            Log.Release("GetLETSHelpURL ret:" + ret.ToString());
            string loginInfo = string.Empty;
            if (ret == 0)
            {
                try
                {
                    new Uri(_path);
                    mOpenURL(_path);
                }
                catch (UriFormatException ex)
                {
                    var tempF = new ModelessFormOK();
                    tempF.mSetMessage("正しくないURLが指定されました。\n 【" + _path + "】\n" + ex.ToString());
                    tempF.Show();
                    while (tempF.mGetOKState != true)
                    {
                        Application.DoEvents();
                    }
                    tempF.Close();
                }
            }
            else if (-50 == ret)
            {
                var tempF = new ModelessFormOK();
                tempF.mSetMessage(loginInfo + Message.ERR_50);
                tempF.Show();
                while (tempF.mGetOKState != true)
                {
                    Application.DoEvents();
                }
                tempF.Close();
                return;
            }
            else if (-108 == ret)
            {
                var tempF = new ModelessFormOK();
                tempF.mSetMessage(loginInfo + Message.ERR_108);
                tempF.Show();
                while (tempF.mGetOKState != true)
                {
                    Application.DoEvents();
                }
                tempF.Close();
                return;
            }
            else
            {
                if (-3204 == ret)
                {
                    mSetBalloon(loginInfo + Message.MSG_M7);
                    Log.ErrorLog(loginInfo + Message.MSG_M7);
                }
                else
                {
                    mSetBalloon(loginInfo + Message.MSG_M8);
                    Log.ErrorLog(loginInfo + Message.MSG_M8);
                }
            }
        }

        /// <summary>
        /// Holds mSynchroUpdateConfirmVisited for the whole synchroCheck, which greys out the
        /// license menus and stops synchroCheckOnly from queueing a dialog. This item is hidden in
        /// the designer.
        /// </summary>
        private void toolStripMenuItemSynchro_Click(object sender, EventArgs e)
        {
            this.mSynchroUpdateConfirmVisited = true;
            synchroCheck();
            this.mSynchroUpdateConfirmVisited = false;
        }
        #endregion
        
        /// <summary>
        /// Wired to MouseDown, so e is a MouseEventArgs. Only left presses count here: the first
        /// starts doubleClickTimer, and a second one while milliseconds is still under
        /// SystemInformation.DoubleClickTime marks a double click. Right clicks are left to the
        /// NotifyIcon's own ContextMenuStrip.
        /// </summary>
        private void notifyIcon_Click(object sender, EventArgs e)
        {
            MouseEventArgs m = (MouseEventArgs)e;
            if (MouseButtons.Left == m.Button)
            {
                if (isFirstClick)
                {
                    this.isFirstClick = false;
                    this.doubleClickTimer.Start();
                }
                else
                {
                    if (this.milliseconds < SystemInformation.DoubleClickTime)
                    {
                        this.isDoubleClick = true;
                    }
                }
            }
        }
        /// <summary>
        /// Adds 100 ms per tick and decides once the total reaches DoubleClickTime; with a 500 ms
        /// setting, that is the fifth tick. A double click opens the notices. A single click opens
        /// the context menu through NotifyIcon's non-public ShowContextMenu, found by reflection,
        /// or else shows the strip at the cursor. All three fields are then reset for the next
        /// click.
        /// </summary>
        private void doubleClickTimer_tick(object sender, EventArgs e)
        {
            this.milliseconds += 100;
            if (this.milliseconds >= SystemInformation.DoubleClickTime)
            {
                this.doubleClickTimer.Stop();
                if (this.isDoubleClick)
                {
                    //ダブルクリックの場合は、お知らせを表示する
                    dispNotification();
                }
                else
                {
                    var mi = typeof(NotifyIcon).GetMethod("ShowContextMenu",BindingFlags.Instance | BindingFlags.NonPublic);
                    if (mi != null)
                    {
                        mi.Invoke(notifyIcon, null);
                    }
                    else
                    {
                        // Mono の NotifyIcon には ShowContextMenu がないので、右クリックと同じくカーソル位置に表示する
                        contextMenuStrip.Show(Cursor.Position);
                    }
                }
                this.isFirstClick = true;
                this.isDoubleClick = false;
                this.milliseconds = 0;
            }
        }

        /// <summary>
        /// Start-up font update notice. It is skipped when the reminder file says not to remind or
        /// its remind day is still ahead. Otherwise it fetches a flat list of triples from the
        /// library: URL, check value and file name for each font. libfCheckFontVersion marks
        /// entries that need an update with 1 in ResList, and the matching file names are listed in
        /// a FontUpdateInfoForm.
        /// </summary>
        private void mDispFontUpdateInfo()
        {

            //通知（Notification）しない、または、リマインド（RemindDay）が残っている場合は、表示はいっさいしない
            if (File.Exists(Path.Combine(Util.getPath(Const.App.LETSFujin), Const.LETS_FONT_UPDATEINFO_FILE)))
            {
                // FontUpdInfoNotf.cfg ファイルの読み込み処理
                Const.Remind Notification = Const.Remind.Remind;
                int RemindNumDays = 7;
                DateTime RemindDay = DateTime.Now;
                mReadFontUpateInfoFile(ref Notification, ref RemindNumDays, ref RemindDay);

                DateTime CurrentDay = DateTime.Now;
                if ((Notification == Const.Remind.DontRemind) || (RemindDay >= CurrentDay))
                {
                    return;
                }
            }

            // フォント情報：URLリスト、チェック情報、ファイル名リスト
            List<string> strUpdInfo = new List<string>();
            mFLAXLibWrapper.libfGetFontVersionInfo(ref m_token, ref strUpdInfo);
            // Integer division drops a trailing partial triple: 7 strings give 2 entries, which
            // use indexes 0 to 5.
            int infoCnt = strUpdInfo.Count / 3;

            // 個々の情報格納エリア
            string[] URLList = new string[infoCnt];
            string[] ChkList = new string[infoCnt];
            string[] FileList = new string[infoCnt];
            int[] ResList = new int[infoCnt];   // 更新が必要なフォントを確認

            // 設定情報を格納
            for(int i = 0; i < infoCnt; i++)
            {
                URLList[i] = strUpdInfo[(i * 3)];
                ChkList[i] = strUpdInfo[(i * 3) + 1];
                FileList[i] = strUpdInfo[(i * 3) + 2];
                ResList[i] = 0;
            }

            // フォントフォルダーフルパス
            string inFolder = Util.getPath(Const.App.LETSFontFolder);
            // The folder is passed to the library with a trailing backslash.
            inFolder += "\\";

            // 風神アドオンデータベースフルパス(FontCat.awfc)
            string inDataBase = Path.Combine(Util.getPath(Const.App.LETSFujin), Const.FONTCAT_FILE);

            mFLAXLibWrapper.libfCheckFontVersion(inFolder, inDataBase, infoCnt, ChkList, URLList, ref ResList);

            List<string> URLdown = new List<string>();
            for(int i = 0; i < infoCnt; i++)
            {
                if(ResList[i]==1) URLdown.Add(FileList[i]);
            }
            
            if(URLdown.Count() > 0)
            {
                mFontUpdateInfoForm = new FontUpdateInfoForm();
                mFontUpdateInfoForm.Owner = this;
                mFontUpdateInfoForm.SetUpdateInfoList = URLdown;
                mFontUpdateInfoForm.FormClosed += mFontUpdateInfo_FormClosed;
                mFontUpdateInfoForm.Show();
            }
        }
        /// <summary>
        /// Releases the closed form and clears the field, so the next notice creates a new one.
        /// </summary>
        private void mFontUpdateInfo_FormClosed(object sender, FormClosedEventArgs e)
        {
            mFontUpdateInfoForm.Dispose();
            mFontUpdateInfoForm = null;
        }

        /// <summary>
        /// Rewrites the three-line reminder file, keeping the stored RemindNumDays. Remind puts the
        /// remind day RemindNumDays days ahead, for example 7 days from today with the default. Any
        /// other choice writes today's date, which mDispFontUpdateInfo does not consult for
        /// DontRemind. Errors are only logged.
        /// </summary>
        public void mUpdateFontUpdateInfoFile(Const.Remind inNotification)
        {
            Const.Remind Notification = Const.Remind.Remind;
            int RemindNumDays = 7;
            DateTime RemindDay = DateTime.Now;
            DateTime UpdateDay = DateTime.Now;
            try
            {
                mReadFontUpateInfoFile(ref Notification, ref RemindNumDays, ref RemindDay);

                // FontUpdInfoNotf.cfg ファイルの更新
                string line1 = string.Format("Notification={0:D}", (Int32)inNotification);
                string line2 = string.Format("RemindNumDays={0:D}", RemindNumDays);
                if (inNotification == Const.Remind.Remind)
                {
                    UpdateDay = UpdateDay.AddDays(RemindNumDays);
                }
                // ToShortDateString follows the current culture, and DateTime.TryParse in
                // mReadFontUpateInfoFile reads it back under that same culture.
                string line3 = string.Format("RemindDay=\"{0}\"", UpdateDay.ToShortDateString());

                StreamWriter file = new StreamWriter(Path.Combine(Util.getPath(Const.App.LETSFujin), Const.LETS_FONT_UPDATEINFO_FILE));
                file.WriteLine(line1);
                file.WriteLine(line2);
                file.WriteLine(line3);
                file.Close();
            }
            catch (Exception ex)
            {
                Log.Debug(ex.ToString());
            }

        }

        /// <summary>
        /// Reads the reminder file as Shift_JIS. The defaults are Remind, 7 days and now, used for
        /// anything missing or unreadable. Each line is key=value, and a value is used only when
        /// the key matches its Const token and the value parses. Quotes around the date are
        /// trimmed.
        /// </summary>
        public void mReadFontUpateInfoFile(ref Const.Remind outNotification, ref int outRemindNumDays, ref DateTime outRemindDay)
        {
            Const.Remind Notification = Const.Remind.Remind;
            int RemindNumDays = 7;
            DateTime RemindDay = DateTime.Now;

            string cfgPath = Path.Combine(Util.getPath(Const.App.LETSFujin), Const.LETS_FONT_UPDATEINFO_FILE);

            if (File.Exists(cfgPath))
            {
                try
                {
                    StreamReader file = new StreamReader(cfgPath,Encoding.GetEncoding("shift_jis"));
                    string line1 = file.ReadLine();
                    string line2 = file.ReadLine();
                    string line3 = file.ReadLine();
                    file.Close();

                    // If the file has fewer than three lines, ReadLine returns null and Split
                    // throws before any value is parsed, so the catch leaves all three defaults.
                    string[] setting1 = line1.Split(new char[] { '=' });
                    string[] setting2 = line2.Split(new char[] { '=' });
                    string[] setting3 = line3.Split(new char[] { '=' });
                    int iData;
                    // Only the text between the first and second '=' is used as the value.
                    if (setting1.Count() >= 2)
                    {
                        if (setting1[0] == Const.TOKEN_NOTIFICATION)
                        {
                            if (int.TryParse(setting1[1], out iData))
                            {
                                Notification = (Const.Remind)iData;
                            }
                        }
                    }
                    if (setting2.Count() >= 2)
                    {
                        if (setting2[0] == Const.TOKEN_REMINDNUMDAYS)
                        {
                            if (int.TryParse(setting2[1], out iData))
                            {
                                RemindNumDays = iData;
                            }
                        }
                    }
                    DateTime dTimeData;
                    if (setting3.Count() >= 2)
                    {
                        if (setting3[0] == Const.TOKEN_REMINDDAY)
                        {
                            if (DateTime.TryParse(setting3[1].Trim(new char[] { '\"' }), out dTimeData))
                            {
                                RemindDay = dTimeData;
                            }
                        }
                    }

                }

                catch (Exception ex)
                {
                    Log.Debug(ex.ToString());
                }
            }

            outNotification = Notification;
            outRemindNumDays = RemindNumDays;
            outRemindDay = RemindDay;
        }
    }
}
