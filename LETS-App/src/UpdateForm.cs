/*
 * Shows a borderless, top-most notice window with no taskbar entry, placed at the lower right of
 * the primary screen's working area and fully transparent at first. The caller picks the kind of
 * notice with SetUpdateType, fills licence texts with updateFujinMessage, fades the window in with
 * mSetOpacity and slides it with mMoveForm. OK and Cancel only record DialogResult and close. The
 * caller then reads that result together with GetUpdateType and GetUninstallLETSType.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LETSApp
{
    /// <summary>
    /// 更新・同期・ライセンス有効期限の通知ウィンドウ（画面右下から MessageFormList でスライド表示）。
    /// OK・キャンセルで DialogResult を設定して閉じ、処理は FormClosed で HideForm が行う。
    /// </summary>
    public class UpdateForm : Form
    {
        private int mMessageIndex = 0;
        /// <summary>
        /// GetUpdateType reports LETSApp until SetUpdateType is called.
        /// </summary>
        private Const.UpdateType mUpdateType = Const.UpdateType.LETSApp;
        /// <summary>
        /// Stays Undefined unless SetUninstallLETSType is called; the form itself only hands it
        /// back through GetUninstallLETSType.
        /// </summary>
        private Const.LETSType mUninstallLETSType = Const.LETSType.Undefined;

        private IContainer components = null;
        private Label lblMessage;
        private Button btnOK;
        private Button btnCancel;

        public UpdateForm()
        {
            InitializeComponent();
            // 画面右下（通知ウィンドウ 1 段分の高さ）
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            // Runs after InitializeComponent so Width is already set: with a width of 360 and a
            // working area ending at x = 1920, X is 1560 and the right edge touches the screen
            // edge.
            Location = new Point(area.Right - Width, area.Bottom - Const.MESSAGE_WINDOW_VMARGIN + Const.MESSAGE_WINDOW_VADJUST);
        }

        /// <summary>表示位置の番号</summary>
        public int SetMessageIndex
        {
            set { mMessageIndex = value; }
        }

        /// <summary>通知の種類を設定し、その文言とボタンを表示します。</summary>
        public Const.UpdateType SetUpdateType
        {
            // Both captions are reset first, so a form that is given a new type does not keep the
            // synchro or uninstall caption of the previous one.
            set
            {
                mUpdateType = value;
                btnOK.Text = Message.MSG_OK_BTN;
                btnCancel.Text = Message.MSG_CANCEL_BTN;
                switch (value)
                {
                    case Const.UpdateType.LETSApp:
                    case Const.UpdateType.LETSAppDl:
                        lblMessage.Text = Message.MSG_M22;
                        break;
                    case Const.UpdateType.Tool:
                    case Const.UpdateType.ToolDl:
                        lblMessage.Text = Message.MSG_UPDATE_TOOL;
                        break;
                    case Const.UpdateType.Synchro:
                        lblMessage.Text = Message.MSG_SYNCHRO_MESSAGE;
                        btnOK.Text = Message.MSG_SYNCHRO_BUTTON;
                        break;
                    // The label is left as it was; updateFujinMessage supplies the expiry text
                    // after this.
                    case Const.UpdateType.ExpiredAlert:
                        btnCancel.Text = Message.MSG_UNINSTALL_BTN;
                        break;
                    // Any other type, such as TodayAlert, keeps its label for updateFujinMessage
                    // and offers a close button in place of Cancel.
                    default:
                        btnCancel.Text = Message.MSG_CLOSE_BTN;
                        break;
                }
            }
        }

        public Const.UpdateType GetUpdateType
        {
            get { return mUpdateType; }
        }

        public Const.LETSType SetUninstallLETSType
        {
            set { mUninstallLETSType = value; }
        }

        public Const.LETSType GetUninstallLETSType
        {
            get { return mUninstallLETSType; }
        }

        /// <summary>ライセンス有効期限の文言に LETS 名と残日数を入れます。</summary>
        public void updateFujinMessage(string inLETSName, string inDays)
        {
            // The soon-to-expire text is the fallback for every type other than ExpiredAlert and
            // TodayAlert, so SetUpdateType must run before this method.
            string text = Message.IDS_SOON_TO_BE_EXPIRED_ALERT;
            if (mUpdateType == Const.UpdateType.ExpiredAlert)
            {
                text = Message.IDS_EXPIRED_ALERT;
            }
            else if (mUpdateType == Const.UpdateType.TodayAlert)
            {
                text = Message.IDS_EXPIRED_TODAY_ALERT;
            }
            // Every occurrence of both placeholders is replaced, the LETS name first and then the
            // day count.
            lblMessage.Text = text.Replace(Const.FUJIN_MESSAGE_LETS_NAME_OLD, inLETSName).Replace(Const.FUJIN_MESSAGE_DAYS_OLD, inDays);
        }

        public void mSetOpacity(double inOpacity)
        {
            // InitializeComponent starts Opacity at 0, so the window stays invisible until a
            // caller raises it here.
            Opacity = inOpacity;
        }

        public void mMoveForm(int inX, int inY)
        {
            // The offsets are relative: inY = -5 moves the window 5 pixels up from wherever it is
            // now.
            Location = new Point(Location.X + inX, Location.Y + inY);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Close is needed because setting DialogResult alone does not close a window shown
            // modelessly.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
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
        /// With ControlBox off and no border, the two buttons are the only way to close the window;
        /// StartPosition Manual keeps the Location set in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblMessage = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(6, 4);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(348, 30);
            this.lblMessage.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(148, 36);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(100, 22);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(254, 36);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 22);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // UpdateForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(360, 64);
            this.ControlBox = false;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "UpdateForm";
            this.Opacity = 0D;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "LETS アプリ";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
