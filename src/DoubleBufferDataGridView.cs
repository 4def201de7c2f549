/*
 * Enables or disables double buffering on a given DataGridView by setting its non-public
 * DoubleBuffered property through reflection.
 */
using System.Reflection;
using System.Windows.Forms;

namespace 数据记录仪配置工具
{
    /// <summary>
    /// 打开DataGridView的双缓冲,减少刷新时的闪烁
    /// </summary>
    public static class DoubleBufferDataGridView
    {
        public static void DoubleBufferedDataGridView(DataGridView dgv, bool setting)
        {
            PropertyInfo pi = typeof(DataGridView).GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic);
            pi.SetValue(dgv, setting, null);
        }
    }
}
