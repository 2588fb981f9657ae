/*
 * Gathers static helpers for the setup helper and the resident app. getPath lays out per-user
 * folders under local application data, and getAppFullPath, the version readers, the running
 * checks and mFixTaskInfo all build on it. A folder changed in getPath therefore moves every file
 * found through them. Tool, URL-index and installer-file lookups build enum member or field names
 * as strings, so those Const names must follow the patterns traced below, or Enum.Parse or
 * GetField fails at run time. The process helpers find LETS programs by name, including programs
 * run under Mono, and end them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security.Principal;
using System.Text;
using Microsoft.Win32;

namespace LETSApp
{
    /// <summary>
    /// 共通処理（セットアップ補助と「LETS アプリ」の両方で使用）
    /// </summary>
    public class Util
    {
        /// <summary>インストール時にセットアップが作成するレジストリキー</summary>
        private const string REGKEY_INSTALL = @"Software\Meldebex\LETS-FontACE";

        /// <summary>インストールしたファイルを使用する LETS のプログラム（LETS-App 以外）</summary>
        private static readonly string[] LETS_PROCESS = { Const.EXE_FUJIN, Const.EXE_RAIJIN, Const.EXE_FONTACE, Const.EXE_REFACE, Const.EXE_GLYFPICK };

        /// <summary>
        /// フォルダ（LETSFontInfo はファイル）のフルパスを取得します。
        /// LocalApplicationData 配下に置くため、管理者でなくても書き込めます。
        /// </summary>
        public static string getPath(Const.App app)
        {
            // LocalApplicationData is per user, so each account gets its own copy of every folder
            // below.
            string localData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string root = Path.Combine(localData, toLocalPath(Const.FOLDER_FONT_ACE));
            switch (app)
            {
                case Const.App.LETSApp:
                    return Path.Combine(root, "LETS-App");
                case Const.App.LETSFujin:
                case Const.App.LETSRaijin:
                    return Path.Combine(root, "LETS-Fujin");
                case Const.App.FontInstaller:
                case Const.App.FontUnInstaller:
                case Const.App.LETSFontUnInstaller:
                case Const.App.LETSGlyfPick:
                    // ダウンロードしたインストーラ、アンインストーラと GlyfPick は同じフォルダに置かれる
                    return Path.Combine(root, "FontInstaller");
                case Const.App.UnInstall:
                    return root;
                case Const.App.LETSFontFolder:
                    // The font folder sits beside the tool tree, directly under local application
                    // data, not under root.
                    return Path.Combine(localData, Const.FOLDER_FW, Const.LETS_FONT_FOLDER);
                case Const.App.LETSFontInfo:
                    // A file path, not a folder: it lies in the folder that Fujin and Raijin
                    // share.
                    return Path.Combine(getPath(Const.App.LETSFujin), Const.LETS_FONT_INFO);
                case Const.App.DebugLog:
                case Const.App.ReleaseLog:
                    // Both log kinds go to the temporary folder, outside the LETS tree.
                    return Path.GetTempPath();
                case Const.App.ErrorLog:
                    return getPath(Const.App.LETSApp);
                default:
                    // LETSFontACE, Reface, FACED, FACEAgentInst, DeleteFaceFileApp
                    return Path.Combine(root, "FontACE");
            }
        }

        /// <summary>
        /// Const の「\」区切りのパスをこの OS の区切りにします。
        /// </summary>
        private static string toLocalPath(string path)
        {
            // For example, a value "A\B" becomes "A/B" on Linux and stays the same on Windows.
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// アプリケーションの実行ファイルのフルパスを取得します。
        /// </summary>
        public static string getAppFullPath(Const.App app)
        {
            string exe;
            // Apps not listed, such as FontInstaller, fall back to EXE_FONTACE in the folder that
            // getPath gives that app.
            switch (app)
            {
                case Const.App.LETSApp: exe = Const.EXE_LETS_APP; break;
                case Const.App.LETSFujin: exe = Const.EXE_FUJIN; break;
                case Const.App.LETSRaijin: exe = Const.EXE_RAIJIN; break;
                case Const.App.LETSGlyfPick: exe = Const.EXE_GLYFPICK; break;
                case Const.App.Reface: exe = Const.EXE_REFACE; break;
                // getPath maps UnInstall to root itself, so this program sits at the top of the
                // tree.
                case Const.App.UnInstall: exe = Const.EXE_UNINSTALL; break;
                default: exe = Const.EXE_FONTACE; break;
            }
            return Path.Combine(getPath(app), exe);
        }

        /// <summary>
        /// アプリケーションのバージョンを取得します（5.2.2.0 → 5220、ファイルなし → 0）。
        /// </summary>
        public static int getFileVersion(Const.App app)
        {
            return getVersion(getAppFullPath(app));
        }

        /// <summary>
        /// ツールのバージョンを取得します（5.2.2.0 → 5220、ファイルなし → 0）。
        /// </summary>
        public static int getToolVersion(Const.Tool tool)
        {
            switch (tool)
            {
                // These three tools are read through their app folders; every other tool is an
                // installer or uninstaller file in the FontInstaller folder.
                case Const.Tool.LETSFontACE: return getFileVersion(Const.App.LETSFontACE);
                case Const.Tool.Reface: return getFileVersion(Const.App.Reface);
                case Const.Tool.GlyfPick: return getFileVersion(Const.App.LETSGlyfPick);
            }
            // インストーラ・アンインストーラは Const の EXE_ 名（例: IwataLETSOpenTypeInstaller → EXE_IwataLETSInstallerOTF）
            string name = tool.ToString().Replace("FWLETS", "LETS").Replace("OpenTypeInstaller", "InstallerOTF")
                .Replace("TrueTypeInstaller", "InstallerTTF").Replace("EmojiInstaller", "InstallerEmoji");
            // Trace: FWLETSOpenTypeInstaller becomes LETSInstallerOTF and reads
            // EXE_LETSInstallerOTF. A tool without a matching public static EXE_ field makes
            // GetField return null, and GetValue then throws NullReferenceException.
            string exe = (string)typeof(Const).GetField("EXE_" + name).GetValue(null);
            return getVersion(Path.Combine(getPath(Const.App.FontInstaller), exe));
        }

        private static int getVersion(string path)
        {
            // A missing file gives 0, so any version found on a server compares as newer.
            if (!File.Exists(path))
            {
                return 0;
            }
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(path);
            return (info.FileMajorPart * 1000) + (info.FileMinorPart * 100) + (info.FileBuildPart * 10) + info.FilePrivatePart;
        }

        /// <summary>
        /// LETS の種類の一覧（Const.LETSType の順、未定義を除く）を取得します。
        /// </summary>
        public static List<Const.LETSType> getLETSTypeList()
        {
            List<Const.LETSType> list = new List<Const.LETSType>();
            // Enum.GetValues returns members in the order of their numeric values, so the list
            // follows the enum's value order.
            foreach (Const.LETSType type in Enum.GetValues(typeof(Const.LETSType)))
            {
                // Undefined is always left out. Monotype is left out only while
                // MONOTYPE_LETS_ENABLE is false.
                if (type == Const.LETSType.Undefined || (type == Const.LETSType.Monotype && !Const.MONOTYPE_LETS_ENABLE))
                {
                    continue;
                }
                list.Add(type);
            }
            return list;
        }

        /// <summary>
        /// LETS・アプリ・フォーマットからツールを取得します。
        /// </summary>
        public static Const.Tool getToolNo(Const.LETSType type, Const.App app, Const.FontFormat format)
        {
            // FontACE and GlyfPick ignore both type and format.
            if (app == Const.App.LETSFontACE)
            {
                return Const.Tool.LETSFontACE;
            }
            if (app == Const.App.LETSGlyfPick)
            {
                return Const.Tool.GlyfPick;
            }
            // The prefix is "FWLETS" for plain LETS and otherwise the type's enum name plus
            // "LETS".
            string prefix = (type == Const.LETSType.LETS ? "FW" : type.ToString()) + "LETS";
            if (app == Const.App.FontUnInstaller)
            {
                // Enum.Parse throws ArgumentException if no Tool member has the built name.
                return (Const.Tool)Enum.Parse(typeof(Const.Tool), prefix + "Uninstaller");
            }
            Const.Tool tool;
            // Example: LETS with OpenType builds "FWLETSOpenTypeInstaller". A type with no
            // installer for the requested format falls through to its TrueType installer.
            if (!Enum.TryParse(prefix + format + "Installer", out tool))
            {
                // 方正 LETS は TrueType インストーラのみ
                tool = (Const.Tool)Enum.Parse(typeof(Const.Tool), prefix + "TrueTypeInstaller");
            }
            return tool;
        }

        /// <summary>
        /// LETS のフォントインストーラ（フォーマット別）・アンインストーラの URL 位置（Const.URLIndex）を取得します。
        /// </summary>
        public static int getUrlIndex(Const.LETSType type, Const.App app, Const.FontFormat format)
        {
            // Plain LETS has no infix: LETS with OpenType gives "IndexLETSOpenTypeFontInstaller",
            // and an uninstaller request gives "IndexLETSFontUninstaller". Unlike getToolNo there
            // is no fallback, so a missing name throws ArgumentException.
            string prefix = "Index" + (type == Const.LETSType.LETS ? "" : type.ToString()) + "LETS";
            string name = (app == Const.App.FontUnInstaller) ? "FontUninstaller" : format + "FontInstaller";
            return (int)Enum.Parse(typeof(Const.URLIndex), prefix + name);
        }

        /// <summary>
        /// ツール名を取得します。
        /// </summary>
        public static string getToolName(Const.Tool tool)
        {
            switch (tool)
            {
                case Const.Tool.LETSFontACE: return Message.TOOL_NAME_LETSFontACE;
                case Const.Tool.GlyfPick: return Message.TOOL_NAME_GlyfPick;
                case Const.Tool.FWLETSOpenTypeInstaller: return Message.TOOL_NAME_FWLETSOpenTypeInstaller;
                case Const.Tool.FWLETSTrueTypeInstaller: return Message.TOOL_NAME_FWLETSTrueTypeInstaller;
                case Const.Tool.FWLETSEmojiInstaller: return Message.TOOL_NAME_FWLETSEmojiInstaller;
                case Const.Tool.FWLETSUninstaller: return Message.TOOL_NAME_FWLETSUninstaller;
                case Const.Tool.IwataLETSOpenTypeInstaller: return Message.TOOL_NAME_IwataLETSOpenTypeInstaller;
                case Const.Tool.IwataLETSTrueTypeInstaller: return Message.TOOL_NAME_IwataLETSTryeTypeInstaller;
                case Const.Tool.IwataLETSUninstaller: return Message.TOOL_NAME_IwataLETSUninstaller;
                case Const.Tool.HouseiLETSTrueTypeInstaller: return Message.TOOL_NAME_HouseiLETSTryeTypeInstaller;
                case Const.Tool.HouseiLETSUninstaller: return Message.TOOL_NAME_HouseiLETSUninstaller;
                case Const.Tool.MotoyaLETSOpenTypeInstaller: return Message.TOOL_NAME_MotoyaLETSOpenTypeInstaller;
                case Const.Tool.MotoyaLETSTrueTypeInstaller: return Message.TOOL_NAME_MotoyaLETSTryeTyepInstaller;
                case Const.Tool.MotoyaLETSUninstaller: return Message.TOOL_NAME_MotoyaLETSUninstaller;
                case Const.Tool.MonotypeLETSOpenTypeInstaller: return Message.TOOL_NAME_MonotypeLETSOpenTypeInstaller;
                case Const.Tool.MonotypeLETSTrueTypeInstaller: return Message.TOOL_NAME_MonotypeLETSTrueTypeInstaller;
                case Const.Tool.MonotypeLETSUninstaller: return Message.TOOL_NAME_MonotypeLETSUninstaller;
                case Const.Tool.ShowashotaiLETSOpenTypeInstaller: return Message.TOOL_NAME_ShowashotaiLETSOpenTypeInstaller;
                case Const.Tool.ShowashotaiLETSTrueTypeInstaller: return Message.TOOL_NAME_ShowashotaiLETSTrueTypeInstaller;
                case Const.Tool.ShowashotaiLETSUninstaller: return Message.TOOL_NAME_ShowashotaiLETSUninstaller;
                case Const.Tool.YoonLETSOpenTypeInstaller: return Message.TOOL_NAME_YoonLETSOpenTypeInstaller;
                case Const.Tool.YoonLETSTrueTypeInstaller: return Message.TOOL_NAME_YoonLETSTrueTypeInstaller;
                case Const.Tool.YoonLETSUninstaller: return Message.TOOL_NAME_YoonLETSUninstaller;
                // Any tool not listed, including ones added to the enum later, shows the app's own
                // name.
                default: return Const.APP_NAME;
            }
        }

        /// <summary>
        /// 管理者権限で実行しているか判定します。
        /// </summary>
        public static bool isAdministrator()
        {
            // Under UAC a user in the Administrators group who runs without elevation gets false
            // here.
            return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// セットアップが作成したレジストリキーがあるか判定します。
        /// </summary>
        public static bool isCheckReg()
        {
            // OpenSubKey gives null when the key is missing; the using block releases the handle
            // when one is found.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(REGKEY_INSTALL))
            {
                return key != null;
            }
        }

        /// <summary>
        /// アプリケーションと OS のアーキテクチャが一致しているか判定します。
        /// </summary>
        public static bool checkProcess()
        {
            // True for 32-bit on 32-bit and for 64-bit on 64-bit; false for a 32-bit process on a
            // 64-bit OS.
            return Environment.Is64BitOperatingSystem == Environment.Is64BitProcess;
        }

        /// <summary>
        /// サポート対象の OS か判定します（Windows は 7 以降）。
        /// </summary>
        public static bool checkOSVersion()
        {
            OperatingSystem os = Environment.OSVersion;
            // Non-NT platforms, such as Unix under Mono, always pass. Windows 7 reports version
            // 6.1.
            return os.Platform != PlatformID.Win32NT || os.Version >= new Version(6, 1);
        }

        /// <summary>
        /// 他の「LETS アプリ」が起動しているか判定します。
        /// </summary>
        public static bool isProcessCheck()
        {
            int myId = Process.GetCurrentProcess().Id;
            // The caller's own process is excluded by id, so a running instance does not count
            // itself.
            return getProcesses(Const.EXE_LETS_APP).Any(p => p.Id != myId);
        }

        /// <summary>
        /// 常駐している「LETS アプリ」に IPC で終了を通知し、インストールしたファイルを使う LETS のプログラムを終了します。
        /// </summary>
        public static void processKill()
        {
            int myId = Process.GetCurrentProcess().Id;
            try
            {
                // "ipc client" is the default name of an IpcClientChannel. Checking for it avoids
                // the RemotingException that a second registration throws when this runs twice in
                // one process.
                if (ChannelServices.GetChannel("ipc client") == null)
                {
                    ChannelServices.RegisterChannel(new IpcClientChannel(), false);
                }
                // Activator.GetObject only makes a proxy. A missing server shows up as the
                // exception thrown by send, which the catch logs.
                IpcObject ipc = (IpcObject)Activator.GetObject(typeof(IpcObject), IpcObject.CON_IPC_KEY);
                ipc.send();
            }
            catch (Exception ex)
            {
                // 常駐していない
                Log.Debug(ex.Message);
            }
            // A resident app that honours the notice exits within the wait. killProcess then finds
            // it exited and does nothing.
            foreach (Process p in getProcesses(Const.EXE_LETS_APP).Where(p => p.Id != myId))
            {
                // 終了を 10 秒待つ（Mono の WaitForExit は自分が起動していないプロセスを待たないので確認しながら待つ）
                for (int i = 0; i < 100 && !p.HasExited; i++)
                {
                    System.Threading.Thread.Sleep(100);
                }
                killProcess(p);
            }
            // The other LETS programs get no notice and no wait: they are killed at once.
            foreach (string exe in LETS_PROCESS)
            {
                foreach (Process p in getProcesses(exe))
                {
                    killProcess(p);
                }
            }
        }

        private static void killProcess(Process p)
        {
            try
            {
                // A process can still exit between this check and Kill, and access can be denied.
                // Both exceptions are logged and ignored so the loops go on.
                if (!p.HasExited)
                {
                    p.Kill();
                }
            }
            catch (Exception ex)
            {
                Log.Debug(ex.Message);
            }
        }

        /// <summary>
        /// 指定したファイルのプログラムが起動中か判定します。
        /// </summary>
        public static bool checkRunning(string path)
        {
            // Only the file name of path matters, so a program of that name counts as running
            // whatever folder it was started from.
            return getProcesses(path).Length > 0;
        }

        private static Process[] getProcesses(string exe)
        {
            // GetProcessesByName wants the name without extension: "X.exe" is looked up as "X".
            List<Process> list = new List<Process>(Process.GetProcessesByName(Path.GetFileNameWithoutExtension(exe)));
            // Mono で動くプログラムはプロセス名が mono になるので、コマンドラインの exe 名で探す
            foreach (Process p in Process.GetProcesses())
            {
                try
                {
                    // cmdline holds the arguments separated by NUL bytes. A mono process matches
                    // when any argument has the same file name as exe, for example "mono
                    // /opt/X.exe" for "X.exe".
                    if (p.ProcessName.StartsWith("mono") && File.ReadAllText("/proc/" + p.Id + "/cmdline").Split('\0').Any(a => Path.GetFileName(a) == Path.GetFileName(exe)))
                    {
                        list.Add(p);
                    }
                }
                catch (Exception)
                {
                    // 終了したプロセス
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// LETS 風神・雷神のファイルがないか判定します。
        /// </summary>
        public static bool isFujinRaijinFileNotExist()
        {
            // True when either of the two files is missing.
            return !File.Exists(getAppFullPath(Const.App.LETSFujin)) || !File.Exists(getAppFullPath(Const.App.LETSRaijin));
        }

        /// <summary>
        /// ライブラリの ANSI 文字列（NUL 終端）を文字列にします。
        /// </summary>
        public static string ByteToString(byte[] data)
        {
            // null gives an empty string instead of an exception.
            if (data == null)
            {
                return string.Empty;
            }
            // The first NUL ends the text: {0x41, 0x42, 0, 0x43} gives "AB". With no NUL the whole
            // array is decoded with Encoding.Default.
            int length = Array.IndexOf(data, (byte)0);
            return Encoding.Default.GetString(data, 0, length < 0 ? data.Length : length);
        }

        /// <summary>
        /// 通知バー表示更新対応：通知領域のアイコンが結び付く「LETS アプリ」のパスを TaskInfo ファイルに書き直します。
        /// </summary>
        public static void mFixTaskInfo()
        {
            string folder = getPath(Const.App.LETSApp);
            // Creating the folder first keeps WriteAllText from throwing on a first run, before
            // the folder exists; an existing folder is left as it is.
            Directory.CreateDirectory(folder);
            // Overwrites any earlier file with the current full path of the app.
            File.WriteAllText(Path.Combine(folder, Const.TASK_INFO_FILE_NAME), getAppFullPath(Const.App.LETSApp));
        }
    }
}
