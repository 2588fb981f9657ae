namespace LETSApp
{
    partial class HideForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemLETS = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemIwataLETS = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemMotoyaLETS = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemMonotypeLETS = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemHouseiLETS = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemShowashotaiLETS = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemYoonLETS = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemFontACE = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemInfomation = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemUpdateCheck = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemLetsHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemSynchro = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemColse = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // notifyIcon
            // 
            this.notifyIcon.ContextMenuStrip = this.contextMenuStrip;
            this.notifyIcon.Text = "LETS アプリ";
            this.notifyIcon.Visible = true;
            this.notifyIcon.MouseDown += new System.Windows.Forms.MouseEventHandler(this.notifyIcon_Click);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemLETS,
            this.toolStripMenuItemIwataLETS,
            this.toolStripMenuItemMotoyaLETS,
            this.toolStripMenuItemMonotypeLETS,
            this.toolStripMenuItemHouseiLETS,
            this.toolStripMenuItemShowashotaiLETS,
            this.toolStripMenuItemYoonLETS,
            this.toolStripSeparator,
            this.toolStripMenuItemFontACE,
            this.toolStripMenuItemInfomation,
            this.toolStripMenuItemUpdateCheck,
            this.toolStripMenuItemLetsHelp,
            this.toolStripMenuItemSynchro,
            this.ToolStripMenuItemColse});
            this.contextMenuStrip.Name = "contextMenuStrip1";
            this.contextMenuStrip.Size = new System.Drawing.Size(203, 224);
            this.contextMenuStrip.Text = "LETS クイックメニュー";
            this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
            // 
            // toolStripMenuItemLETS
            // 
            this.toolStripMenuItemLETS.Name = "toolStripMenuItemLETS";
            this.toolStripMenuItemLETS.Size = new System.Drawing.Size(202, 22);
            this.toolStripMenuItemLETS.Text = "LETS";
            // 
            // toolStripMenuItemIwataLETS
            // 
            this.toolStripMenuItemIwataLETS.Name = "toolStripMenuItemIwataLETS";
            this.toolStripMenuItemIwataLETS.Size = new System.Drawing.Size(202, 22);
            this.toolStripMenuItemIwataLETS.Text = "イワタ LETS";
            // 
            // toolStripMenuItemMotoyaLETS
            // 
            this.toolStripMenuItemMotoyaLETS.Name = "toolStripMenuItemMotoyaLETS";
            this.toolStripMenuItemMotoyaLETS.Size = new System.Drawing.Size(202, 22);
            this.toolStripMenuItemMotoyaLETS.Text = "モトヤ LETS";
            // 
            // toolStripMenuItemMonotypeLETS
            // 
            this.toolStripMenuItemMonotypeLETS.Name = "toolStripMenuItemMonotypeLETS";
            this.toolStripMenuItemMonotypeLETS.Size = new System.Drawing.Size(202, 22);
            this.toolStripMenuItemMonotypeLETS.Text = "Monotype LETS";
            this.toolStripMenuItemMonotypeLETS.Visible = false;
            // 
            // toolStripMenuItemHouseiLETS
            // 
            this.toolStripMenuItemHouseiLETS.Name = "toolStripMenuItemHouseiLETS";
            this.toolStripMenuItemHouseiLETS.Size = new System.Drawing.Size(202, 22);
            this.toolStripMenuItemHouseiLETS.Text = "方正 LETS";
            // 
            // toolStripMenuItemShowashotaiLETS
            // 
            this.toolStripMenuItemShowashotaiLETS.Name = "toolStripMenuItemShowashotaiLETS";
            this.toolStripMenuItemShowashotaiLETS.Size = new System.Drawing.Size(202, 22);
            this.toolStripMenuItemShowashotaiLETS.Text = "昭和書体 LETS";
            // 
            // toolStripMenuItemYoonLETS
            // 
            this.toolStripMenuItemYoonLETS.Name = "toolStripMenuItemYoonLETS";
            this.toolStripMenuItemYoonLETS.Size = new System.Drawing.Size(202, 22);
            this.toolStripMenuItemYoonLETS.Text = "YOON LETS";
            // 
            // toolStripMenuItemFontACE
            // 
            this.toolStripMenuItemFontACE.Name = "toolStripMenuItemFontACE";
            this.toolStripMenuItemFontACE.Size = new System.Drawing.Size(202, 22);
            this.toolStripMenuItemFontACE.Text = "LETS FontACE";
            this.toolStripMenuItemFontACE.Click += new System.EventHandler(this.toolStripMenuItemFontACE_Click);
            // 
            // toolStripMenuItemInfomation
            // 
            this.toolStripMenuItemInfomation.Name = "toolStripMenuItemInfomation";
            this.toolStripMenuItemInfomation.Size = new System.Drawing.Size(202, 22);
            this.toolStripMenuItemInfomation.Text = "LETS からのお知らせ...";
            this.toolStripMenuItemInfomation.Click += new System.EventHandler(this.toolStripMenuItemInfomation_Click);
            // 
            // toolStripMenuItemUpdateCheck
            // 
            this.toolStripMenuItemUpdateCheck.Name = "toolStripMenuItemUpdateCheck";
            this.toolStripMenuItemUpdateCheck.Size = new System.Drawing.Size(202, 22);
            this.toolStripMenuItemUpdateCheck.Text = "LETS の更新...";
            this.toolStripMenuItemUpdateCheck.Click += new System.EventHandler(this.toolStripMenuItemUpdateCheck_Click);
            // 
            // toolStripMenuItemLetsHelp
            // 
            this.toolStripMenuItemLetsHelp.Name = "toolStripMenuItemLetsHelp";
            this.toolStripMenuItemLetsHelp.Size = new System.Drawing.Size(202, 22);
            this.toolStripMenuItemLetsHelp.Text = "LETS のお問い合わせ...";
            this.toolStripMenuItemLetsHelp.Click += new System.EventHandler(this.toolStripMenuItemLetsHelp_Click);
            // 
            // toolStripMenuItemSynchro
            // 
            this.toolStripMenuItemSynchro.Name = "toolStripMenuItemSynchro";
            this.toolStripMenuItemSynchro.Size = new System.Drawing.Size(202, 22);
            this.toolStripMenuItemSynchro.Text = "LETS管理サーバーと同期";
            this.toolStripMenuItemSynchro.Click += new System.EventHandler(this.toolStripMenuItemSynchro_Click);
            this.toolStripMenuItemSynchro.Visible = false;
            // 
            // ToolStripMenuItemColse
            // 
            this.ToolStripMenuItemColse.Name = "ToolStripMenuItemColse";
            this.ToolStripMenuItemColse.Size = new System.Drawing.Size(202, 22);
            this.ToolStripMenuItemColse.Text = "終了";
            this.ToolStripMenuItemColse.Visible = false;
            this.ToolStripMenuItemColse.Click += new System.EventHandler(this.ToolStripMenuItemColse_Click);
            // 
            // HideForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 146);
            this.Name = "HideForm";
            this.Text = "HideForm";
            this.Load += new System.EventHandler(this.HideForm_Load);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.NotifyIcon notifyIcon;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemColse;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemLETS;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemIwataLETS;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemMotoyaLETS;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemHouseiLETS;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemFontACE;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemInfomation;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemMonotypeLETS;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemShowashotaiLETS;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemYoonLETS;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemUpdateCheck;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemLetsHelp;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemSynchro;
    }
}
