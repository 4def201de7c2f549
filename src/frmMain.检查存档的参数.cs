/*
 * Validates the main form's three parameter grids before they are saved. It stops at the first bad
 * value, shows an error box, and moves the selection or the editor to the offending cell so the
 * user can correct it. System rows are checked by position, slave rows by serial number and field
 * format, and detail rows by the continuity of serial numbers and start addresses within each
 * slave's block. Some cells are rewritten into normal form along the way, so a call that returns
 * false can still leave earlier cells changed. Data-source and block-range checks are delegated to
 * two other methods of the form.
 */
using System;
using System.Windows.Forms;

namespace 数据记录仪配置工具
{
    partial class frmMain
    {
        #region 检查存档的参数是否符合规则
        /// <summary>
        /// Returns true only when every check passes. Each failure returns false right after its
        /// message, so each call shows at most one error box.
        /// </summary>
        private bool 检查存档的参数是否符合规则()
        {
            // Null cells, non-numeric text reaching int.Parse and errors raised by the helper
            // methods all become exceptions, which the catch below turns into one error box and a
            // false result.
            try
            {
                // An empty system grid is rejected before the per-row checks, because every row
                // index below has a fixed meaning.
                if (this.dgv_系统参数.Rows.Count < 1)
                {
                    System.Windows.Forms.MessageBox.Show("系统参数不能为空!", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return false;
                }
                for (int i = 0; i < this.dgv_系统参数.Rows.Count; i++)
                {
                    // The name is read before the value's null check and is only used in the
                    // messages below.
                    string 系统参数名称 = this.dgv_系统参数.Rows[i].Cells["dgv_参数名称_系统参数"].Value.ToString();
                    if (this.dgv_系统参数.Rows[i].Cells["dgv_值_系统参数"].Value == null)
                    {
                        System.Windows.Forms.MessageBox.Show("当前系统参数的值不能为null.", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        // Making the value cell current and calling BeginEdit(false) opens it for
                        // editing without selecting its text, so the user lands in the field to
                        // fix.
                        this.dgv_系统参数.CurrentCell = this.dgv_系统参数.Rows[i].Cells["dgv_值_系统参数"];
                        this.dgv_系统参数.BeginEdit(false);

                        return false;
                    }
                    string 系统参数的值 = this.dgv_系统参数.Rows[i].Cells["dgv_值_系统参数"].Value.ToString();
                    // System rows are identified by index, not by name. Row 0 is range-checked as
                    // a number, and rows 1, 2, 3, 7 and 8 must pass 判断数据源. Rows past 8 are not
                    // checked at all.
                    if (i == 0 || i == 1 || i == 2 || i == 3 || i == 7 || i == 8)
                    {
                        if (i == 0)
                        {
                            // The IsDigital test comes first, so int.Parse runs only after it
                            // passes. Both ends are accepted: 9600 and 921600 pass, 1200 fails.
                            if (!csInit.IsDigital(系统参数的值) || int.Parse(系统参数的值) < 2400 || int.Parse(系统参数的值) > 921600)
                            {
                                System.Windows.Forms.MessageBox.Show("波特率范围必须为2400~921600之间的数字."
                                    + Environment.NewLine
                                    + "系统参数名称: " + 系统参数名称
                                    + Environment.NewLine
                                    + "系统参数值: " + 系统参数的值
                                    , "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                this.dgv_系统参数.CurrentCell = this.dgv_系统参数.Rows[i].Cells["dgv_值_系统参数"];
                                this.dgv_系统参数.BeginEdit(false);

                                return false;
                            }
                            continue;
                        }
                        // 判断数据源 receives both the row's name and its value. Any false result
                        // rejects the row with the same choose-from-the-list message.
                        if (!this.判断数据源(系统参数名称, 系统参数的值))
                        {
                            System.Windows.Forms.MessageBox.Show("当前系统参数的值必须选择,不能随意输入."
                                + Environment.NewLine
                                + "系统参数名称: " + 系统参数名称
                                + Environment.NewLine
                                + "系统参数值: " + 系统参数的值
                                , "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                            this.dgv_系统参数.CurrentCell = this.dgv_系统参数.Rows[i].Cells["dgv_值_系统参数"];
                            this.dgv_系统参数.BeginEdit(false);

                            return false;
                        }
                        continue;
                    }
                    // Row 4 accepts either the fixed daily-file text or a number.
                    if (i == 4)
                    {
                        // A numeric 0 is replaced in the grid by the fixed daily-file text, while
                        // other numbers such as 500 stay as typed. The local 系统参数的值 still holds
                        // "0", so the test below sees the original input.
                        if (csInit.IsDigital(系统参数的值) && int.Parse(系统参数的值) == 0)
                        {
                            dgv_系统参数.Rows[i].Cells["dgv_值_系统参数"].Value = "每天0点自动新建文件";
                        }

                        if (系统参数的值 == "每天0点自动新建文件" || csInit.IsDigital(系统参数的值))
                        {
                            continue;
                        }
                        System.Windows.Forms.MessageBox.Show("当前系统参数的值不能为空,必须为'每天0点自动新建文件'或'指定条数自动新建文件'的整数,不能随意输入."
                        + Environment.NewLine
                        + "系统参数名称: " + 系统参数名称
                        + Environment.NewLine
                        + "系统参数值: " + 系统参数的值
                        , "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        this.dgv_系统参数.CurrentCell = this.dgv_系统参数.Rows[i].Cells["dgv_值_系统参数"];
                        this.dgv_系统参数.BeginEdit(false);

                        return false;
                    }
                    // Row 6 must be numeric and at least 10: 10 itself passes and 9 fails.
                    if (i == 6)
                    {
                        if (系统参数的值 == "" || !csInit.IsDigital(系统参数的值) || int.Parse(系统参数的值) < 10)
                        {
                            System.Windows.Forms.MessageBox.Show("当前系统参数的值不能为空,必须为大于10(10毫秒),不能随意输入."
                                + Environment.NewLine
                                + "系统参数名称: " + 系统参数名称
                                + Environment.NewLine
                                + "系统参数值: " + 系统参数的值
                                , "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                            this.dgv_系统参数.CurrentCell = this.dgv_系统参数.Rows[i].Cells["dgv_值_系统参数"];
                            this.dgv_系统参数.BeginEdit(false);

                            return false;
                        }
                        // Writes the value back in canonical form, e.g. "0050" becomes "50".
                        dgv_系统参数.Rows[i].Cells["dgv_值_系统参数"].Value = int.Parse(系统参数的值).ToString();
                        continue;
                    }
                    // Row 5 is trimmed and limited to 32 bytes. An empty value skips the check
                    // entirely.
                    if (i == 5 && this.dgv_系统参数.Rows[i].Cells["dgv_值_系统参数"].Value.ToString() != "")
                    {
                        this.dgv_系统参数.Rows[i].Cells["dgv_值_系统参数"].Value = this.dgv_系统参数.Rows[i].Cells["dgv_值_系统参数"].Value.ToString().Trim();
                        // The limit is counted in Encoding.Default bytes after trimming. On a code
                        // page where a Chinese character takes two bytes, 16 such characters reach
                        // the limit.
                        if (System.Text.Encoding.Default.GetBytes(this.dgv_系统参数.Rows[i].Cells["dgv_值_系统参数"].Value.ToString()).Length > 32)
                        {
                            // Unlike the other system rows, this failure selects the row instead
                            // of opening the cell for editing.
                            this.dgv_系统参数.Focus();
                            this.dgv_系统参数.Rows[i].Selected = true;
                            System.Windows.Forms.MessageBox.Show("此行参数的'文件名前缀'不能超出32个字节(汉字算2个字节).", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                            return false;
                        }
                        continue;
                    }
                }
                // Between 1 and 10 slave rows are allowed.
                if (this.dgv_从机.Rows.Count < 1 || this.dgv_从机.Rows.Count > 10)
                {
                    System.Windows.Forms.MessageBox.Show("从机数量不能为空,从机数量不能大于10个!", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return false;
                }
                for (int i = 0; i < this.dgv_从机.Rows.Count; i++)
                {
                    // Only the serial cell is null-checked. A null in any other slave cell throws
                    // on ToString below and is reported by the catch.
                    if(dgv_从机.Rows[i].Cells["dgv_序号"].Value == null)
                    {
                        System.Windows.Forms.MessageBox.Show("当前从机参数的值不能为null.", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        this.dgv_从机.Rows[i].Selected = true;

                        return false;
                    }
                    string 序号 = this.dgv_从机.Rows[i].Cells["dgv_序号"].Value.ToString();
                    string 从机地址 = this.dgv_从机.Rows[i].Cells["dgv_从机地址"].Value.ToString();
                    string 起始地址 = this.dgv_从机.Rows[i].Cells["dgv_起始地址"].Value.ToString();
                    string 寄存器数量 = this.dgv_从机.Rows[i].Cells["dgv_寄存器数量"].Value.ToString();
                    string 功能码 = this.dgv_从机.Rows[i].Cells["dgv_功能码"].Value.ToString();
                    string 读取设备超时时间 = this.dgv_从机.Rows[i].Cells["dgv_读取设备超时时间"].Value.ToString();
                    // Serial numbers must run 1, 2, 3… in row order, so row index 2 must hold "3".
                    // Text that is not a number makes int.Parse throw into the catch.
                    if (序号 == "" || int.Parse(序号) - 1 != i)
                    {
                        System.Windows.Forms.MessageBox.Show("当前从机参数的序号不能为空或不是连续的序号." 
                            + Environment.NewLine
                            + "序号:" + 序号
                            , "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        this.dgv_从机.Rows[i].Selected = true;
                        return false;
                    }
                    // The format checks run in the order address, register count, start address,
                    // function code, timeout, so the first bad field of a row is the one reported.
                    if(从机地址 == "" || !csInit.IsDigital(从机地址))
                    {
                        System.Windows.Forms.MessageBox.Show("从机地址不能为空,必须为整数,不能随意输入."
                            + Environment.NewLine
                            + "序号: " + 序号
                            + Environment.NewLine
                            + "从机地址: " + 从机地址
                            , "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        this.dgv_从机.Rows[i].Selected = true;
                        return false;
                    }
                    if (寄存器数量 == "" || !csInit.IsDigital(寄存器数量))
                    {
                        System.Windows.Forms.MessageBox.Show("寄存器数量不能为空,必须为整数,不能随意输入."
                            + Environment.NewLine
                            + "序号: " + 序号
                            + Environment.NewLine
                            + "寄存器数量: " + 寄存器数量
                            , "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        this.dgv_从机.Rows[i].Selected = true;
                        return false;
                    }
                    if(起始地址 == "" || !csInit.IsDigital(起始地址))
                    {
                        System.Windows.Forms.MessageBox.Show("起始地址不能为空,必须为整数,不能随意输入."
                            + Environment.NewLine
                            + "序号: " + 序号
                            + Environment.NewLine
                            + "起始地址: " + 起始地址
                            , "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        this.dgv_从机.Rows[i].Selected = true;
                        return false;
                    }
                    // The function code is tested as hexadecimal text with csInit.IsHex, not as a
                    // decimal number.
                    if(功能码 == "" || !csInit.IsHex(功能码))
                    {
                        System.Windows.Forms.MessageBox.Show("功能码不能为空,必须为16进制,不能随意输入."
                            + Environment.NewLine
                            + "序号: " + 序号
                            + Environment.NewLine
                            + "功能码: " + 功能码
                            , "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        this.dgv_从机.Rows[i].Selected = true;
                        return false;
                    }
                    if(读取设备超时时间 == "" || !csInit.IsDigital(读取设备超时时间))
                    {
                        System.Windows.Forms.MessageBox.Show("读取设备超时时间不能为空,必须为整数,不能随意输入."
                            + Environment.NewLine
                            + "序号: " + 序号
                            + Environment.NewLine
                            + "读取设备超时时间: " + 读取设备超时时间
                            , "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        this.dgv_从机.Rows[i].Selected = true;
                        return false;
                    }
                    // Once every field passes, the decimal fields are written back in canonical
                    // form, e.g. "007" becomes "7". The function code is written back unchanged.
                    this.dgv_从机.Rows[i].Cells["dgv_从机地址"].Value = int.Parse(从机地址).ToString();
                    this.dgv_从机.Rows[i].Cells["dgv_起始地址"].Value = int.Parse(起始地址).ToString();
                    this.dgv_从机.Rows[i].Cells["dgv_寄存器数量"].Value = int.Parse(寄存器数量).ToString();
                    this.dgv_从机.Rows[i].Cells["dgv_功能码"].Value = 功能码;
                    this.dgv_从机.Rows[i].Cells["dgv_读取设备超时时间"].Value = int.Parse(读取设备超时时间).ToString();

                    bool 序号是否存在;
                    int 起始行号;
                    int 结束行号;
                    // Three outcomes produce the same no-detail-parameters message: a false return
                    // from 取得序号的起始中止行, a false 序号是否存在 flag, or a negative start or end row.
                    if (!this.取得序号的起始中止行(序号, out 序号是否存在, out 起始行号, out 结束行号))
                    {
                        System.Windows.Forms.MessageBox.Show("当前序号不存在详细参数."
                            + Environment.NewLine
                            + "序号: " + 序号
                            + Environment.NewLine
                            + "详细参数数量: 0"
                            , "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        this.dgv_从机.Rows[i].Selected = true;
                        return false;
                    }
                    if (!序号是否存在 || 起始行号 < 0 || 结束行号 < 0)
                    {
                        System.Windows.Forms.MessageBox.Show("当前序号不存在详细参数."
                            + Environment.NewLine
                            + "序号: " + 序号
                            + Environment.NewLine
                            + "详细参数数量: 0"
                            , "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        this.dgv_从机.Rows[i].Selected = true;
                        return false;
                    }
                }
                // The detail grid must hold 1 to 128 rows in total, counted across all slaves.
                if (this.dgv_从机参数.Rows.Count < 1 || this.dgv_从机参数.Rows.Count > 128)
                {
                    System.Windows.Forms.MessageBox.Show("从机详细参数数量不能为0,必须小于128(寄存器数量不能超出128个)!", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return false;
                }
                // 当前行的序号 keeps the last non-empty serial seen, and 上一行的起始地址 keeps the previous
                // row's start address within the current block. Both carry across iterations.
                string 当前行的序号 = "";
                string 上一行的起始地址 = "";
                for (int i = 0; i < this.dgv_从机参数.Rows.Count; i++)
                {
                    // A row with a serial starts a new slave block, and a row with an empty serial
                    // continues the block above it. A null serial cell throws on ToString into the
                    // catch.
                    string 预存值 = this.dgv_从机参数.Rows[i].Cells["dgv_序号_从机参数"].Value.ToString().Trim();
                    if (预存值 != "")
                    {
                        if (当前行的序号 == "")
                        {
                            当前行的序号 = 预存值;
                        }
                        else
                        {
                            // Consecutive block serials must rise by exactly one, e.g. 1, 2, 3; 1
                            // followed by 3 fails. The first serial seen is accepted whatever its
                            // value.
                            if (int.Parse(当前行的序号) + 1 != int.Parse(预存值))
                            {
                                System.Windows.Forms.MessageBox.Show("从机详细参数的序号不是连续!", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                this.dgv_从机参数.Rows[i].Selected = true;
                                return false;
                            }
                            当前行的序号 = 预存值;
                        }
                    }
                    if (this.dgv_从机参数.Rows[i].Cells["dgv_起始地址_从机参数"].Value.ToString().Trim() == "")
                    {
                        this.dgv_从机参数.Focus();
                        this.dgv_从机参数.Rows[i].Selected = true;
                        System.Windows.Forms.MessageBox.Show("此行参数的起始地址不能为空!", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        return false;
                    }
                    // A block's first row sets the base address, and each following row must be
                    // exactly one higher than the row before. For example, 100, 101, 102 passes,
                    // but 100 followed by 102 fails.
                    if (预存值 != "")
                    {
                        上一行的起始地址 = this.dgv_从机参数.Rows[i].Cells["dgv_起始地址_从机参数"].Value.ToString().Trim();
                    }
                    else
                    {
                        // If the grid's first row has an empty serial, 上一行的起始地址 is still "" here,
                        // so int.Parse throws and the catch reports it.
                        if (int.Parse(this.dgv_从机参数.Rows[i].Cells["dgv_起始地址_从机参数"].Value.ToString().Trim()) - 1 != int.Parse(上一行的起始地址))
                        {
                            this.dgv_从机参数.Focus();
                            this.dgv_从机参数.Rows[i].Selected = true;
                            System.Windows.Forms.MessageBox.Show("此行参数的起始地址不是连续!", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                            return false;
                        }
                        上一行的起始地址 = this.dgv_从机参数.Rows[i].Cells["dgv_起始地址_从机参数"].Value.ToString().Trim();
                    }
                }
                // Reached only after all three grids pass. Cells rewritten above keep their new
                // values.
                return true;
            }
            catch (Exception ex)
            {
                // Shows the exception's own message, so parse and null errors appear in the
                // framework's wording rather than with a field-specific hint.
                System.Windows.Forms.MessageBox.Show(ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }
        }
        #endregion
    }
}
