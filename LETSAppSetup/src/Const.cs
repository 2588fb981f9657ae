/*
 * Gathers the fixed values the app shares: executable and data file names, folder and registry
 * paths, timer intervals, message window offsets, provider names and codes, license alert codes,
 * notice dates, and enums for apps, font formats, provider types, tools, URL slots and update or
 * apply kinds. Every member is a const or an enum value, so nothing here changes at run time and
 * other code reads the values by name. Some sets are linked by number: each two-digit
 * FujinLETSCode string spells the matching LETSType value (Iwata "01" is 1, Yoon "11" is 11), and
 * ToolID takes its numbers from Tool.
 */
namespace LETSApp
{
    /// <summary>定数定義</summary>
    public class Const
    {
        /// <summary>Monotype LETS 有効</summary>
        public const bool MONOTYPE_LETS_ENABLE = true;
        /// <summary>アプリケーション名</summary>
        public const string APP_NAME = "LETS アプリ";
        /// <summary>2時間</summary>
        public const int INTERVAL_TIMER_2_HOUR = 120;
        /// <summary>24時間</summary>
        public const int INTERVAL_TIMER_24_HOUR = 1440;
        /// <summary>起動条件一致した時の間隔[秒]</summary>
        public const int LAUNCH_INTERVAL_TIMER = 20;
        /// <summary>フォントが存在するフォルダ名</summary>
        public const string FOLDER_FW = "Meldebex";
        /// <summary>LETSフォントフォルダ名</summary>
        public const string LETS_FONT_FOLDER = @"{3D368827-624C-40db-B874-CBB9DD5155AF}";
        /// <summary>フォント管理データファイル名</summary>
        public const string LETS_FONT_INFO = "LETSFontInfo.dict";
        /// <summary>通信設定レジストリキー</summary>
        public const string LETSAPP_REGKEY_PROXY = @"Software\Meldebex\LETSApp\proxy";

        #region Notification/Balloon Window
        /// <summary>FACE フォント管理</summary>
        public const string FACE_FONT_INFO = @"LETS-FontACE1.1\FontInfo.dict";
        /// <summary>Update 通知クラス情報ファイル名</summary>
        public const string LETS_FONT_UPDATEINFO_FILE = "FontUpdInfoNotf.cfg";
        /// <summary>Update 通知クラス通知設定</summary>
        public const string TOKEN_NOTIFICATION = "Notification";
        /// <summary>Update 通知クラス間隔設定</summary>
        public const string TOKEN_REMINDNUMDAYS = "RemindNumDays";
        /// <summary>Update 通知クラス最終通知日</summary>
        public const string TOKEN_REMINDDAY = "RemindDay";
        /// <summary>アップデート管理データファイル名</summary>
        public const string FONTCAT_FILE = @"FontCat.awfc";
        #endregion

        /// <summary>FontACE フォルダパス</summary>
        public const string FOLDER_FONT_ACE = @"Meldebex\LETS-FontACE";

        #region ツール
        /// <summary>FontACE ファイル名</summary>
        public const string EXE_FONTACE = "LETS-FontACE.exe";
        /// <summary>Reface ファイル名</summary>
        public const string EXE_REFACE = "Reface.exe";
        /// <summary>GlyfPick ファイル名</summary>
        public const string EXE_GLYFPICK = "GlyfPick.exe";

        /// <summary>「LETS アプリ」Exeファイル名</summary>
        public const string EXE_LETS_APP = "LETS-App.exe";
        /// <summary>LETS 雷神 Exeファイル名</summary>
        public const string EXE_RAIJIN = "LETS-Raijin.exe";
        /// <summary>LETS 風神 Exeファイル名</summary>
        public const string EXE_FUJIN = "LETS-Fujin.exe";
        /// <summary>アンインストール Exeファイル名</summary>
        public const string EXE_UNINSTALL = "unins000.exe";

        /// <summary>LETS OpenTypeインストーラ Exeファイル名</summary>
        public const string EXE_LETSInstallerOTF = "LETSInstallerOTF.exe";
        /// <summary>LETS TrueTypeインストーラ Exeファイル名</summary>
        public const string EXE_LETSInstallerTTF = "LETSInstallerTTF.exe";
        /// <summary>LETS 絵文字フォントインストーラ Exeファイル名</summary>
        public const string EXE_LETSInstallerEmoji = "LETSInstallerEmoji.exe";

        /// <summary>イワタLETS OpenTypeインストーラ Exeファイル名</summary>
        public const string EXE_IwataLETSInstallerOTF = "IwataLETSInstallerOTF.exe";
        /// <summary>イワタLETS TrueTypeインストーラ Exeファイル名</summary>
        public const string EXE_IwataLETSInstallerTTF = "IwataLETSInstallerTTF.exe";

        /// <summary>方正LETS TrueTypeインストーラ Exeファイル名</summary>
        public const string EXE_HouseiLETSInstallerTTF = "HouseiLETSInstallerTTF.exe";

        /// <summary>モトヤLETS OpenTypeインストーラ Exeファイル名</summary>
        public const string EXE_MotoyaLETSInstallerOTF = "MotoyaLETSInstallerOTF.exe";
        /// <summary>モトヤLETS TrueTypeインストーラ Exeファイル名</summary>
        public const string EXE_MotoyaLETSInstallerTTF = "MotoyaLETSInstallerTTF.exe";

        /// <summary>Monotype LETS OpenTypeインストーラ Exeファイル名</summary>
        public const string EXE_MonotypeLETSInstallerOTF = "MonotypeLETSInstallerOTF.exe";
        /// <summary>Monotype LETS TrueTypeインストーラ Exeファイル名</summary>
        public const string EXE_MonotypeLETSInstallerTTF = "MonotypeLETSInstallerTTF.exe";
        /// <summary>昭和書体 LETS OpenTypeインストーラ Exeファイル名</summary>
        public const string EXE_ShowashotaiLETSInstallerOTF = "ShowashotaiLETSInstallerOTF.exe";
        /// <summary>昭和書体 LETS TrueTypeインストーラ Exeファイル名</summary>
        public const string EXE_ShowashotaiLETSInstallerTTF = "ShowashotaiLETSInstallerTTF.exe";

        /// <summary>YOON LETS OpenTypeインストーラ Exeファイル名</summary>
        public const string EXE_YoonLETSInstallerOTF = "YoonLETSInstallerOTF.exe";
        /// <summary>YOON LETS TrueTypeインストーラ Exeファイル名</summary>
        public const string EXE_YoonLETSInstallerTTF = "YoonLETSInstallerTTF.exe";

        /// <summary>LETS アンインストーラ Exeファイル名</summary>
        public const string EXE_LETSUninstaller = "LETSUninstaller.exe";
        /// <summary>イワタLETS フォントアンインストーラ</summary>
        public const string EXE_IwataLETSUninstaller = "IwataLETSUninstaller.exe";
        /// <summary>方正 LETS フォントアンインストーラ</summary>
        public const string EXE_HouseiLETSUninstaller = "HouseiLETSUninstaller.exe";
        /// <summary>モトヤ LETS フォントアンインストーラ</summary>
        public const string EXE_MotoyaLETSUninstaller = "MotoyaLETSUninstaller.exe";
        /// <summary>Monotype LETS フォントアンインストーラ</summary>
        public const string EXE_MonotypeLETSUninstaller = "MonotypeLETSUninstaller.exe";
        /// <summary>昭和書体 LETS フォントアンインストーラ</summary>
        public const string EXE_ShowashotaiLETSUninstaller = "ShowashotaiLETSUninstaller.exe";
        /// <summary>YOON LETS フォントアンインストーラ</summary>
        public const string EXE_YoonLETSUninstaller = "YoonLETSUninstaller.exe";
        #endregion

        #region 拡張子

        /// <summary>拡張子 「.exe」</summary>
        public const string EXT_EXE = ".exe";
        /// <summary>拡張子 「.dll」</summary>
        public const string EXT_DLL = ".dll";
        /// <summary>旧ファイル名の末尾に付与する拡張子</summary>
        public const string EXT_OLD = ".old";
        /// <summary>拡張子 「.tmp」途中ダウンロードファイル</summary>
        public const string EXT_TMP = ".tmp";
        /// <summary>Zipファイル</summary>
        public const string EXT_ZIP = ".zip";
        #endregion

        #region Task Now
        /// <summary>TaskInfoファイル名</summary>
        public const string TASK_INFO_FILE_NAME = "taskInfo.txt";
        #endregion

        #region Fujin
        /// <summary>LicenceStatusが期限日前通知</summary>
        public const string FujinStatesSoonToBeExpierdAlert = "1";
        /// <summary>LicenceStatusが期限日当日通知</summary>
        public const string FujinStatesTodayAlert = "2";
        /// <summary>LicenceStatusが期限切れ通知</summary>
        public const string FujinStatesExpiredAlert = "3";
        #endregion

        #region Message window
        /// <summary>メッセージボックスの上マージン値</summary>
        public const int MESSAGE_WINDOW_VMARGIN = 70;
        /// <summary>メッセージボックスの上マージン位置調整値</summary>
        public const int MESSAGE_WINDOW_VADJUST = 6;
        /// <summary>メッセージボックスの横移動</summary>
        public const int MESSAGE_WINDOW_MOVEHORIZ = 50;
        /// <summary>メッセージボックスの縦移動</summary>
        public const int MESSAGE_WINDOW_MOVEVERT = 14;
        #endregion

        #region 白舟廃止
        /// <summary>白舟LETSUninstallerのVerInfo</summary>
        public const int HAKUSYU_UNINSTALLER_VER = 5100;
        /// <summary>白舟 告知日</summary>
        public const string HAKUSYU_NOTICE_DAY = "20190617";
        /// <summary>白舟 サポート終了(使用不可)日</summary>
        public const string HAKUSYU_FINISH_DAY = "20190625";
        /// <summary>白舟 アンインストール日</summary>
        public const string HAKUSYU_DELETE_DAY = "20190701";
        #endregion

        #region 風神
        /// <summary>風神メッセージ発行LETS名 古い表示</summary>
        public const string FUJIN_MESSAGE_LETS_NAME_OLD = "＜LETS名＞";
        /// <summary>風神メッセージ発行 古い日数表示</summary>
        public const string FUJIN_MESSAGE_DAYS_OLD = "XX";
        /// <summary>風神期限切れメッセージ発行日数</summary>
        public const string FUJIN_MESSAGE_EXPIRED = "00";
        #endregion
        /// <summary>フォームクローズメソッド</summary>
        public const string FORM_CLOSED_METHOD = "UpdateForm_FormClosed";

        /// <summary>LETS</summary>
        public const string FujinLETSNameLETS = "LETS";
        /// <summary>イワタ LETS</summary>
        public const string FujinLETSNameIwata = "イワタ LETS";
        /// <summary>方正 LETS</summary>
        public const string FujinLETSNameHousei = "方正 LETS";
        /// <summary>モトヤ LETS</summary>
        public const string FujinLETSNameMotoya = "モトヤ LETS";
        /// <summary>Monotype LETS</summary>
        public const string FujinLETSNameMonotype = "Monotype LETS";
        /// <summary>昭和書体 LETS</summary>
        public const string FujinLETSNameShowashotai = "昭和書体 LETS";
        /// <summary>YOON LETS</summary>
        public const string FujinLETSNameYoon = "YOON LETS";

        /// <summary>LETS</summary>
        public const string FujinLETSCodeLETS = "00";
        /// <summary>イワタ LETS</summary>
        public const string FujinLETSCodeIwata = "01";
        /// <summary>方正 LETS</summary>
        public const string FujinLETSCodeHousei = "04";
        /// <summary>モトヤ LETS</summary>
        public const string FujinLETSCodeMotoya = "08";
        /// <summary>Monotype LETS</summary>
        public const string FujinLETSCodeMonotype = "09";
        /// <summary>昭和書体 LETS</summary>
        public const string FujinLETSCodeShowashotai = "10";
        /// <summary>YOON LETS</summary>
        public const string FujinLETSCodeYoon = "11";

        /// <summary>バルーンが表示される残日数</summary>
        public const int FujineBaloonOutputDays = 0;
        /// <summary>LETSv1.4 FontACEの最新バージョン</summary>
        public const int LETSv140_FONTACE_VER = 5300;
        /// <summary>LETSv1.35 FontACEの最新バージョン</summary>
        public const int LETSv135_FONTACE_VER = 5220;

        /// <summary>起動するアプリケーション</summary>
        public enum App
        {
            /// <summary>LETSApp.exe</summary>
            LETSApp,
            /// <summary>LETS風神.exe</summary>
            LETSFujin,
            /// <summary>LETS雷神.exe</summary>
            LETSRaijin,

            /// <summary>フォントインストーラ</summary>
            FontInstaller,
            /// <summary>フォントアンインストーラ</summary>
            FontUnInstaller,
            /// <summary>LETS フォントアンインストーラ</summary>
            LETSFontUnInstaller,
            /// <summary>LETS FontACE</summary>
            LETSFontACE,
            /// <summary>LETS GlyfPick</summary>
            LETSGlyfPick,

            /// <summary>FontACE D ap.exe</summary>
            FACED,
            /// <summary>FontACE Agent.exe</summary>
            FACEAgentInst,
            /// <summary>削除用アプリ</summary>
            DeleteFaceFileApp,

            /// <summary>Reface.exe</summary>
            Reface,
            /// <summary>アンインストール.exe</summary>
            UnInstall,
            /// <summary>LETSフォントフォルダパス</summary>
            LETSFontFolder,
            /// <summary>LETS/FontInfo.dict</summary>
            LETSFontInfo,
            /// <summary>FontACE/FontInfo.dict</summary>
            FACEFontInfo,

            /// <summary>LETSApp.exeのdebugログ</summary>
            DebugLog,
            /// <summary>LETSApp.exeのReleaseログ</summary>
            ReleaseLog,
            /// <summary>LETSApp.exeのエラーログ</summary>
            ErrorLog
        }

        /// <summary>フォーマットの種類</summary>
        public enum FontFormat
        {
            /// <summary>未定義</summary>
            None = -1,
            /// <summary>OpenType</summary>
            OpenType,
            /// <summary>TrueType</summary>
            TrueType,
            /// <summary>絵文字用OpenType</summary>
            Emoji
        }

        /// <summary>LETSの種類</summary>
        public enum LETSType
        {
            /// <summary>未定義</summary>
            Undefined = -1,
            /// <summary>LETS</summary>
            LETS,
            /// <summary>イワタ LETS</summary>
            Iwata,
            /// <summary>方正 LETS</summary>
            Housei = 4,
            /// <summary>モトヤ LETS</summary>
            Motoya = 8,
            /// <summary>Monotype LETS</summary>
            Monotype = 9,
            /// <summary>昭和書体 LETS</summary>
            Showashotai = 10,
            /// <summary>YOON LETS</summary>
            Yoon = 11
        }

        /// <summary>通知レベルの定義</summary>
        public enum NotificationLevel
        {
            /// <summary>通知しない</summary>
            Low,
            /// <summary>メール受信のみ</summary>
            Medium,
            /// <summary>メール受信 + Pop-up 受信</summary>
            High
        }

        /// <summary>リマインド定義</summary>
        public enum Remind
        {
            /// <summary>通知 しない</summary>
            DontRemind,
            /// <summary>通知 する</summary>
            Remind
        }

        /// <summary>読み込み元テーブル名</summary>
        public enum Tool
        {
            /// <summary>LETS アプリ</summary>
            LETSApp,
            /// <summary>LETS 風神</summary>
            LETSFujin,
            /// <summary>LETS 雷神</summary>
            LETSRaijin,
            /// <summary>LETS FontACE</summary>
            LETSFontACE,
            /// <summary>LETS Reface</summary>
            Reface,
            /// <summary>LETS GlyfPick</summary>
            GlyfPick,
            /// <summary>LETS OpenTypeインストーラ</summary>
            FWLETSOpenTypeInstaller = 10,
            /// <summary>LETS TrueTypeインストーラ</summary>
            FWLETSTrueTypeInstaller,
            /// <summary>LETS 絵文字フォントインストーラ</summary>
            FWLETSEmojiInstaller,

            /// <summary>イワタ LETS OpenTypeインストーラ</summary>
            IwataLETSOpenTypeInstaller,
            /// <summary>イワタ LETS TrueTypeインストーラ</summary>
            IwataLETSTrueTypeInstaller,
            /// <summary>方正 LETS TrueTypeインストーラ</summary>
            HouseiLETSTrueTypeInstaller,
            /// <summary>モトヤ LETS OpenTypeインストーラ</summary>
            MotoyaLETSOpenTypeInstaller,
            /// <summary>モトヤ LETS TrueTypeインストーラ</summary>
            MotoyaLETSTrueTypeInstaller,
            /// <summary>Monotype LETS OpenTypeインストーラ</summary>
            MonotypeLETSOpenTypeInstaller,
            /// <summary>Monotype LETS TrueTypeインストーラ</summary>
            MonotypeLETSTrueTypeInstaller,
            /// <summary>昭和書体 LETS OpenTypeインストーラ</summary>
            ShowashotaiLETSOpenTypeInstaller,
            /// <summary>昭和書体 LETS TrueTypeインストーラ</summary>
            ShowashotaiLETSTrueTypeInstaller,
            /// <summary>YOON LETS OpenTypeインストーラ</summary>
            YoonLETSOpenTypeInstaller,
            /// <summary>YOON LETS TrueTypeインストーラ</summary>
            YoonLETSTrueTypeInstaller,

            /// <summary>LETS アンインストーラ</summary>
            FWLETSUninstaller = 30,
            /// <summary>イワタ LETS アンインストーラ</summary>
            IwataLETSUninstaller,
            /// <summary>方正 LETS アンインストーラ</summary>
            HouseiLETSUninstaller,
            /// <summary>モトヤ LETS アンインストーラ</summary>
            MotoyaLETSUninstaller,
            /// <summary>Monotype LETS アンインストーラ</summary>
            MonotypeLETSUninstaller,
            /// <summary>昭和書体 LETS アンインストーラ</summary>
            ShowashotaiLETSUninstaller,
            /// <summary>YOON LETS アンインストーラ</summary>
            YoonLETSUninstaller
        }

        /// <summary>ライブラリに渡すツール ID（Const.Tool の値）</summary>
        public enum ToolID
        {
            /// <summary>
            /// Each ToolID member is cast from a Tool member, so its number follows Tool and
            /// changes if Tool is renumbered; LETSFontACE is Tool's fourth implicit member after
            /// LETSApp 0, LETSFujin 1 and LETSRaijin 2, so FontACE is 3.
            /// </summary>
            FontACE = (int)Tool.LETSFontACE,
            /// <summary>
            /// Reface follows LETSFontACE in Tool, giving 4.
            /// </summary>
            Reface = (int)Tool.Reface,
            /// <summary>
            /// GlyfPick is 5; Tool's LETSApp, LETSFujin and LETSRaijin (0 to 2) have no ToolID
            /// counterpart, so those three cannot be passed as a ToolID.
            /// </summary>
            GlyfPick = (int)Tool.GlyfPick,
            /// <summary>
            /// Tool pins FWLETSOpenTypeInstaller to 10, so FWOT is 10 and the numbers 6 to 9 are
            /// used by neither enum.
            /// </summary>
            FWOT = (int)Tool.FWLETSOpenTypeInstaller,
            /// <summary>
            /// Tool counts on implicitly from the pinned 10, so FWTT is 11.
            /// </summary>
            FWTT = (int)Tool.FWLETSTrueTypeInstaller,
            /// <summary>
            /// FWEmoji is 12; the emoji installer is a single entry with no OpenType and TrueType
            /// pair.
            /// </summary>
            FWEmoji = (int)Tool.FWLETSEmojiInstaller,
            /// <summary>
            /// IwataOT is 13, the first of the provider installers that follow the three generic
            /// ones.
            /// </summary>
            IwataOT = (int)Tool.IwataLETSOpenTypeInstaller,
            /// <summary>
            /// IwataTT is 14.
            /// </summary>
            IwataTT = (int)Tool.IwataLETSTrueTypeInstaller,
            /// <summary>
            /// HouseiTT is 15; this provider has only a TrueType installer in Tool, so the next
            /// value goes straight to Motoya.
            /// </summary>
            HouseiTT = (int)Tool.HouseiLETSTrueTypeInstaller,
            /// <summary>
            /// MotoyaOT is 16.
            /// </summary>
            MotoyaOT = (int)Tool.MotoyaLETSOpenTypeInstaller,
            /// <summary>
            /// MotoyaTT is 17.
            /// </summary>
            MotoyaTT = (int)Tool.MotoyaLETSTrueTypeInstaller,
            /// <summary>
            /// MonotypeOT is 18.
            /// </summary>
            MonotypeOT = (int)Tool.MonotypeLETSOpenTypeInstaller,
            /// <summary>
            /// MonotypeTT is 19.
            /// </summary>
            MonotypeTT = (int)Tool.MonotypeLETSTrueTypeInstaller,
            /// <summary>
            /// ShowashotaiOT is 20.
            /// </summary>
            ShowashotaiOT = (int)Tool.ShowashotaiLETSOpenTypeInstaller,
            /// <summary>
            /// ShowashotaiTT is 21.
            /// </summary>
            ShowashotaiTT = (int)Tool.ShowashotaiLETSTrueTypeInstaller,
            /// <summary>
            /// YoonOT is 22.
            /// </summary>
            YoonOT = (int)Tool.YoonLETSOpenTypeInstaller,
            /// <summary>
            /// YoonTT is 23, the last installer value; 24 to 29 stay free before the uninstaller
            /// block.
            /// </summary>
            YoonTT = (int)Tool.YoonLETSTrueTypeInstaller,
            /// <summary>
            /// Tool pins FWLETSUninstaller to 30, so FWUninst stays 30 however many installers are
            /// added before it, as long as they fit below 30.
            /// </summary>
            FWUninst = (int)Tool.FWLETSUninstaller,
            /// <summary>
            /// IwataUninst is 31.
            /// </summary>
            IwataUninst = (int)Tool.IwataLETSUninstaller,
            /// <summary>
            /// HouseiUninst is 32; unlike the installers, Housei has an uninstaller entry of its
            /// own between Iwata and Motoya.
            /// </summary>
            HouseiUninst = (int)Tool.HouseiLETSUninstaller,
            /// <summary>
            /// MotoyaUninst is 33.
            /// </summary>
            MotoyaUninst = (int)Tool.MotoyaLETSUninstaller,
            /// <summary>
            /// MonotypeUninst is 34.
            /// </summary>
            MonotypeUninst = (int)Tool.MonotypeLETSUninstaller,
            /// <summary>
            /// ShowashotaiUninst is 35.
            /// </summary>
            ShowashotaiUninst = (int)Tool.ShowashotaiLETSUninstaller,
            /// <summary>
            /// YoonUninst is 36, the highest ToolID value.
            /// </summary>
            YoonUninst = (int)Tool.YoonLETSUninstaller
        }

        /// <summary>URL定義の種類</summary>
        public enum URLIndex
        {
            /// <summary>
            /// URLIndex values are implicit and consecutive from 0, so inserting, removing or
            /// moving a member shifts the number of every member after it; IndexFontCatalog is 0.
            /// </summary>
            IndexFontCatalog,
            /// <summary>
            /// IndexInstallFontCatalog is 1, kept apart from its partition variant, which comes
            /// much later at 20.
            /// </summary>
            IndexInstallFontCatalog,
            /// <summary>
            /// IndexLETSFontACE is 2.
            /// </summary>
            IndexLETSFontACE,
            /// <summary>
            /// IndexReface is 3.
            /// </summary>
            IndexReface,
            /// <summary>
            /// IndexLETSOpenTypeFontInstaller is 4.
            /// </summary>
            IndexLETSOpenTypeFontInstaller,
            /// <summary>
            /// IndexLETSTrueTypeFontInstaller is 5.
            /// </summary>
            IndexLETSTrueTypeFontInstaller,
            /// <summary>
            /// IndexLETSEmojiFontInstaller is 6.
            /// </summary>
            IndexLETSEmojiFontInstaller,
            /// <summary>
            /// IndexLETSFontUninstaller is 7; here each provider's uninstaller sits right after its
            /// installers, whereas Tool groups all uninstallers from 30.
            /// </summary>
            IndexLETSFontUninstaller,
            /// <summary>
            /// IndexIwataLETSOpenTypeFontInstaller is 8.
            /// </summary>
            IndexIwataLETSOpenTypeFontInstaller,
            /// <summary>
            /// IndexIwataLETSTrueTypeFontInstaller is 9.
            /// </summary>
            IndexIwataLETSTrueTypeFontInstaller,
            /// <summary>
            /// IndexIwataLETSFontUninstaller is 10.
            /// </summary>
            IndexIwataLETSFontUninstaller,
            /// <summary>
            /// Motoya comes before Housei here, the reverse of their order in Tool and LETSType;
            /// IndexMotoyaLETSOpenTypeFontInstaller is 11.
            /// </summary>
            IndexMotoyaLETSOpenTypeFontInstaller,
            /// <summary>
            /// IndexMotoyaLETSTrueTypeFontInstaller is 12.
            /// </summary>
            IndexMotoyaLETSTrueTypeFontInstaller,
            /// <summary>
            /// IndexMotoyaLETSFontUninstaller is 13.
            /// </summary>
            IndexMotoyaLETSFontUninstaller,
            /// <summary>
            /// Housei has only a TrueType installer slot, at 14.
            /// </summary>
            IndexHouseiLETSTrueTypeFontInstaller,
            /// <summary>
            /// IndexHouseiLETSFontUninstaller is 15.
            /// </summary>
            IndexHouseiLETSFontUninstaller,
            /// <summary>
            /// IndexMonotypeLETSOpenTypeFontInstaller is 16.
            /// </summary>
            IndexMonotypeLETSOpenTypeFontInstaller,
            /// <summary>
            /// IndexMonotypeLETSTrueTypeFontInstaller is 17.
            /// </summary>
            IndexMonotypeLETSTrueTypeFontInstaller,
            /// <summary>
            /// IndexMonotypeLETSFontUninstaller is 18.
            /// </summary>
            IndexMonotypeLETSFontUninstaller,
            /// <summary>
            /// IndexLETSGlyfPick is 19, placed after the Monotype entries rather than next to
            /// IndexReface at 3.
            /// </summary>
            IndexLETSGlyfPick,
            /// <summary>
            /// IndexInstallFontCatalogPartition is 20.
            /// </summary>
            IndexInstallFontCatalogPartition,
            /// <summary>
            /// IndexShowashotaiLETSOpenTypeFontInstaller is 21.
            /// </summary>
            IndexShowashotaiLETSOpenTypeFontInstaller,
            /// <summary>
            /// IndexShowashotaiLETSTrueTypeFontInstaller is 22.
            /// </summary>
            IndexShowashotaiLETSTrueTypeFontInstaller,
            /// <summary>
            /// IndexShowashotaiLETSFontUninstaller is 23.
            /// </summary>
            IndexShowashotaiLETSFontUninstaller,
            /// <summary>
            /// IndexYoonLETSOpenTypeFontInstaller is 24.
            /// </summary>
            IndexYoonLETSOpenTypeFontInstaller,
            /// <summary>
            /// IndexYoonLETSTrueTypeFontInstaller is 25.
            /// </summary>
            IndexYoonLETSTrueTypeFontInstaller,
            /// <summary>
            /// IndexYoonLETSFontUninstaller is 26, the last slot, so URLIndex has 27 members.
            /// </summary>
            IndexYoonLETSFontUninstaller
        }

        /// <summary>アップデートの種類</summary>
        public enum UpdateType
        {
            /// <summary>LETS アプリ</summary>
            LETSApp,
            /// <summary>ツール(LETS雷神・LETS風神・FontACE)</summary>
            Tool,
            /// <summary>情報</summary>
            Info,
            /// <summary>Balloon Notification</summary>
            Balloon,
            /// <summary>同期</summary>
            Synchro,
            /// <summary>「LETSアプリ」ダウンロード</summary>
            LETSAppDl,
            /// <summary>ツールダウンロード</summary>
            ToolDl,
            /// <summary>期限切れ当日通知</summary>
            ExpiredAlert,
            /// <summary>期限当日通知</summary>
            TodayAlert,
            /// <summary>期限前通知</summary>
            SoonToBeExpierdAlert
        }

        /// <summary>反映のタイプ</summary>
        public enum ApplyType
        {
            /// <summary>LETSキー入力</summary>
            LETSKeyInput = -1,
            /// <summary>無効</summary>
            DeActivate,
            /// <summary>有効</summary>
            Activate,
            /// <summary>有効化の確認</summary>
            ActivateConfirmation
        }
    }
}
