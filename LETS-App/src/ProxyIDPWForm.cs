/*
 * Prompts for a proxy user name and password. The text boxes and the remember checkbox are public
 * so the caller can read them after the dialog ends. OK and Cancel set DialogResult, and Enter and
 * Esc map to them.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace LETSApp
{
    /// <summary>
    /// プロキシ認証のユーザー名とパスワードを入力する。
    /// </summary>
    public class ProxyIDPWForm : Form
    {
        private IContainer components = null;
        private Label lblMessage;
        private Label lblUserName;
        private Label lblPassword;
        public TextBox userName;
        /// <summary>
        /// The password box masks its display with '*', but its Text property returns the typed
        /// value.
        /// </summary>
        public TextBox password;
        public CheckBox remember;
        private Button btnOK;
        private Button btnCancel;

        public ProxyIDPWForm()
        {
            InitializeComponent();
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
            this.lblUserName = new System.Windows.Forms.Label();
            this.lblPassword = new System.Windows.Forms.Label();
            this.userName = new System.Windows.Forms.TextBox();
            this.password = new System.Windows.Forms.TextBox();
            this.remember = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(12, 9);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(320, 18);
            this.lblMessage.TabIndex = 0;
            this.lblMessage.Text = "プロキシサーバーの認証が必要です。";
            // 
            // lblUserName
            // 
            this.lblUserName.Location = new System.Drawing.Point(12, 38);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(90, 18);
            this.lblUserName.TabIndex = 1;
            this.lblUserName.Text = "ユーザー名";
            // 
            // userName
            // 
            this.userName.Location = new System.Drawing.Point(108, 35);
            this.userName.Name = "userName";
            this.userName.Size = new System.Drawing.Size(224, 19);
            this.userName.TabIndex = 2;
            // 
            // lblPassword
            // 
            this.lblPassword.Location = new System.Drawing.Point(12, 66);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(90, 18);
            this.lblPassword.TabIndex = 3;
            this.lblPassword.Text = "パスワード";
            // 
            // password
            // 
            this.password.Location = new System.Drawing.Point(108, 63);
            this.password.Name = "password";
            this.password.PasswordChar = '*';
            this.password.Size = new System.Drawing.Size(224, 19);
            this.password.TabIndex = 4;
            // 
            // remember
            // 
            this.remember.Location = new System.Drawing.Point(108, 90);
            this.remember.Name = "remember";
            this.remember.Size = new System.Drawing.Size(224, 20);
            this.remember.TabIndex = 5;
            this.remember.Text = "パスワードを記憶する";
            this.remember.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(126, 120);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(100, 25);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(232, 120);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 25);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // ProxyIDPWForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(344, 157);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.remember);
            this.Controls.Add(this.password);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.userName);
            this.Controls.Add(this.lblUserName);
            this.Controls.Add(this.lblMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProxyIDPWForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "プロキシ認証";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
