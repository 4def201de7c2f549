/*
 * Shows slave data in a read-only grid built by InitializeComponent, and exposes a public field
 * for the main form.
 */
using System;
using System.Windows.Forms;

namespace 数据记录仪配置工具
{
    public partial class frmPreview : Form
    {
        public frmMain fmMain;

        public frmPreview()
        {
            InitializeComponent();
            // 单元格的值不在格式内时不弹出错误框
            dgw预览.DataError += ((object sender, DataGridViewDataErrorEventArgs e) => { });
        }
    }
}
