namespace 数据记录仪配置工具
{
    partial class frmAbout
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.lbl名称 = new System.Windows.Forms.Label();
            this.btn确定 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbl名称
            // 
            this.lbl名称.AutoSize = true;
            this.lbl名称.Location = new System.Drawing.Point(20, 20);
            this.lbl名称.Name = "lbl名称";
            this.lbl名称.Size = new System.Drawing.Size(197, 12);
            this.lbl名称.TabIndex = 0;
            this.lbl名称.Text = "Modbus数据记录仪配置工具: 配置数据记录仪的通讯参数、从机及寄存器参数.";
            // 
            // btn确定
            // 
            this.btn确定.Location = new System.Drawing.Point(330, 55);
            this.btn确定.Name = "btn确定";
            this.btn确定.Size = new System.Drawing.Size(75, 25);
            this.btn确定.TabIndex = 2;
            this.btn确定.Text = "确定";
            this.btn确定.UseVisualStyleBackColor = true;
            this.btn确定.Click += new System.EventHandler(this.btn确定_Click);
            // 
            // frmAbout
            // 
            this.AcceptButton = this.btn确定;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(420, 92);
            this.Controls.Add(this.lbl名称);
            this.Controls.Add(this.btn确定);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAbout";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "关于程序";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lbl名称;
        private System.Windows.Forms.Button btn确定;
    }
}
