namespace OneButtonCommissioning
{
    partial class InverterEdge
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InverterEdge));
            this.button1 = new System.Windows.Forms.Button();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.功能ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.一键调试ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.g120ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.g120XAToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.v20ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.s120ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.在线修改参数ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.g120XG120XAToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.v20ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.CommSeleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.backgroundWorker_Openness = new System.ComponentModel.BackgroundWorker();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.s210ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.button1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("button1.BackgroundImage")));
            this.button1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.button1.FlatAppearance.BorderSize = 0;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.button1.Location = new System.Drawing.Point(741, 211);
            this.button1.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(199, 88);
            this.button1.TabIndex = 0;
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.功能ToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Padding = new System.Windows.Forms.Padding(4, 1, 0, 1);
            this.menuStrip1.Size = new System.Drawing.Size(977, 24);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // 功能ToolStripMenuItem
            // 
            this.功能ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.一键调试ToolStripMenuItem,
            this.在线修改参数ToolStripMenuItem,
            this.CommSeleToolStripMenuItem});
            this.功能ToolStripMenuItem.Name = "功能ToolStripMenuItem";
            this.功能ToolStripMenuItem.Size = new System.Drawing.Size(44, 22);
            this.功能ToolStripMenuItem.Text = "功能";
            // 
            // 一键调试ToolStripMenuItem
            // 
            this.一键调试ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.g120ToolStripMenuItem,
            this.g120XAToolStripMenuItem,
            this.v20ToolStripMenuItem,
            this.s120ToolStripMenuItem,
            this.s210ToolStripMenuItem});
            this.一键调试ToolStripMenuItem.Name = "一键调试ToolStripMenuItem";
            this.一键调试ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.一键调试ToolStripMenuItem.Text = "一键调试";
            // 
            // g120ToolStripMenuItem
            // 
            this.g120ToolStripMenuItem.Name = "g120ToolStripMenuItem";
            this.g120ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.g120ToolStripMenuItem.Text = "G120";
            this.g120ToolStripMenuItem.Click += new System.EventHandler(this.g120ToolStripMenuItem_Click);
            // 
            // g120XAToolStripMenuItem
            // 
            this.g120XAToolStripMenuItem.Name = "g120XAToolStripMenuItem";
            this.g120XAToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.g120XAToolStripMenuItem.Text = "G120X/G120XA";
            this.g120XAToolStripMenuItem.Click += new System.EventHandler(this.g120XAToolStripMenuItem_Click);
            // 
            // v20ToolStripMenuItem
            // 
            this.v20ToolStripMenuItem.Name = "v20ToolStripMenuItem";
            this.v20ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.v20ToolStripMenuItem.Text = "V20";
            this.v20ToolStripMenuItem.Click += new System.EventHandler(this.v20ToolStripMenuItem_Click);
            // 
            // s120ToolStripMenuItem
            // 
            this.s120ToolStripMenuItem.Name = "s120ToolStripMenuItem";
            this.s120ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.s120ToolStripMenuItem.Text = "S120";
            this.s120ToolStripMenuItem.Click += new System.EventHandler(this.s120ToolStripMenuItem_Click);
            // 
            // 在线修改参数ToolStripMenuItem
            // 
            this.在线修改参数ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.g120XG120XAToolStripMenuItem,
            this.v20ToolStripMenuItem1});
            this.在线修改参数ToolStripMenuItem.Name = "在线修改参数ToolStripMenuItem";
            this.在线修改参数ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.在线修改参数ToolStripMenuItem.Text = "在线修改参数";
            // 
            // g120XG120XAToolStripMenuItem
            // 
            this.g120XG120XAToolStripMenuItem.Name = "g120XG120XAToolStripMenuItem";
            this.g120XG120XAToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
            this.g120XG120XAToolStripMenuItem.Text = "G120X/G120XA";
            this.g120XG120XAToolStripMenuItem.Click += new System.EventHandler(this.g120XG120XAToolStripMenuItem_Click);
            // 
            // v20ToolStripMenuItem1
            // 
            this.v20ToolStripMenuItem1.Name = "v20ToolStripMenuItem1";
            this.v20ToolStripMenuItem1.Size = new System.Drawing.Size(165, 22);
            this.v20ToolStripMenuItem1.Text = "V20";
            this.v20ToolStripMenuItem1.Click += new System.EventHandler(this.v20ToolStripMenuItem1_Click);
            // 
            // CommSeleToolStripMenuItem
            // 
            this.CommSeleToolStripMenuItem.Name = "CommSeleToolStripMenuItem";
            this.CommSeleToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.CommSeleToolStripMenuItem.Text = "串口设置";
            this.CommSeleToolStripMenuItem.Click += new System.EventHandler(this.CommSeleToolStripMenuItem_Click);
            // 
            // backgroundWorker_Openness
            // 
            this.backgroundWorker_Openness.WorkerSupportsCancellation = true;
            this.backgroundWorker_Openness.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_Openness_DoWork);
            this.backgroundWorker_Openness.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker_Openness_RunWorkerCompleted);
            // 
            // statusStrip1
            // 
            this.statusStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 569);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Padding = new System.Windows.Forms.Padding(1, 0, 11, 0);
            this.statusStrip1.Size = new System.Drawing.Size(977, 22);
            this.statusStrip1.TabIndex = 2;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(92, 17);
            this.toolStripStatusLabel1.Text = "当前状态：空闲";
            // 
            // panel1
            // 
            this.panel1.BackgroundImage = global::InverterEdge.Properties.Resources.InverterEdge_One_button_Tuning;
            this.panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panel1.Controls.Add(this.button1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 24);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(977, 545);
            this.panel1.TabIndex = 3;
            this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
            // 
            // s210ToolStripMenuItem
            // 
            this.s210ToolStripMenuItem.Name = "s210ToolStripMenuItem";
            this.s210ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.s210ToolStripMenuItem.Text = "S210";
            this.s210ToolStripMenuItem.Click += new System.EventHandler(this.s210ToolStripMenuItem_Click);
            // 
            // InverterEdge
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(977, 591);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
            this.MaximizeBox = false;
            this.Name = "InverterEdge";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "InverterEdge";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem 功能ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 一键调试ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem g120ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem g120XAToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem v20ToolStripMenuItem;
        private System.ComponentModel.BackgroundWorker backgroundWorker_Openness;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolStripMenuItem 在线修改参数ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem g120XG120XAToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem v20ToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem CommSeleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem s120ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem s210ToolStripMenuItem;
    }
}
