/*
 * This is a setup helper that takes one of three switches and returns an exit code, where 0 lets
 * the setup go on. Main finds the switch by a case-insensitive search of the whole command line.
 * "/processkill_filecopy" calls Util.processKill and renames the installed exe and dll files to
 * .old, then copies new files from this program's folder into the LETS-App and LETS-Fujin folders.
 * "/initCheck" needs administrator rights and a single setup process, then removes old
 * LETS-FontACE MSI entries with MsiExec after asking the user. "/installCalcel" deletes the copied
 * and .old files and removes the folders that are empty. The same file list is repeated in
 * fileCopy, fileDelete and processKill, so the three must be changed together.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.Security.Principal;
using Microsoft.Win32;

namespace LETSApp
{
    class Program
    {
        // uninstall情報
        const string CON_KEY_DISPLAY_NAME = "DisplayName";

        /// <summary>
        /// Read as a DWORD and unboxed to int in oldVersionUnInstall, so an entry without it, or
        /// with another type, throws and is skipped.
        /// </summary>
        const string CON_KEY_VERSIONMAJOR = "VersionMajor";

        /// <summary>
        /// Entries whose VersionMajor is below this are treated as old. For example, 4 is
        /// uninstalled and 5 is kept.
        /// </summary>
        const int CON_TARGET_VERSION = 5;

        // レジストリアクセス
        const string CON_BASE_KEY1 = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
        /// <summary>
        /// On 64-bit Windows, 32-bit MSI packages register under Wow6432Node, so both views are
        /// scanned.
        /// </summary>
        const string CON_BASE_KEY2 = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\";

        private const string APP_NAME = "インストール";

        // ファイル名
        const string CON_APP = "LETS-Server.exe";
        const string CON_SETUP = "LETS-StartKit.exe";

        /// <summary>
        /// The switches are tested in order against the full command line, which includes the exe
        /// path, and the first match wins.
        /// </summary>
        static int Main(string[] args)
        {

            if (System.Environment.CommandLine.IndexOf("/processkill_filecopy", StringComparison.CurrentCultureIgnoreCase) != -1)
            {
                Log.Debug("/processkill_filecopy で起動");
                // The renames come before the copy, and the copy runs only when they return 0.
                int ret = LETSApp.Program.processKill();
                if (ret == 0)
                {
                    ret = LETSApp.Program.fileCopy();
                }

                return ret;
            }
            else if (System.Environment.CommandLine.IndexOf("/initCheck", StringComparison.CurrentCultureIgnoreCase) != -1)
            {
                Log.Debug("/initCheck で起動");
                // Uninstalling old versions runs only after the admin and duplicate-launch checks
                // pass, and their -1 becomes the exit code.
                int ret = LETSApp.Program.initCheck();

                if (ret == 0)
                {
                    ret = LETSApp.Program.oldVersionUnInstall();
                }

                return ret;
            }
            else if (System.Environment.CommandLine.IndexOf("/installCalcel", StringComparison.CurrentCultureIgnoreCase) != -1)
            {
                Log.Debug("/installCalcel で起動");
                return LETSApp.Program.fileDelete();
            }

            // With no known switch, the program does nothing and reports success.
            return 0;
        }

        /// <summary>
        /// ファイルコピーします。
        /// </summary>
        private static int fileCopy()
        {
            //ファイルコピー元のディレクトリ
            string src = System.IO.Path.GetDirectoryName(
                System.Reflection.Assembly.GetExecutingAssembly().Location);

            // LETS FontACE LETS-App
            string dest = Util.getPath(Const.App.LETSApp);// コピー先のディレクトリ

            // CreateDirectory also creates missing parent folders and does nothing if the folder
            // already exists.
            System.IO.Directory.CreateDirectory(dest);
            List<string> appFiles = new List<string>();
            appFiles.Add(Const.EXE_LETS_APP);
            appFiles.Add("FLAXLibWrapper.dll");
            appFiles.Add("SQLite.Interop.dll");
            appFiles.Add("System.Data.SQLite.dll");
            foreach (string item in appFiles)
            {
                // The overwrite flag replaces existing files. A missing source file or a locked
                // target throws, and nothing here catches it, so the exception leaves Main.
                System.IO.File.Copy(System.IO.Path.Combine(src, item), System.IO.Path.Combine(dest, item), true);
            }

            // LETS FontACE LETS-Fujin
            dest = Util.getPath(Const.App.LETSFujin);// コピー先のディレクトリ
            System.IO.Directory.CreateDirectory(dest);
            appFiles.Clear();
            appFiles.Add(Const.EXE_FUJIN);
            appFiles.Add(Const.EXE_RAIJIN);
            foreach (string item in appFiles)
            {
                System.IO.File.Copy(System.IO.Path.Combine(src, item), System.IO.Path.Combine(dest, item), true);
            }

            // LETS FontACE FontDisc
            dest = Util.getPath(Const.App.LETSFontACE);// コピー先のディレクトリ
            // Only the folder is created here, and no files are copied into it.
            System.IO.Directory.CreateDirectory(dest);

            // 0 is returned whenever all copies finish, because failures come out as exceptions
            // instead of codes.
            return 0;
        }

        /// <summary>
        /// ファイル削除します。
        /// </summary>
        /// <returns>処理結果: 0 成功, 0< エラー</returns>
        private static int fileDelete()
        {
            // LETS FontACE LETS-App
            string src = Util.getPath(Const.App.LETSApp); // コピー先のディレクトリ

            // These names must match the list in fileCopy, or copied files would be left behind on
            // cancel.
            List<string> appFiles = new List<string>();
            appFiles.Add(Const.EXE_LETS_APP);
            appFiles.Add("FLAXLibWrapper.dll");
            appFiles.Add("SQLite.Interop.dll");
            appFiles.Add("System.Data.SQLite.dll");
            // The .old files left by processKill are removed too. File.Delete does nothing for a
            // missing file, but a missing folder or a locked file throws; a folder not yet made
            // (cancelled before the copy) is skipped.
            appFiles.Add("LETS-App.old");
            appFiles.Add("FLAXLibWrapper.old");
            appFiles.Add("SQLite.Interop.old");
            appFiles.Add("System.Data.SQLite.old");

            foreach (string item in appFiles)
            {
                if (System.IO.Directory.Exists(src))
                {
                    System.IO.File.Delete(System.IO.Path.Combine(src, item));
                }
            }

            // LETS FontACE LETS-Fujin
            src = Util.getPath(Const.App.LETSFujin);// コピー先のディレクトリ
            appFiles.Clear();
            appFiles.Add(Const.EXE_FUJIN);
            appFiles.Add(Const.EXE_RAIJIN);

            foreach (string item in appFiles)
            {
                if (System.IO.Directory.Exists(src))
                {
                    System.IO.File.Delete(System.IO.Path.Combine(src, item));
                }
            }

            // LETS FontACE　配下のフォルダ
            // 他アプリもあるので再帰ではなく消せる場合にだけ消す
            appFiles.Clear();
            // Directory.Delete without the recursive flag fails on a folder that is not empty, and
            // that failure is swallowed below. A folder still holding other files therefore stays,
            // and only empty ones go. The two app folders are tried before LETSFontACE and
            // UnInstall.
            appFiles.Add(Util.getPath(Const.App.LETSApp));// コピー先のディレクトリ
            appFiles.Add(Util.getPath(Const.App.LETSFujin));// コピー先のディレクトリ
            appFiles.Add(Util.getPath(Const.App.LETSFontACE));// コピー先のディレクトリ
            appFiles.Add(Util.getPath(Const.App.UnInstall));// コピー先のディレクトリ

            foreach (string item in appFiles)
            {
                try
                {
                    System.IO.Directory.Delete(item);
                }
                catch (Exception)
                {
                    // 他ユーザーでインストールした場合など
                }
            }

            // Always 0, so a cancel never fails the setup even when some folders remain.
            return 0;
        }

        /// <summary>
        /// インストール実行ユーザーと現在実行ユーザーが一致しているのか判定します。
        /// </summary>
        /// <returns>true:一致, false:不一致</returns>
        private static bool isInstallUser()
        {
            // This is looked for under HKEY_USERS\<SID>, meaning inside the running user's own
            // hive.
            const string CON_TARGET_SUBKEY = @"Software\Meldebex\LETS-FontACE";

            // 現在ユーザー
            WindowsIdentity wi = WindowsIdentity.GetCurrent();
            if (wi != null && !(wi.User == null))
            {
                // The SID string, such as "S-1-5-21-…", names that user's hive under HKEY_USERS.
                string sid = wi.User.Value.ToString();
                // SID/xxx/Software/xxx
                if (Registry.Users.OpenSubKey(sid + "\\" + CON_TARGET_SUBKEY) != null)
                {
                    // If the product key is present in this user's hive, that user is taken to be
                    // the one who installed it.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 既存バージョンのアンインストールを行います
        /// </summary>
        private static int oldVersionUnInstall()
        {
            Log.Debug("LETS-FontACEの削除開始");

            // This stays 0 unless an MsiExec run fails. Later entries are still processed, and the
            // last failing exit code is returned.
            int returnValue = 0;

            //MSIの個別ファイルをエクスプローラで管理しないために以下アンインストールをする
            List<string> keys = new List<string>();
            keys.Add(LETSApp.Program.CON_BASE_KEY1);
            keys.Add(LETSApp.Program.CON_BASE_KEY2);

            foreach (string key in keys)
            {
                // OpenSubKey returns null when the key is missing, such as Wow6432Node on 32-bit
                // Windows, and then that view is skipped.
                RegistryKey uninstallKey = Registry.LocalMachine.OpenSubKey(key);

                if (uninstallKey != null)
                {
                    // For MSI installs, the subkey name is the product code, and it is passed
                    // straight to MsiExec /x.
                    foreach (string subkeyName in uninstallKey.GetSubKeyNames())
                    {
                        try
                        {
                            string keyPath = key + subkeyName;

                            RegistryKey subKey = Registry.LocalMachine.OpenSubKey(keyPath);

                            // A missing DisplayName gives null, which never equals the product
                            // name. A missing VersionMajor makes the unboxing below throw, and the
                            // catch skips the entry.
                            string displayName = (string)subKey.GetValue(CON_KEY_DISPLAY_NAME);

                            // 配布物のメジャーバージョンが定義以下
                            if ("LETS-FontACE".Equals(displayName) && (int)subKey.GetValue(CON_KEY_VERSIONMAJOR) < CON_TARGET_VERSION)
                            {
                                // アンインストール実行ユーザーと現在実行ユーザーが一致
                                if (!isInstallUser())
                                {
                                    //MSI.exeで強制Uninstollする項目だが古いバージョンなので新バージョンではインストールしないよう本セットアッパーのインストール処理を処理終了する
                                    Message.Show(Message.MSG_OLD_FontACE_Installed_OtherUser, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                                    subKey.Close();
                                    uninstallKey.Close();
                                    // -1 stops the whole scan. Main then returns it, and the setup
                                    // does not continue.
                                    return -1;
                                }

                                // 古いバージョンをアンインストールして良いかユーザに確認
                                // NOの場合は処理を終了（本セットアッパーのインストール処理も処理終了）
                                if (Message.Show(Message.MSG_OLD_FontACE_UnInstall, System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Asterisk) == System.Windows.Forms.DialogResult.Cancel)
                                {
                                    subKey.Close();
                                    uninstallKey.Close();
                                    // Choosing Cancel in the confirmation aborts in the same way
                                    // as the other-user case.
                                    return -1;
                                }

                                Process process = new Process();
                                process.StartInfo.FileName = "MsiExec";
                                // Quotes are stripped and the code is re-wrapped, so a subkey
                                // named {X} gives ` /x "{X}" /qb`. Here /x uninstalls and /qb
                                // shows basic progress UI only.
                                process.StartInfo.Arguments = " /x \"" + subkeyName.Replace("\"", string.Empty) + "\" /qb";
                                process.StartInfo.RedirectStandardOutput = true;
                                process.StartInfo.UseShellExecute = false;
                                process.StartInfo.CreateNoWindow = true;
                                process.Start();
                                // Waits for MsiExec before the next entry. A failed or cancelled
                                // uninstall keeps its exit code in returnValue, so the setup stops;
                                // 3010 is success that needs a restart.
                                process.WaitForExit();
                                if (process.ExitCode != 0 && process.ExitCode != 3010)
                                {
                                    returnValue = process.ExitCode;
                                }

                                // This logs the running returnValue, which can hold the code from
                                // an earlier entry.
                                Log.Debug("LETS-FontACE を削除しました。処理結果:" + returnValue);

                            }

                            // Entries that did not match are closed here too. When an exception is
                            // thrown before this point, the subkey is left open.
                            subKey.Close();
                        }
                        catch (NullReferenceException)
                        {
                            // 何もしない
                        }
                        catch (Exception)
                        {
                            // 何もしない
                        }
                    }

                    uninstallKey.Close();
                }
            }


            // 0 means every matching old version was removed or none was found.
            return returnValue;
        }

        /// <summary>
        /// ファイルを事前に削除
        /// </summary>
        /// <returns>0なら成功する。</returns>
        private static int processKill()
        {
            // Util.processKill runs before the renames below touch the installed files.
            Util.processKill();


            // コピー先のディレクトリ
            string dest = Util.getPath(Const.App.LETSApp);
            List<string> appFiles = new List<string>();
            // Full paths are built here because the Replace calls below derive the .old path from
            // them.
            appFiles.Add(System.IO.Path.Combine(dest, Const.EXE_LETS_APP));
            appFiles.Add(System.IO.Path.Combine(dest, "FLAXLibWrapper.dll"));
            appFiles.Add(System.IO.Path.Combine(dest, "SQLite.Interop.dll"));
            appFiles.Add(System.IO.Path.Combine(dest, "System.Data.SQLite.dll"));

            foreach (string item in appFiles)
            {
                Console.WriteLine(item);
                if (System.IO.File.Exists(item))
                {
                    // The extension comparison is exact and case-sensitive. The existing .old file
                    // is deleted first because File.Move throws if the destination exists. For
                    // example, SQLite.Interop.dll becomes SQLite.Interop.old.
                    if (System.IO.Path.GetExtension(item) == Const.EXT_DLL)
                    {
                        System.IO.File.Delete(item.Replace(Const.EXT_DLL, Const.EXT_OLD));
                        System.IO.File.Move(item, item.Replace(Const.EXT_DLL, Const.EXT_OLD));
                    }
                    if (System.IO.Path.GetExtension(item) == Const.EXT_EXE)
                    {
                        System.IO.File.Delete(item.Replace(Const.EXT_EXE, Const.EXT_OLD));
                        System.IO.File.Move(item, item.Replace(Const.EXT_EXE, Const.EXT_OLD));
                    }
                }
            }

            // Always 0. A failed delete or move throws instead.
            return 0;
        }

        /// <summary>
        /// 事前チェック(管理者、2重起動など）
        /// </summary>
        /// <returns>0なら成功する。</returns>
        private static int initCheck()
        {
            // 管理者権限で実施しているか
            if (!Util.isAdministrator())
            {
                // Without admin rights, the user is told and -1 stops the setup before any process
                // scan.
                Message.Show(Message.MSG_M3, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                return -1;
            }

            // One entry is added per matching setup process, including the one running now.
            List<string> processNames = new List<string>();

            // 実行ユーザー一覧用 既にある場合もあるので重複は削除する
            List<string> userNames = new List<string>();

            // セットアッププログラム、インストールユーザーチェック
            List<string> appFiles = new List<string>();
            // Only the setup exe is matched. WMI's Name is the file name and is compared exactly,
            // with case.
            appFiles.Add(CON_SETUP);

            // WMI Win32_Process lists the processes of all users, which lets the check see setups
            // started in other sessions.
            using (System.Management.ManagementClass c = new System.Management.ManagementClass("Win32_Process"))
            {
                using (System.Management.ManagementObjectCollection instances = c.GetInstances())
                {
                    foreach (ManagementObject instance in instances)
                    {
                        if (appFiles.Contains(instance["Name"].ToString()))
                        {
                            try
                            {
                                // コマンドラインなし
                                if (instance["CommandLine"] == null)
                                {
                                    // 対象のプロセスを実行しているuser名を取得
                                    object userName = instance.InvokeMethod("GetOwner", null, null)["User"];
                                    Log.Debug(string.Format("プロセス:{0} {1} {2}", instance["ProcessId"], instance["Name"], userName));

                                    processNames.Add(instance["Name"].ToString());
                                    if (!userNames.Contains(userName.ToString()))
                                    {
                                        userNames.Add(userName.ToString());
                                    }
                                }
                                // コマンドラインあり
                                else if (instance["CommandLine"].ToString().IndexOf("/") == -1)
                                {
                                    // 対象のプロセスを実行しているuser名を取得
                                    object userName = instance.InvokeMethod("GetOwner", null, null)["User"];
                                    Log.Debug(string.Format("プロセス:{0} {1} {2}", instance["ProcessId"], instance["Name"], userName));

                                    processNames.Add(instance["Name"].ToString());
                                    if (!userNames.Contains(userName.ToString()))
                                    {
                                        userNames.Add(userName.ToString());
                                    }
                                }
                            }
                            catch (Exception exc)
                            {
                                // A process whose owner lookup throws is logged and not counted.
                                Log.Debug(exc.ToString());
                            }
                        }
                    }
                }
            }

            // セットアップ起動の重複チェック
            if (processNames.Count > 1)
            {
                Log.Debug("インストーラの重複起動");
                // 複数のユーザーが起動している場合はメッセージを表示
                if (userNames.Count > 1)
                {
                    Message.Show(Message.MSG_M2, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                }
                return -1;
            }

            // 0 lets Main go on to oldVersionUnInstall.
            return 0;
        }

    }
}
