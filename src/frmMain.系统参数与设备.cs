/*
 * Sets up and checks the nine-row system parameter grid, handles its mouse, tooltip, paint and
 * combo-editing events, and runs the device commands that set and read the device clock and read
 * and format the SD card. 初始化系统参数 adds the rows in a fixed order and calls 绑定数据源 for each one to
 * load its choices and default, while 判断数据源 checks a value against the same labels; the paint and
 * combo handlers pick rows by index, so they depend on that order. The four handlers that call
 * cls_SetCOM share the b互斥 flag as a lock on the serial link: each returns early unless status系统状态
 * is LightGreen, waits for the flag to be clear, sets it, sends the command and clears the flag
 * again on the exits that follow. Results are reported through AppendRichbox_COM, text boxes,
 * status colours and message boxes.
 */
#region  命名空间
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
#endregion									

namespace 数据记录仪配置工具
{
    public partial class frmMain : Form
    {
        #region 系统参数页 定义系统参数

        /// <summary>
        /// Builds the grid from a fixed label list, so a row's index is its position in the list.
        /// Other handlers rely on this: CellPainting styles rows 0, 5 and 6 (波特率, 文件名的前缀, 记录频率间隔),
        /// and the combo handler reacts only to row 4 (文件新建方式). Inserting or reordering labels
        /// therefore shifts those rows too. Any exception outside the per-row binding is swallowed,
        /// which leaves the grid partly filled.
        /// </summary>
        public void 初始化系统参数()
        {
            //依次按顺序定义每个参数
            try
            {
                List<string> 参数名称列表 = new List<string>();
                参数名称列表.Clear();
                参数名称列表.Add("波特率:");
                参数名称列表.Add("停止位:");
                参数名称列表.Add("校验方式:");
                参数名称列表.Add("文件格式:");
                参数名称列表.Add("文件新建方式:");
                参数名称列表.Add("文件名的前缀:");
                参数名称列表.Add("记录频率间隔(毫秒):");
                参数名称列表.Add("是否使能蜂鸣器:");
                参数名称列表.Add("配置信息版本号:");
                // Existing rows are removed first, so calling this again rebuilds the nine rows
                // instead of adding duplicates.
                dgv_系统参数.Rows.Clear();
                for (int i = 0; i < 参数名称列表.Count; i++)
                {
                    // Because the rows were just cleared, the index returned by Rows.Add equals i,
                    // so passing i to 绑定数据源 addresses this same new row.
                    int index = dgv_系统参数.Rows.Add();
                    dgv_系统参数.Rows[index].Cells["dgv_参数名称_系统参数"].Value = 参数名称列表[i];
                    // The value starts empty; a successful 绑定数据源 call then replaces it with the
                    // row's default.
                    dgv_系统参数.Rows[index].Cells["dgv_值_系统参数"].Value = "";
                    // Each row has its own try, so a failed binding leaves that row's value empty
                    // while the remaining rows are still added.
                    try
                    {
                        //绑定数据源
                        绑定数据源(参数名称列表[i], i);
                    }
                    catch (Exception ex)
                    {
                    }
                }
                // Labels are right-aligned and values left-aligned, so each label sits next to its
                // value across the column boundary.
                dgv_系统参数.Columns["dgv_参数名称_系统参数"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                dgv_系统参数.Columns["dgv_值_系统参数"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                // Clears the selection that adding rows leaves behind, so the grid opens with no
                // highlighted row.
                dgv_系统参数.ClearSelection();
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Chooses the allowed values and the default by exact label text, which must match the
        /// strings added in 初始化系统参数, colon included. The values are appended to the combo cell in
        /// column 1 of row i_行 and the cell is set to the default. An unknown label returns false
        /// before the grid is touched. Any exception, such as column 1 not holding a
        /// DataGridViewComboBoxCell, also returns false. 文件名的前缀 adds no items and gets the default
        /// "".
        /// </summary>
        public bool 绑定数据源(string 名称, int i_行)
        {
            bool b_有效;
            try
            {
                ArrayList 可选值 = new ArrayList();
                可选值.Clear();
                string str默认值 = "";
                switch (名称)
                {
                    case "波特率:":
                        可选值.Add("2400");
                        可选值.Add("4800");
                        可选值.Add("9600");
                        可选值.Add("14400");
                        可选值.Add("19200");
                        可选值.Add("38400");
                        可选值.Add("56000");
                        可选值.Add("57600");
                        可选值.Add("115200");
                        可选值.Add("230400");
                        可选值.Add("460800");
                        可选值.Add("921600");
                        str默认值 = "9600";
                        break;
                    case "停止位:":
                        可选值.Add("1");
                        可选值.Add("0.5");
                        可选值.Add("2");
                        可选值.Add("1.5");
                        str默认值 = "1";
                        break;
                    case "校验方式:":
                        可选值.Add("无校验");
                        可选值.Add("奇校验");
                        可选值.Add("偶校验");
                        str默认值 = "无校验";
                        break;
                    case "文件格式:":
                        可选值.Add("CSV");
                        可选值.Add("TXT");
                        str默认值 = "CSV";
                        break;
                    case "文件新建方式:":
                        可选值.Add("每天0点自动新建文件");
                        可选值.Add("指定条数自动新建文件");
                        str默认值 = "每天0点自动新建文件";
                        break;
                    case "文件名的前缀:":
                        str默认值 = "";
                        break;
                    case "记录频率间隔(毫秒):":
                        // The first loop adds 100 values: 10, 20, … 1000. The second loop adds 10
                        // values: 1000, 2000, … 10000.
                        for (int i = 10; i <= 1000; i = i + 10)
                        {
                            可选值.Add(i.ToString());
                        }
                        for (int i = 1000; i <= 10000; i = i + 1000)
                        {
                            可选值.Add(i.ToString());
                        }
                        // The default 5000 comes from the second, coarser list.
                        str默认值 = "5000";
                        break;
                    case "是否使能蜂鸣器:":
                        可选值.Add("不使能");
                        可选值.Add("使能");
                        str默认值 = "使能";
                        break;
                    case "配置信息版本号:":
                        可选值.Add("V1.0.0");
                        str默认值 = "V1.0.0";
                        break;
                    default:
                        return false;
                }
                // Every item is a string, so ToArray(typeof(string)) gives an array that can be
                // cast to string[] for Items.AddRange.
                string[] values = (string[])可选值.ToArray(typeof(string));
                // Column 1 is addressed by position, not by the name dgv_值_系统参数 used when the rows
                // are created; both must refer to the same column.
                DataGridViewComboBoxCell cboB = (DataGridViewComboBoxCell)dgv_系统参数.Rows[i_行].Cells[1];
                // AddRange appends to whatever items the cell already has, so each row should be
                // bound only once after it is created.
                cboB.Items.AddRange(values);
                cboB.Value = str默认值;
                b_有效 = true;
            }
            catch (Exception e)
            {
                b_有效 = false;
            }
            return b_有效;
        }

        /// <summary>
        /// Validation counterpart of 绑定数据源 that uses the same labels. A value passes only if it is
        /// one of the listed strings, except 记录频率间隔, which is checked as a number range. For 文件新建方式
        /// the list holds the counts "0" to "100" (101 entries) rather than the two mode texts
        /// shown in the combo. This matches the combo handler, which asks the user to type a count.
        /// An unknown label or any exception returns false.
        /// </summary>
        public bool 判断数据源(string 名称, string 值)
        {
            try
            {
                ArrayList 可选值 = new ArrayList();
                可选值.Clear();
                switch (名称)
                {
                    case "波特率:":
                        可选值.Add("2400");
                        可选值.Add("4800");
                        可选值.Add("9600");
                        可选值.Add("14400");
                        可选值.Add("19200");
                        可选值.Add("38400");
                        可选值.Add("56000");
                        可选值.Add("57600");
                        可选值.Add("115200");
                        可选值.Add("230400");
                        可选值.Add("460800");
                        可选值.Add("921600");
                        break;
                    case "停止位:":
                        可选值.Add("1");
                        可选值.Add("0.5");
                        可选值.Add("2");
                        可选值.Add("1.5");
                        break;
                    case "校验方式:":
                        可选值.Add("无校验");
                        可选值.Add("奇校验");
                        可选值.Add("偶校验");
                        break;
                    case "文件格式:":
                        可选值.Add("CSV");
                        可选值.Add("TXT");
                        break;
                    case "文件新建方式:":
                        for (int i = 0; i <= 100; i = i + 1)
                        {
                            可选值.Add(i.ToString());
                        }
                        break;
                    case "文件名的前缀:":
                        break;
                    case "记录频率间隔(毫秒):":
                        // The text is parsed only after csInit.IsDigital accepts it. If int.Parse
                        // still throws, for example on overflow, the catch below returns false.
                        if (csInit.IsDigital(值) == true)
                        {
                            // The inclusive range 10–20000 is wider than the 10–10000 offered in
                            // the combo, so a typed "15000" passes, while "5" and "20010" fail.
                            if (int.Parse(值) >= 10 && int.Parse(值) <= 20000)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    case "是否使能蜂鸣器:":
                        可选值.Add("不使能");
                        可选值.Add("使能");
                        break;
                    case "配置信息版本号:":
                        可选值.Add("V1.0.0");
                        break;
                    default:
                        return false;
                }
                // ArrayList.Contains compares strings exactly and case-sensitively, so "csv" fails
                // against "CSV", as does "9600 " with a trailing space.
                if (!可选值.Contains(值))
                {
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// When GetClickedRow returns no row for the click's Y coordinate, the handler drops the
        /// current cell, clears the selection and commits any open edit. Clicking the empty area of
        /// the grid therefore ends editing and removes the highlight.
        /// </summary>
        private void dgv_系统参数_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                DataGridView dgv = sender as DataGridView;
                DataGridViewRow rowClicked = this.GetClickedRow(dgv, e.Y);
                if (rowClicked == null)
                {
                    dgv.CurrentCell = null;
                    dgv.ClearSelection();
                    dgv.EndEdit();
                }
            }
            catch (Exception e1)
            {
            }
        }

        /// <summary>
        /// Copies the cell's current value into its tooltip on hover, so long values such as the
        /// file-mode text can be read in full. A null value gives an empty tooltip. Header cells,
        /// whose indexes are -1, are skipped.
        /// </summary>
        private void dgv_系统参数_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.RowIndex < 0 || dgv_系统参数.Rows.Count <= 0)
            {
                return;
            }
            dgv_系统参数.Rows[e.RowIndex].Cells[e.ColumnIndex].ToolTipText =
             (dgv_系统参数.Rows[e.RowIndex].Cells[e.ColumnIndex].Value ?? string.Empty).ToString();
        }

        private void dgv_系统参数_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        /// <summary>
        /// Draws only value cells (column 1) of rows 0, 5 and 6 itself. It fills a LightSteelBlue
        /// background, draws four LightSkyBlue border lines and writes the value at an offset of 2
        /// and 5 pixels. Setting e.Handled stops the grid's default painting for these cells, so no
        /// default drop-down button is drawn on them. All other cells are painted normally.
        /// </summary>
        private void dgv_系统参数_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.ColumnIndex == -1 || e.ColumnIndex != 1 || e.RowIndex == -1)
            {
                return;
            }
            if (e.RowIndex == 0 || e.RowIndex == 5 || e.RowIndex == 6)
            {
                e.Graphics.FillRectangle(Brushes.LightSteelBlue, e.CellBounds);
                e.Graphics.DrawLine(Pens.LightSkyBlue, e.CellBounds.Left, e.CellBounds.Bottom, e.CellBounds.Left, e.CellBounds.Top);
                e.Graphics.DrawLine(Pens.LightSkyBlue, e.CellBounds.Left, e.CellBounds.Bottom, e.CellBounds.Right, e.CellBounds.Bottom);
                e.Graphics.DrawLine(Pens.LightSkyBlue, e.CellBounds.Right, e.CellBounds.Top, e.CellBounds.Right, e.CellBounds.Bottom);
                e.Graphics.DrawLine(Pens.LightSkyBlue, e.CellBounds.Left, e.CellBounds.Top, e.CellBounds.Right, e.CellBounds.Top);

                // A null value draws no text, leaving just the coloured box.
                if (e.Value != null)
                {
                    e.Graphics.DrawString(e.Value.ToString(), e.CellStyle.Font,
                                      Brushes.Black, e.CellBounds.X + 2,
                                      e.CellBounds.Y + 5, StringFormat.GenericDefault);
                }
                e.Handled = true;

            }
        }

        private void dgv_系统参数_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {


        }

        /// <summary>
        /// Attaches the selection handler only when the editing cell is in column 1 and its runtime
        /// type name is exactly "DataGridViewComboEditBoxCell". A cell type with any other name
        /// gets no handler. The handler is added each time the editor is shown and removed again by
        /// combox_Leave_系统参数 when the editor loses focus.
        /// </summary>
        private void dgv_系统参数_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            DataGridView dgv = sender as DataGridView;
            if (dgv.CurrentCellAddress.X == 1 && dgv.CurrentCell.GetType().Name == "DataGridViewComboEditBoxCell"
                && dgv.CurrentCell.RowIndex != -1)
            {
                ComboBox combox = e.Control as ComboBox;
                combox.SelectedIndexChanged += new EventHandler(ComboBox_SelectedIndexChanged_系统参数);
            }
        }

        /// <summary>
        /// Acts only on row 4 (文件新建方式) in column 1. Choosing the daily mode keeps the value.
        /// Choosing the count mode blanks the cell and the combo, deselects the item and tells the
        /// user to type a count instead. Setting SelectedIndex to -1 raises this event again with
        /// SelectedItem null, so that call exits at the first check and the message is not
        /// repeated.
        /// </summary>
        public void ComboBox_SelectedIndexChanged_系统参数(object sender, EventArgs e)
        {
            ComboBox cmbx = sender as ComboBox;
            // The Leave handler is attached once, however often the selection changes. It
            // unsubscribes this SelectedIndexChanged handler when the editor loses focus, because
            // the grid reuses the same editing ComboBox for other cells.
            cmbx.Leave -= new EventHandler(combox_Leave_系统参数);
            cmbx.Leave += new EventHandler(combox_Leave_系统参数);
            try
            {
                if (cmbx.SelectedItem == null)
                    return;
                // Column and row come from the grid's current cell, not from the combo, because
                // the grid reuses one editing combo for every cell.
                int c = dgv_系统参数.CurrentCell.ColumnIndex;
                int r = dgv_系统参数.CurrentRow.Index;
                if (c != 1 || r != 4)
                {
                    return;
                }
                if (cmbx.Text.Contains("每天0点自动新建文件"))
                {
                    return;
                }
                if (cmbx.Text.Contains("指定条数自动新建文件"))
                {
                    dgv_系统参数.CurrentRow.Cells[c].Value = "";
                    cmbx.Text = "";
                    cmbx.SelectedIndex = -1;
                    MessageBox.Show("文件创建方式为: '指定条数自动新建文件'时,需在当前空白输入指定条数的数量(大于0的数字)!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
            }
            catch (Exception e1)
            {
            }
        }

        /// <summary>
        /// Removing with a new delegate works because delegates compare equal when their target and
        /// method match, so the instance added in EditingControlShowing is the one removed.
        /// </summary>
        public void combox_Leave_系统参数(object sender, EventArgs e)
        {
            (sender as ComboBox).SelectedIndexChanged -= new EventHandler(ComboBox_SelectedIndexChanged_系统参数);
        }

        #endregion 系统参数页 定义系统参数

        private void btnDebug_Click(object sender, EventArgs e)
        {
        }

        private void menuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
        }
  
        /// <summary>
        /// Sets the device clock from the two pickers. The status check comes before the lock is
        /// taken, so that early return leaves b互斥 untouched. Once the lock is held, the year check,
        /// the command result and the catch all clear it again. The button is disabled while the
        /// handler runs so it cannot be clicked again during the wait.
        /// </summary>
        private void btn设置设备时间_Click(object sender, EventArgs e)
        {
            try
            {
                btn同步系统时间.Enabled = false;
                if (status系统状态.BackColor != System.Drawing.Color.LightGreen)
                {
                    btn同步系统时间.Enabled = true;
                    AppendRichbox_COM("Error ---> 当前主机系统状态异常或SD卡非正常状态,禁止操作此功能." + System.Environment.NewLine);
                    MessageBox.Show("当前主机系统状态异常或SD卡非正常状态,禁止操作此功能.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // Polls up to 1001 times with a short csInit.Pause. Application.DoEvents lets
                // other UI handlers run meanwhile and clear b互斥. The flag test comes before the
                // count test, so even the last pass (cnt_BUSY 1000) can still take the lock before
                // giving up.
                int cnt_BUSY = 0;
                for (; cnt_BUSY <= 1000; cnt_BUSY++)
                {
                    csInit.Pause(0.001f);
                    Application.DoEvents();
                    if (b互斥 == false)
                    {
                        b互斥 = true;
                        break;
                    }
                    if (cnt_BUSY == 1000)
                    {
                        btn同步系统时间.Enabled = true;
                        AppendRichbox_COM("INFO ---> 操作失败: 串口被占用" + System.Environment.NewLine);
                        MessageBox.Show("操作失败: 串口被占用,请稍后再试 ", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                // The date part comes from Datetime_年月日 and the time part from Datetime_时分秒,
                // giving "yyyy-MM-dd HH:mm:ss". The string starts with the four-digit year, so
                // Substring(0, 4) extracts it.
                string str设备时间 = Datetime_年月日.Value.ToString("yyyy-MM-dd") + " " + Datetime_时分秒.Value.ToString("HH:mm:ss");
                int 年份 = int.Parse(str设备时间.Substring(0, 4));
                // Years before 2020 are rejected before anything is sent to the device.
                if (年份 < 2020)
                {
                    btn同步系统时间.Enabled = true;
                    AppendRichbox_COM("Error ---> 当前系统时间不对,时间必须大于2020年: " + str设备时间 + System.Environment.NewLine);
                    MessageBox.Show("当前系统时间不对,时间必须大于2020年: " + str设备时间, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    b互斥 = false;
                    return;
                }
                if (cls_SetCOM.设置设备时间(str设备时间, true) == false)
                {
                    btn同步系统时间.Enabled = true;
                    AppendRichbox_COM("Error ---> 设置设备时间为: " + str设备时间 + "失败,请检查设备接线或上电是否正常!" + System.Environment.NewLine);
                    MessageBox.Show("设置设备时间为: " + str设备时间 + "失败,请检查设备接线或上电是否正常!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    b互斥 = false;
                }
                else
                {
                    btn同步系统时间.Enabled = true;
                    AppendRichbox_COM("INFO ---> 设置设备时间为: " + str设备时间 + "成功." + System.Environment.NewLine);
                    MessageBox.Show("设置设备时间为: " + str设备时间 + "成功.", "Success", MessageBoxButtons.OK, MessageBoxIcon.None);
                    b互斥 = false;
                }
            }
            catch (System.Exception e1)
            {
                btn同步系统时间.Enabled = true;
                MessageBox.Show("设置设备时间发生异常: " + e1.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                AppendRichbox_COM("Error ---> 设置设备时间发生异常: " + e1.Message + System.Environment.NewLine);
                b互斥 = false;
            }
        }

        /// <summary>
        /// Puts the current moment into both pickers. Only the date part of the first and the time
        /// part of the second are used when the clock is set.
        /// </summary>
        private void 显示当前日期时间()
        {
            try
            {
                Datetime_年月日.Value = DateTime.Now;
                Datetime_时分秒.Value = DateTime.Now;
            }
            catch (Exception e)
            {
            }

        }

        /// <summary>
        /// Reads the device clock using the same status gate and lock wait as setting it. If the
        /// lock is not obtained, only a log line is written, with no message box. The result text
        /// box is cleared before the request, so an earlier reading is never mistaken for the new
        /// one. Success shows the time in LightGreen, while failure or an exception shows a failure
        /// text in red.
        /// </summary>
        private void btn读取设备时间_Click(object sender, EventArgs e)
        {
            try
            {
                btn读取设备时间.Enabled = false;
                if (status系统状态.BackColor != System.Drawing.Color.LightGreen)
                {
                    btn读取设备时间.Enabled = true;
                    AppendRichbox_COM("Error ---> 当前主机系统状态异常或SD卡非正常状态,禁止操作此功能." + System.Environment.NewLine);
                    MessageBox.Show("当前主机系统状态异常或SD卡非正常状态,禁止操作此功能.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                int cnt_BUSY = 0;
                for (; cnt_BUSY <= 1000; cnt_BUSY++)
                {
                    csInit.Pause(0.001f);
                    Application.DoEvents();
                    if (b互斥 == false)
                    {
                        b互斥 = true;
                        break;
                    }
                    if (cnt_BUSY == 1000)
                    {
                        btn读取设备时间.Enabled = true;
                        AppendRichbox_COM("INFO ---> 操作失败: 串口被占用" + System.Environment.NewLine);
                        return;
                    }
                }
                string 设备时间 = "";
                txt读取设备时间.Text = "";
                if (cls_SetCOM.获取设备时间(out 设备时间, true) == false)
                {
                    // The out string is logged on failure as well, so whatever the call left in it
                    // appears in the log.
                    AppendRichbox_COM("Error ---> 读取设备当前时间失败. " + 设备时间 + System.Environment.NewLine);
                    txt读取设备时间.Text = "读取时间失败.";
                    txt读取设备时间.ForeColor = Color.Red;
                }
                else
                {
                    AppendRichbox_COM("INFO ---> 设备当前时间为: " + 设备时间 + System.Environment.NewLine);
                    txt读取设备时间.Text = 设备时间;
                    txt读取设备时间.ForeColor = Color.LightGreen;
                }

                // Reached after both outcomes; the button is enabled and the lock released only
                // once the text box is updated.
                btn读取设备时间.Enabled = true;
                b互斥 = false;
            }
            catch (System.Exception e1)
            {
                btn读取设备时间.Enabled = true;
                MessageBox.Show("读取设备时间发生异常: " + e1.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                AppendRichbox_COM("Error ---> 读取设备时间发生异常: " + e1.Message + System.Environment.NewLine);
                txt读取设备时间.Text = "读取时间失败.";
                txt读取设备时间.ForeColor = Color.Red;
                b互斥 = false;
            }
        }

        private void btn复位并进入BootLoader_Click(object sender, EventArgs e)
        {
            try
            {
                MessageBox.Show("此功能暂未完成.", "提示", MessageBoxButtons.OK, MessageBoxIcon.None);
                return;
            }
            catch (System.Exception e1)
            {
                btn复位并进入BootLoader.Enabled = true;
                MessageBox.Show("复位并进入BootLoader发生异常: " + e1.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                AppendRichbox_COM("Error ---> 复位并进入BootLoader失败发生异常: " + e1.Message + System.Environment.NewLine);
            }

        }

        /// <summary>
        /// Reads SD card status and capacity. The status label always shows the returned status.
        /// Both "正常" and "格式化中" count as working: they turn the label green and show the capacity.
        /// Any other status turns it red and shows the status text in the capacity box. A failed
        /// call marks everything red and shows a message box. The lock is released at the end and
        /// in the catch.
        /// </summary>
        private void btn获取SD卡信息_Click(object sender, EventArgs e)
        {
            try
            {
                string sd卡状态 = "";
                string sd卡容量 = "";

                txtSD卡容量信息.Text = "";

                btn获取SD卡信息.Enabled = false;
                if (status系统状态.BackColor != System.Drawing.Color.LightGreen)
                {
                    btn获取SD卡信息.Enabled = true;
                    AppendRichbox_COM("Error ---> 当前主机系统状态异常或SD卡非正常状态,禁止操作此功能." + System.Environment.NewLine);
                    MessageBox.Show("当前主机系统状态异常或SD卡非正常状态,禁止操作此功能.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                int cnt_BUSY = 0;
                for (; cnt_BUSY <= 1000; cnt_BUSY++)
                {
                    csInit.Pause(0.001f);
                    Application.DoEvents();
                    if (b互斥 == false)
                    {
                        b互斥 = true;
                        break;
                    }
                    if (cnt_BUSY == 1000)
                    {
                        btn获取SD卡信息.Enabled = true;
                        AppendRichbox_COM("INFO ---> 操作失败: 串口被占用" + System.Environment.NewLine);
                        return;
                    }
                }
                if (cls_SetCOM.获取SD卡信息(out sd卡状态, out sd卡容量, true) == true)
                {
                    statusSD卡状态.Text = "SD卡状态: " + sd卡状态;

                    if (sd卡状态 == "正常" || sd卡状态 == "格式化中")
                    {
                        statusSD卡状态.BackColor = Color.LightGreen;
                        AppendRichbox_COM("INFO ---> SD卡状态: " + sd卡状态 + System.Environment.NewLine);
                        AppendRichbox_COM("INFO ---> SD卡容量: " + sd卡容量 + System.Environment.NewLine);
                        txtSD卡容量信息.Text = sd卡容量;
                        txtSD卡容量信息.ForeColor = Color.LightGreen;
                    }
                    else
                    {
                        statusSD卡状态.BackColor = Color.Red;
                        AppendRichbox_COM("Error ---> SD卡非正常工作状态: " + sd卡状态 + System.Environment.NewLine);
                        txtSD卡容量信息.Text = sd卡状态;
                        txtSD卡容量信息.ForeColor = Color.Red;
                    }
                }
                else
                {
                    txtSD卡容量信息.Text = "获取SD卡信息失败.";
                    txtSD卡容量信息.ForeColor = Color.Red;
                    statusSD卡状态.BackColor = Color.Red;
                    AppendRichbox_COM("Error ---> 获取SD卡信息设备." + System.Environment.NewLine);
                    MessageBox.Show("获取SD卡信息失败,请检查设备接线或上电是否正常!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                btn获取SD卡信息.Enabled = true;
                b互斥 = false;
            }
            catch (System.Exception e1)
            {
                btn获取SD卡信息.Enabled = true;
                MessageBox.Show("获取SD卡信息发生异常: " + e1.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                AppendRichbox_COM("Error ---> 获取SD卡信息发生异常: " + e1.Message + System.Environment.NewLine);
                txtSD卡容量信息.Text = "获取SD卡信息失败.";
                txtSD卡容量信息.ForeColor = Color.Red;
                b互斥 = false;
            }
        }

        /// <summary>
        /// Formats the SD card after the status gate and a Yes/No confirmation whose default button
        /// is No. The card is checked first, then the format command is sent, then the status is
        /// polled until the card reports normal again. Every exit after the lock is taken clears
        /// b互斥 and re-enables the button.
        /// </summary>
        private void btn格式化SD卡_Click(object sender, EventArgs e)
        {
            try
            {
                lbl格式化中_倒计时.Text = "";
                btn格式化SD卡.Enabled = false;
                if (status系统状态.BackColor != System.Drawing.Color.LightGreen)
                {
                    btn格式化SD卡.Enabled = true;
                    AppendRichbox_COM("Error ---> 当前主机系统状态异常或SD卡非正常状态,禁止操作此功能." + System.Environment.NewLine);
                    MessageBox.Show("当前主机系统状态异常或SD卡非正常状态,禁止操作此功能.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                //确认
                if (MessageBox.Show("您确实要格式化SD卡么,格式化后里面的数据将全部删除?", "询问",
                   MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                {
                    btn格式化SD卡.Enabled = true;
                    AppendRichbox_COM("INFO ---> 格式化SD卡被取消." + System.Environment.NewLine);
                    return;
                }
                // This wait has no iteration limit. It repeats short pauses until b互斥 is clear,
                // then takes the lock.
                do { csInit.Pause(0.001f); } while (b互斥);
                b互斥 = true;
                string sd卡状态 = "";
                string sd卡容量 = "";
             
                // The pre-check accepts only "正常". A card reporting "格式化中", which the SD info
                // handler treats as working, is refused here.
                if (cls_SetCOM.获取SD卡信息(out sd卡状态, out sd卡容量, true) == true)
                {
                    statusSD卡状态.Text = "SD卡状态: " + sd卡状态;
                    if (sd卡状态 == "正常")
                    {
                        statusSD卡状态.BackColor = Color.LightGreen;
                        AppendRichbox_COM("INFO ---> SD卡状态: " + sd卡状态 + System.Environment.NewLine);
                        AppendRichbox_COM("INFO ---> SD卡容量: " + sd卡容量 + System.Environment.NewLine);
                        txtSD卡容量信息.Text = sd卡容量;
                        txtSD卡容量信息.ForeColor = Color.LightGreen;
                    }
                    else
                    {
                        btn格式化SD卡.Enabled = true;
                        statusSD卡状态.BackColor = Color.Red;
                        AppendRichbox_COM("Error ---> SD卡非正常工作状态: " + sd卡状态 + System.Environment.NewLine);
                        txtSD卡容量信息.Text = sd卡状态;
                        txtSD卡容量信息.ForeColor = Color.Red;
                        MessageBox.Show("SD卡非正常工作状态: " + sd卡状态, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        b互斥 = false;
                        return;
                    }
                }
                else
                {
                    btn格式化SD卡.Enabled = true;
                    txtSD卡容量信息.Text = "获取SD卡信息失败.";
                    txtSD卡容量信息.ForeColor = Color.Red;
                    statusSD卡状态.BackColor = Color.Red;
                    AppendRichbox_COM("Error ---> 获取SD卡信息设备." + System.Environment.NewLine);
                    MessageBox.Show("获取SD卡信息失败,请检查设备接线或上电是否正常!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    b互斥 = false;
                    return;
                }

                // The warning is shown before the command is sent, while the user can still see
                // the card's status and capacity.
                MessageBox.Show("警告,格式化SD卡过程切勿断电或操作软件其他功能,否则将损坏SD卡.", "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                
                lbl格式化中_倒计时.Text = "格式化中... 60 秒";              
                // Only the sending of the command is checked here. Completion is found by the
                // status polling that follows.
                if (cls_SetCOM.格式化SD卡(true) == false)
                {
                    btn格式化SD卡.Enabled = true;
                    MessageBox.Show("发送格式化SD卡指令失败,请检查设备接线或上电是否正常!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    b互斥 = false;
                    return;
                }
                else
                {
                    // Waits one pause and then polls. Each pass increments k and shows 60 − k, so
                    // the first pass shows 59. The status is read before the timeout test, so a
                    // read reporting "正常" on any pass, including the one where k reaches 61, still
                    // counts as success. Only when the read on pass 61 fails does the loop give up
                    // with the timeout message.
                    lbl格式化中.Visible = true;
                    csInit.Pause(1);
                    int k = 0;
                    string 取得的系统状态 = "";
                    while (true)
                    {
                        k = k + 1;
                        lbl格式化中_倒计时.Text = "格式化中... " + (60 - k).ToString() + " 秒";
                        // Formatting has ended once a status read reports the SD card as normal.
                        if (cls_SetCOM.取得系统状态(out 取得的系统状态, out sd卡状态) && sd卡状态 == "正常")
                        {
                            break;
                        }
                        //超过60秒没有得到数据,失败
                        if (k > 60)
                        {
                            // The timeout text replaces the countdown, which at this point reads
                            // -1.
                            lbl格式化中_倒计时.Text = "格式化超时>60秒.";
                            lbl格式化中.Visible = false;
                            btn格式化SD卡.Enabled = true;
                            MessageBox.Show("格式化超时大于60秒,格式化SD卡失败,请更换SD卡试试!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            b互斥 = false;
                            return;
                        }
                        csInit.Pause(1);
                    }
                    // Reached only through the break, after a status read has reported the card as
                    // normal.
                    lbl格式化中_倒计时.Text = "格式化完成.";
                    lbl格式化中.Visible = false;
                    btn格式化SD卡.Enabled = true;
                    MessageBox.Show("提示: 格式化完成!", "Success", MessageBoxButtons.OK, MessageBoxIcon.None);
                    b互斥 = false;

                }

            }
            catch (System.Exception e1)
            {
                // An exception at any step resets the countdown label, hides the progress label,
                // re-enables the button and releases the lock.
                lbl格式化中_倒计时.Text = "格式化异常.";
                btn格式化SD卡.Enabled = true;
                lbl格式化中.Visible = false;
                MessageBox.Show("格式化SD卡发生异常: " + e1.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                AppendRichbox_COM("Error ---> 格式化SD卡发生异常: " + e1.Message + System.Environment.NewLine);
                b互斥 = false;

            }


        }
    }
}
