/*
 * A modeless prompt whose buttons record which one was pressed and hide the form instead of
 * closing it. The caller polls mGetOKState and mGetCancelState and closes the form itself. The OK
 * button starts hidden and becomes visible only through mSetupModelessDisplay or the before-days
 * branch of mSetupHakusyuDlg. The cancel button is always visible, and its caption depends on
 * which setup method ran.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace LETSApp
{
    /// <summary>
    /// OK・キャンセルのモードレスダイアログ。表示の設定がなければキャンセルボタンだけを表示する。
    /// 呼出し元はどちらかが押されるまで DoEvents で待ち、自分で Close する。
    /// </summary>
    public class ModelessForm : Form
    {
        /// <summary>ボタンの表示</summary>
        public enum ModelessDisplay
        {
            /// <summary>OK・キャンセル</summary>
            OkCancel,
            /// <summary>更新・キャンセル</summary>
            UpdateCancel
        }

        /// <summary>白舟廃止の案内時期</summary>
        public enum HakusyuDays
        {
            /// <summary>サポート終了日前</summary>
            kBeforeDays,
            /// <summary>サポート終了日以後</summary>
            kAfterDays
        }

        /// <summary>
        /// Each flag only ever goes from false to true and nothing resets it, so one instance
        /// answers one prompt.
        /// </summary>
        private bool mOKState = false;
        private bool mCancelState = false;

        private IContainer components = null;
        private Label lblMessage;
        private Button btnOK;
        private Button btnCancel;

        public ModelessForm()
        {
            InitializeComponent();
        }

        /// <summary>表示するメッセージを設定します。</summary>
        public void mSetMessage(string inMessage)
        {
            lblMessage.Text = inMessage;
        }

        /// <summary>ボタンの表示を設定します。</summary>
        public void mSetupModelessDisplay(ModelessDisplay inDisplay)
        {
            btnOK.Visible = true;
            // UpdateCancel gives the caption 更新. Any other value, including OkCancel, uses the
            // shared OK caption.
            btnOK.Text = (inDisplay == ModelessDisplay.UpdateCancel) ? "更新" : Message.MSG_OK_BTN;
            btnCancel.Text = Message.MSG_CANCEL_BTN;
        }

        /// <summary>白舟書体フォント・万葉シリーズフォント廃止の案内を設定します。</summary>
        public void mSetupHakusyuDlg(HakusyuDays inDays)
        {
            // Before the support end, OK becomes an uninstall button. In the else branch OK is
            // left untouched, so it stays hidden unless an earlier setup call made it visible.
            if (inDays == HakusyuDays.kBeforeDays)
            {
                lblMessage.Text = Message.MSG_M24;
                btnOK.Visible = true;
                btnOK.Text = Message.MSG_UNINSTALL_BTN;
            }
            else
            {
                // アンインストール日からは自動アンインストール済みの案内
                bool isDeleted = string.Compare(DateTime.Now.ToString("yyyyMMdd"), Const.HAKUSYU_DELETE_DAY) >= 0;
                // Fixed-width yyyyMMdd strings sort in date order. Provided HAKUSYU_DELETE_DAY
                // uses the same format, today's date on or after it selects MSG_M26, and any
                // earlier day selects MSG_M25.
                lblMessage.Text = isDeleted ? Message.MSG_M26 : Message.MSG_M25;
            }
            btnCancel.Text = Message.MSG_CLOSE_BTN;
        }

        /// <summary>OK が押されたか</summary>
        public bool mGetOKState
        {
            get { return mOKState; }
        }

        /// <summary>キャンセルが押されたか</summary>
        public bool mGetCancelState
        {
            get { return mCancelState; }
        }

        /// <summary>キャンセルボタンを表示しているか（どの表示でも表示する）</summary>
        public bool mGetCancelBtnDisp
        {
            // Returns true whatever setup ran, because no code path hides the cancel button.
            get { return true; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            mOKState = true;
            // Hide rather than Close keeps the form and its flags readable by the polling caller
            // after the click.
            Hide();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            mCancelState = true;
            // Hiding here, just as for OK, leaves closing and disposal to the caller.
            Hide();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblMessage = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(20, 20);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(440, 100);
            this.lblMessage.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(250, 130);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(100, 25);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Visible = false;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(360, 130);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 25);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // ModelessForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(480, 170);
            this.ControlBox = false;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ModelessForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "LETS アプリ";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
