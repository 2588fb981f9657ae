/*
 * Downloads a queue of files over HTTP with a progress bar and an optional cancel button, then
 * reports the outcome through DialogResult. The caller sets write-only properties before showing
 * the form. The Load handler turns them into two parallel queues, one of URLs and one of
 * destination folders, and starts the first download. DownLoadFile takes the head of both queues,
 * may skip or rename the target, and starts an asynchronous WebClient download. Its completion
 * handler then moves to the next file, retries after a proxy authentication failure, or stops on
 * cancel or error; callers read back the collected paths through the getter methods.
 */
using System;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Linq;
using Microsoft.Win32;

namespace LETSApp
{
    public class DownloadForm : Form
    {
        /// <summary>
        /// Full path of the file being downloaded now; downloadFileDelete removes it on cancel or
        /// error, and it is cleared once a download completes.
        /// </summary>
        private string mSavePath = string.Empty;
        /// <summary>
        /// URL list from the caller; indexed by Const.URLIndex for font installer and install
        /// downloads, but read by position for tool updates.
        /// </summary>
        private List<String> mPathList;
        private bool isCanCancel = true;
        private bool isQuickMenu = false;
        private List<String> mQuickMenuPathList;
        private List<Const.App> mQuickMenuFileTarget;
        /// <summary>
        /// Target paths with Const.EXT_EXE swapped for Const.EXT_TMP, recorded for quick-menu
        /// executables and for every tool update, for the caller to read after the downloads.
        /// </summary>
        private List<string> mQuickMenuFujinRaijinInstallPathList = new List<string>();
        /// <summary>
        /// Last quick-menu target whose path does not contain Const.EXT_EXE; each such file
        /// overwrites the previous value.
        /// </summary>
        private string mQuickMenuInstallPath;
        private bool isFontInstallerDownload = false;
        private bool isInstall = false;
        private bool isToolUpdateDownload = false;
        private Const.LETSType installActiveLETSType;
        /// <summary>
        /// Created lazily in DownLoadFile and disposed after every completion, so each file gets a
        /// fresh client.
        /// </summary>
        private WebClient downloadClient = null;

        /// <summary>
        /// mCount is the number of queued entries at load; mCurrent counts files started, including
        /// skipped ones, and the completion handler finishes when the two are equal.
        /// </summary>
        private int mCount;
        private int mCurrent;
        /// <summary>
        /// Parallel queues: entry 0 of each is the URL and destination folder of the next download,
        /// and both are removed together.
        /// </summary>
        private ArrayList mDownloadFileList;
        private ArrayList mSaveFileList;
        /// <summary>
        /// Set after a 407 response so the next client created is given explicit proxy credentials;
        /// reset once that client is set up.
        /// </summary>
        private bool mProxy;
        /// <summary>
        /// Kept so a download that failed proxy authentication can be put back on the queue.
        /// </summary>
        private string mLastDownloadFile;
        private string mLastSaveFile;

        private IContainer components = null;
        private Button btnCancel;
        private ProgressBar progressBar;
        private Label lblDownloadStatus;

        public DownloadForm()
        {
            InitializeComponent();
        }

        // LETSのフォントインストーラーダウンロード用のタイプ設定.
        private List<Const.URLIndex> getPathIndexListByLETSType(Const.LETSType type)
        {
            // Each LETS type maps to a fixed set of URL indices: LETS gets five including the
            // glyph pick tool, Housei two, the others three. An unlisted type returns an empty
            // list, so nothing is queued for it.
            List<Const.URLIndex> indexList = new List<Const.URLIndex>();
            switch (type)
            {
                case Const.LETSType.LETS:
                    indexList.Add(Const.URLIndex.IndexLETSOpenTypeFontInstaller);
                    indexList.Add(Const.URLIndex.IndexLETSTrueTypeFontInstaller);
                    indexList.Add(Const.URLIndex.IndexLETSEmojiFontInstaller);
                    indexList.Add(Const.URLIndex.IndexLETSFontUninstaller);
                    indexList.Add(Const.URLIndex.IndexLETSGlyfPick);
                    break;
                case Const.LETSType.Iwata:
                    indexList.Add(Const.URLIndex.IndexIwataLETSOpenTypeFontInstaller);
                    indexList.Add(Const.URLIndex.IndexIwataLETSTrueTypeFontInstaller);
                    indexList.Add(Const.URLIndex.IndexIwataLETSFontUninstaller);
                    break;
                case Const.LETSType.Motoya:
                    indexList.Add(Const.URLIndex.IndexMotoyaLETSOpenTypeFontInstaller);
                    indexList.Add(Const.URLIndex.IndexMotoyaLETSTrueTypeFontInstaller);
                    indexList.Add(Const.URLIndex.IndexMotoyaLETSFontUninstaller);
                    break;
                case Const.LETSType.Housei:
                    indexList.Add(Const.URLIndex.IndexHouseiLETSTrueTypeFontInstaller);
                    indexList.Add(Const.URLIndex.IndexHouseiLETSFontUninstaller);
                    break;
                case Const.LETSType.Monotype:
                    indexList.Add(Const.URLIndex.IndexMonotypeLETSOpenTypeFontInstaller);
                    indexList.Add(Const.URLIndex.IndexMonotypeLETSTrueTypeFontInstaller);
                    indexList.Add(Const.URLIndex.IndexMonotypeLETSFontUninstaller);
                    break;
                case Const.LETSType.Showashotai:
                    indexList.Add(Const.URLIndex.IndexShowashotaiLETSOpenTypeFontInstaller);
                    indexList.Add(Const.URLIndex.IndexShowashotaiLETSTrueTypeFontInstaller);
                    indexList.Add(Const.URLIndex.IndexShowashotaiLETSFontUninstaller);
                    break;
                case Const.LETSType.Yoon:
                    indexList.Add(Const.URLIndex.IndexYoonLETSOpenTypeFontInstaller);
                    indexList.Add(Const.URLIndex.IndexYoonLETSTrueTypeFontInstaller);
                    indexList.Add(Const.URLIndex.IndexYoonLETSFontUninstaller);
                    break;
            }
            return indexList;
        }

        /// <summary>
        /// Write-only; the expected layout of the list depends on which download mode is also set,
        /// see DownloadForm_Load.
        /// </summary>
        public List<String> SetPathList
        {
            set { mPathList = value; }
        }

        public Boolean SetIsCanCancel
        {
            set { isCanCancel = value; }
        }

        public Boolean SetIsQuickMenu
        {
            set { isQuickMenu = value; }
        }

        public List<String> SetQuickMenuPathList
        {
            set { mQuickMenuPathList = value; }
        }

        public List<Const.App> SetQuickMenuFileTargetList
        {
            set { mQuickMenuFileTarget = value; }
        }

        /// <summary>
        /// Only meaningful after the downloads have run, since DownLoadFile fills it.
        /// </summary>
        public string GetQuickMenuInstallPath()
        {
            return mQuickMenuInstallPath;
        }

        public List<String> GetQuickMenuFujinRaijinInstallPathList()
        {
            return mQuickMenuFujinRaijinInstallPathList;
        }

        /// <summary>
        /// Indexed by the numeric value of the Const.App enum, so the quick-menu list must be laid
        /// out in enum order; a shorter list throws ArgumentOutOfRangeException.
        /// </summary>
        private string getQuickMenuDownloadURL(Const.App app)
        {
            return mQuickMenuPathList[(int)app];
        }

        public Boolean SetFontInstallerDownload
        {
            set { isFontInstallerDownload = value; }
        }

        public Boolean SetInstall
        {
            set { isInstall = value; }
        }

        public Boolean SetToolUpdateDownload
        {
            set { isToolUpdateDownload = value; }
        }

        public Const.LETSType SetInstallActiveLETSType
        {
            set { installActiveLETSType = value; }
        }

        /// <summary>
        /// Full paths of the split catalog parts queued by an install, for the caller to use after
        /// download.
        /// </summary>
        private List<string> mSaveSplitFileList = new List<String>();

        public List<String> GetSaveSplitFileList()
        {
            return mSaveSplitFileList;
        }

        /// <summary>
        /// Builds the queues from every mode flag that is set, in a fixed order: quick menu, font
        /// installers, install, tool update. Modes can combine, so one run can fetch all of them.
        /// The total is fixed in mCount before the first download starts; with nothing queued,
        /// DownLoadFile returns at once and no DialogResult is set here.
        /// </summary>
        private void DownloadForm_Load(object sender, EventArgs e)
        {
            lblDownloadStatus.Text = string.Empty;
            mDownloadFileList = new ArrayList();
            mSaveFileList = new ArrayList();

            // キャンセルボタン.
            btnCancel.Visible = isCanCancel;

            // クイックメニューの場合.
            if (mQuickMenuFileTarget != null)
            {
                // Empty quick-menu URLs are skipped, so mCount counts only the targets that will
                // actually be fetched.
                foreach (Const.App target in mQuickMenuFileTarget)
                {
                    string url = getQuickMenuDownloadURL(target);
                    if (string.IsNullOrEmpty(url))
                    {
                        continue;
                    }
                    mDownloadFileList.Add(url);
                    mSaveFileList.Add(Util.getPath(target));
                }
            }
            // LETSフォントインストーラのダウンロード.
            if (isFontInstallerDownload)
            {
                foreach (Const.URLIndex index in getPathIndexListByLETSType(installActiveLETSType))
                {
                    // Every installer for the type goes to the same FontInstaller folder; the
                    // files are told apart by the file name in each URL.
                    mDownloadFileList.Add(mPathList[(int)index]);
                    mSaveFileList.Add(Util.getPath(Const.App.FontInstaller));
                }
            }
            // LETSインストール
            if (isInstall)
            {
                // 風神インストーラ
                mDownloadFileList.Add(mPathList[(int)Const.URLIndex.IndexFontCatalog]);
                // The font catalog always comes first, then the catalog data, then FontACE.
                mSaveFileList.Add(Util.getPath(Const.App.LETSFujin));
                // A non-empty single-catalog URL takes precedence; only when it is empty are the
                // split parts looked for.
                if (!string.IsNullOrEmpty(mPathList[(int)Const.URLIndex.IndexInstallFontCatalog]))
                {
                    // 今までの動き(cabファイル1つ)
                    mDownloadFileList.Add(mPathList[(int)Const.URLIndex.IndexInstallFontCatalog]);
                    mSaveFileList.Add(Util.getPath(Const.App.LETSFujin));
                }
                else
                {
                    // Scans every slot from the first partition index through 33 inclusive,
                    // keeping only non-empty URLs that contain "IFCat"; a set slot without that
                    // text is ignored.
                    for (int i = (int)Const.URLIndex.IndexInstallFontCatalogPartition; i <= 33; i++)
                    {
                        if (string.IsNullOrEmpty(mPathList[i]))
                        {
                            continue;
                        }
                        if (mPathList[i].IndexOf("IFCat") < 0)
                        {
                            continue;
                        }
                        mDownloadFileList.Add(mPathList[i]);
                        mSaveFileList.Add(Util.getPath(Const.App.LETSFujin));

                        //URLからファイルのIFCat名取得
                        string getName = mPathList[i];
                        // The object is discarded, but the constructor still throws
                        // UriFormatException when the string is not a valid absolute URI, which
                        // aborts the load.
                        new Uri(getName);

                        // Path.GetFileName takes the text after the last slash, so a URL ending in
                        // /IFCat_1.cab records the LETSFujin folder plus IFCat_1.cab, the same
                        // path DownLoadFile will save to.
                        string file = Path.Combine(Util.getPath(Const.App.LETSFujin), Path.GetFileName(getName));
                        mSaveSplitFileList.Add(file);
                    }
                }

                // フォントACE
                mDownloadFileList.Add(mPathList[(int)Const.URLIndex.IndexLETSFontACE]);
                mSaveFileList.Add(Util.getPath(Const.App.LETSFontACE));
            }
            // ツール最新化.
            if (isToolUpdateDownload)
            {
                // Tool-update URLs are positional: slot 0 FontACE, slot 1 Reface, slot 2 the glyph
                // tool, every later slot a font installer. An empty slot is skipped but still uses
                // up its position; e.g. a five-entry list yields up to three tools and two
                // installers.
                int urlIndex = 0;
                int urlArrayCount = mPathList.Count();
                string url;
                // フォントACE
                if (urlIndex < urlArrayCount)
                {
                    url = mPathList[urlIndex++];
                    if (!string.IsNullOrEmpty(url))
                    {
                        mDownloadFileList.Add(url);
                        mSaveFileList.Add(Util.getPath(Const.App.LETSFontACE));
                    }
                }
                // リフェース
                if (urlIndex < urlArrayCount)
                {
                    url = mPathList[urlIndex++];
                    if (!string.IsNullOrEmpty(url))
                    {
                        mDownloadFileList.Add(url);
                        mSaveFileList.Add(Util.getPath(Const.App.Reface));
                    }
                }
                // グリフ取得ツール
                if (urlIndex < urlArrayCount)
                {
                    url = mPathList[urlIndex++];
                    if (!string.IsNullOrEmpty(url))
                    {
                        mDownloadFileList.Add(url);
                        mSaveFileList.Add(Util.getPath(Const.App.LETSGlyfPick));
                    }
                }

                // LETSフォントインストーラ.
                while (urlIndex < mPathList.Count())
                {
                    url = mPathList[urlIndex++];
                    if (!string.IsNullOrEmpty(url))
                    {
                        mDownloadFileList.Add(url);
                        mSaveFileList.Add(Util.getPath(Const.App.FontInstaller));
                    }
                }
            }
            mCurrent = 0;
            mCount = mDownloadFileList.Count;
            DownLoadFile();
        }

        /// <summary>
        /// Accepts a server certificate only when the TLS check reported no policy error at all.
        /// </summary>
        private bool OnRemoteCertificateValidationCB(Object sender, X509Certificate cetificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Starts the next queued download. It is called first from Load and then from the
        /// completion handler, and a skipped file recurses straight into the next entry.
        /// </summary>
        private void DownLoadFile()
        {
            if (mDownloadFileList == null)
            {
                return;
            }
            if (mDownloadFileList.Count == 0)
            {
                return;
            }
            btnCancel.Enabled = true;

            // Counted before any skip, so a skipped file still advances mCurrent toward mCount.
            mCurrent++;
            string url = mDownloadFileList[0].ToString();
            mLastDownloadFile = url;
            mLastSaveFile = mSaveFileList[0].ToString();

            Uri realURL = new Uri(url);
            // The target name is the URL's last segment, placed in the destination folder of the
            // same queue entry.
            string path = Path.Combine(mSaveFileList[0].ToString(), Path.GetFileName(url));
            // Both queues are dequeued before any early return, so a skipped entry is not seen
            // again.
            mDownloadFileList.RemoveAt(0);
            mSaveFileList.RemoveAt(0);

            // Quick-menu and tool-update downloads bypass the File.Exists check below and download
            // over any existing file; other modes leave an existing file untouched and count it as
            // done.
            if (isQuickMenu)
            {
                // IndexOf > 0 matches the extension text anywhere after the first character, not
                // only at the end; matching paths are saved under the temp name instead of the
                // final one.
                if (path.IndexOf(Const.EXT_EXE) > 0)
                {
                    // 風神、雷神だったら別の場所に一時保存.
                    path = path.Replace(Const.EXT_EXE, Const.EXT_TMP);
                    mQuickMenuFujinRaijinInstallPathList.Add(path);
                }
                else
                {
                    mQuickMenuInstallPath = path;
                }
            }
            else if (isToolUpdateDownload)
            {
                // 起動中であるかどうかと.
                if (Util.checkRunning(path))
                {
                    // A tool that is currently running is not downloaded; if it was the last entry
                    // the form finishes with OK, otherwise the next entry starts.
                    Log.Debug("起動中なので更新しない Path:" + path);
                    Log.Release("inUseNoUpdate path:" + path);
                    if (mDownloadFileList.Count == 0)
                    {
                        if (downloadClient != null)
                        {
                            downloadClient.Dispose();
                            downloadClient = null;
                        }
                        DialogResult = DialogResult.OK;
                        return;
                    }
                    DownLoadFile();
                    return;
                }
                // 風神、雷神だったら別の場所に一時保存.
                path = path.Replace(Const.EXT_EXE, Const.EXT_TMP);
                // Every tool-update path is recorded, whether or not it contained the .exe text,
                // since Replace leaves other paths unchanged.
                mQuickMenuFujinRaijinInstallPathList.Add(path);
            }
            else if (File.Exists(path))
            {
                // 上書きは行わない。
                if (mDownloadFileList.Count == 0)
                {
                    if (downloadClient != null)
                    {
                        downloadClient.Dispose();
                        downloadClient = null;
                    }
                    DialogResult = DialogResult.OK;
                    return;
                }
                DownLoadFile();
                return;
            }

            // 確認用ログ.
            Log.Debug("ダウンロードURL:" + url);
            Log.Debug("保存Path:" + path);
            Log.Release("DownloadURL:" + url);
            Log.Release("path:" + path);

            // Remembered so a cancel or error can delete the partial file.
            this.mSavePath = path;
            this.Show();
            // downloadClient is null before the first file and after every completion, so this
            // setup runs once per file.
            if (downloadClient == null)
            {
                downloadClient = new WebClient();
                // Only after a 407 response: stored credentials are reused if the registry key
                // exists; otherwise the user is asked, and cancelling the prompt ends the form
                // with Cancel.
                if (this.mProxy)
                {
                    RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Const.LETSAPP_REGKEY_PROXY, false);
                    if (key == null)
                    {
                        using (ProxyIDPWForm proxyIDPWForm = new ProxyIDPWForm())
                        {
                            if (proxyIDPWForm.ShowDialog(this.progressBar) != System.Windows.Forms.DialogResult.OK)
                            {
                                DialogResult = System.Windows.Forms.DialogResult.Cancel;
                                return;
                            }
                            string userName;
                            string password;
                            userName = proxyIDPWForm.userName.Text;
                            password = proxyIDPWForm.password.Text;
                            if (proxyIDPWForm.remember.Checked)
                            {
                                // XOR with one fixed byte is its own inverse, so the read branch
                                // below applies the same loop to get the Shift_JIS bytes back.
                                Encoding enc = Encoding.GetEncoding("shift_jis");
                                byte[] stringData = enc.GetBytes(password);
                                // レジストリで平文が見えないようにする.
                                for (int i = 0; i < stringData.Length; i++)
                                {
                                    stringData[i] ^= 0xA5;
                                }
                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Const.LETSAPP_REGKEY_PROXY);
                                key.SetValue("userName", userName);
                                key.SetValue("password", stringData);
                                key.Close();
                            }
                            // When remember is unchecked, nothing is written to the registry and
                            // the typed credentials apply to this client only.
                            downloadClient.Proxy = WebRequest.GetSystemWebProxy();
                            downloadClient.Proxy.Credentials = new System.Net.NetworkCredential(userName, password);
                        }
                    }
                    else
                    {
                        string userName = (string)key.GetValue("userName");
                        byte[] stringData = (byte[])key.GetValue("password");
                        string stringOut;
                        // レジストリで平文が見えないようにする.
                        for (int i = 0; i < stringData.Length; i++)
                        {
                            stringData[i] ^= 0xA5;
                        }
                        stringOut = System.Text.Encoding.GetEncoding("shift_jis").GetString(stringData);
                        key.Close();
                        downloadClient.Proxy = WebRequest.GetSystemWebProxy();
                        downloadClient.Proxy.Credentials = new System.Net.NetworkCredential(userName, stringOut);
                    }
                    // Cleared so only the retry client gets explicit credentials; later clients
                    // use the default proxy.
                    mProxy = false;
                }

                // 設定
                this.downloadClient.Headers.Add(HttpRequestHeader.UserAgent, "FontAceAppl/1.0L");
                // Handlers are attached to each new client; the old client is disposed and
                // replaced, so they never stack.
                this.downloadClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(downloadClient_DownloadProgressChanged);
                this.downloadClient.DownloadFileCompleted += new AsyncCompletedEventHandler(downloadClient_DownloadFileCompleted);
            }
            // Registered process-wide through ServicePointManager, and only when no callback is
            // present, so an existing callback is left in place.
            if (ServicePointManager.ServerCertificateValidationCallback == null)
            {
                ServicePointManager.ServerCertificateValidationCallback += new RemoteCertificateValidationCallback(OnRemoteCertificateValidationCB);
            }
            // Returns at once; the result arrives in downloadClient_DownloadFileCompleted, which
            // drives the next step.
            downloadClient.DownloadFileAsync(realURL, path);
        }

        // キャンセル.
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The completion handler then sees Cancelled, deletes the partial file and ends the
            // form with Cancel.
            if (downloadClient != null)
            {
                downloadClient.CancelAsync();
            }
        }

        // ダウンロード進行中.
        private void downloadClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Byte counts use integer division by 1000, e.g. 2,500,000 bytes shows as 2500;
            // WebClient reports -1 when the length is unknown, which shows as 0.
            string str = string.Format("{0}% ({1}KByte 中 {2}KByte) ダウンロードが終了しました。", e.ProgressPercentage, e.TotalBytesToReceive / 1000, e.BytesReceived / 1000);
            lblDownloadStatus.Text = str;
            progressBar.Value = e.ProgressPercentage;
        }

        // ダウンロード完了.
        private void downloadClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Read before the client is disposed and released below.
            bool noCredentials = (downloadClient.Proxy.Credentials == null);
            downloadClient.Dispose();
            downloadClient = null;
            btnCancel.Enabled = false;

            // キャンセルの場合.
            if (e.Cancelled)
            {
                // Cancel is checked before Error, so a cancelled download is never treated as an
                // error.
                downloadFileDelete();
                lblDownloadStatus.Text = "キャンセルされました。";
                Log.Debug("キャンセルされました。");
                Log.Release("canceled");
                DialogResult = System.Windows.Forms.DialogResult.Cancel;
                return;
            }
            // エラーの場合.
            else if (e.Error != null)
            {
                downloadFileDelete();
                WebException webException = e.Error as WebException;
                HttpWebResponse response = (webException != null) ? webException.Response as HttpWebResponse : null;
                // A 407 proxy authentication response is retried instead of failing: the file goes
                // back on the end of the queue and mProxy makes the next client set up proxy
                // credentials.
                if (response != null && response.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                {
                    Log.Debug("ダウンロード中にプロキシ認証エラーが発生しました。エラー:" + e.Error.Message);
                    Log.Release("DownloadProxyAuthenticationErr:" + e.Error.Message);
                    mProxy = true;
                    // Undoes the increment from DownLoadFile so the retried file is counted once;
                    // e.g. with three files and the second failing, the queue becomes third then
                    // second, and mCurrent reaches 3 only when the retried file completes.
                    mCurrent--;
                    // 再試行で同じ保存先が二重に登録されないよう、失敗した分を外す
                    mQuickMenuFujinRaijinInstallPathList.Remove(mSavePath);
                    mDownloadFileList.Add(mLastDownloadFile);
                    mSaveFileList.Add(mLastSaveFile);
                    // Credentials were set and still rejected, so the stored entry is removed and
                    // the retry finds no key and prompts again; DeleteSubKey with false does not
                    // throw when the key is absent.
                    if (!noCredentials)
                    {
                        Microsoft.Win32.Registry.CurrentUser.DeleteSubKey(Const.LETSAPP_REGKEY_PROXY, false);
                    }
                    DownLoadFile();
                    return;
                }
                lblDownloadStatus.Text = "ダウンロード中にエラーが発生しました。";
                // Waits here until the user confirms the message, before DialogResult is set.
                mSetFwDialog("ダウンロード中にエラーが発生しました。" + "\n" + e.Error.Message);
                Log.Debug("ダウンロード中にエラーが発生しました。エラー:" + e.Error.Message);
                Log.Release("DownloadErr:" + e.Error.Message);
                DialogResult = DialogResult.Cancel;
                return;
            }
            else
            {
                // Cleared so a finished file is no longer a delete candidate.
                this.mSavePath = string.Empty;
            }
            {
                // 正常処理.
                lblDownloadStatus.Text = string.Format("ダウンロードが完了しました。");

                Log.Release("Download Finished");

                // Finishes only when every queued entry has been started and this one is done;
                // e.g. with mCount 3 it ends after the third, otherwise the next entry starts.
                if (mCurrent == mCount)
                {
                    DialogResult = DialogResult.OK;
                    return;
                }
                else
                {
                    DownLoadFile();
                    return;
                }
            }
        }

        /// <summary>
        /// Deletes the file at mSavePath if one exists; used only on cancel and on errors.
        /// </summary>
        private void downloadFileDelete()
        {
            if (File.Exists(mSavePath))
            {
                File.Delete(mSavePath);
            }
        }

        /// <summary>
        /// Shows a modeless OK box and pumps messages with Application.DoEvents until it reports
        /// OK, so the caller waits while the UI stays responsive; other events, button clicks
        /// included, can run during the wait.
        /// </summary>
        private static void mSetFwDialog(string inInfo)
        {
            ModelessFormOK dialog = new ModelessFormOK();
            dialog.mSetMessage(inInfo);
            dialog.Show();
            while (!dialog.mGetOKState)
            {
                System.Windows.Forms.Application.DoEvents();
            }
            dialog.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Fixed 500x120 window with no title-bar close button, so the cancel button, when shown,
        /// is how the user stops; the Load handler wired here starts the downloads.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new System.Windows.Forms.Button();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.lblDownloadStatus = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(372, 56);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 25);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(22, 9);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(450, 17);
            this.progressBar.TabIndex = 2;
            // 
            // lblDownloadStatus
            // 
            this.lblDownloadStatus.Location = new System.Drawing.Point(143, 32);
            this.lblDownloadStatus.Name = "lblDownloadStatus";
            this.lblDownloadStatus.Size = new System.Drawing.Size(329, 18);
            this.lblDownloadStatus.TabIndex = 3;
            this.lblDownloadStatus.Text = "label1";
            this.lblDownloadStatus.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // DownloadForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(494, 92);
            this.ControlBox = false;
            this.Controls.Add(this.lblDownloadStatus);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(500, 120);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(500, 120);
            this.Name = "DownloadForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "ファイルをダウンロード中です";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.DownloadForm_Load);
            this.ResumeLayout(false);
        }
    }
}
