namespace EasyStereoscopicView
{
    partial class MainForm
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openLeftToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openRightToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.levelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.level1ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.level2ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.level4ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.level8ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.level16ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.level32ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.leftStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.rightStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.glControl1 = new EasyStereoscopicView.CustomGLControl();
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            //
            // menuStrip1
            //
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.levelToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(800, 24);
            this.menuStrip1.TabIndex = 0;
            //
            // fileToolStripMenuItem
            //
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openLeftToolStripMenuItem,
            this.openRightToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Text = "ファイル(&F)";
            //
            // openLeftToolStripMenuItem
            //
            this.openLeftToolStripMenuItem.Name = "openLeftToolStripMenuItem";
            this.openLeftToolStripMenuItem.Text = "左写真を開く(&L)...";
            this.openLeftToolStripMenuItem.Click += new System.EventHandler(this.openLeftToolStripMenuItem_Click);
            //
            // openRightToolStripMenuItem
            //
            this.openRightToolStripMenuItem.Name = "openRightToolStripMenuItem";
            this.openRightToolStripMenuItem.Text = "右写真を開く(&R)...";
            this.openRightToolStripMenuItem.Click += new System.EventHandler(this.openRightToolStripMenuItem_Click);
            //
            // levelToolStripMenuItem
            //
            this.levelToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.level1ToolStripMenuItem,
            this.level2ToolStripMenuItem,
            this.level4ToolStripMenuItem,
            this.level8ToolStripMenuItem,
            this.level16ToolStripMenuItem,
            this.level32ToolStripMenuItem});
            this.levelToolStripMenuItem.Name = "levelToolStripMenuItem";
            this.levelToolStripMenuItem.Text = "読込レベル(&V)";
            //
            // level1ToolStripMenuItem
            //
            this.level1ToolStripMenuItem.Checked = true;
            this.level1ToolStripMenuItem.Name = "level1ToolStripMenuItem";
            this.level1ToolStripMenuItem.Tag = 1;
            this.level1ToolStripMenuItem.Text = "1/1";
            this.level1ToolStripMenuItem.Click += new System.EventHandler(this.levelToolStripMenuItem_Click);
            //
            // level2ToolStripMenuItem
            //
            this.level2ToolStripMenuItem.Name = "level2ToolStripMenuItem";
            this.level2ToolStripMenuItem.Tag = 2;
            this.level2ToolStripMenuItem.Text = "1/2";
            this.level2ToolStripMenuItem.Click += new System.EventHandler(this.levelToolStripMenuItem_Click);
            //
            // level4ToolStripMenuItem
            //
            this.level4ToolStripMenuItem.Name = "level4ToolStripMenuItem";
            this.level4ToolStripMenuItem.Tag = 4;
            this.level4ToolStripMenuItem.Text = "1/4";
            this.level4ToolStripMenuItem.Click += new System.EventHandler(this.levelToolStripMenuItem_Click);
            //
            // level8ToolStripMenuItem
            //
            this.level8ToolStripMenuItem.Name = "level8ToolStripMenuItem";
            this.level8ToolStripMenuItem.Tag = 8;
            this.level8ToolStripMenuItem.Text = "1/8";
            this.level8ToolStripMenuItem.Click += new System.EventHandler(this.levelToolStripMenuItem_Click);
            //
            // level16ToolStripMenuItem
            //
            this.level16ToolStripMenuItem.Name = "level16ToolStripMenuItem";
            this.level16ToolStripMenuItem.Tag = 16;
            this.level16ToolStripMenuItem.Text = "1/16";
            this.level16ToolStripMenuItem.Click += new System.EventHandler(this.levelToolStripMenuItem_Click);
            //
            // level32ToolStripMenuItem
            //
            this.level32ToolStripMenuItem.Name = "level32ToolStripMenuItem";
            this.level32ToolStripMenuItem.Tag = 32;
            this.level32ToolStripMenuItem.Text = "1/32";
            this.level32ToolStripMenuItem.Click += new System.EventHandler(this.levelToolStripMenuItem_Click);
            //
            // statusStrip1
            //
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.leftStatusLabel,
            this.rightStatusLabel});
            this.statusStrip1.Location = new System.Drawing.Point(0, 578);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(800, 22);
            this.statusStrip1.TabIndex = 1;
            //
            // leftStatusLabel
            //
            this.leftStatusLabel.Name = "leftStatusLabel";
            this.leftStatusLabel.Text = "左: なし";
            //
            // rightStatusLabel
            //
            this.rightStatusLabel.Name = "rightStatusLabel";
            this.rightStatusLabel.Text = "右: なし";
            //
            // glControl1
            //
            this.glControl1.BackColor = System.Drawing.Color.Black;
            this.glControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.glControl1.Location = new System.Drawing.Point(0, 24);
            this.glControl1.Name = "glControl1";
            this.glControl1.Size = new System.Drawing.Size(800, 554);
            this.glControl1.TabIndex = 2;
            this.glControl1.VSync = false;
            this.glControl1.Load += new System.EventHandler(this.glControl1_Load);
            this.glControl1.Paint += new System.Windows.Forms.PaintEventHandler(this.glControl1_Paint);
            this.glControl1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.glControl1_MouseDown);
            this.glControl1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.glControl1_MouseMove);
            this.glControl1.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.glControl1_MouseWheel);
            this.glControl1.Resize += new System.EventHandler(this.glControl1_Resize);
            //
            // MainForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.glControl1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.Text = "EasyStereoscopicView";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openLeftToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openRightToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem levelToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem level1ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem level2ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem level4ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem level8ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem level16ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem level32ToolStripMenuItem;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel leftStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel rightStatusLabel;
        private CustomGLControl glControl1;
    }
}
