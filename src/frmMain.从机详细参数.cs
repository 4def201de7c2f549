using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace 数据记录仪配置工具
{
    public partial class frmMain: System.Windows.Forms.Form
    {
        private void btn修改从机_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.dgv_从机.Rows.Count < 1)
                    return;
                // The first selected row is the one edited, even when several rows are selected.
                int i_index = -1;
                for (int i = 0; i < this.dgv_从机.Rows.Count; i++)
                {
                    if (this.dgv_从机.Rows[i].Selected)
                    {
                        i_index = i;
                        break;
                    }
                }
                if (i_index == -1)
                {
                    this.dgv_从机.ClearSelection();
                    MessageBox.Show("没有选择要删除的从机!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                string 序号名 = "";
                string 从机地址 = "";
                序号名 = this.dgv_从机.Rows[i_index].Cells["dgv_序号"].Value.ToString().Trim();
                从机地址 = this.dgv_从机.Rows[i_index].Cells["dgv_从机地址"].Value.ToString().Trim();
                // Preset to true so that a dialog closed without a confirm leaves 是否取消 set. Only
                // when it is false after ShowDialog returns are the edits applied.
                this.s单个从机.是否取消 = true;
                this.s单个从机.序号 = 序号名;
                this.s单个从机.从机地址 = "";
                this.s单个从机.起始地址 = "";
                this.s单个从机.寄存器数量 = "";
                this.s单个从机.功能码 = "";
                this.s单个从机.读取设备超时时间 = "";
                this.s单个从机.all从机参数.Clear();
                // The range is written straight into s单个从机. A false return means the number failed
                // to parse or was over 10, and a message has already been shown.
                if (!this.取得序号的起始中止行(this.s单个从机.序号, out this.s单个从机.序号是否存在, out this.s单个从机.序号所在起始行, out this.s单个从机.序号所在终止行))
                    return;
                // Existence is false both when the detail grid is empty and when no row carries
                // this number. In either case there is nothing to edit.
                if (!this.s单个从机.序号是否存在 || this.s单个从机.序号所在起始行 < 0 || this.s单个从机.序号所在终止行 < 0)
                {
                    MessageBox.Show("此从机的不存在详细参数数据,请删除此项后新增." + Environment.NewLine
                        + "序号: " + 序号名 + Environment.NewLine
                        + "从机地址: " + 从机地址, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                frmConfig fmConfig = new frmConfig();
                // A false return has already shown its own message. Only the form needs releasing.
                if (!this.载入修改的序号所有内容到修改界面(this.s单个从机.序号, i_index, this.s单个从机.序号所在起始行, this.s单个从机.序号所在终止行, ref fmConfig))
                {
                    fmConfig.Dispose();
                    fmConfig = null;
                    return;
                }
                
                try
                {
                    // ShowDialog hides the modal form on close without disposing it, so every exit
                    // path below disposes it explicitly.
                    fmConfig.ShowDialog();
                }
                catch (Exception ex)
                {
                    this.AppendRichbox_COM("Error ---> 修改从机发生异常: " + ex.Message + Environment.NewLine);
                    fmConfig.Dispose();
                    fmConfig = null;
                    return;
                }
                if (this.s单个从机.是否取消)
                {
                    fmConfig.Dispose();
                    fmConfig = null;
                    return;
                }
                fmConfig.Dispose();
                fmConfig = null;
                // This call reports its own errors, so the selection and coloring below run either
                // way.
                this.修改序号的详细参数(i_index, this.s单个从机.序号, this.s单个从机.序号所在起始行, this.s单个从机.序号所在终止行);
                this.dgv_从机参数.ClearSelection();
                this.dgv_从机.ClearSelection();
                this.dgv_从机.Rows[i_index].Selected = true;
                // The number is read back from the grid so that the highlighted group matches what
                // the row now shows.
                string 序号 = this.dgv_从机.Rows[i_index].Cells["dgv_序号"].Value.ToString();
                this.变更颜色_根据序号(序号);
            }
            catch (Exception ex)
            {
                MessageBox.Show("新增从机发生异常: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }
        public bool 取得序号的起始中止行(string 序号, out bool 序号是否存在, out int 序号所在起始行, out int 序号所在终止行)
        {
            序号是否存在 = false;
            序号所在起始行 = -1;
            序号所在终止行 = -1;
            try
            {
                if (this.dgv_从机参数.Rows.Count < 1)
                {
                    this.AppendRichbox_COM("INFO ---> 此序号:" + 序号 + "的参数信息为0." + Environment.NewLine);
                    return true;
                }
                // int.Parse throws on a non-numeric value, which lands in the catch and returns
                // false. The limit of 10 matches the pool used by 产生序号.
                if (int.Parse(序号) > 10)
                {
                    this.AppendRichbox_COM("INFO ---> 当前:" + 序号 + "大于10,禁止操作." + Environment.NewLine);
                    MessageBox.Show("当前:" + 序号 + "大于10,禁止操作.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                bool bStopEmptyNumber = false;
                for (int i = 0; i < this.dgv_从机参数.Rows.Count; i++)
                {

                    // Rows whose number cell holds null are skipped entirely: they neither extend
                    // a group nor end it.
                    if (this.dgv_从机参数.Rows[i].Cells["dgv_序号_从机参数"].Value != null)
                    {
                        // Every non-null row after the match first sets the end to the row before
                        // it, a blank row then moves it to itself, and the first row with another
                        // number stops further updates. Example: numbers "2", "", "", "3" searched
                        // for "2" give start 0 and end 2.
                        if (序号是否存在 && bStopEmptyNumber == false)
                        {
                            序号所在终止行 = i - 1;
                        }
                        if (this.dgv_从机参数.Rows[i].Cells["dgv_序号_从机参数"].Value.ToString().Trim() == 序号 && 序号所在起始行 == -1)
                        {
                            序号是否存在 = true;
                            序号所在起始行 = i;
                            // A match on the last row has no later row to close it, so its end is
                            // set here. Without this a one-row group at the bottom would keep end
                            // -1.
                            if (i == this.dgv_从机参数.Rows.Count - 1)
                            {
                                序号所在终止行 = i;
                            }
                            bStopEmptyNumber = false;
                        }
                        else if (this.dgv_从机参数.Rows[i].Cells["dgv_序号_从机参数"].Value.ToString().Trim() == "")
                        {
                            if (序号是否存在 && bStopEmptyNumber == false)
                            {
                                序号所在终止行 = i;
                            }
                        }
                        else
                        {
                            bStopEmptyNumber = true;
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("取得序号:" + 序号 + "的起始终止信息发生异常", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.AppendRichbox_COM("Error ---> 取得序号:" + 序号 + "的起始终止信息发生异常: " + ex.Message + Environment.NewLine);
                return false;
            }
        }
        private void 变更颜色(int 起始, int 中止)
        {
            try
            {
                if (this.dgv_从机参数.Rows.Count < 1)
                    return;
                this.dgv_从机参数.ClearSelection();
                for (int r = 0; r < this.dgv_从机参数.Rows.Count; r++)
                {
                    // The range is inclusive at both ends. Rows outside it are set back to the
                    // window color.
                    if (r >= 起始 && r <= 中止)
                    {
                        this.dgv_从机参数.Rows[r].DefaultCellStyle.BackColor = Color.LightBlue;
                    }
                    else
                    {
                        this.dgv_从机参数.Rows[r].DefaultCellStyle.BackColor = SystemColors.Window;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        private void 变更颜色_根据序号(string 序号)
        {
            try
            {
                this.dgv_从机参数.ClearSelection();
                if (this.dgv_从机参数.Rows.Count < 1)
                    return;
                // Same limit as in 取得序号的起始中止行. A non-numeric value throws and is only logged.
                if (int.Parse(序号) > 10)
                {
                    this.AppendRichbox_COM("INFO ---> 当前:" + 序号 + "大于10,禁止操作." + Environment.NewLine);
                    MessageBox.Show("当前:" + 序号 + "大于10,禁止操作.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                int 序号所在行的起始行 = -1;
                int 序号所在行的终止行 = -1;
                bool 序号所在行是否存在 = false;
                bool bStopEmptyNumber = false;
                for (int r = 0; r < this.dgv_从机参数.Rows.Count; r++)
                {
                    if (this.dgv_从机参数.Rows[r].Cells["dgv_序号_从机参数"].Value != null)
                    {
                        // Colors are reset during the scan, so rows with a null number keep their
                        // old color.
                        this.dgv_从机参数.Rows[r].DefaultCellStyle.BackColor = SystemColors.Window;
                        if (this.dgv_从机参数.Rows[r].Cells["dgv_序号_从机参数"].Value.ToString().Trim() == 序号 && 序号所在行的起始行 == -1)
                        {
                            序号所在行是否存在 = true;
                            序号所在行的起始行 = r;
                            // The end starts equal to the start so a one-row group needs no
                            // special end-of-grid case, unlike in 取得序号的起始中止行.
                            序号所在行的终止行 = r;
                            bStopEmptyNumber = false;
                        }
                        else if (this.dgv_从机参数.Rows[r].Cells["dgv_序号_从机参数"].Value.ToString().Trim() == "")
                        {
                            if (序号所在行是否存在 && bStopEmptyNumber == false)
                            {
                                序号所在行的终止行 = r;
                            }
                        }
                        else
                        {
                            bStopEmptyNumber = true;
                        }
                    }
                }
                // When the number is not found, no row is highlighted and the grid is not
                // scrolled.
                if (序号所在行是否存在)
                {
                    for (int r = 0; r < this.dgv_从机参数.Rows.Count; r++)
                    {
                        if (r >= 序号所在行的起始行 && r <= 序号所在行的终止行)
                        {
                            this.dgv_从机参数.Rows[r].DefaultCellStyle.BackColor = Color.LightBlue;
                        }
                        else
                        {
                            this.dgv_从机参数.Rows[r].DefaultCellStyle.BackColor = SystemColors.Window;
                        }
                    }
                    this.dgv_从机参数.FirstDisplayedScrollingRowIndex = 序号所在行的起始行;
                }
            }
            catch (Exception ex)
            {
                this.AppendRichbox_COM("Error ---> 取得序号:" + 序号 + "的起始终止信息发生异常: " + ex.Message + Environment.NewLine);
            }
        }
        private bool 新增序号的详细参数(bool 是否存在此序号, int 此序号的起始, int 此序号的中止, string 序号名, List<单个从机详细参数> all从机参数)
        {
            try
            {
                // Checked before any removal, so an empty list leaves the existing group
                // untouched.
                if (all从机参数.Count < 1)
                {
                    this.AppendRichbox_COM("Error ---> 没有需要新增的从机参数数量: " + all从机参数.Count.ToString() + "个." + Environment.NewLine);
                    return false;
                }
                if (是否存在此序号 && 此序号的起始 >= 0 && 此序号的中止 >= 0)
                {
                    // Rows are removed from the bottom up so that each removal leaves the indexes
                    // of rows still to be removed unchanged.
                    for (int r = this.dgv_从机参数.Rows.Count - 1; r >= 0; r--)
                    {
                        if (r >= 此序号的起始 && r <= 此序号的中止)
                        {
                            this.dgv_从机参数.Rows.RemoveAt(r);
                        }
                    }
                }
                this.dgv_从机参数.ClearSelection();
                for (int i = 0; i < this.dgv_从机参数.Rows.Count; i++)
                {
                    this.dgv_从机参数.Rows[i].DefaultCellStyle.BackColor = SystemColors.Window;
                }
                // New rows are appended at the end of the grid, not at the removed group's old
                // position, so an existing group moves to the bottom.
                for (int s = 0; s < all从机参数.Count; s++)
                {
                    int i_插入的行 = this.dgv_从机参数.Rows.Add();
                    // Only the first row of a group carries the number. Later rows are blank so
                    // the range scans count them as continuation rows.
                    if (s == 0)
                    {
                        this.dgv_从机参数.Rows[i_插入的行].Cells["dgv_序号_从机参数"].Value = 序号名;
                    }
                    else
                    {
                        this.dgv_从机参数.Rows[i_插入的行].Cells["dgv_序号_从机参数"].Value = "";
                    }
                    this.dgv_从机参数.Rows[i_插入的行].Cells["dgv_起始地址_从机参数"].Value = all从机参数[s].起始地址;
                    this.dgv_从机参数.Rows[i_插入的行].Cells["dgv_数据类型_从机参数"].Value = all从机参数[s].数据类型;
                    this.dgv_从机参数.Rows[i_插入的行].Cells["dgv_数据列名称_从机参数"].Value = all从机参数[s].数据列名称;
                    this.dgv_从机参数.Rows[i_插入的行].Cells["dgv_数据大小端_从机参数"].Value = all从机参数[s].数据大小端选择;
                    this.dgv_从机参数.Rows[i_插入的行].Cells["dgv_高低字节交换_从机参数"].Value = all从机参数[s].高低字节交换;
                    this.dgv_从机参数.Rows[i_插入的行].Cells["dgv_记录格式_从机参数"].Value = all从机参数[s].记录格式;
                    this.dgv_从机参数.Rows[i_插入的行].Cells["dgv_小数位数_从机参数"].Value = all从机参数[s].小数位数;
                    this.dgv_从机参数.Rows[i_插入的行].Cells["dgv_数据格式化宽度_从机参数"].Value = all从机参数[s].数据格式化宽度;
                    this.dgv_从机参数.Rows[i_插入的行].Cells["dgv_数据前缀_从机参数"].Value = all从机参数[s].数据前缀;
                    this.dgv_从机参数.Rows[i_插入的行].Cells["dgv_数据后缀_从机参数"].Value = all从机参数[s].数据后缀;
                    this.dgv_从机参数.Rows[i_插入的行].DefaultCellStyle.BackColor = Color.LightBlue;
                }
                // 显示最后一行
                if (this.dgv_从机参数.Rows.Count > 0)
                {
                    // Scrolls to the last row so the appended rows are visible.
                    this.dgv_从机参数.FirstDisplayedScrollingRowIndex = this.dgv_从机参数.Rows.Count - 1;
                    this.dgv_从机参数.Rows[0].Selected = false;
                    this.dgv_从机参数.ClearSelection();
                }
                this.AppendRichbox_COM("INFO ---> 新增序号: " + 序号名 + " 的详细参数完成,详细参数数量: " + all从机参数.Count.ToString() + "个." + Environment.NewLine);
                return true;
            }
            catch (Exception ex)
            {
                this.AppendRichbox_COM("Error ---> 新增序号的详细参数发生异常: " + ex.Message + Environment.NewLine);
                MessageBox.Show("新增序号的详细参数发生异常: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
        private bool 修改序号的详细参数(int i_序号位置, string 序号名, int 起始_详细参数, int 中止_详细参数)
        {
            try
            {
                // The slave address is padded to 2 digits and the start address to 4. Example: "1"
                // becomes "01" and "A0" becomes "00A0". Values that are already longer are left
                // unchanged.
                this.dgv_从机.Rows[i_序号位置].Cells["dgv_从机地址"].Value = this.s单个从机.从机地址.PadLeft(2, '0');
                this.dgv_从机.Rows[i_序号位置].Cells["dgv_起始地址"].Value = this.s单个从机.起始地址.PadLeft(4, '0');
                this.dgv_从机.Rows[i_序号位置].Cells["dgv_寄存器数量"].Value = this.s单个从机.寄存器数量;
                this.dgv_从机.Rows[i_序号位置].Cells["dgv_功能码"].Value = this.s单个从机.功能码;
                this.dgv_从机.Rows[i_序号位置].Cells["dgv_读取设备超时时间"].Value = this.s单个从机.读取设备超时时间;
                this.dgv_从机.ClearSelection();
                int i_修改成功的参数个数 = 0;
                // Inclusive range. Example: rows 5..7 give 3.
                int i_此序号的详细参数个数 = 中止_详细参数 - 起始_详细参数 + 1;
                // Both branches below overwrite rows in place from the start row, so the group
                // keeps its position in the grid.
                if (this.s单个从机.all从机参数.Count == i_此序号的详细参数个数)
                {
                    // 情况1: 刚好一样
                    // 详细参数数量一样,直接覆盖
                    for (int i = 0; i < i_此序号的详细参数个数; i++)
                    {
                        if (i == 0)
                        {
                            this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_序号_从机参数"].Value = 序号名;
                        }
                        else
                        {
                            this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_序号_从机参数"].Value = "";
                        }
                        this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_起始地址_从机参数"].Value = this.s单个从机.all从机参数[i].起始地址;
                        this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_数据类型_从机参数"].Value = this.s单个从机.all从机参数[i].数据类型;
                        this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_数据列名称_从机参数"].Value = this.s单个从机.all从机参数[i].数据列名称;
                        this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_数据大小端_从机参数"].Value = this.s单个从机.all从机参数[i].数据大小端选择;
                        this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_高低字节交换_从机参数"].Value = this.s单个从机.all从机参数[i].高低字节交换;
                        this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_记录格式_从机参数"].Value = this.s单个从机.all从机参数[i].记录格式;
                        this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_小数位数_从机参数"].Value = this.s单个从机.all从机参数[i].小数位数;
                        this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_数据格式化宽度_从机参数"].Value = this.s单个从机.all从机参数[i].数据格式化宽度;
                        this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_数据前缀_从机参数"].Value = this.s单个从机.all从机参数[i].数据前缀;
                        this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_数据后缀_从机参数"].Value = this.s单个从机.all从机参数[i].数据后缀;
                    }
                    i_修改成功的参数个数 = i_此序号的详细参数个数;
                }
                else if (this.s单个从机.all从机参数.Count < i_此序号的详细参数个数)
                {
                    // 情况2: 详细参数数量减少
                    // 详细参数数量减少，先替换被替换的，然后删掉多余的
                    for (int i = 0; i < this.s单个从机.all从机参数.Count; i++)
                    {
                        if (i == 0)
                        {
                            this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_序号_从机参数"].Value = 序号名;
                        }
                        else
                        {
                            this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_序号_从机参数"].Value = "";
                        }
                        this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_起始地址_从机参数"].Value = this.s单个从机.all从机参数[i].起始地址;
                        this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_数据类型_从机参数"].Value = this.s单个从机.all从机参数[i].数据类型;
                        this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_数据列名称_从机参数"].Value = this.s单个从机.all从机参数[i].数据列名称;
                        this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_数据大小端_从机参数"].Value = this.s单个从机.all从机参数[i].数据大小端选择;
                        this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_高低字节交换_从机参数"].Value = this.s单个从机.all从机参数[i].高低字节交换;
                        this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_记录格式_从机参数"].Value = this.s单个从机.all从机参数[i].记录格式;
                        this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_小数位数_从机参数"].Value = this.s单个从机.all从机参数[i].小数位数;
                        this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_数据格式化宽度_从机参数"].Value = this.s单个从机.all从机参数[i].数据格式化宽度;
                        this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_数据前缀_从机参数"].Value = this.s单个从机.all从机参数[i].数据前缀;
                        this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_数据后缀_从机参数"].Value = this.s单个从机.all从机参数[i].数据后缀;
                    }
                    // Rows from here to the old end are surplus. Example: old rows 5..9 and three
                    // new entries: rows 5..7 are overwritten and rows 8..9 are removed. With zero
                    // entries the whole group, including its numbered row, is removed.
                    int i中止的后一行 = 起始_详细参数 + this.s单个从机.all从机参数.Count;
                    int i原本序号的中止位置 = 中止_详细参数;
                    for (int r = this.dgv_从机参数.Rows.Count - 1; r >= 0; r--)
                    {
                        if (r >= i中止的后一行 && r <= i原本序号的中止位置)
                        {
                            this.dgv_从机参数.Rows.RemoveAt(r);
                        }
                    }
                    i_修改成功的参数个数 = this.s单个从机.all从机参数.Count;
                }
                else
                {
                    // 情况3: 详细参数数量增加
                    // 详细参数数量增加，先替换被替换的，然后插入多余的
                    for (int i = 0; i < i_此序号的详细参数个数; i++)
                    {
                        if (i == 0)
                        {
                            this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_序号_从机参数"].Value = 序号名;
                        }
                        else
                        {
                            this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_序号_从机参数"].Value = "";
                        }
                        this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_起始地址_从机参数"].Value = this.s单个从机.all从机参数[i].起始地址;
                        this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_数据类型_从机参数"].Value = this.s单个从机.all从机参数[i].数据类型;
                        this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_数据列名称_从机参数"].Value = this.s单个从机.all从机参数[i].数据列名称;
                        this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_数据大小端_从机参数"].Value = this.s单个从机.all从机参数[i].数据大小端选择;
                        this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_高低字节交换_从机参数"].Value = this.s单个从机.all从机参数[i].高低字节交换;
                        this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_记录格式_从机参数"].Value = this.s单个从机.all从机参数[i].记录格式;
                        this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_小数位数_从机参数"].Value = this.s单个从机.all从机参数[i].小数位数;
                        this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_数据格式化宽度_从机参数"].Value = this.s单个从机.all从机参数[i].数据格式化宽度;
                        this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_数据前缀_从机参数"].Value = this.s单个从机.all从机参数[i].数据前缀;
                        this.dgv_从机参数.Rows[起始_详细参数 + i].Cells["dgv_数据后缀_从机参数"].Value = this.s单个从机.all从机参数[i].数据后缀;
                    }
                    // 插入多余的
                    int i中止的后一行 = 中止_详细参数 + 1;
                    int i_插入的行数 = this.s单个从机.all从机参数.Count - i_此序号的详细参数个数;
                    // The added rows go directly after the old end so the group stays contiguous.
                    // Example: old rows 5..7 and five new entries: rows 5..7 take entries 0..2,
                    // and two rows are inserted at 8 for entries 3 and 4.
                    this.dgv_从机参数.Rows.Insert(i中止的后一行, i_插入的行数);
                    for (int i = 0; i < i_插入的行数; i++)
                    {
                        this.dgv_从机参数.Rows[i中止的后一行 + i].Cells["dgv_序号_从机参数"].Value = "";
                        this.dgv_从机参数.Rows[i中止的后一行 + i].Cells["dgv_起始地址_从机参数"].Value = this.s单个从机.all从机参数[i_此序号的详细参数个数 + i].起始地址;
                        this.dgv_从机参数.Rows[i中止的后一行 + i].Cells["dgv_数据类型_从机参数"].Value = this.s单个从机.all从机参数[i_此序号的详细参数个数 + i].数据类型;
                        this.dgv_从机参数.Rows[i中止的后一行 + i].Cells["dgv_数据列名称_从机参数"].Value = this.s单个从机.all从机参数[i_此序号的详细参数个数 + i].数据列名称;
                        this.dgv_从机参数.Rows[i中止的后一行 + i].Cells["dgv_数据大小端_从机参数"].Value = this.s单个从机.all从机参数[i_此序号的详细参数个数 + i].数据大小端选择;
                        this.dgv_从机参数.Rows[i中止的后一行 + i].Cells["dgv_高低字节交换_从机参数"].Value = this.s单个从机.all从机参数[i_此序号的详细参数个数 + i].高低字节交换;
                        this.dgv_从机参数.Rows[i中止的后一行 + i].Cells["dgv_记录格式_从机参数"].Value = this.s单个从机.all从机参数[i_此序号的详细参数个数 + i].记录格式;
                        this.dgv_从机参数.Rows[i中止的后一行 + i].Cells["dgv_小数位数_从机参数"].Value = this.s单个从机.all从机参数[i_此序号的详细参数个数 + i].小数位数;
                        this.dgv_从机参数.Rows[i中止的后一行 + i].Cells["dgv_数据格式化宽度_从机参数"].Value = this.s单个从机.all从机参数[i_此序号的详细参数个数 + i].数据格式化宽度;
                        this.dgv_从机参数.Rows[i中止的后一行 + i].Cells["dgv_数据前缀_从机参数"].Value = this.s单个从机.all从机参数[i_此序号的详细参数个数 + i].数据前缀;
                        this.dgv_从机参数.Rows[i中止的后一行 + i].Cells["dgv_数据后缀_从机参数"].Value = this.s单个从机.all从机参数[i_此序号的详细参数个数 + i].数据后缀;
                    }
                    i_修改成功的参数个数 = this.s单个从机.all从机参数.Count;
                }
                // 显示最后一行
                if (this.dgv_从机参数.Rows.Count > 0)
                {
                    this.dgv_从机参数.FirstDisplayedScrollingRowIndex = this.dgv_从机参数.Rows.Count - 1;
                    this.dgv_从机参数.Rows[0].Selected = false;
                    this.dgv_从机参数.ClearSelection();
                    // Every row loses its highlight here. The caller re-highlights the group
                    // through 变更颜色_根据序号.
                    for (int i = 0; i < this.dgv_从机参数.Rows.Count; i++)
                    {
                        this.dgv_从机参数.Rows[i].DefaultCellStyle.BackColor = SystemColors.Window;
                    }
                }
                this.AppendRichbox_COM("INFO ---> 修改序号: " + 序号名 + " 的详细参数完成,修改详细参数数量: " + i_修改成功的参数个数.ToString() + "个." + Environment.NewLine);
                return true;
            }
            catch (Exception ex)
            {
                this.AppendRichbox_COM("Error ---> 修改序号的详细参数发生异常: " + ex.Message + Environment.NewLine);
                MessageBox.Show("修改序号的详细参数发生异常: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
        private bool 删除序号的详细参数(string 序号)
        {
            try
            {
                // An empty grid counts as success, so a slave can be deleted before any details
                // exist.
                if (this.dgv_从机参数.Rows.Count < 1)
                {
                    return true;
                }
                int 序号所在行的起始行 = -1;
                int 序号所在行的终止行 = -1;
                bool 序号所在行是否存在 = false;
                bool bStopEmptyNumber = false;
                for (int r = 0; r < this.dgv_从机参数.Rows.Count; r++)
                {
                    if (this.dgv_从机参数.Rows[r].Cells["dgv_序号_从机参数"].Value != null)
                    {
                        this.dgv_从机参数.Rows[r].DefaultCellStyle.BackColor = SystemColors.Window;
                        if (this.dgv_从机参数.Rows[r].Cells["dgv_序号_从机参数"].Value.ToString().Trim() == 序号 && 序号所在行的起始行 == -1)
                        {
                            序号所在行是否存在 = true;
                            序号所在行的起始行 = r;
                            序号所在行的终止行 = r;
                            bStopEmptyNumber = false;
                        }
                        else if (this.dgv_从机参数.Rows[r].Cells["dgv_序号_从机参数"].Value.ToString().Trim() == "")
                        {
                            if (序号所在行是否存在 && bStopEmptyNumber == false)
                            {
                                序号所在行的终止行 = r;
                            }
                        }
                        else
                        {
                            bStopEmptyNumber = true;
                        }
                    }
                }
                // A number with no detail rows counts as already deleted.
                if (!序号所在行是否存在)
                {
                    return true;
                }
                if (序号所在行是否存在 && 序号所在行的起始行 >= 0 && 序号所在行的终止行 >= 0)
                {
                    // Rows are removed bottom-up so that earlier indexes stay valid.
                    for (int r = this.dgv_从机参数.Rows.Count - 1; r >= 0; r--)
                    {
                        if (r >= 序号所在行的起始行 && r <= 序号所在行的终止行)
                        {
                            this.dgv_从机参数.Rows.RemoveAt(r);
                        }
                    }
                }
                this.dgv_从机参数.ClearSelection();
                for (int i = 0; i < this.dgv_从机参数.Rows.Count; i++)
                {
                    this.dgv_从机参数.Rows[i].DefaultCellStyle.BackColor = SystemColors.Window;
                }
                return true;
            }
            catch (Exception ex)
            {
                this.AppendRichbox_COM("Error ---> 新增序号的详细参数发生异常: " + ex.Message + Environment.NewLine);
                MessageBox.Show("新增序号的详细参数发生异常: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
        public string 产生序号()
        {
            try
            {
                // The order here makes the smallest free number come first.
                string[] 所有序号 = new string[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10" };
                List<string> 可用序号参数 = new List<string>();
                可用序号参数.Clear();
                可用序号参数.AddRange(所有序号);
                for (int i = 0; i < this.dgv_从机.Rows.Count; i++)
                {
                    string s已经存在的序号名 = this.dgv_从机.Rows[i].Cells["dgv_序号"].Value.ToString().Trim();
                    // A blank number reserves nothing. A null cell throws and makes the method
                    // return "".
                    if (s已经存在的序号名 == "")
                        continue;
                    if (可用序号参数.Contains(s已经存在的序号名))
                    {
                        可用序号参数.Remove(s已经存在的序号名);
                    }
                }
                // When all ten numbers are taken, indexing the empty list throws and "" is
                // returned.
                return 可用序号参数[0];
            }
            catch (Exception ex)
            {
                // "" means no number could be produced.
                return "";
            }
        }
        public bool 载入修改的序号所有内容到修改界面(string 序号名, int i_index, int 起始, int 结束, ref frmConfig fmConfig)
        {
            try
            {
                // FormStartPosition.Manual 
                fmConfig.StartPosition = FormStartPosition.Manual;
                fmConfig.fmMain = this;
                fmConfig.Text = "修改从机 ---> 序号: " + 序号名;
                fmConfig.grp从机公共参数.Text = "序号: " + 序号名;
                fmConfig.btn新增修改从机.Text = "确认";
                fmConfig.cmb从机地址.Text = this.dgv_从机.Rows[i_index].Cells["dgv_从机地址"].Value.ToString().Trim();
                fmConfig.txt起始地址.Text = this.dgv_从机.Rows[i_index].Cells["dgv_起始地址"].Value.ToString().Trim();
                fmConfig.cmb寄存器数量.Text = this.dgv_从机.Rows[i_index].Cells["dgv_寄存器数量"].Value.ToString().Trim();
                fmConfig.cmb功能码.Text = this.dgv_从机.Rows[i_index].Cells["dgv_功能码"].Value.ToString().Trim();
                fmConfig.cmb读取设备超时时间.Text = this.dgv_从机.Rows[i_index].Cells["dgv_读取设备超时时间"].Value.ToString().Trim();
                // Cleared first so that rows already in the form are not duplicated by the copy
                // below.
                fmConfig.dgv_从机参数.Rows.Clear();
                int i_此序号的详细参数个数 = 结束 - 起始 + 1;
                // Counts the detail rows owned by all other slaves. Example: 12 rows in total with
                // 4 in this group gives 8.
                fmConfig.i已经存在的寄存器数量 = this.dgv_从机参数.Rows.Count - i_此序号的详细参数个数;
                for (int s = 0; s < i_此序号的详细参数个数; s++)
                {
                    int i_插入的行 = fmConfig.dgv_从机参数.Rows.Add();
                    // A null cell in any copied column throws. The catch then reports the error
                    // and returns false, so the dialog is not shown.
                    fmConfig.dgv_从机参数.Rows[i_插入的行].Cells["dgv_序号_从机参数"].Value = this.dgv_从机参数.Rows[起始 + s].Cells["dgv_序号_从机参数"].Value.ToString().Trim();
                    fmConfig.dgv_从机参数.Rows[i_插入的行].Cells["dgv_起始地址_从机参数"].Value = this.dgv_从机参数.Rows[起始 + s].Cells["dgv_起始地址_从机参数"].Value.ToString().Trim();
                    fmConfig.dgv_从机参数.Rows[i_插入的行].Cells["dgv_数据类型_从机参数"].Value = this.dgv_从机参数.Rows[起始 + s].Cells["dgv_数据类型_从机参数"].Value.ToString().Trim();
                    fmConfig.dgv_从机参数.Rows[i_插入的行].Cells["dgv_数据列名称_从机参数"].Value = this.dgv_从机参数.Rows[起始 + s].Cells["dgv_数据列名称_从机参数"].Value.ToString().Trim();
                    fmConfig.dgv_从机参数.Rows[i_插入的行].Cells["dgv_数据大小端_从机参数"].Value = this.dgv_从机参数.Rows[起始 + s].Cells["dgv_数据大小端_从机参数"].Value.ToString().Trim();
                    fmConfig.dgv_从机参数.Rows[i_插入的行].Cells["dgv_高低字节交换_从机参数"].Value = this.dgv_从机参数.Rows[起始 + s].Cells["dgv_高低字节交换_从机参数"].Value.ToString().Trim();
                    fmConfig.dgv_从机参数.Rows[i_插入的行].Cells["dgv_记录格式_从机参数"].Value = this.dgv_从机参数.Rows[起始 + s].Cells["dgv_记录格式_从机参数"].Value.ToString().Trim();
                    fmConfig.dgv_从机参数.Rows[i_插入的行].Cells["dgv_小数位数_从机参数"].Value = this.dgv_从机参数.Rows[起始 + s].Cells["dgv_小数位数_从机参数"].Value.ToString().Trim();
                    fmConfig.dgv_从机参数.Rows[i_插入的行].Cells["dgv_数据格式化宽度_从机参数"].Value = this.dgv_从机参数.Rows[起始 + s].Cells["dgv_数据格式化宽度_从机参数"].Value.ToString().Trim();
                    fmConfig.dgv_从机参数.Rows[i_插入的行].Cells["dgv_数据前缀_从机参数"].Value = this.dgv_从机参数.Rows[起始 + s].Cells["dgv_数据前缀_从机参数"].Value.ToString().Trim();
                    fmConfig.dgv_从机参数.Rows[i_插入的行].Cells["dgv_数据后缀_从机参数"].Value = this.dgv_从机参数.Rows[起始 + s].Cells["dgv_数据后缀_从机参数"].Value.ToString().Trim();
                    fmConfig.dgv_从机参数.Rows[i_插入的行].DefaultCellStyle.BackColor = Color.LightBlue;
                }
                // 显示最后一行
                if (fmConfig.dgv_从机参数.Rows.Count > 0)
                {
                    fmConfig.dgv_从机参数.FirstDisplayedScrollingRowIndex = fmConfig.dgv_从机参数.Rows.Count - 1;
                    fmConfig.dgv_从机参数.Rows[0].Selected = false;
                    fmConfig.dgv_从机参数.ClearSelection();
                }
                // Centers the dialog over the main form. Example: X=100, width 800 and dialog
                // width 400 give 100+400-200=300. This takes effect only because StartPosition is
                // Manual.
                fmConfig.Location = new System.Drawing.Point(frmMain.MyMainForm.Location.X + frmMain.MyMainForm.Width / 2 - fmConfig.Width / 2, frmMain.MyMainForm.Location.Y + frmMain.MyMainForm.Height / 2 - fmConfig.Height / 2);
                return true;
            }
            catch (Exception ex)
            {
                this.AppendRichbox_COM("Error ---> 载入修改的序号所有内容到修改界面发生异常: " + ex.Message + Environment.NewLine);
                MessageBox.Show("载入修改的序号所有内容到修改界面发生异常: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
    }
}
