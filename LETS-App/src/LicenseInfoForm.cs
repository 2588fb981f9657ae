/*
 * Shows the license name and account name for one LETS type, read from the native library when the
 * form loads. The caller must assign SetLETSType before the form is shown; otherwise the query
 * runs with Undefined.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace LETSApp
{
    /// <summary>
    /// インストール時にアクティベートした LETS のライセンス情報を表示する。
    /// </summary>
    public class LicenseInfoForm : Form
    {
        private Const.LETSType mLETSType = Const.LETSType.Undefined;

        private IContainer components = null;
        private Label lblLicense;
        private Button btnOK;

        public LicenseInfoForm()
        {
            InitializeComponent();
        }

        /// <summary>表示する LETS</summary>
        public Const.LETSType SetLETSType
        {
            set { mLETSType = value; }
        }

        private void LicenseInfoForm_Load(object sender, EventArgs e)
        {
            SLicenseInfo info = new SLicenseInfo();
            // A negative return value counts as failure. Zero or any positive value counts as
            // success and the struct fields are used.
            int ret = new FLAXLibWrapper().libfGetLicenseInfo(mLETSType, ref info);
            if (ret < 0)
            {
                // On failure the label shows only the error code, so the user never sees partly
                // filled details.
                lblLicense.Text = string.Format("エラーが発生しました（エラーコード{0}）。", ret);
                return;
            }
            // The struct holds the names as byte buffers, which Util.ByteToString converts. The
            // LETS type is printed by its enum name.
            lblLicense.Text = "LETS: " + mLETSType + "\n"
                + "ライセンス名: " + Util.ByteToString(info.mLicenseName) + "\n"
                + "アカウント名: " + Util.ByteToString(info.mAccountName);
        }

        private void btnOK_Click(object sender, EventArgs e)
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
            this.lblLicense = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblLicense
            // 
            this.lblLicense.Location = new System.Drawing.Point(20, 20);
            this.lblLicense.Name = "lblLicense";
            this.lblLicense.Size = new System.Drawing.Size(400, 80);
            this.lblLicense.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(320, 110);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(100, 25);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // LicenseInfoForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(440, 150);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblLicense);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LicenseInfoForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ライセンス情報";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.LicenseInfoForm_Load);
            this.ResumeLayout(false);
        }
    }
}
