/*
 * Event handlers on the main form that exchange configuration with the host over `cls_SetCOM`,
 * fill and filter the preview grid `dgw预览`, and edit or preview the system-parameter and slave
 * grids. Each handler that talks to the host follows the same sequence. It disables its button,
 * requires the status indicator to be LightGreen, and polls until the shared `b互斥` flag is false.
 * It then sets `b互斥`, calls the host routine, and clears the flag and re-enables the button on
 * each return or exception after that. The numbered checkboxes and "show all" feed one helper that
 * toggles preview columns by the suffix of their names.
 */
using System;
using System.Drawing;
using System.IO.Ports;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Net.Sockets;
using System.Resources;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace 数据记录仪配置工具
{
    public partial class frmMain : System.Windows.Forms.Form 
    {
        #region public 主机操作

        #region 下载当前配置参数到主机按钮

        /// <summary>
        /// Builds a complete `系统参数` from the system-parameter grid and the slave grid, then writes
        /// it to the host in one call. It aborts before any write if validation or a slave's
        /// detail-row lookup fails.
        /// </summary>
        private void btn下载当前配置参数到主机_参数设置_Click(object sender, EventArgs e)
        {
            try
            {
                // The button stays disabled for the whole operation so a second click cannot start
                // another write. Each exit path below sets it back to true.
                btn下载当前配置参数到主机_参数设置.Enabled = false;

                // The host must be in the LightGreen state. This check runs before `b互斥` is taken,
                // so returning here leaves the flag untouched.
                if (this.status系统状态.BackColor != Color.LightGreen)
                {
                    btn下载当前配置参数到主机_参数设置.Enabled = true; 
                    this.AppendRichbox_COM("Error ---> 当前主机系统状态异常,禁止操作此功能." + Environment.NewLine);
                    System.Windows.Forms.MessageBox.Show("当前主机系统状态异常,禁止操作此功能.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Polls in 0.001 pauses until no other host operation holds `b互斥`, then claims it.
                // Any later early return must clear the flag again, or every later host operation
                // will wait here.
                do
                {
                    csInit.Pause(0.001f);
                } while (b互斥);
                b互斥 = true;

                // A false result only aborts; this handler shows no message of its own for this
                // case.
                if (!this.检查存档的参数是否符合规则())
                {
                    btn下载当前配置参数到主机_参数设置.Enabled = true;
                    b互斥 = false;
                    return;
                }

                系统参数 all系统参数 = new 系统参数();
                // The structure is reset through `cls_JSS` and its five Keep fields are set to
                // empty strings before any grid value is copied in.
                cls_JSS.清空参数变量(ref all系统参数);
                all系统参数.Keep1 = ""; all系统参数.Keep2 = ""; all系统参数.Keep3 = ""; all系统参数.Keep4 = "";
                all系统参数.Keep5 = "";

                // 填充配置信息
                all系统参数.波特率 = this.dgv_系统参数.Rows[0].Cells["dgv_值_系统参数"].Value.ToString();
                // System parameters are read by fixed row position (0 to 8), so reordering the
                // grid rows changes which value lands in which field. A null cell `Value` throws
                // here and ends up in the catch below.
                all系统参数.停止位 = this.dgv_系统参数.Rows[1].Cells["dgv_值_系统参数"].Value.ToString();
                all系统参数.校验方式 = this.dgv_系统参数.Rows[2].Cells["dgv_值_系统参数"].Value.ToString();
                all系统参数.文件格式 = this.dgv_系统参数.Rows[3].Cells["dgv_值_系统参数"].Value.ToString();
                // Row 4 is normalised. The text "每天0点自动新建文件" becomes "0", a string accepted by
                // `csInit.IsDigital` such as "24" is kept as "24", and anything else also becomes
                // "0".
                if (this.dgv_系统参数.Rows[4].Cells["dgv_值_系统参数"].Value.ToString() == "每天0点自动新建文件")
                {
                    all系统参数.文件新建方式 = "0";
                }
                else if (csInit.IsDigital(this.dgv_系统参数.Rows[4].Cells["dgv_值_系统参数"].Value.ToString()))
                {
                    all系统参数.文件新建方式 = this.dgv_系统参数.Rows[4].Cells["dgv_值_系统参数"].Value.ToString();
                }
                else
                {
                    all系统参数.文件新建方式 = "0";
                }
                all系统参数.文件名的前缀 = this.dgv_系统参数.Rows[5].Cells["dgv_值_系统参数"].Value.ToString();
                all系统参数.记录频率间隔_ms = this.dgv_系统参数.Rows[6].Cells["dgv_值_系统参数"].Value.ToString();
                all系统参数.是否使能蜂鸣器 = this.dgv_系统参数.Rows[7].Cells["dgv_值_系统参数"].Value.ToString();
                all系统参数.配置信息版本号 = this.dgv_系统参数.Rows[8].Cells["dgv_值_系统参数"].Value.ToString();
                // The device count is the slave grid's row count as text, for example 3 rows gives
                // "3".
                all系统参数.设备数量 = this.dgv_从机.Rows.Count.ToString();
                if (this.dgv_从机.Rows.Count > 0)
                {
                    // One `从机参数` is appended per slave row and then addressed as `all单个从机[ik]`.
                    // This relies on the list holding exactly `ik` entries before each Add.
                    for (int ik = 0; ik < this.dgv_从机.Rows.Count; ik++)
                    {
                        all系统参数.all单个从机.Add(new 从机参数());
                        
                        all系统参数.all单个从机[ik].是否取消 = false;
                        all系统参数.all单个从机[ik].序号 = this.dgv_从机.Rows[ik].Cells["dgv_序号"].Value.ToString();
                        // Finds the detail-parameter row range belonging to this slave's 序号. A
                        // false return aborts the whole download with no message from this
                        // handler.
                        if (!取得序号的起始中止行(all系统参数.all单个从机[ik].序号, out all系统参数.all单个从机[ik].序号是否存在, out all系统参数.all单个从机[ik].序号所在起始行, out all系统参数.all单个从机[ik].序号所在终止行))
                        {
                            btn下载当前配置参数到主机_参数设置.Enabled = true;
                            b互斥 = false;
                            return;
                        }
                        // A slave whose 序号 has no detail rows, or whose start or end row is
                        // negative, stops the download. The message shows all three lookup
                        // results.
                        if (!all系统参数.all单个从机[ik].序号是否存在 || all系统参数.all单个从机[ik].序号所在起始行 < 0 || all系统参数.all单个从机[ik].序号所在终止行 < 0)
                        {
                            MessageBox.Show("此从机序号:" + all系统参数.all单个从机[ik].序号 + "的详细参数不存在或起始中止行数小于0." + Environment.NewLine + "详细参数是否存在: " + (all系统参数.all单个从机[ik].序号是否存在 ? "存在" : "不存在") + Environment.NewLine + "序号所在起始行: " + all系统参数.all单个从机[ik].序号所在起始行.ToString() + Environment.NewLine + "序号所在终止行: " + all系统参数.all单个从机[ik].序号所在终止行.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            btn下载当前配置参数到主机_参数设置.Enabled = true;
                            b互斥 = false;
                            return;
                        }
                        all系统参数.all单个从机[ik].Keep1 = "";
                        all系统参数.all单个从机[ik].Keep2 = "";
                        all系统参数.all单个从机[ik].Keep3 = "";
                        all系统参数.all单个从机[ik].Keep4 = "";
                        all系统参数.all单个从机[ik].Keep5 = "";
                        all系统参数.all单个从机[ik].从机地址 = this.dgv_从机.Rows[ik].Cells["dgv_从机地址"].Value.ToString();
                        all系统参数.all单个从机[ik].功能码 = this.dgv_从机.Rows[ik].Cells["dgv_功能码"].Value.ToString();
                        all系统参数.all单个从机[ik].起始地址 = this.dgv_从机.Rows[ik].Cells["dgv_起始地址"].Value.ToString();
                        all系统参数.all单个从机[ik].寄存器数量 = this.dgv_从机.Rows[ik].Cells["dgv_寄存器数量"].Value.ToString();
                        all系统参数.all单个从机[ik].读取设备超时时间 = this.dgv_从机.Rows[ik].Cells["dgv_读取设备超时时间"].Value.ToString();
                        // The slave's detail parameters come from the row range found above, and
                        // the count read is returned through `读取数量`.
                        all系统参数.all单个从机[ik].all从机参数 = cls_JSS.所有详细参数(all系统参数.all单个从机[ik].序号所在起始行, all系统参数.all单个从机[ik].序号所在终止行, out all系统参数.all单个从机[ik].读取数量);
                    }
                }

                // The filled structure is passed by ref to the writer. A false result is reported
                // as a wiring or power problem.
                if (!cls_SetCOM.写入配置信息到主机(ref all系统参数))
                {
                    btn下载当前配置参数到主机_参数设置.Enabled = true; 
                    this.AppendRichbox_COM("Error ---> 写入当前配置信息到主机失败,请检查设备接线或上电是否正常!" + Environment.NewLine);
                    System.Windows.Forms.MessageBox.Show("写入当前配置信息到主机失败,请检查设备接线或上电是否正常!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    b互斥 = false;
                    return;
                }

                btn下载当前配置参数到主机_参数设置.Enabled = true; 
                this.AppendRichbox_COM("INFO ---> 写入当前配置信息到主机成功." + Environment.NewLine);
                System.Windows.Forms.MessageBox.Show("写入当前配置信息到主机成功.", "Success", MessageBoxButtons.OK, MessageBoxIcon.None);
                b互斥 = false;
            }
            catch (System.Exception ex)
            {
                btn下载当前配置参数到主机_参数设置.Enabled = true; 
                System.Windows.Forms.MessageBox.Show("写入当前配置信息到主机发生异常: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.AppendRichbox_COM("Error ---> 写入当前配置信息到主机发生异常: " + ex.Message + Environment.NewLine);
                b互斥 = false;
                return;
            }
        }

        #endregion

        #region 取得主机配置参数并预览按钮

        /// <summary>
        /// Reads the host configuration into the preview grid, then widens headers that would be
        /// cut off. The reader's outcome is not checked here, so only an exception counts as
        /// failure.
        /// </summary>
        private void btn取得主机配置参数并预览_主机操作_Click(object sender, EventArgs e)
        {
            try
            {
                btn取得主机配置参数并预览_主机操作.Enabled = false;

                if (this.status系统状态.BackColor != Color.LightGreen)
                {
                    btn取得主机配置参数并预览_主机操作.Enabled = true; 
                    this.AppendRichbox_COM("Error ---> 当前主机系统状态异常,禁止操作此功能." + Environment.NewLine);
                    System.Windows.Forms.MessageBox.Show("当前主机系统状态异常,禁止操作此功能.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                do
                {
                    csInit.Pause(0.001f);
                } while (b互斥);
                b互斥 = true;

                // Returns nothing, unlike the reader used by the parameter-settings tab.
                cls_SetCOM.读取主机配置参数到界面_预览();

                if (dgw预览.Columns.Count > 0)
                {
                    dgw预览.ClearSelection(); 
                    dgw预览.ClearSelection(); 

                    // Column 0 is skipped. Each other column's width becomes 8 pixels per header
                    // byte when that exceeds 100. For example, a 15-byte header gets 120, while a
                    // 12-byte header (96) keeps its current width.
                    for (int ik = 1; ik < dgw预览.Columns.Count; ik++)
                    {
                        // `Encoding.Default` is the system ANSI code page. On a double-byte code
                        // page each Chinese character counts as two bytes, which gives it more
                        // width than a Latin letter.
                        byte[] 表头字节 = Encoding.Default.GetBytes(dgw预览.Columns[ik].HeaderText);
                        if (表头字节.Length * 8 > 100)
                        {
                            dgw预览.Columns[ik].Width = 表头字节.Length * 8; //解决显示不全的bug
                        }
                    }
                }

                btn取得主机配置参数并预览_主机操作.Enabled = true;
                b互斥 = false;
            }
            catch (System.Exception ex)
            {
                btn取得主机配置参数并预览_主机操作.Enabled = true; 
                this.AppendRichbox_COM("Error ---> 取得主机配置参数发生异常: " + ex.Message + Environment.NewLine);
                System.Windows.Forms.MessageBox.Show("取得主机配置参数发生异常: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                b互斥 = false;
            }
        }

        #endregion

        #region 数据交互框

        /// <summary>
        /// Clears the communication log box.
        /// </summary>
        private void 清空ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.richTextBoxCOM.Text = "";
        }

        /// <summary>
        /// Saves the log as plain text to temp.txt and opens it with the program Windows associates
        /// with .txt files. Nothing happens when the log is empty.
        /// </summary>
        private void 文本方式查看ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.richTextBoxCOM.Text != "")
            {
                // The path is built by plain concatenation, so `csInit.CurrentDir` must end with a
                // directory separator. Any old temp.txt is deleted first, followed by a short
                // pause before writing.
                if (File.Exists(csInit.CurrentDir + "temp.txt"))
                {
                    File.Delete(csInit.CurrentDir + "temp.txt");
                    csInit.Pause(0.1f);
                }
                this.richTextBoxCOM.SaveFile(csInit.CurrentDir + "temp.txt", RichTextBoxStreamType.PlainText);
                // The existence check keeps `Process.Start` from being called on a file that was
                // not written.
                if (File.Exists(csInit.CurrentDir + "temp.txt"))
                {
                    System.Diagnostics.Process.Start(csInit.CurrentDir + "temp.txt");
                }
            }
        }

        #endregion

        #endregion

        #region public 参数设置

        #region 系统参数选项卡 --> 删除系统参数值 按钮

        /// <summary>
        /// Blanks the value column of every system-parameter row. EndEdit then commits any cell
        /// that was being edited so it is not left holding the old text.
        /// </summary>
        private void 删除系统参数值ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                this.dgv_系统参数.ClearSelection();

                if (this.dgv_系统参数.Rows.Count < 1)
                {
                    return;
                }

                for (int ik = 0; ik < this.dgv_系统参数.Rows.Count; ik++)
                {
                    this.dgv_系统参数.Rows[ik].Cells["dgv_值_系统参数"].Value = "";
                }

                this.dgv_系统参数.ClearSelection();
                this.dgv_系统参数.EndEdit();
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Only clears the selection; any exception is ignored.
        /// </summary>
        private void 取消选择ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                this.dgv_系统参数.ClearSelection();
            }
            catch (System.Exception ex)
            {
            }
        }
        #endregion

        #region 取消选择
        /// <summary>
        /// Clears the selection in both slave grids and resets every detail-parameter row to the
        /// default window background, undoing any row colouring.
        /// </summary>
        private void 取消选择ToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            try
            {
                this.dgv_从机参数.ClearSelection();
                this.dgv_从机.ClearSelection();

                for (int ik = 0; ik < this.dgv_从机参数.Rows.Count; ik++)
                {
                    this.dgv_从机参数.Rows[ik].DefaultCellStyle.BackColor = SystemColors.Window;
                }
            }
            catch (System.Exception ex)
            {
            }
        }

        /// <summary>
        /// Same reset as above, but for the detail-parameter grid only; the slave list keeps its
        /// selection.
        /// </summary>
        private void 取消选择ToolStripMenuItem2_Click(object sender, EventArgs e)
        {
            try
            {
                this.dgv_从机参数.ClearSelection();
                for (int ik = 0; ik < this.dgv_从机参数.Rows.Count; ik++)
                {
                    this.dgv_从机参数.Rows[ik].DefaultCellStyle.BackColor = SystemColors.Window;
                }
            }
            catch (System.Exception ex)
            {
            }
        }

        #endregion

        #region 取得主机配置参数到界面按钮

        /// <summary>
        /// Reads the host configuration into the parameter-settings grids, using the same gate,
        /// `b互斥` claim and release as the download handler.
        /// </summary>
        private void btn取得主机配置参数到界面_参数设置_Click(object sender, EventArgs e)
        {
            try
            {
                btn取得主机配置参数到界面_参数设置.Enabled = false;

                if (this.status系统状态.BackColor != Color.LightGreen)
                {
                    btn取得主机配置参数到界面_参数设置.Enabled = true; 
                    this.AppendRichbox_COM("Error ---> 当前主机系统状态异常,禁止操作此功能." + Environment.NewLine); System.Windows.Forms.MessageBox.Show("当前主机系统状态异常,禁止操作此功能.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                do
                {
                    csInit.Pause(0.001f);
                } while (b互斥);
                b互斥 = true;

                //先把主机的所有参数读取到界面
                if (!cls_SetCOM.读取主机配置参数到界面())
                {
                    // A false return from the reader is reported as a wiring or power problem, and
                    // the flag is released before returning.
                    btn取得主机配置参数到界面_参数设置.Enabled = true;
                    this.AppendRichbox_COM("Error ---> 取得主机配置参数失败,请检查设备接线或上电是否正常!" + Environment.NewLine);
                    System.Windows.Forms.MessageBox.Show("取得主机配置参数失败,请检查设备接线或上电是否正常!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    b互斥 = false;
                    return;
                }

                btn取得主机配置参数到界面_参数设置.Enabled = true;
                this.AppendRichbox_COM("INFO ---> 取得主机配置参数成功." + Environment.NewLine);
                System.Windows.Forms.MessageBox.Show("取得主机配置参数成功.", "Success", MessageBoxButtons.OK, MessageBoxIcon.None);
                b互斥 = false;
            }
            catch (System.Exception ex)
            {
                btn取得主机配置参数到界面_参数设置.Enabled = true;
                System.Windows.Forms.MessageBox.Show("取得主机配置参数发生异常: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.AppendRichbox_COM("Error ---> 取得主机配置参数发生异常: " + ex.Message + Environment.NewLine);
                b互斥 = false;
                return;
            }
        }

        #endregion

        #region 清空下载配置参数按钮

        /// <summary>
        /// Resets the preview area. Columns and rows are removed first, so unchecking the
        /// checkboxes below fires their CheckedChanged handlers while the grid has no columns, and
        /// those handlers return without doing anything.
        /// </summary>
        private void btn清空_下载配置参数_Click(object sender, EventArgs e)
        {
            try
            {
                this.dgw预览.Columns.Clear();
                this.dgw预览.Rows.Clear();
                this.dgw预览.DataSource = null;
                this.dgw预览.ClearSelection();
                this.dgw预览.Rows.Clear();
                this.chk显示全部.Checked = false;
                this.chk_1.Checked = false;
                this.chk_2.Checked = false;
                this.chk_3.Checked = false;
                this.chk_4.Checked = false;
                this.chk_5.Checked = false;
                this.chk_6.Checked = false;
                this.chk_7.Checked = false;
                this.chk_8.Checked = false;
                this.chk_9.Checked = false;
                this.chk_10.Checked = false;
                // The stored configuration file path is cleared along with the grid.
                this.txt配置参数文件路径_主机操作.Text = "";
            }
            catch (System.Exception ex)
            {
            }
        }

        #endregion

        #region 预览从机按钮

        /// <summary>
        /// Previews the detail parameters of one slave, chosen as the first selected row in the
        /// slave grid, the one with the lowest index.
        /// </summary>
        private void 预览从机ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.dgv_从机.Rows.Count < 1)
                {
                    return;
                }

                // -1 means no slave row is selected.
                int 从机选择行 = -1;
                for (int ik = 0; ik < this.dgv_从机.Rows.Count; ik++)
                {
                    if (this.dgv_从机.Rows[ik].Selected)
                    {
                        从机选择行 = ik;
                        break;
                    }
                }

                //大于等于0表示此从机操作按钮被选择
                if (从机选择行 == -1)
                {
                    MessageBox.Show("没有选择要预览的从机序号,无法预览.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.dgv_从机.ClearSelection();
                    return;
                }

                // A non-empty detail-parameter grid is required before the slave's row range is
                // looked up.
                if (this.dgv_从机参数.Rows.Count < 1)
                {
                    MessageBox.Show("此从机的所有参数数据数量为0,无法预览.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                bool 存在 = false;
                int 起始行 = -1, 结束行 = -1;
                // The 序号 is trimmed here before the lookup. The download handler passes it
                // untrimmed.
                string 序号 = this.dgv_从机.Rows[从机选择行].Cells["dgv_序号"].Value.ToString().Trim();

                // A false return from the lookup ends silently. A lookup that succeeds but finds
                // nothing, or returns a negative row, gets the "count is 0" message.
                if (!取得序号的起始中止行(序号, out 存在, out 起始行, out 结束行))
                {
                    return;
                }

                if (!存在 || 起始行 < 0 || 结束行 < 0)
                {
                    MessageBox.Show("此从机的所有参数数据数量为0,无法预览.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // The selected row index, the 序号 and its detail-row range are all passed on so the
                // preview can be built for that slave alone.
                cls_JSS.读取参数文件到预览界面_单个从机_参数设置(从机选择行, 序号, 起始行, 结束行);
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        #region 预览全部从机按钮

        /// <summary>
        /// Previews all slaves at once. It needs at least one slave row and one detail-parameter
        /// row, and otherwise leaves the work to `cls_JSS`.
        /// </summary>
        private void 预览全部从机ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.dgv_从机.Rows.Count < 1)
                {
                    return;
                }

                if (this.dgv_从机参数.Rows.Count < 1)
                {
                    MessageBox.Show("此从机的所有参数数据数量为0,无法预览.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                cls_JSS.读取参数文件到预览界面_全部从机_参数设置();
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        #endregion

        #region public 通用 预览
        #region 显示全部CheckBox
        /// <summary>
        /// Sets all ten numbered checkboxes to match "show all". Each change fires that checkbox's
        /// own handler, which shows or hides its columns. When the preview has no columns the boxes
        /// are left as they are.
        /// </summary>
        private void chk显示全部_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.dgw预览.Columns.Count < 1)
                {
                    return;
                }
                if (this.chk显示全部.Checked)
                {
                    this.chk_1.Checked = true;
                    this.chk_2.Checked = true;
                    this.chk_3.Checked = true;
                    this.chk_4.Checked = true;
                    this.chk_5.Checked = true;
                    this.chk_6.Checked = true;
                    this.chk_7.Checked = true;
                    this.chk_8.Checked = true;
                    this.chk_9.Checked = true;
                    this.chk_10.Checked = true;
                }
                else
                {
                    this.chk_1.Checked = false;
                    this.chk_2.Checked = false;
                    this.chk_3.Checked = false;
                    this.chk_4.Checked = false;
                    this.chk_5.Checked = false;
                    this.chk_6.Checked = false;
                    this.chk_7.Checked = false;
                    this.chk_8.Checked = false;
                    this.chk_9.Checked = false;
                    this.chk_10.Checked = false;
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region 编号.x.CheckBox

        /// <summary>
        /// Each numbered checkbox maps to the column suffix one below its number: chk_1 to "0", and
        /// so on up to chk_10 to "9".
        /// </summary>
        private void chk_1_CheckedChanged(object sender, EventArgs e)
        {
            this.显示隐藏列_预览(this.chk_1, "0");
        }

        private void chk_2_CheckedChanged(object sender, EventArgs e)
        {
            this.显示隐藏列_预览(this.chk_2, "1");
        }

        private void chk_3_CheckedChanged(object sender, EventArgs e)
        {
            this.显示隐藏列_预览(this.chk_3, "2");
        }

        private void chk_4_CheckedChanged(object sender, EventArgs e)
        {
            this.显示隐藏列_预览(this.chk_4, "3");
        }

        private void chk_5_CheckedChanged(object sender, EventArgs e)
        {
            this.显示隐藏列_预览(this.chk_5, "4");
        }

        private void chk_6_CheckedChanged(object sender, EventArgs e)
        {
            this.显示隐藏列_预览(this.chk_6, "5");
        }

        private void chk_7_CheckedChanged(object sender, EventArgs e)
        {
            this.显示隐藏列_预览(this.chk_7, "6");
        }

        private void chk_8_CheckedChanged(object sender, EventArgs e)
        {
            this.显示隐藏列_预览(this.chk_8, "7");
        }

        private void chk_9_CheckedChanged(object sender, EventArgs e)
        {
            this.显示隐藏列_预览(this.chk_9, "8");
        }

        private void chk_10_CheckedChanged(object sender, EventArgs e)
        {
            this.显示隐藏列_预览(this.chk_10, "9");
        }

        #endregion

        #region 显示隐藏列 预览
        /// <summary>
        /// Shows or hides preview columns whose name ends in "_" followed exactly by the given
        /// suffix. For example, a column named "值_3" follows chk_4, while "值_13" does not. Column 0
        /// is never touched, and fewer than two columns means there is nothing to toggle.
        /// </summary>
        private void 显示隐藏列_预览(CheckBox chk, string 序号)
        {
            try
            {
                if (this.dgw预览.Columns.Count < 2)
                {
                    return;
                }
                if (chk.Checked)
                {
                    for (int ik = 1; ik < this.dgw预览.Columns.Count; ik++)
                    {
                        // The suffix is the text after the last "_". For a name without "_",
                        // LastIndexOf gives -1, so the whole name is compared.
                        if (this.dgw预览.Columns[ik].Name.Substring(this.dgw预览.Columns[ik].Name.LastIndexOf("_") + 1) == 序号)
                        {
                            this.dgw预览.Columns[ik].Visible = true;
                        }
                    }
                }
                else
                {
                    // Hiding uses the same match, so checking and then unchecking a box affects
                    // the same set of columns.
                    for (int ik = 1; ik < this.dgw预览.Columns.Count; ik++)
                    {
                        if (this.dgw预览.Columns[ik].Name.Substring(this.dgw预览.Columns[ik].Name.LastIndexOf("_") + 1) == 序号)
                        {
                            this.dgw预览.Columns[ik].Visible = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
        #endregion
    }
}
