/*
 * Shows the names of fonts that have an updated version and asks whether to keep being reminded.
 * The owner fills the list through SetUpdateInfoList before showing the form. The form has no
 * control box, so OK is the only way to close it. OK hands the checkbox choice to the owner, which
 * must be a HideForm, and then closes the window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace LETSApp
{
    /// <summary>
    /// 更新版のあるフォントの案内。閉じるときの選択（リマインドする・しない）はオーナーの HideForm が保存する。
    /// </summary>
    public class FontUpdateInfoForm : Form
    {
        private IContainer components = null;
        private Label lblMessage;
        private ListBox lstFont;
        private CheckBox chkDontRemind;
        private Button btnOK;

        public FontUpdateInfoForm()
        {
            InitializeComponent();
        }

        /// <summary>更新版のあるフォントの一覧を設定します。</summary>
        public List<string> SetUpdateInfoList
        {
            set
            {
                // Clearing first makes a second assignment replace the list instead of appending
                // to it.
                lstFont.Items.Clear();
                lstFont.Items.AddRange(value.ToArray());
            }
        }

        /// <summary>
        /// Owner must be a HideForm when OK is pressed, because the cast runs unconditionally. The
        /// reminder choice is stored before Close.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            ((HideForm)Owner).mUpdateFontUpdateInfoFile(chkDontRemind.Checked ? Const.Remind.DontRemind : Const.Remind.Remind);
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
            this.lblMessage = new System.Windows.Forms.Label();
            this.lstFont = new System.Windows.Forms.ListBox();
            this.chkDontRemind = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(12, 9);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(460, 30);
            this.lblMessage.TabIndex = 0;
            this.lblMessage.Text = "次のフォントの更新版があります。フォントを再インストールしてください。";
            // 
            // lstFont
            // 
            this.lstFont.Location = new System.Drawing.Point(12, 42);
            this.lstFont.Name = "lstFont";
            this.lstFont.Size = new System.Drawing.Size(460, 134);
            this.lstFont.TabIndex = 1;
            // 
            // chkDontRemind
            // 
            this.chkDontRemind.Location = new System.Drawing.Point(12, 186);
            this.chkDontRemind.Name = "chkDontRemind";
            this.chkDontRemind.Size = new System.Drawing.Size(300, 20);
            this.chkDontRemind.TabIndex = 2;
            this.chkDontRemind.Text = "今後この案内を表示しない";
            this.chkDontRemind.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(372, 184);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(100, 25);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // FontUpdateInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(484, 221);
            this.ControlBox = false;
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.chkDontRemind);
            this.Controls.Add(this.lstFont);
            this.Controls.Add(this.lblMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "FontUpdateInfoForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "LETS アプリ";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
