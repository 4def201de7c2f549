/*
 * About dialog with a single button that closes it.
 */
using System;
using System.Windows.Forms;

namespace 数据记录仪配置工具
{
    public partial class frmAbout : Form
    {
        public frmAbout()
        {
            InitializeComponent();
        }

        private void btn确定_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
