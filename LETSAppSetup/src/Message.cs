/*
 * Holds the fixed Japanese message texts, error codes, button labels and tool display names the
 * app shows, plus two helpers that bring a message box in front of other windows. Show and
 * ErrorShow each create an invisible, borderless form centered on screen, show it, switch its
 * TopMost flag off and back on, and pass it as the owner of a MessageBox whose caption is
 * Const.APP_NAME; the form is disposed once the box closes. Show takes the buttons and icon from
 * the caller, while ErrorShow always uses a single OK button with the error icon. Some texts carry
 * slots: {0} in MSG_M9 and MSG_M21, and ＜LETS名＞ and XX in the IDS_ alerts, which are the same
 * strings as Const.FUJIN_MESSAGE_LETS_NAME_OLD and FUJIN_MESSAGE_DAYS_OLD.
 */
using System.Windows.Forms;


namespace LETSApp
{
    /// <summary>
    /// All members are const strings or static methods, so callers use the type name and never need
    /// an instance.
    /// </summary>
    public class Message
    {
        /// <summary> このバージョンのシステムで使用することはできません。 </summary>
        public const string MSG_M1 = "このバージョンのシステムで使用することはできません。";

        /// <summary> すでに他のユーザーが使用中です。 </summary>
        public const string MSG_M2 = "すでに他のユーザーが使用中です。";

        /// <summary> 管理者権限で実行してください。 </summary>
        public const string MSG_M3 = "管理者権限で実行してください。";

        /// <summary> 有効にできませんでした。 </summary>
        public const string MSG_M5 = "有効にできませんでした。";

        /// <summary>インストール可能なライセンス数が契約の上限に達しているか、\nまたは、有効期限が切れています。\nご契約内容をご確認ください。</summary>
        public const string MSG_M6 = "インストール可能なライセンス数が契約の上限に達しているか、\nまたは、有効期限が切れています。\nご契約内容をご確認ください。";

        /// <summary> 通信エラーが発生しました。 </summary>
        public const string MSG_M7 = "通信エラーが発生しました。";

        /// <summary> エラーが発生しました。 </summary>
        public const string MSG_M8 = "エラーが発生しました。";

        /// <summary> エラーが発生しました（エラーコード{0}）。 </summary>
        public const string MSG_M9 = "エラーが発生しました（エラーコード{0}）。";

        /// <summary>「新しい「LETS アプリ」が見つかりました。\nダウンロードして更新します。\n\n[キャンセル]を選択した場合は「LETS アプリ」が\n終了します。</summary>
        public const string MSG_M11 = "新しい「LETS アプリ」が見つかりました。\nダウンロードして更新します。\n\n[キャンセル]を選択した場合は「LETS アプリ」が\n終了します。";

        /// <summary>「LETS アプリ」をダウンロード中...</summary>
        public const string MSG_M12 = "「LETS アプリ」をダウンロード中...";

        /// <summary>利用が無効になりました。</summary>
        public const string MSG_M13 = "利用が無効になりました。";

        /// <summary>フォントをアンインストールしてください。</summary>
        public const string MSG_M14 = "フォントをアンインストールしてください。";

        /// <summary>すべてのLETS が無効にされたので、LETS ソフトウェアをアンインストールします。</summary>
        public const string MSG_M15 = "すべてのLETS が無効にされたので、LETS ソフトウェアをアンインストールします。";

        /// <summary>本当に無効にしますか？</summary>
        public const string MSG_M16 = "本当に無効にしますか？";

        /// <summary> ライセンス有効期限を過ぎています。 </summary>
        public const string MSG_M17 = "ライセンス有効期限を過ぎています。";

        /// <summary> LETS からのお知らせは何もありません。 </summary>
        public const string MSG_M18 = "LETS からのお知らせは何もありません。";

        /// <summary> 既に起動しています。 </summary>
        public const string MSG_M19 = "既に起動しています。";

        /// <summary>「新しいツールが見つかりました。\nダウンロードして更新します。\n\n[キャンセル]を選択した場合は「LETS アプリ」が\n終了します。</summary>
        public const string MSG_M20 = "新しいツールが見つかりました。\nダウンロードして更新します。\n\n[キャンセル]を選択した場合は「LETS アプリ」が\n終了します。";

        /// <summary> 更新されたツールをダウンロード中... </summary>
        public const string MSG_M20_2 = "更新されたツールをダウンロード中...";

        /// <summary> 必要なファイルが見つかりません。\n「LETS アプリ」を再インストールしてください。</summary>
        public const string MSG_FILE_NO_EXIST = "必要なファイルが見つかりません。\n「LETS アプリ」を再インストールしてください。";

        /// <summary>
        /// 古いバージョンの「LETS FontACE」をアンインストールできませんでした。\n別の管理者で「LETS FontACE」をアンインストールしてください。
        /// </summary>
        public const string MSG_OLD_FontACE_Installed_OtherUser = "古いバージョンの「LETS FontACE」をアンインストールできませんでした。\n別の管理者で「LETS FontACE」をアンインストールしてください。";

        /// <summary>
        /// 古いバージョンの「LETS FontACE」がインストールされています。\n[OK]を押すと、アンインストールして処理を続行します。\n※ アンインストールすると、現在の「LETS FontACE」の設定は全て失われます。
        /// </summary>
        public const string MSG_OLD_FontACE_UnInstall = "古いバージョンの「LETS FontACE」がインストールされています。\n[OK]を押すと、アンインストールして処理を続行します。\n※ アンインストールすると、現在の「LETS FontACE」の設定は全て失われます。";

        /// <summary>引数エラー</summary>
        public const string ERR_50 = "引数エラー";

        /// <summary>メモリフルエラー</summary>
        public const string ERR_108 = "メモリフルエラー";

        /// <summary>ライセンスが有効ではないLETSがある</summary>
        public const string CODE_50006 = "50006";

        /// <summary>ユーザが管理者でない</summary>
        public const string CODE_50103 = "50103";

        /// <summary>フォント アンインストーラーの起動に失敗しました</summary>
        public const string CODE_50105 = "50105";

        /// <summary>メモリフル</summary>
        public const string CODE_50108 = "50108";

        /// <summary>ツールを更新できます</summary>
        public const string MSG_UPDATE_TOOL = "ツールを更新できます。";

        /// <summary>LETS管理サーバに同期します。</summary>
        public const string MSG_SYNCHRO_MESSAGE = "LETS 管理サーバと同期します。";

        /// <summary>ライセンスを管理サーバと同期するボタン名</summary>
        public const string MSG_SYNCHRO_BUTTON = "同期";

        /// <summary>同期済み</summary>
        public const string MSG_M20_SYNC = "同期済みです。";

        /// <summary>アプリケーションが実行中</summary>
        public const string MSG_M21 = "「{0}」が動作中です。終了してください。";

        /// <summary>「LETS アプリ」を更新</summary>
        public const string MSG_M22 = "「LETS アプリ」を更新できます。";

        /// <summary>同期が完了しました。</summary>
        public const string MSG_M23 = "同期が完了しました。";

        /// <summary>LETS FontACE</summary>
        public const string TOOL_NAME_LETSFontACE = "LETS FontACE";

        /// <summary>GlyfPick</summary>
        public const string TOOL_NAME_GlyfPick = "GlyfPick";

        /// <summary>LETS OpenType インストーラ</summary>
        public const string TOOL_NAME_FWLETSOpenTypeInstaller = "LETSOpenTypeインストーラ";

        /// <summary>LETS TrueType インストーラ</summary>
        public const string TOOL_NAME_FWLETSTrueTypeInstaller = "LETSTrueTypeインストーラ";

        /// <summary>LETS 絵文字フォント インストーラ</summary>
        public const string TOOL_NAME_FWLETSEmojiInstaller = "LETS絵文字フォントインストーラ";

        /// <summary>LETS アンインストーラ</summary>
        public const string TOOL_NAME_FWLETSUninstaller = "LETSアンインストーラ";

        /// <summary>イワタ LETS OpenType インストーラ</summary>
        public const string TOOL_NAME_IwataLETSOpenTypeInstaller = "イワタLETSOpenTypeインストーラ";

        /// <summary>イワタ LETS TrueType インストーラ</summary>
        public const string TOOL_NAME_IwataLETSTryeTypeInstaller = "イワタLETSTrueTypeインストーラ";

        /// <summary>イワタ LETS アンインストーラ</summary>
        public const string TOOL_NAME_IwataLETSUninstaller = "イワタLETSアンインストーラ";

        /// <summary>方正 LETS TrueType インストーラ</summary>
        public const string TOOL_NAME_HouseiLETSTryeTypeInstaller = "方正LETSTrueTypeインストーラ";

        /// <summary>方正 LETS アンインストーラ</summary>
        public const string TOOL_NAME_HouseiLETSUninstaller = "方正LETSアンインストーラ";

        /// <summary>モトヤ LETS OpenType インストーラ</summary>
        public const string TOOL_NAME_MotoyaLETSOpenTypeInstaller = "モトヤLETSOpenTypeインストーラ";

        /// <summary>モトヤ LETS TrueTypeインストーラ</summary>
        public const string TOOL_NAME_MotoyaLETSTryeTyepInstaller = "モトヤLETSTrueTypeインストーラ";

        /// <summary>モトヤ LETS アンインストーラ</summary>
        public const string TOOL_NAME_MotoyaLETSUninstaller = "モトヤLETSアンインストーラ";

        /// <summary>Monotype LETS OpenType インストーラ</summary>
        public const string TOOL_NAME_MonotypeLETSOpenTypeInstaller = "MonotypeLETSOpenTypeインストーラ";

        /// <summary>Monotype LETS TrueType インストーラ</summary>
        public const string TOOL_NAME_MonotypeLETSTrueTypeInstaller = "MonotypeLETSTrueTypeインストーラ";

        /// <summary>Monotype LETS アンインストーラ</summary>
        public const string TOOL_NAME_MonotypeLETSUninstaller = "MonotypeLETSアンインストーラ";

        /// <summary> 昭和書体 LETS OpenType インストーラ</summary>
        public const string TOOL_NAME_ShowashotaiLETSOpenTypeInstaller = "ShowashotaiLETSOpenTypeインストーラ";

        /// <summary>昭和書体 LETS TrueType インストーラ </summary>
        public const string TOOL_NAME_ShowashotaiLETSTrueTypeInstaller = "ShowashotaiLETSTrueTypeインストーラ";

        /// <summary> 昭和書体 LETS アンインストーラ</summary>
        public const string TOOL_NAME_ShowashotaiLETSUninstaller = "ShowashotaiLETSアンインストーラ";

        /// <summary>ライセンス有効期限を過ぎています。</summary>
        public const string IDS_EXPIRED_ALERT = "＜LETS名＞ のライセンス有効期限を過ぎています。";

        /// <summary>ライセンス有効期限です。</summary>
        public const string IDS_EXPIRED_TODAY_ALERT = "＜LETS名＞ のライセンス有効期限です。";

        /// <summary>ライセンス有効期限まで XX 日です。</summary>
        public const string IDS_SOON_TO_BE_EXPIRED_ALERT = "＜LETS名＞ のライセンス有効期限まで XX 日です。";

        /// <summary>アンインストール</summary>
        public const string MSG_UNINSTALL_BTN = "アンインストール";

        /// <summary>閉じる</summary>
        public const string MSG_CLOSE_BTN = "閉じる";

        /// <summary>Okボタン</summary>
        public const string MSG_OK_BTN = "OK";

        /// <summary> キャンセルボタン</summary>
        public const string MSG_CANCEL_BTN = "キャンセル";

        /// <summary>YOON LETS フォントインストーラ</summary>
        public const string TOOL_NAME_YoonLETSOpenTypeInstaller = "YOONLETSOpenTypeインストーラ";

        /// <summary>YOON LETS TrueType インストーラ</summary>
        public const string TOOL_NAME_YoonLETSTrueTypeInstaller = "YOONLETSTrueTypeインストーラ";

        /// <summary>YOON LETS アンインストーラ</summary>
        public const string TOOL_NAME_YoonLETSUninstaller = "YOONLETSアンインストーラ";

        /// <summary>[LETS アプリ（過去に白舟フォントをインストールしたお客さま用）] / 2019-06-24前(告知日)が白舟使用可能</summary>
        public const string MSG_M24 = "2019年6月24日をもって、白舟書体フォント・万葉シリーズフォントは\r\n使用できなくなります。\r\n\r\n2019年6月24日までにアンインストールをお願い致します。";

        /// <summary>[LETS アプリ（過去に白舟フォントをインストールしたお客さま用）] / 2019-06-25以後(サポート終了日)が白舟使用不可</summary>
        public const string MSG_M25 = "2019年6月24日をもって、白舟書体フォント・万葉シリーズフォントは\r\n使用できなくなりました。\r\n\r\nアンインストールをお願い致します。";

        /// <summary>[LETS アプリ] / 2019-07-01以後(アンインストール日)を経過したら</summary>
        public const string MSG_M26 = "2019年6月24日をもって、白舟コレクション・万葉シリーズ\r\nフォントは使用できなくなりました。\r\n白舟コレクション・万葉シリーズフォントをアンインストール\r\n致しました。";

        /// <summary> メッセージボックス（自動アンインストール実施前）</summary>
        public const string MSG_M27 = "白舟書体フォント・万葉シリーズフォントの\nアンインストールを開始します。";

        /// <summary>
        /// FontACEのバージョンが最新でないためFontACEを起動\nできません
        /// </summary>
        public const string MSG_M28 = "FontACEのバージョンが最新でないためFontACEを起動\nできません。\n\nこのままお待ちいただくと、2時間以内にアップデート案内が\n表示されますのでアップデートしてください。\nまたは、最新のスタートキットにて上書きインストール\r\nしてください。";

        /// <summary>
        /// MSG_M29 has the same wording as MSG_M11 except that the declining button is named いいえ
        /// instead of キャンセル, so the text matches a box whose buttons carry that label.
        /// </summary>
        public const string MSG_M29 = "新しい「LETS アプリ」が見つかりました。\nダウンロードして更新します。\n\n[いいえ]を選択した場合は、「LETS アプリ」が\n終了します。";

        /// <summary>
        /// MSG_M30 pairs with MSG_M20 in the same way, naming いいえ instead of キャンセル as the choice
        /// that ends the app.
        /// </summary>
        public const string MSG_M30 = "新しいツールが見つかりました。\nダウンロードして更新します。\n\n[いいえ]を選択した場合は、「LETS アプリ」が\n終了します。";

        /// <summary>ライセンスが有効ではないLETSがあるため、起動できません。</summary>
        public const string MSG_M31 = "ライセンスが有効ではないLETSがあるため、起動できません。";

        /// <summary>
        /// メッセージボックス呼出
        /// </summary>
        public static DialogResult Show(string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // This starting value is always replaced by the box's answer before the method
            // returns; if creating the form or showing the box throws, the exception propagates
            // and nothing is returned.
            DialogResult result = DialogResult.OK;

            // The using block disposes the hidden owner form as soon as the box closes, so each
            // call leaves no window behind, even when the box call throws.
            using (Form dummyForm = new Form())
            {
                //ウィンドウを非表示にする
                dummyForm.Opacity = 0.0;
                //ボーダーなし
                dummyForm.ControlBox = false;
                //タスクバーに表示しない
                dummyForm.ShowInTaskbar = false;
                //ウィンドウの表示位置を画面中央に
                dummyForm.StartPosition = FormStartPosition.CenterScreen;
                //表示
                dummyForm.Show();
                //フォームを最前面に表示する。
                //メッセージボックスの最前面表示に使用する
                dummyForm.TopMost = false;
                // Switching TopMost off and then on makes a real change to the flag even if the
                // form already had it set, so the owner form and the box it owns are brought above
                // other applications' windows.
                dummyForm.TopMost = true;
                // The hidden form is passed as owner so the box is modal to it and stays above it;
                // the caption is always Const.APP_NAME, whatever the text.
                result = System.Windows.Forms.MessageBox.Show(dummyForm, text, Const.APP_NAME,
                    buttons, icon);
            }
            // Returns the button the user pressed, for example DialogResult.Cancel when キャンセル is
            // chosen in an OKCancel box.
            return result;
        }

        /// <summary>
        /// メッセージボックス 原因不明エラー呼出
        /// </summary>
        /// <param name="text">タイトル文言</param>
        public static DialogResult ErrorShow(string text)
        {
            // As in Show, this value is overwritten by the box's answer on every path that returns
            // normally.
            DialogResult result = DialogResult.OK;

            // The owner form is built and disposed here exactly as in Show, so both helpers give
            // the same placement and front-most behavior.
            using (Form dummyForm = new Form())
            {
                //ウィンドウを非表示にする
                dummyForm.Opacity = 0.0;
                //ボーダーなし
                dummyForm.ControlBox = false;
                //タスクバーに表示しない
                dummyForm.ShowInTaskbar = false;
                //ウィンドウの表示位置を画面中央に
                dummyForm.StartPosition = FormStartPosition.CenterScreen;
                //表示
                dummyForm.Show();
                //フォームを最前面に表示する。
                //メッセージボックスの最前面表示に使用する
                dummyForm.TopMost = false;
                // The same off-then-on switch as in Show forces the topmost flag to take effect
                // again before the box appears.
                dummyForm.TopMost = true;
                // Buttons and icon are fixed to a single OK with the error icon, so the caller
                // only supplies the text.
                result = System.Windows.Forms.MessageBox.Show(dummyForm, text, Const.APP_NAME,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // With only an OK button the result is normally DialogResult.OK, and callers can
            // ignore it.
            return result;
        }

    }
}
