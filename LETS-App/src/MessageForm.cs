/*
 * A borderless, always-on-top popup that shows one notification's text as a link and opens its URL
 * when the link is clicked. It starts fully transparent at the bottom right of the primary
 * screen's working area. The caller fades it in with mSetOpacity and slides it with mMoveForm, and
 * must assign TargetNotification before showing it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LETSApp
{
    /// <summary>
    /// LETS からのお知らせの通知ウィンドウ（画面右下から MessageFormList でスライド表示）。
    /// 内容をクリックするとお知らせの URL を開く。
    /// </summary>
    public class MessageForm : Form
    {
        private NotificationModel mNotification;
        private int mNotificationIndex = 0;

        private IContainer components = null;
        private LinkLabel lnkInfo;
        private Button btnClose;

        public MessageForm()
        {
            InitializeComponent();
            // 画面右下（通知ウィンドウ 1 段分の高さ）
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            // The right edge lines up with the working area's right edge. The top sits
            // MESSAGE_WINDOW_VMARGIN above the bottom, shifted down by MESSAGE_WINDOW_VADJUST.
            // Width is read after InitializeComponent, so it reflects the designer's client size.
            Location = new Point(area.Right - Width, area.Bottom - Const.MESSAGE_WINDOW_VMARGIN + Const.MESSAGE_WINDOW_VADJUST);
        }

        /// <summary>表示するお知らせ</summary>
        public NotificationModel TargetNotification
        {
            get { return mNotification; }
            // The value must not be null, because its info text is copied into the link label
            // straight away.
            set
            {
                mNotification = value;
                lnkInfo.Text = value.info;
            }
        }

        /// <summary>表示位置の番号</summary>
        public int SetNotificationIndex
        {
            set { mNotificationIndex = value; }
        }

        public void mSetOpacity(double inOpacity)
        {
            Opacity = inOpacity;
        }

        public void mMoveForm(int inX, int inY)
        {
            // The offsets are added to the current location, so calls accumulate: calling with (0,
            // -10) three times moves the window 30 pixels up.
            Location = new Point(Location.X + inX, Location.Y + inY);
        }

        private void lnkInfo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // mNotification is read without a null check, so TargetNotification must already be
            // set. A null or empty URL makes the click do nothing.
            if (!string.IsNullOrEmpty(mNotification.url))
            {
                HideForm.mOpenURL(mNotification.url);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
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

        private void InitializeComponent()
        {
            this.lnkInfo = new System.Windows.Forms.LinkLabel();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lnkInfo
            // 
            this.lnkInfo.Location = new System.Drawing.Point(6, 4);
            this.lnkInfo.Name = "lnkInfo";
            this.lnkInfo.Size = new System.Drawing.Size(348, 30);
            this.lnkInfo.TabIndex = 0;
            this.lnkInfo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkInfo_LinkClicked);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(254, 36);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(100, 22);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "閉じる";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // MessageForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(360, 64);
            this.ControlBox = false;
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.lnkInfo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "MessageForm";
            this.Opacity = 0D;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "LETS からのお知らせ";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
