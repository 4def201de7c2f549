/*
 * Handles the file and slave-device actions of the main form. It loads a .jm342dat configuration
 * file either into the dgw预览 preview grid or into the editing grids, saves the editing grids back
 * to a file, and writes the previewed file's parameters to the host through cls_SetCOM. Two
 * editing grids are kept in step: dgv_从机 has one row per slave, and dgv_从机参数 holds register rows
 * whose blank 序号 cells belong to the nearest non-blank 序号 row above. Mouse and key handlers map a
 * clicked row to its slave 序号, highlight that group and can open the edit action. Host writes are
 * serialized through the shared b互斥 flag, and AppendRichbox_COM moves log text onto the UI thread.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace 数据记录仪配置工具
{
    public partial class frmMain : System.Windows.Forms.Form
    {
        #region 窗体事件

        /// <summary>
        /// Writes the file last loaded by the preview button to the host. The file is read again
        /// from disk rather than taken from the grid, so what is sent is the file's current
        /// content. The button stays disabled for the whole run, and every exit path turns it back
        /// on.
        /// </summary>
        private void btn写入当前载入的文件配置参数到主机_主机操作_Click(object sender, EventArgs e)
        {
            try
            {
                btn写入当前载入的文件配置参数到主机_主机操作.Enabled = false;

                // The host status indicator must be light green before anything is attempted. This
                // check comes before b互斥 is taken, so this early return has no flag to release.
                if (status系统状态.BackColor != Color.LightGreen)
                {
                    btn写入当前载入的文件配置参数到主机_主机操作.Enabled = true;
                    this.AppendRichbox_COM("Error ---> 当前主机系统状态异常,禁止操作此功能." + Environment.NewLine);
                    MessageBox.Show("当前主机系统状态异常,禁止操作此功能.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Spin-waits until no other operation holds b互斥, then claims it. From here on,
                // every return and the catch block must reset b互斥 to false, or any later caller of
                // this wait loops forever.
                do
                {
                    csInit.Pause(0.001f);
                } while (b互斥);
                b互斥 = true;
                // A preview must have been loaded: the path box is filled only when a preview
                // succeeds, and dgw预览 must have at least one row.
                if (txt配置参数文件路径_主机操作.Text == "" || dgw预览.Rows.Count  < 1)
                {
                    btn写入当前载入的文件配置参数到主机_主机操作.Enabled = true;
                    MessageBox.Show("当前配置参数内容为空,请点击'下载当前配置参数到主机'后再执行此动作.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.AppendRichbox_COM("Error ---> 当前配置参数内容为空,请点击'下载当前配置参数到主机'后再执行此动作." + Environment.NewLine);
                    b互斥 = false;
                    return;
                }

                // The file may have been moved or deleted since it was previewed, so its existence
                // is checked again before it is read.
                if (!System.IO.File.Exists(txt配置参数文件路径_主机操作.Text))
                {
                    btn写入当前载入的文件配置参数到主机_主机操作.Enabled = true;
                    MessageBox.Show("当前配置参数内容的文件不存在,请从新点击'下载当前配置参数到主机'后再执行此动作." + Environment.NewLine + txt配置参数文件路径_主机操作.Text, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.AppendRichbox_COM("Error ---> 当前配置参数内容的文件不存在,请从新点击'下载当前配置参数到主机'后再执行此动作,参数路径: " + txt配置参数文件路径_主机操作.Text + Environment.NewLine);
                    b互斥 = false;
                    return;
                }

                //读取文件中的参数到结构体
                系统参数 all系统参数 = new 系统参数();
                // The parameter struct is reset through cls_JSS before the file is parsed into it.
                // A false return from the read aborts here without any message from this handler,
                // but still releases the button and the flag.
                cls_JSS.清空参数变量(ref all系统参数);
                if (!cls_JSS.读取设置从dat文件(ref all系统参数, txt配置参数文件路径_主机操作.Text))
                {
                    btn写入当前载入的文件配置参数到主机_主机操作.Enabled = true;
                    b互斥 = false;
                    return;
                }
                // The filled struct is sent to the host. On failure the message points the user to
                // the wiring and power, and names the file that was used.
                if (!cls_SetCOM.写入配置信息到主机(ref all系统参数))
                {
                    btn写入当前载入的文件配置参数到主机_主机操作.Enabled = true;
                    this.AppendRichbox_COM("Error ---> 写入当前配置信息到主机失败,请检查设备接线或上电是否正常? 配置文件路径: " + txt配置参数文件路径_主机操作.Text + Environment.NewLine);
                    MessageBox.Show("写入当前配置信息到主机失败,请检查设备接线或上电是否正常!" + Environment.NewLine + "参数文件路径: " + txt配置参数文件路径_主机操作.Text, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    b互斥 = false;
                    return;
                }

                btn写入当前载入的文件配置参数到主机_主机操作.Enabled = true;
                this.AppendRichbox_COM("INFO ---> 写入当前配置信息到主机成功,配置文件路径: " + txt配置参数文件路径_主机操作.Text + Environment.NewLine);
                MessageBox.Show("写入当前配置信息到主机成功." + Environment.NewLine + "参数文件路径: " + txt配置参数文件路径_主机操作.Text, "Success", MessageBoxButtons.OK, MessageBoxIcon.None);
                b互斥 = false;
            }
            catch (Exception ex)
            {
                // Any exception restores the button and releases b互斥, so one failed write does not
                // block later host operations.
                btn写入当前载入的文件配置参数到主机_主机操作.Enabled = true;
                MessageBox.Show("读取设备时间发生异常: " + ex.Message,"Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
                this.AppendRichbox_COM("Error ---> 读取设备时间发生异常: " + ex.Message + Environment.NewLine);
                b互斥 = false;
            }
            
        }

        /// <summary>
        /// Has the same signature as AppendRichbox_COM, so the method can wrap itself in this
        /// delegate and pass it to Control.Invoke.
        /// </summary>
        public delegate void AppendRich_COM(object text);

        /// <summary>
        /// 追加接收的数据到richbox中
        /// </summary>
        /// <param name="text"></param>
        public void AppendRichbox_COM(object text)
        {
            //如果调用该方法的线程和创建richbox的线程或者richbox的父控件线程不是同一线程
            if (this.richTextBoxCOM.InvokeRequired)
            {
                // When the call comes from a worker thread, the method re-runs itself on the
                // control's thread through Invoke. Invoke blocks the caller until the text has
                // been appended.
                AppendRich_COM cb = new AppendRich_COM(AppendRichbox_COM);
                this.richTextBoxCOM.Invoke(cb, new object[] { text });
            }
            else
            {
                // Text that turns into an empty string is skipped, so it neither appends anything
                // nor scrolls the box.
                if (!string.IsNullOrEmpty(text.ToString()))
                {
                    this.richTextBoxCOM.AppendText(text.ToString());
                    //滚动richbox滚动条
                    this.richTextBoxCOM.ScrollToCaret();
                }
            }
        }

        /// <summary>
        /// Lets the user pick a .jm342dat file and shows it read-only in dgw预览. On success the file
        /// path is stored for the write-to-host button. On failure the path and the preview are
        /// cleared, so that button will refuse to run.
        /// </summary>
        private void btn载入配置参数文件并预览_下载配置参数_Click(object sender, EventArgs e)
        {
            try
            {
                btn载入配置参数文件并预览_下载配置参数.Enabled = false;
                using (OpenFileDialog openFileDialog = new OpenFileDialog())
                {
                    openFileDialog.Multiselect = false;
                    openFileDialog.Title = "请选择配置文件";
                    openFileDialog.Filter = "配置文件文件(*.jm342dat)|*.jm342dat";
                    // The dialog opens in the Model folder, built by plain string concatenation
                    // with csInit.CurrentDir.
                    openFileDialog.InitialDirectory = csInit.CurrentDir + "Model";
                    if (openFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        //预览内容
                        string FileName = openFileDialog.FileName;
                        // Every display check box is switched on before the file is read, so a new
                        // preview starts with all of them selected.
                        chk显示全部.Checked = true;
                        chk_1.Checked = true;
                        chk_2.Checked = true;
                        chk_3.Checked = true;
                        chk_4.Checked = true;
                        chk_5.Checked = true;
                        chk_6.Checked = true;
                        chk_7.Checked = true;
                        chk_8.Checked = true;
                        chk_9.Checked = true;
                        chk_10.Checked = true;
                        if (cls_JSS.读取参数文件到预览界面_主机操作(FileName))
                        {
                            dgw预览.ClearSelection();
                            dgw预览.ClearSelection();

                            //列宽度按照表头内容自动调整
                            for (int i = 1; i < dgw预览.Columns.Count; i++)
                            {
                                // Widens a column only when its header needs more than 100 pixels,
                                // at 8 pixels per byte of the header in Encoding.Default. For
                                // example, a header that encodes to 16 bytes gives 128 pixels,
                                // while one of 12 bytes gives 96 and keeps its existing width.
                                // Column 0 is never resized, because the loop starts at 1.
                                byte[] 表头字节 = System.Text.Encoding.Default.GetBytes(dgw预览.Columns[i].HeaderText);
                                if (表头字节.Length * 8 > 100)
                                {
                                    dgw预览.Columns[i].Width = 表头字节.Length * 8;
                                }
                            }

                            //保存参数文件路径
                            txt配置参数文件路径_主机操作.Text = FileName;
                            // The path saved just above is the one the write-to-host handler
                            // checks and reads again.
                            this.AppendRichbox_COM("INFO ---> 载入预览的配置文件名为: " + System.IO.Path.GetFileName(openFileDialog.FileName) + Environment.NewLine);
                        }
                        else
                        {
                            // Clearing the path makes the write-to-host handler stop with its
                            // empty-content error, instead of sending a file whose preview failed.
                            txt配置参数文件路径_主机操作.Text = "";
                            //清空预览数据
                            try
                            {
                                txt配置参数文件路径_主机操作.Text = "";
                                // Errors raised while clearing the grid are ignored, so the outer
                                // handler still reaches the line that re-enables the button.
                                dgw预览.Columns.Clear();
                                dgw预览.Rows.Clear();
                                dgw预览.DataSource = null;
                            }
                            catch (Exception)
                            {
                                
                            }
                        }
                    }
                }
                // Reached after a successful load, after a failed load, and after the dialog is
                // cancelled.
                btn载入配置参数文件并预览_下载配置参数.Enabled = true;
            }
            catch (Exception ex)
            {
                btn载入配置参数文件并预览_下载配置参数.Enabled = true;
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Saves the current editing grids to a .jm342dat file through cls_JSS. Nothing is written
        /// if validation fails or if the dialog is cancelled.
        /// </summary>
        private void btn保存当前配置参数到文件_参数设置_Click(object sender, EventArgs e)
        {
            try
            {
                btn保存当前配置参数到文件_参数设置.Enabled = false;
                // Validation runs before the save dialog is shown, so an invalid configuration
                // never gets as far as choosing a file.
                if (!this.检查存档的参数是否符合规则())
                {
                    btn保存当前配置参数到文件_参数设置.Enabled = true;
                    return;
                }
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = "配置文件(*.jm342dat）|*.jm342dat";
                saveFileDialog.FilterIndex = 1;
                // With RestoreDirectory false, the process working directory may follow the folder
                // the user picks.
                saveFileDialog.RestoreDirectory = false;
                saveFileDialog.InitialDirectory = csInit.CurrentDir + "Model";

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // Only an OK result writes the file. On cancel, the handler just re-enables
                    // the button.
                    cls_JSS.存储界面参数到文件(saveFileDialog.FileName);
                }
                btn保存当前配置参数到文件_参数设置.Enabled = true;
            }
            catch (Exception ex)
            {
                btn保存当前配置参数到文件_参数设置.Enabled = true;
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }       
        }

        /// <summary>
        /// Loads a .jm342dat file into the editing grids dgv_从机 and dgv_从机参数 through cls_JSS,
        /// replacing what they showed.
        /// </summary>
        private void btn载入配置参数文件到界面_参数设置_Click(object sender, EventArgs e)
        {
            try
            {
                btn载入配置参数文件到界面_参数设置.Enabled = false;
                using (OpenFileDialog openFileDialog = new OpenFileDialog())
                {
                    openFileDialog.Multiselect = false;
                    openFileDialog.Title = "请选择配置文件";
                    openFileDialog.Filter = "配置文件文件(*.jm342dat)|*.jm342dat";
                    openFileDialog.InitialDirectory = csInit.CurrentDir + "Model";
                    if (openFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        if (cls_JSS.读取参数文件到界面(openFileDialog.FileName))
                        {
                            dgv_从机参数.ClearSelection();
                            dgv_从机.ClearSelection();

                            // Resets every parameter row to the default window background, so no
                            // group highlight left over from an earlier selection stays on the
                            // newly loaded rows.
                            for (int i = 0; i < dgv_从机参数.Rows.Count; i++)
                            {
                                dgv_从机参数.Rows[i].DefaultCellStyle.BackColor = System.Drawing.SystemColors.Window;
                            }
                            this.AppendRichbox_COM("INFO ---> 载入的配置文件名为: " + System.IO.Path.GetFileName(openFileDialog.FileName) + Environment.NewLine);
                        }
                    }
                }
                btn载入配置参数文件到界面_参数设置.Enabled = true;
            }
            catch (Exception ex)
            {
                btn载入配置参数文件到界面_参数设置.Enabled = true;
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        #region 右键菜单
        /// <summary>
        /// The whole form is disabled while the ports are scanned, so no other input can arrive
        /// mid-scan. It is re-enabled on both the normal path and the exception path.
        /// </summary>
        private void 扫描串口ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                this.Enabled = false;
                cls_SetCOM.扫描串口();
                this.Enabled = true;
            }
            catch (Exception ex)
            {
                this.Enabled = true;
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        #region dgv从机

        /// <summary>
        /// Returns the visible row under a client-area Y coordinate, or null when no row is there.
        /// Null also comes back when nothing is scrolled into view, when the click is in the header
        /// band, when the click is below the last shown row, or when an exception occurs. The click
        /// handlers treat null as a click on empty space.
        /// </summary>
        public DataGridViewRow GetClickedRow(DataGridView dgv, int mouseY)
        {
            try
            {
                if (dgv.FirstDisplayedScrollingRowIndex < 0)
                {
                    return null;
                }
                // mouseY is relative to the grid's client area, so any value up to
                // ColumnHeadersHeight lies on the header when headers are shown.
                if ((dgv.ColumnHeadersVisible) && (mouseY <= dgv.ColumnHeadersHeight))
                {
                    return null;
                }
                int index = dgv.FirstDisplayedScrollingRowIndex;
                int displayedCount = dgv.DisplayedRowCount(true);
                // The counter moves only on visible rows, while index moves on every row, so
                // hidden rows are skipped without using up the DisplayedRowCount(true) budget,
                // which also counts partly shown rows. For example, with the first displayed index
                // 4, row 5 hidden and a count of 3, rows 4, 6 and 7 are tested.
                for (int i = 1; i <= displayedCount; )
                {
                    if (dgv.Rows[index].Visible)
                    {
                        Rectangle rowDisplayRectangle = dgv.GetRowDisplayRectangle(index, true);
                        if ((rowDisplayRectangle.Top <= mouseY) && (mouseY < rowDisplayRectangle.Bottom))
                        {
                            return dgv.Rows[index];
                        }
                        i++;
                    }
                    index++;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Adds a slave with at most 10 slaves and 128 register rows in total. The shared s单个从机
        /// record carries data in and out of frmConfig. After the dialog closes, a row is added to
        /// dgv_从机 and the slave's register rows are written into dgv_从机参数.
        /// </summary>
        private void btn新增从机_Click(object sender, EventArgs e)
        {
            try
            {
                //数量不能超过10个
                if (this.dgv_从机.Rows.Count >= 10)
                {
                    MessageBox.Show("从机数量不能超过10个!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                //当前寄存器不能超过128个
                if (this.dgv_从机参数.Rows.Count >= 128)
                {
                    MessageBox.Show("当前从机的寄存器总数量已经达到128个,禁止新增!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }


                // 是否取消 starts as true, so the slave is added only if the dialog sets it to false.
                // The other fields are blanked so that nothing from an earlier add or edit carries
                // into this one.
                s单个从机.是否取消 = true;

                s单个从机.序号 = this.产生序号();
                s单个从机.从机地址 = "";
                s单个从机.起始地址 = "";
                s单个从机.寄存器数量 = "";
                s单个从机.功能码 = "";
                s单个从机.读取设备超时时间 = "";
                s单个从机.all从机参数.Clear();
                // An empty 序号 is treated as a failure to generate one, and the add stops before
                // the dialog opens.
                if (s单个从机.序号 == "")
                {
                    MessageBox.Show("产生序号失败,请联系厂商!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                
                // Looks up whether dgv_从机参数 already has rows for this 序号. If it does, those rows
                // are highlighted and the user must confirm that they will be replaced. The
                // default button is No, so pressing Enter cancels.
                if (!this.取得序号的起始中止行(s单个从机.序号, out s单个从机.序号是否存在, out s单个从机.序号所在起始行, out s单个从机.序号所在终止行))
                {
                    return;
                }
                else
                {
                    if (s单个从机.序号是否存在 && s单个从机.序号所在起始行 >= 0 && s单个从机.序号所在终止行 >= 0)
                    {
                        this.变更颜色(s单个从机.序号所在起始行, s单个从机.序号所在终止行);
                        if (System.Windows.Forms.MessageBox.Show("新增的此序号: " + s单个从机.序号 + ",已经存在详细参数,继续新增操作将删除已经存在的详细参数后再新增,是否继续!", "询问", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2) != System.Windows.Forms.DialogResult.Yes)
                        {
                            return;
                        }
                    }
                }

                frmConfig fmConfig = new frmConfig();
                fmConfig.StartPosition = FormStartPosition.Manual;
                fmConfig.fmMain = this;
                //窗体标题
                fmConfig.Text = "新增从机 ---> 序号: " + s单个从机.序号;

                //从机地址
                fmConfig.cmb从机地址.Text = s单个从机.序号.PadLeft(2, '0');

                //寄存器数量
                fmConfig.i已经存在的寄存器数量 = this.dgv_从机参数.Rows.Count;
                // The default register count is 3 while at least 3 of the 128 slots remain;
                // otherwise it is whatever is left. For example, 126 existing rows give "2" and
                // 127 give "1". A count of 128 never reaches this line, because the earlier check
                // stops it.
                if (this.dgv_从机参数.Rows.Count <= 125)
                {
                    fmConfig.cmb寄存器数量.Text = "3";
                }
                else
                {
                    fmConfig.cmb寄存器数量.Text = (128 - this.dgv_从机参数.Rows.Count).ToString();
                }

                //起始地址
                fmConfig.txt起始地址.Text = "3000";

                //功能码
                fmConfig.cmb功能码.Text = "03";

                //超时时间
                fmConfig.cmb读取设备超时时间.Text = "1000";

                fmConfig.grp从机公共参数.Text = "序号: " + s单个从机.序号;
                // Pre-fills the dialog's detail rows from the defaults set above. The count is
                // parsed back from the combo box text that was just assigned.
                fmConfig.新增从机详细参数(s单个从机.序号, fmConfig.txt起始地址.Text,Int32.Parse(fmConfig.cmb寄存器数量.Text));

                //确定主窗体位置
                fmConfig.Location = new Point(MyMainForm.Location.X + (MyMainForm.Width / 2) - (fmConfig.Width / 2), MyMainForm.Location.Y + (MyMainForm.Height / 2) - (fmConfig.Height / 2));
                // An exception from the modal dialog is logged and the dialog is disposed, and
                // nothing is added to either grid.
                try
                {
                    fmConfig.ShowDialog();
                }
                catch (Exception ex)
                {
                    this.AppendRichbox_COM("Error ---> 新增从机发生异常: " + ex.Message + Environment.NewLine);
                    fmConfig.Dispose();
                    fmConfig = null;
                    return;
                }
                // Read after the dialog closes: if the dialog never cleared the cancel flag, the
                // add is dropped.
                if (s单个从机.是否取消)
                {
                    fmConfig.Dispose();
                    fmConfig = null;
                    return;
                }
                fmConfig.Dispose();
                fmConfig = null;

                // Adds the confirmed slave, padding the address to 2 characters and the start
                // address to 4. For example, "5" becomes "05" and "300" becomes "0300".
                int i从机行 = this.dgv_从机.Rows.Add();
                this.dgv_从机.Rows[i从机行].Cells["dgv_序号"].Value = s单个从机.序号;
                this.dgv_从机.Rows[i从机行].Cells["dgv_从机地址"].Value = s单个从机.从机地址.PadLeft(2,'0');
                this.dgv_从机.Rows[i从机行].Cells["dgv_起始地址"].Value = s单个从机.起始地址.PadLeft(4, '0');
                this.dgv_从机.Rows[i从机行].Cells["dgv_寄存器数量"].Value = s单个从机.寄存器数量;
                this.dgv_从机.Rows[i从机行].Cells["dgv_功能码"].Value = s单个从机.功能码;
                this.dgv_从机.Rows[i从机行].Cells["dgv_读取设备超时时间"].Value = s单个从机.读取设备超时时间;
                this.dgv_从机.ClearSelection();

                // The existence flag and row range found before the dialog opened decide whether
                // existing parameter rows are replaced or new ones are added.
                this.新增序号的详细参数(s单个从机.序号是否存在, s单个从机.序号所在起始行, s单个从机.序号所在终止行, s单个从机.序号, s单个从机.all从机参数);
            }
            catch (Exception ex)
            {
                MessageBox.Show("新增从机发生异常: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Deletes the first selected slave and its parameter rows, then renumbers both grids so
        /// that 序号 runs from 1 again.
        /// </summary>
        private void btn删除从机_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgv_从机.Rows.Count < 1)
                {
                    return;
                }
                int i当前行索引 = -1;
                // Only the first selected row from the top is used, even if several rows are
                // selected.
                for (int i = 0; i < this.dgv_从机.Rows.Count; i++)
                {
                    if (this.dgv_从机.Rows[i].Selected == true)
                    {
                        i当前行索引 = i;
                        break;
                    }
                }
                if (i当前行索引 == -1)
                {
                    this.dgv_从机.ClearSelection();
                    MessageBox.Show("没有选择要删除的从机!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // The 序号 and address are read before the row is removed, for the confirmation and
                // result messages and for the parameter delete.
                string sdgv_序号 = this.dgv_从机.Rows[i当前行索引].Cells["dgv_序号"].Value.ToString().Trim();
                string sdgv_从机地址 = this.dgv_从机.Rows[i当前行索引].Cells["dgv_从机地址"].Value.ToString().Trim();

                if (System.Windows.Forms.MessageBox.Show(this, "您确实要删除此从机的所有参数数据?" + Environment.NewLine + "序号: " + sdgv_序号 + Environment.NewLine + "从机地址: " + sdgv_从机地址, "询问", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2) != System.Windows.Forms.DialogResult.Yes)
                {
                    return;
                }

                this.btn删除从机.Enabled = false;

                // The parameter rows are removed by 序号 before the slave row is removed.
                this.删除序号的详细参数(sdgv_序号);
                if (i当前行索引 >= 0)
                {
                    this.dgv_从机.Rows.RemoveAt(i当前行索引);
                }

                //清除选择行
                dgv_从机.ClearSelection();
                dgv_从机参数.ClearSelection();

                MessageBox.Show("删除此从机的所有参数数据完成." + Environment.NewLine + "序号: " + sdgv_序号 + Environment.NewLine + "从机地址: " + sdgv_从机地址, "Success", MessageBoxButtons.OK, MessageBoxIcon.None);

                //判断序号是否与从机参数表的序号进行了统一的变更
                string s序号组_从机 = "";
                // Builds comma-joined lists of 序号 from both grids, where only non-blank parameter
                // cells mark the start of a group. For example, slaves 1 and 3 with matching
                // groups both give "1,3,". If the lists differ, renumbering is skipped so that the
                // two tables are not renumbered out of step.
                string s序号组_从机参数 = "";
                for (int i = 0; i < this.dgv_从机.Rows.Count; i++)
                {
                    s序号组_从机 = s序号组_从机 + this.dgv_从机.Rows[i].Cells["dgv_序号"].Value.ToString().Trim() + ",";
                }
                for (int j = 0; j < this.dgv_从机参数.Rows.Count; j++)
                {
                    string s参数序号 = this.dgv_从机参数.Rows[j].Cells["dgv_序号_从机参数"].Value.ToString().Trim();
                    if (s参数序号 != "")
                    {
                        s序号组_从机参数 = s序号组_从机参数 + s参数序号 + ",";
                    }
                }

                if (s序号组_从机 != s序号组_从机参数)
                {
                    this.btn删除从机.Enabled = true;
                    MessageBox.Show("从机和从机详细参数的序号不对应!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                //优化从机表的序号
                for (int j = 0; j < this.dgv_从机.Rows.Count; j++)
                {
                    // Slaves are renumbered by position. For example, "1,3" after a deletion
                    // becomes "1,2".
                    this.dgv_从机.Rows[j].Cells["dgv_序号"].Value = (j + 1).ToString();
                }

                //优化从机参数表的序号
                int i数量 = 0;
                // The group heads in the parameter grid get the same sequence in the same order,
                // and blank continuation rows are left blank. This keeps each group tied to its
                // slave, because the comparison above showed that both grids list groups in the
                // same order.
                for (int j = 0; j < this.dgv_从机参数.Rows.Count; j++)
                {
                    if (this.dgv_从机参数.Rows[j].Cells["dgv_序号_从机参数"].Value.ToString().Trim() != "")
                    {
                        this.dgv_从机参数.Rows[j].Cells["dgv_序号_从机参数"].Value = (i数量 + 1).ToString();
                        i数量++;
                    }
                }

                this.btn删除从机.Enabled = true;
                //清除选择行
                dgv_从机.ClearSelection();
                dgv_从机参数.ClearSelection();
            }
            catch (Exception ex)
            {
                this.btn删除从机.Enabled = true;
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void dgv_从机_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }
        /// <summary>
        /// KeyUp fires after the arrow key has moved the current row, so the group highlight
        /// follows the newly selected slave. KeyData includes modifier keys, so Shift+Down, for
        /// example, does not match.
        /// </summary>
        private void dgv_从机_KeyUp(object sender, KeyEventArgs e)
        {

            try
            {
                if (e.KeyData == Keys.Down || e.KeyData == Keys.Up)
                {
                    DataGridView dgv = sender as DataGridView;
                    // A current row alone is not enough: a row must also be selected, which a
                    // click on empty space clears.
                    if (dgv.Rows.Count > 0 && dgv.CurrentRow != null && dgv.SelectedRows.Count > 0)
                    {
                        int i当前行索引 = dgv.CurrentRow.Index;

                        string sdgv_序号 = dgv.Rows[i当前行索引].Cells["dgv_序号"].Value.ToString();

                        this.变更颜色_根据序号(sdgv_序号);
                    }
                }
            }
            catch (Exception)
            { }
        }

        private void dgv_从机_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {

        }
        private void dgv_从机_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {

        }
        private void Cells_KeyPress(object sender, KeyPressEventArgs e)
        {

        }
        public void ComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {

        }
        public void combox_Leave(object sender, System.EventArgs e)
        {

        }

        
        /// <summary>
        /// A click outside any row clears the highlighting, the current cell and the selection.
        /// Then, if a slave row is still selected, its parameter group is highlighted. A
        /// right-click opens the context menu, with the per-slave items enabled only when a row is
        /// selected.
        /// </summary>
        private void dgv_从机_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                DataGridView dgv = sender as DataGridView;
                if (GetClickedRow(dgv,e.Y) == null)
                {
                    for (int i = 0; i < this.dgv_从机参数.Rows.Count; i++)
                    {
                        this.dgv_从机参数.Rows[i].DefaultCellStyle.BackColor = System.Drawing.SystemColors.Window;
                    }
                    dgv.CurrentCell = null;
                    dgv.ClearSelection();
                    dgv.EndEdit();
                }

                if (dgv.Rows.Count > 0 && dgv.CurrentRow != null && dgv.SelectedRows.Count > 0)
                {
                    int i当前行索引 = dgv.CurrentRow.Index;

                    string sdgv_序号 = dgv.Rows[i当前行索引].Cells["dgv_序号"].Value.ToString();

                    this.变更颜色_根据序号(sdgv_序号);
                }



                if (e.Button == MouseButtons.Right)
                {
                    if (dgv.CurrentRow != null && dgv.SelectedRows.Count > 0)
                    {
                        删除从机ToolStripMenuItem.Enabled = true;
                        修改从机ToolStripMenuItem.Enabled = true;
                        预览从机ToolStripMenuItem.Enabled = true;

                        //显示弹出框
                        this.contextMenuStrip1.Show(System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y);
                    }
                    else
                    {
                        删除从机ToolStripMenuItem.Enabled = false;
                        修改从机ToolStripMenuItem.Enabled = false;
                        预览从机ToolStripMenuItem.Enabled = false;
                        // The whole-table items are set only in this no-selection branch,
                        // depending on whether any slaves exist. When a row is selected, they keep
                        // whatever state they had before.
                        if (dgv.Rows.Count > 0)
                        {
                            全部删除ToolStripMenuItem.Enabled = true;
                            预览全部从机ToolStripMenuItem.Enabled = true;
                        }
                        else
                        {
                            全部删除ToolStripMenuItem.Enabled = false;
                            预览全部从机ToolStripMenuItem.Enabled = false;
                        }
                        contextMenuStrip1.Show(System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y);
                    } 
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Double-clicking a slave row highlights its parameters and opens the edit handler.
        /// Double-clicking empty space only clears the selection and highlighting.
        /// </summary>
        private void dgv_从机_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                DataGridView dgv = sender as DataGridView;
                if (GetClickedRow(dgv, e.Y) == null)
                {
                    for (int i = 0; i < this.dgv_从机参数.Rows.Count; i++)
                    {
                        this.dgv_从机参数.Rows[i].DefaultCellStyle.BackColor = System.Drawing.SystemColors.Window;
                    }
                    dgv.CurrentCell = null;
                    dgv.ClearSelection();
                    dgv.EndEdit();
                    return;
                }

                if (dgv.Rows.Count > 0 && dgv.CurrentRow != null && dgv.SelectedRows.Count > 0)
                {
                    int i当前行索引 = dgv.CurrentRow.Index;

                    string sdgv_序号 = dgv.Rows[i当前行索引].Cells["dgv_序号"].Value.ToString();

                    this.变更颜色_根据序号(sdgv_序号);

                    // The edit handler is called directly with null arguments, as the context menu
                    // handlers also do.
                    this.btn修改从机_Click(null, null);
                }
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// Header cells (index -1) are skipped. A null cell value gives an empty tooltip instead of
        /// an exception.
        /// </summary>
        private void dgv_从机_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.RowIndex < 0 || dgv_从机.Rows.Count <= 0)
            {
                return;
            }
            this.dgv_从机.Rows[e.RowIndex].Cells[e.ColumnIndex].ToolTipText = (dgv_从机.Rows[e.RowIndex].Cells[e.ColumnIndex].Value ?? string.Empty).ToString();
        }

        private void dgv_从机_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {

        }

        /// <summary>
        /// Returns early only when both grids are empty. Otherwise, after the user confirms, both
        /// grids are cleared together, so no parameter rows are left without a slave.
        /// </summary>
        private void btn全部删除_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgv_从机.Rows.Count < 1 && dgv_从机参数.Rows.Count < 1)
                {
                    return;
                }

                if (System.Windows.Forms.MessageBox.Show(this, "您确实要删除所有从机及参数数据?", "询问", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button2) != System.Windows.Forms.DialogResult.Yes)
                {
                    return;
                }

                this.dgv_从机.Rows.Clear();
                this.dgv_从机参数.Rows.Clear();

                //清除选择行
                dgv_从机.ClearSelection();
                dgv_从机参数.ClearSelection();
            }
            catch (Exception)
            {}
        }

        /// <summary>
        /// Each context menu item runs the matching button handler with null arguments, so the menu
        /// and the buttons share one code path.
        /// </summary>
        private void 新增从机ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                btn新增从机_Click(null, null);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void 删除从机ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                btn删除从机_Click(null, null);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void 修改从机ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                btn修改从机_Click(null, null);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void 全部删除ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                btn全部删除_Click(null, null);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion


        #region dgv从机_参数
        /// <summary>
        /// A click in the parameter grid outside any row clears the selection and removes the group
        /// highlight from every row.
        /// </summary>
        private void dgv_从机参数_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                DataGridView dgv = sender as DataGridView;
                if (GetClickedRow(dgv, e.Y) == null)
                {
                    dgv.CurrentCell = null;
                    dgv.ClearSelection();
                    dgv.EndEdit();
                    for (int i = 0; i < dgv.Rows.Count; i++)
                    {
                        dgv.Rows[i].DefaultCellStyle.BackColor = System.Drawing.SystemColors.Window;
                    }
                }
            }
            catch (Exception)
            { }        
        }

        /// <summary>
        /// Double-clicking a parameter row opens the edit dialog for the slave that owns it. A
        /// blank 序号 is resolved by walking upward; for example, with 序号 "1", "" and "" in rows 0 to
        /// 2, a click on row 2 checks rows 2, 1 and 0 and finds "1". If no slave row has that 序号,
        /// nothing is opened.
        /// </summary>
        private void dgv_从机参数_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                DataGridView dgv = sender as DataGridView;
                if (GetClickedRow(dgv, e.Y) == null)
                {
                    dgv.CurrentCell = null;
                    dgv.ClearSelection();
                    dgv.EndEdit();
                    for (int i = 0; i < dgv.Rows.Count; i++)
                    {
                        dgv.Rows[i].DefaultCellStyle.BackColor = System.Drawing.SystemColors.Window;
                    }
                    return;
                }

                if (dgv.Rows.Count > 0 && dgv.CurrentRow != null && dgv.SelectedRows.Count > 0)
                {
                    int i当前行索引 = dgv.CurrentRow.Index;

                    string sdgv_序号 = dgv.Rows[i当前行索引].Cells["dgv_序号_从机参数"].Value.ToString();

                    if (sdgv_序号 == "")
                    {
                        for (int i = i当前行索引; i >= 0; i--)
                        {
                            sdgv_序号 = dgv.Rows[i].Cells["dgv_序号_从机参数"].Value.ToString();


                            if (sdgv_序号 != "")
                            {
                                break;
                            }
                        }
                    }

                    if (sdgv_序号 != "")
                    {
                        //恢复颜色
                        for (int i = 0; i < dgv.Rows.Count; i++)
                        {
                            dgv.Rows[i].DefaultCellStyle.BackColor = System.Drawing.SystemColors.Window;
                        }
                        dgv.ClearSelection();
                        dgv_从机.ClearSelection();
                        bool bl存在 = false;
                        for (int i = 0; i < dgv_从机.Rows.Count; i++)
                        {
                            // Selecting the matching slave row comes first, because the edit
                            // handler works from the selection in dgv_从机.
                            if (sdgv_序号 == dgv_从机.Rows[i].Cells["dgv_序号"].Value.ToString())
                            {
                                dgv_从机.Rows[i].Selected = true;
                                bl存在 = true;
                                break;
                            }
                        }
                        if (bl存在)
                        {
                            this.变更颜色_根据序号(sdgv_序号);
                            btn修改从机_Click(null, null);
                        }
                    }
                }
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// Same tooltip rule as the slave grid: header cells are ignored, and a null value shows as
        /// empty.
        /// </summary>
        private void dgv_从机参数_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.RowIndex < 0 || dgv_从机参数.Rows.Count <= 0)
            {
                return;
            }
            this.dgv_从机参数.Rows[e.RowIndex].Cells[e.ColumnIndex].ToolTipText = (dgv_从机参数.Rows[e.RowIndex].Cells[e.ColumnIndex].Value ?? string.Empty).ToString();
        }

        private void dgv_从机参数_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {

        }
        private void Cells_KeyPress_从机参数(object sender, KeyPressEventArgs e)
        {

        }
        public void ComboBox_从机参数_SelectedIndexChanged(object sender, System.EventArgs e)
        {

        }
        public void combox_Leave_从机参数(object sender, System.EventArgs e)
        {

        }
        #endregion
    }
}
