/*
 * Lists notifications and lets the user open the selected one's URL, or ask the owner HideForm to
 * delete it. The owner fills the list through SetNotificationList and can assign it again to
 * refresh the display. The form never removes items itself: its only change to the list is the
 * Clear in that setter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace LETSApp
{
    /// <summary>
    /// LETS からのお知らせの一覧。お知らせの URL を開き、削除はオーナーの HideForm に依頼する。
    /// </summary>
    public class LETSInfoForm : Form
    {
        private IContainer components = null;
        private ListBox lstNotification;
        private Button btnOpen;
        private Button btnDelete;
        private Button btnClose;

        public LETSInfoForm()
        {
            InitializeComponent();
        }

        /// <summary>お知らせの一覧を設定（再設定で表示を更新）します。</summary>
        public List<NotificationModel> SetNotificationList
        {
            // Clear then AddRange replaces the contents, so an owner that deletes a notification
            // must assign the updated list here to make it disappear.
            set
            {
                lstNotification.Items.Clear();
                lstNotification.Items.AddRange(value.ToArray());
            }
        }

        /// <summary>
        /// Both the Open button and a double-click on the list run this handler. It does nothing
        /// when no item is selected, or when the selected item has a null or empty URL.
        /// </summary>
        private void btnOpen_Click(object sender, EventArgs e)
        {
            NotificationModel model = lstNotification.SelectedItem as NotificationModel;
            if (model != null && !string.IsNullOrEmpty(model.url))
            {
                HideForm.mOpenURL(model.url);
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            // Only a NotificationModel selection is forwarded to the owner. The displayed list
            // stays as it is until the owner reassigns SetNotificationList.
            NotificationModel model = lstNotification.SelectedItem as NotificationModel;
            if (model != null)
            {
                ((HideForm)Owner).NotificationDelete(model);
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
            this.lstNotification = new System.Windows.Forms.ListBox();
            this.btnOpen = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lstNotification
            // 
            this.lstNotification.Location = new System.Drawing.Point(12, 12);
            this.lstNotification.Name = "lstNotification";
            this.lstNotification.Size = new System.Drawing.Size(460, 196);
            this.lstNotification.TabIndex = 0;
            this.lstNotification.DoubleClick += new System.EventHandler(this.btnOpen_Click);
            // 
            // btnOpen
            // 
            this.btnOpen.Location = new System.Drawing.Point(160, 220);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(100, 25);
            this.btnOpen.TabIndex = 1;
            this.btnOpen.Text = "開く";
            this.btnOpen.UseVisualStyleBackColor = true;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(266, 220);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(100, 25);
            this.btnDelete.TabIndex = 2;
            this.btnDelete.Text = "削除";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(372, 220);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(100, 25);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "閉じる";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // LETSInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(484, 257);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnOpen);
            this.Controls.Add(this.lstNotification);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LETSInfoForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "LETS からのお知らせ";
            this.ResumeLayout(false);
        }
    }
}
