/*
 * The OK-only counterpart of ModelessForm: it shows a message, and its single button sets mOKState
 * and hides the form. The caller polls mGetOKState and then closes the form itself. OK is the
 * accept button, so Enter triggers it as well.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace LETSApp
{
    /// <summary>
    /// OK ボタンだけのモードレスダイアログ。呼出し元は OK が押されるまで DoEvents で待ち、自分で Close する。
    /// </summary>
    public class ModelessFormOK : Form
    {
        private bool mOKState = false;

        private IContainer components = null;
        private Label lblMessage;
        private Button btnOK;

        public ModelessFormOK()
        {
            InitializeComponent();
        }

        /// <summary>表示するメッセージを設定します。</summary>
        public void mSetMessage(string inMessage)
        {
            lblMessage.Text = inMessage;
        }

        /// <summary>OK が押されたか</summary>
        public bool mGetOKState
        {
            get { return mOKState; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The flag is never reset, so one instance reports a single acknowledgement. Hide
            // keeps the form alive for the caller to read it.
            mOKState = true;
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
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(20, 20);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(400, 100);
            this.lblMessage.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(170, 130);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(100, 25);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // ModelessFormOK
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(440, 170);
            this.ControlBox = false;
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ModelessFormOK";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "LETS アプリ";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
