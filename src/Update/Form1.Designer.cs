namespace Update
{
    partial class Form1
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
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Update.Form1));
            this.btnLoad = new System.Windows.Forms.Button();
            this.dgvData = new System.Windows.Forms.DataGridView();
            this.btnForceUpdate = new System.Windows.Forms.Button();
            this.ptitile = new System.Windows.Forms.Panel();
            this.lbTitle = new System.Windows.Forms.Label();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnCheck = new System.Windows.Forms.Button();
            this.pBar1 = new System.Windows.Forms.ProgressBar();
            this.lPer = new System.Windows.Forms.Label();
            this.btnLogFile = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvData)).BeginInit();
            this.ptitile.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnLoad
            // 
            this.btnLoad.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.btnLoad.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnLoad.Location = new System.Drawing.Point(375, 9);
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.Size = new System.Drawing.Size(75, 23);
            this.btnLoad.TabIndex = 0;
            this.btnLoad.Text = "读取文件";
            this.btnLoad.UseVisualStyleBackColor = false;
            this.btnLoad.Visible = false;
            this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
            // 
            // dgvData
            // 
            this.dgvData.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvData.Location = new System.Drawing.Point(300, 9);
            this.dgvData.Name = "dgvData";
            this.dgvData.RowTemplate.Height = 23;
            this.dgvData.Size = new System.Drawing.Size(53, 21);
            this.dgvData.TabIndex = 2;
            this.dgvData.Visible = false;
            // 
            // btnForceUpdate
            // 
            this.btnForceUpdate.BackColor = System.Drawing.Color.PowderBlue;
            this.btnForceUpdate.Enabled = false;
            this.btnForceUpdate.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnForceUpdate.ForeColor = System.Drawing.SystemColors.WindowFrame;
            this.btnForceUpdate.Location = new System.Drawing.Point(241, 54);
            this.btnForceUpdate.Name = "btnForceUpdate";
            this.btnForceUpdate.Size = new System.Drawing.Size(90, 30);
            this.btnForceUpdate.TabIndex = 3;
            this.btnForceUpdate.Text = "强制更新";
            this.btnForceUpdate.UseVisualStyleBackColor = false;
            this.btnForceUpdate.Click += new System.EventHandler(this.btnForceUpdate_Click);
            // 
            // ptitile
            // 
            this.ptitile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ptitile.BackColor = System.Drawing.SystemColors.MenuHighlight;
            this.ptitile.Controls.Add(this.lbTitle);
            this.ptitile.Controls.Add(this.btnLoad);
            this.ptitile.Controls.Add(this.dgvData);
            this.ptitile.Location = new System.Drawing.Point(-11, -1);
            this.ptitile.Name = "ptitile";
            this.ptitile.Size = new System.Drawing.Size(484, 38);
            this.ptitile.TabIndex = 5;
            this.ptitile.Paint += new System.Windows.Forms.PaintEventHandler(this.ptitile_Paint);
            this.ptitile.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ptitile_MouseDown);
            // 
            // lbTitle
            // 
            this.lbTitle.AutoSize = true;
            this.lbTitle.BackColor = System.Drawing.Color.Transparent;
            this.lbTitle.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbTitle.ForeColor = System.Drawing.SystemColors.Control;
            this.lbTitle.Location = new System.Drawing.Point(17, 6);
            this.lbTitle.Name = "lbTitle";
            this.lbTitle.Size = new System.Drawing.Size(126, 26);
            this.lbTitle.TabIndex = 1;
            this.lbTitle.Text = "自动升级检测";
            this.lbTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnClose
            // 
            this.btnClose.BackColor = System.Drawing.Color.PowderBlue;
            this.btnClose.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnClose.ForeColor = System.Drawing.SystemColors.WindowFrame;
            this.btnClose.Location = new System.Drawing.Point(350, 54);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(90, 30);
            this.btnClose.TabIndex = 6;
            this.btnClose.Text = "退 出";
            this.btnClose.UseVisualStyleBackColor = false;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnCheck
            // 
            this.btnCheck.BackColor = System.Drawing.Color.PowderBlue;
            this.btnCheck.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnCheck.ForeColor = System.Drawing.SystemColors.WindowFrame;
            this.btnCheck.Location = new System.Drawing.Point(23, 54);
            this.btnCheck.Name = "btnCheck";
            this.btnCheck.Size = new System.Drawing.Size(90, 30);
            this.btnCheck.TabIndex = 7;
            this.btnCheck.Text = "再次检测";
            this.btnCheck.UseVisualStyleBackColor = false;
            this.btnCheck.Click += new System.EventHandler(this.btnCheck_Click);
            // 
            // pBar1
            // 
            this.pBar1.Location = new System.Drawing.Point(25, 90);
            this.pBar1.Name = "pBar1";
            this.pBar1.Size = new System.Drawing.Size(361, 16);
            this.pBar1.TabIndex = 8;
            // 
            // lPer
            // 
            this.lPer.AutoSize = true;
            this.lPer.Location = new System.Drawing.Point(399, 92);
            this.lPer.Name = "lPer";
            this.lPer.Size = new System.Drawing.Size(41, 12);
            this.lPer.TabIndex = 9;
            this.lPer.Text = " 0/100";
            // 
            // btnLogFile
            // 
            this.btnLogFile.BackColor = System.Drawing.Color.PowderBlue;
            this.btnLogFile.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnLogFile.ForeColor = System.Drawing.SystemColors.WindowFrame;
            this.btnLogFile.Location = new System.Drawing.Point(132, 54);
            this.btnLogFile.Name = "btnLogFile";
            this.btnLogFile.Size = new System.Drawing.Size(90, 30);
            this.btnLogFile.TabIndex = 10;
            this.btnLogFile.Text = "升级日志";
            this.btnLogFile.UseVisualStyleBackColor = false;
            this.btnLogFile.Click += new System.EventHandler(this.btnLogFile_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.ClientSize = new System.Drawing.Size(464, 118);
            this.Controls.Add(this.btnLogFile);
            this.Controls.Add(this.lPer);
            this.Controls.Add(this.pBar1);
            this.Controls.Add(this.btnCheck);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.ptitile);
            this.Controls.Add(this.btnForceUpdate);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "自动升级检测";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form1_MouseDown);
            ((System.ComponentModel.ISupportInitialize)(this.dgvData)).EndInit();
            this.ptitile.ResumeLayout(false);
            this.ptitile.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        
        #endregion

        private System.Windows.Forms.Button btnLoad;
        private System.Windows.Forms.DataGridView dgvData;
        private System.Windows.Forms.Button btnForceUpdate;
        private System.Windows.Forms.Panel ptitile;
        private System.Windows.Forms.Label lbTitle;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnCheck;
        private System.Windows.Forms.ProgressBar pBar1;
        private System.Windows.Forms.Label lPer;
        private System.Windows.Forms.Button btnLogFile;
    }
}
