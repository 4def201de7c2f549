/*
 * Edits one slave's common parameters and a grid with one row per register, then writes them into
 * fmMain.s单个从机 when the user confirms. The caller sets fmMain and i已经存在的寄存器数量 and may fill the
 * grid through 新增从机详细参数. Load then normalizes the rows and sets b界面已载入, which lets the event
 * handlers act. Edits to the start address, the register count or a row's data type all rerun
 * 整理详细参数行. That method lays each type over one, two or four rows and renumbers the rows; b正在整理
 * keeps handlers from reacting to writes made during it. Confirming validates every field, copies
 * all rows into s单个从机.all从机参数, clears 是否取消 and closes the form.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace 数据记录仪配置工具
{
    /// <summary>
    /// 新增/修改从机界面: 从机公共参数和每个寄存器的详细参数
    /// </summary>
    public partial class frmConfig : Form
    {
        /// <summary>
        /// The confirm button writes its result through this form and reads row 3 of its dgv_系统参数
        /// grid, so it has to be set before the user confirms.
        /// </summary>
        public frmMain fmMain;

        /// <summary>
        /// 其他从机已经占用的寄存器数量(总数不能超过128)
        /// </summary>
        public int i已经存在的寄存器数量 = 0;

        /// <summary>
        /// Stays false until Load finishes, so events raised while the designer code runs or while
        /// a caller fills the form before showing it are ignored.
        /// </summary>
        private bool b界面已载入 = false;
        /// <summary>
        /// True while code is writing cells or the register-count text, so CellValueChanged and the
        /// register-count handler skip those writes instead of re-entering normalization.
        /// </summary>
        private bool b正在整理 = false;

        /// <summary>
        /// Only these types can start a block of rows; "---" is absent, so a formerly covered row
        /// counts as invalid and gets reset.
        /// </summary>
        private static readonly string[] 数据类型 = new string[] { "16位有符号", "16位无符号", "32位有符号", "32位无符号", "64位有符号", "64位无符号", "32位浮点数", "64位双精度" };

        public frmConfig()
        {
            InitializeComponent();
            // An empty handler stops the grid from showing its default error dialog for cell
            // values it cannot format or parse.
            dgv_从机参数.DataError += ((object sender, DataGridViewDataErrorEventArgs e) => { });
        }

        private void frmConfig_Load(object sender, EventArgs e)
        {
            // Normalizes the rows a caller has already built before the handlers are enabled.
            整理详细参数行();
            b界面已载入 = true;
        }

        #region 新增从机详细参数
        /// <summary>
        /// 按寄存器数量产生默认的详细参数,第一行为序号,起始地址依次递增
        /// </summary>
        public void 新增从机详细参数(string 序号, string 起始地址, int 寄存器数量)
        {
            // Builds 寄存器数量 empty rows; because their types are empty, normalization turns each
            // into a default 16-bit row, e.g. 3 gives 数据1..数据3 with addresses taken from txt起始地址.
            dgv_从机参数.Rows.Clear();
            for (int i = 0; i < 寄存器数量; i++)
            {
                dgv_从机参数.Rows.Add();
            }
            if (寄存器数量 > 0)
            {
                dgv_从机参数.Rows[0].Cells["dgv_序号_从机参数"].Value = 序号;
            }
            整理详细参数行();
        }
        #endregion

        #region 整理详细参数行
        /// <summary>
        /// 32位的数据类型占2个寄存器,64位的占4个,后面的寄存器行为"---"空行
        /// </summary>
        private static int 占用寄存器数(string 类型)
        {
            // "32位浮点数" falls under the 32-bit prefix; "---", "" and 16-bit types take one
            // register.
            if (类型.StartsWith("64位"))
                return 4;
            if (类型.StartsWith("32位"))
                return 2;
            return 1;
        }

        /// <summary>
        /// 按数据类型把每行后面占用的寄存器设为"---"空行,不属于任何数据类型的空行恢复为默认参数,并重排序号和起始地址
        /// </summary>
        private void 整理详细参数行()
        {
            if (dgv_从机参数.Rows.Count < 1)
                return;
            b正在整理 = true;
            // The serial number is kept only on row 0, so it is read here and written back in the
            // renumbering loop.
            string 序号 = (dgv_从机参数.Rows[0].Cells["dgv_序号_从机参数"].Value ?? "").ToString();
            int r = 0;
            while (r < dgv_从机参数.Rows.Count)
            {
                string 类型 = 取值(r, "dgv_数据类型_从机参数");
                int n = 占用寄存器数(类型);
                // Example with 5 rows: 32位 at row 0 covers row 1; 16位 at row 2 takes one row; 64位
                // at row 3 would need rows 3-6, so row 3 is reset to default and row 4 is handled
                // next.
                if (Array.IndexOf(数据类型, 类型) < 0 || r + n > dgv_从机参数.Rows.Count)
                {
                    设为默认行(r);
                    n = 1;
                }
                // A row covered by a wider type earlier becomes editable again once it starts its
                // own block.
                dgv_从机参数.Rows[r].ReadOnly = false;
                for (int k = 1; k < n; k++)
                {
                    foreach (DataGridViewCell cell in dgv_从机参数.Rows[r + k].Cells)
                    {
                        // Every cell, including serial number and address, becomes "---"; the loop
                        // below then rewrites the serial number cell and, when txt起始地址 is numeric,
                        // the address cell.
                        cell.Value = "---";
                    }
                    dgv_从机参数.Rows[r + k].ReadOnly = true;
                }
                r += n;
            }
            for (int i = 0; i < dgv_从机参数.Rows.Count; i++)
            {
                dgv_从机参数.Rows[i].Cells["dgv_序号_从机参数"].Value = (i == 0) ? 序号 : "";
                // With start address 100, rows get 100, 101, 102 and so on; if the text is not all
                // digits, the addresses keep their previous values.
                if (csInit.IsDigital(txt起始地址.Text.Trim()))
                {
                    dgv_从机参数.Rows[i].Cells["dgv_起始地址_从机参数"].Value = (int.Parse(txt起始地址.Text.Trim()) + i).ToString();
                }
            }
            b正在整理 = false;
        }

        private void 设为默认行(int r)
        {
            DataGridViewRow row = dgv_从机参数.Rows[r];
            row.Cells["dgv_数据类型_从机参数"].Value = "16位有符号";
            // The default name uses the 1-based row number, so row index 2 becomes "数据3".
            row.Cells["dgv_数据列名称_从机参数"].Value = "数据" + (r + 1).ToString();
            row.Cells["dgv_数据大小端_从机参数"].Value = "大端";
            row.Cells["dgv_高低字节交换_从机参数"].Value = "不交换";
            row.Cells["dgv_记录格式_从机参数"].Value = "10进制";
            row.Cells["dgv_小数位数_从机参数"].Value = "0";
            row.Cells["dgv_数据格式化宽度_从机参数"].Value = "10";
            row.Cells["dgv_数据前缀_从机参数"].Value = "";
            row.Cells["dgv_数据后缀_从机参数"].Value = "";
        }

        private string 取值(int r, string 列名)
        {
            // Null becomes "" and the text is trimmed, so comparisons against list texts ignore
            // surrounding spaces.
            return (dgv_从机参数.Rows[r].Cells[列名].Value ?? "").ToString().Trim();
        }
        #endregion

        #region 界面事件
        private void txt起始地址_TextChanged(object sender, EventArgs e)
        {
            // After load, editing the start address renumbers every row at once.
            if (b界面已载入)
                整理详细参数行();
        }

        /// <summary>
        /// 寄存器数量变化时增加或删除末尾的详细参数行
        /// </summary>
        private void cmb寄存器数量_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The designer also wires this handler to Leave, so a typed count is applied when
            // focus leaves the box.
            if (!b界面已载入 || b正在整理)
                return;
            设置寄存器数量();
        }

        private bool 设置寄存器数量()
        {
            string s数量 = cmb寄存器数量.Text.Trim();
            // Returns false with a message for non-numeric text or a count below 1, and leaves the
            // grid unchanged.
            if (!csInit.IsDigital(s数量) || int.Parse(s数量) < 1)
            {
                MessageBox.Show("寄存器数量不能为空,必须为整数,不能随意输入." + Environment.NewLine + "寄存器数量: " + s数量, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            int n = int.Parse(s数量);
            if (n + i已经存在的寄存器数量 > 128)
            {
                // Caps the count at what other slaves leave of 128: with 120 already used, typing
                // 20 gives 8; the guard keeps the Text change from re-entering this method.
                n = 128 - i已经存在的寄存器数量;
                b正在整理 = true;
                cmb寄存器数量.Text = n.ToString();
                b正在整理 = false;
                MessageBox.Show("当前从机的寄存器总数量不能超过128个!" + Environment.NewLine + "其他从机已经使用: " + i已经存在的寄存器数量.ToString() + "个", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Rows are removed or added only at the end, so earlier rows keep their settings;
            // normalization then defaults the new rows and resets any block cut short.
            while (dgv_从机参数.Rows.Count > n)
            {
                dgv_从机参数.Rows.RemoveAt(dgv_从机参数.Rows.Count - 1);
            }
            while (dgv_从机参数.Rows.Count < n)
            {
                dgv_从机参数.Rows.Add();
            }
            整理详细参数行();
            // Is false when other slaves already use all 128 registers, which leaves the grid
            // empty.
            return n > 0;
        }

        private void dgv_从机参数_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (dgv_从机参数.IsCurrentCellDirty && dgv_从机参数.CurrentCell is DataGridViewComboBoxCell)
            {
                // Commits a combo choice at once, so CellValueChanged fires when the item is
                // picked rather than when the cell is left.
                dgv_从机参数.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// 选择数据类型后按占用的寄存器数整理后面的行
        /// </summary>
        private void dgv_从机参数_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Reacts only to data-type cells after load and outside normalization.
            if (!b界面已载入 || b正在整理 || e.RowIndex < 0 || dgv_从机参数.Columns[e.ColumnIndex].Name != "dgv_数据类型_从机参数")
                return;
            string 类型 = 取值(e.RowIndex, "dgv_数据类型_从机参数");
            if (e.RowIndex + 占用寄存器数(类型) > dgv_从机参数.Rows.Count)
            {
                // The warning does not undo the choice; normalization then finds the block running
                // past the last row and resets that row to a default 16-bit row.
                MessageBox.Show("寄存器数量不足,无法设置此数据类型,请先增加寄存器数量." + Environment.NewLine + "数据类型: " + 类型, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            整理详细参数行();
        }
        #endregion

        #region 确认新增修改
        private void btn新增修改从机_Click(object sender, EventArgs e)
        {
            try
            {
                // Commits any cell still being edited so the checks and the copy read its final
                // value.
                dgv_从机参数.EndEdit();
                if (!检查参数是否符合规则())
                    return;
                fmMain.s单个从机.从机地址 = cmb从机地址.Text.Trim();
                fmMain.s单个从机.起始地址 = txt起始地址.Text.Trim();
                // Parsing normalizes the stored text, so "08" is saved as "8".
                fmMain.s单个从机.寄存器数量 = int.Parse(cmb寄存器数量.Text.Trim()).ToString();
                fmMain.s单个从机.功能码 = cmb功能码.Text.Trim();
                fmMain.s单个从机.读取设备超时时间 = cmb读取设备超时时间.Text.Trim();
                fmMain.s单个从机.all从机参数.Clear();
                // One entry is added per grid row in order, and covered rows are included with
                // their "---" values.
                for (int r = 0; r < dgv_从机参数.Rows.Count; r++)
                {
                    fmMain.s单个从机.all从机参数.Add(new 单个从机详细参数(取值(r, "dgv_起始地址_从机参数"), 取值(r, "dgv_数据类型_从机参数"), 取值(r, "dgv_数据列名称_从机参数"),
                        取值(r, "dgv_数据大小端_从机参数"), 取值(r, "dgv_高低字节交换_从机参数"), 取值(r, "dgv_记录格式_从机参数"), 取值(r, "dgv_小数位数_从机参数"),
                        取值(r, "dgv_数据格式化宽度_从机参数"), 取值(r, "dgv_数据前缀_从机参数"), 取值(r, "dgv_数据后缀_从机参数")));
                }
                // Set only on this success path; a failed check or an exception leaves the flag
                // unchanged and the form open.
                fmMain.s单个从机.是否取消 = false;
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("新增修改从机发生异常: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 与检查存档的参数是否符合规则、转换结构体到数组相同的检查
        /// </summary>
        private bool 检查参数是否符合规则()
        {
            // Checks run in order and stop at the first failure, each showing its own message.
            if (!csInit.IsDigital(cmb从机地址.Text.Trim()))
                return 提示错误("从机地址不能为空,必须为整数,不能随意输入." + Environment.NewLine + "从机地址: " + cmb从机地址.Text, -1);
            if (!csInit.IsDigital(txt起始地址.Text.Trim()))
                return 提示错误("起始地址不能为空,必须为整数,不能随意输入." + Environment.NewLine + "起始地址: " + txt起始地址.Text, -1);
            // Also applies the count to the grid, and may cap it or resize the rows before the
            // rows are checked.
            if (!设置寄存器数量())
                return false;
            if (!csInit.IsHex(cmb功能码.Text.Trim()))
                return 提示错误("功能码不能为空,必须为16进制,不能随意输入." + Environment.NewLine + "功能码: " + cmb功能码.Text, -1);
            if (!csInit.IsDigital(cmb读取设备超时时间.Text.Trim()))
                return 提示错误("读取设备超时时间不能为空,必须为整数,不能随意输入." + Environment.NewLine + "读取设备超时时间: " + cmb读取设备超时时间.Text, -1);
            // CSV checking depends on the text "CSV" in row 3 of fmMain's system parameter grid.
            bool bCSV = fmMain != null && (fmMain.dgv_系统参数.Rows[3].Cells["dgv_值_系统参数"].Value ?? "").ToString() == "CSV";
            for (int r = 0; r < dgv_从机参数.Rows.Count; r++)
            {
                // Rows covered by a wider type are not checked.
                if (取值(r, "dgv_数据类型_从机参数") == "---")
                    continue;
                if (Array.IndexOf(数据类型, 取值(r, "dgv_数据类型_从机参数")) < 0)
                    return 提示错误("不支持此数据类型:" + 取值(r, "dgv_数据类型_从机参数"), r);
                // The length is counted in Encoding.Default bytes, so a character that takes more
                // than one byte counts more than once toward the 32.
                if (Encoding.Default.GetBytes(取值(r, "dgv_数据列名称_从机参数")).Length > 32)
                    return 提示错误("数据列名称长度大于32字节:" + 取值(r, "dgv_数据列名称_从机参数"), r);
                if (取值(r, "dgv_数据大小端_从机参数") != "大端" && 取值(r, "dgv_数据大小端_从机参数") != "小端")
                    return 提示错误("不支持此数据大小端:" + 取值(r, "dgv_数据大小端_从机参数"), r);
                if (取值(r, "dgv_高低字节交换_从机参数") != "不交换" && 取值(r, "dgv_高低字节交换_从机参数") != "要交换")
                    return 提示错误("不支持此高低字节交换:" + 取值(r, "dgv_高低字节交换_从机参数"), r);
                if (取值(r, "dgv_记录格式_从机参数") != "10进制" && 取值(r, "dgv_记录格式_从机参数") != "16进制")
                    return 提示错误("不支持此记录格式:" + 取值(r, "dgv_记录格式_从机参数"), r);
                // Accepts exactly one character from 0 to 6.
                if (取值(r, "dgv_小数位数_从机参数").Length != 1 || "0123456".IndexOf(取值(r, "dgv_小数位数_从机参数")) < 0)
                    return 提示错误("不支持此小数位数:" + 取值(r, "dgv_小数位数_从机参数"), r);
                // Any all-digit value no greater than 50 passes.
                if (!csInit.IsDigital(取值(r, "dgv_数据格式化宽度_从机参数")) || int.Parse(取值(r, "dgv_数据格式化宽度_从机参数")) > 50)
                    return 提示错误("数据格式化宽度必须为1~50的整数: " + 取值(r, "dgv_数据格式化宽度_从机参数"), r);
                foreach (string 列名 in new string[] { "dgv_数据前缀_从机参数", "dgv_数据后缀_从机参数" })
                {
                    string 名称 = 列名 == "dgv_数据前缀_从机参数" ? "数据前缀" : "数据后缀";
                    if (Encoding.Default.GetBytes(取值(r, 列名)).Length > 8)
                        return 提示错误(名称 + "不能大于8个字节: " + Environment.NewLine + 取值(r, 列名) + Environment.NewLine + "实际长度: " + Encoding.Default.GetBytes(取值(r, 列名)).Length.ToString(), r);
                    // Both the ASCII comma and the full-width comma are refused when CSV output is
                    // selected.
                    if (bCSV && (取值(r, 列名).Contains(",") || 取值(r, 列名).Contains("，")))
                        return 提示错误("CSV格式的" + 名称 + "不能含逗号:" + 取值(r, 列名), r);
                }
            }
            return true;
        }

        /// <summary>
        /// A row of -1 marks a form-level field, so no grid row is selected; the method always
        /// returns false so callers can return its result directly.
        /// </summary>
        private bool 提示错误(string 信息, int 行)
        {
            if (行 >= 0)
            {
                dgv_从机参数.ClearSelection();
                dgv_从机参数.Rows[行].Selected = true;
            }
            MessageBox.Show(信息, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }
        #endregion
    }
}
