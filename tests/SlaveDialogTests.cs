/*
 * Covers the add/modify-slave dialog frmConfig and the frmPreview windows through the main
 * window's buttons and menus. Dialog actions are queued with ui.Dialog before the press or menu
 * click that opens the dialog, and run while it is open. Column reads a whole grid column as
 * strings, and MainWindowTests.Snapshot gives the flattened rows for whole-row checks.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using 数据记录仪配置工具;
using Xunit;

/// <summary>The add/modify-slave dialog (frmConfig) and the previews, through the window's handlers.</summary>
public class SlaveDialogTests
{
    static string[] Column(DataGridView g, string name)
    {
        // Null cells become "", so unset cells compare equal to empty strings.
        return g.Rows.Cast<DataGridViewRow>().Select(r => (r.Cells[name].Value ?? "").ToString()).ToArray();
    }

    [Fact]
    public void Adding_a_slave_fills_both_grids()
    {
        Ui.Run(ui =>
        {
            MainWindowTests.AddSlave(ui);
            // Index 9 is the first row after the nine system rows: the new slave, numbered 1, at
            // address 01, starting at 3000 with 3 registers.
            Assert.Equal("1|01|3000|3|03|1000", MainWindowTests.Snapshot(ui.Form)[9]);
            // Only the first register row of a slave carries the slave number; its other rows
            // leave it empty.
            Assert.Equal(new[] { "1", "", "" }, Column(ui.Form.dgv_从机参数, "dgv_序号_从机参数"));
            Assert.Equal(new[] { "3000", "3001", "3002" }, Column(ui.Form.dgv_从机参数, "dgv_起始地址_从机参数"));
            Assert.Equal("1|3000|16位有符号|数据1|大端|不交换|10进制|0|10||", MainWindowTests.Snapshot(ui.Form)[10]);
        });
    }

    [Fact]
    public void Modifying_a_slave_grows_and_shrinks_its_register_rows()
    {
        Ui.Run(ui =>
        {
            MainWindowTests.AddSlave(ui);
            MainWindowTests.AddSlave(ui);
            // The same first slave is modified twice, growing to 5 registers and then shrinking to
            // 2, from start address 100.
            foreach (var count in new[] { "5", "2" })
            {
                ui.Form.dgv_从机.ClearSelection();
                ui.Form.dgv_从机.Rows[0].Selected = true;
                ui.Dialog<frmConfig>(f =>
                {
                    f.txt起始地址.Text = "100";
                    f.cmb寄存器数量.SelectedItem = count;
                    f.btn新增修改从机.PerformClick();
                });
                ui.Press("btn修改从机");
                Assert.Equal(count, Ui.Cell(ui.Form.dgv_从机, 0, "dgv_寄存器数量"));
                // The start address entered as 100 is shown padded to four digits.
                Assert.Equal("0100", Ui.Cell(ui.Form.dgv_从机, 0, "dgv_起始地址"));
                int n = int.Parse(count);
                Assert.Equal(n + 3, ui.Form.dgv_从机参数.Rows.Count);
                // For 5 registers the start addresses read 100 to 104, then the second slave's
                // 3000 to 3002.
                Assert.Equal(Enumerable.Range(100, n).Select(a => a.ToString()).Concat(new[] { "3000", "3001", "3002" }),
                    Column(ui.Form.dgv_从机参数, "dgv_起始地址_从机参数"));
                Assert.Equal("2", Ui.Cell(ui.Form.dgv_从机参数, n, "dgv_序号_从机参数"));
            }
        });
    }

    [Fact]
    public void A_wider_type_takes_the_following_registers_and_the_128_row_cap_holds()
    {
        Ui.Run(ui =>
        {
            // 32-bit unsigned in row 0 takes row 1 and 64-bit double in row 2 takes rows 3 to 5;
            // 64-bit signed in row 5 lacks the registers, so it is refused and row 5 stays a ---
            // row of the double.
            MainWindowTests.AddSlave(ui, f =>
            {
                f.dgv_从机参数.Rows[0].Cells["dgv_数据类型_从机参数"].Value = "32位无符号";
                f.cmb寄存器数量.SelectedItem = "6";
                f.dgv_从机参数.Rows[2].Cells["dgv_数据类型_从机参数"].Value = "64位双精度";
                f.dgv_从机参数.Rows[5].Cells["dgv_数据类型_从机参数"].Value = "64位有符号";
            });
            Assert.Contains(ui.Messages, m => m.Contains("寄存器数量不足"));
            Assert.Equal(new[] { "32位无符号", "---", "64位双精度", "---", "---", "---" }, Column(ui.Form.dgv_从机参数, "dgv_数据类型_从机参数"));
            Assert.Equal(new[] { "1", "", "", "", "", "" }, Column(ui.Form.dgv_从机参数, "dgv_序号_从机参数"));

            ui.Messages.Clear();
            // The first slave already holds 6 registers, so a second slave asking for 128 is cut
            // to 122 and the register grid stops at 128 rows.
            MainWindowTests.AddSlave(ui, f => f.cmb寄存器数量.SelectedItem = "128");
            Assert.Contains(ui.Messages, m => m.Contains("寄存器总数量不能超过128个"));
            Assert.Equal(128, ui.Form.dgv_从机参数.Rows.Count);
            Assert.Equal("122", Ui.Cell(ui.Form.dgv_从机, 1, "dgv_寄存器数量"));
        });
    }

    [Fact]
    public void Confirm_refuses_an_empty_slave_address_and_stays_open()
    {
        Ui.Run(ui =>
        {
            bool stillOpen = false;
            ui.Dialog<frmConfig>(f =>
            {
                f.cmb从机地址.Text = "";
                f.btn新增修改从机.PerformClick();
                // The dialog is still visible after the refused confirm; closing it then adds no
                // slave.
                stillOpen = f.Visible;
                f.Close();
            });
            ui.Press("btn新增从机");
            Assert.Equal("Error: 从机地址不能为空,必须为整数,不能随意输入." + System.Environment.NewLine + "从机地址: ", ui.Messages.Last());
            Assert.True(stillOpen);
            Assert.Empty(ui.Form.dgv_从机.Rows);
        });
    }

    [Fact]
    public void Previews_show_22_formatted_sample_rows_for_one_or_all_slaves()
    {
        Ui.Run(ui =>
        {
            MainWindowTests.AddSlave(ui, f =>
            {
                f.dgv_从机参数.Rows[1].Cells["dgv_小数位数_从机参数"].Value = "2";
                f.dgv_从机参数.Rows[1].Cells["dgv_数据前缀_从机参数"].Value = "U=";
                f.dgv_从机参数.Rows[1].Cells["dgv_数据后缀_从机参数"].Value = "V";
            });
            MainWindowTests.AddSlave(ui);
            // The previews are disposed once closed, so what they show is read while they are open.
            int oneRows = 0, allRows = 0, allColumns = 0;
            string[] headers = null, first = null, second = null;
            // The first preview action is queued for the one-slave preview opened from 预览从机 below;
            // the all-slaves action is queued after it.
            ui.Dialog<frmPreview>(f =>
            {
                var one = f.dgw预览;
                oneRows = one.Rows.Count;
                headers = one.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText).ToArray();
                first = Column(one, one.Columns[1].Name);
                second = Column(one, one.Columns[2].Name);
                f.Close();
            });
            ui.Form.dgv_从机.Rows[0].Selected = true;
            ui.Get<ToolStripMenuItem>("预览从机ToolStripMenuItem").PerformClick();
            ui.Dialog<frmPreview>(f => { allRows = f.dgw预览.Rows.Count; allColumns = f.dgw预览.Columns.Count; f.Close(); });
            ui.Get<ToolStripMenuItem>("预览全部从机ToolStripMenuItem").PerformClick();

            Assert.Equal(22, oneRows);
            Assert.Equal(new[] { "时间", "数据1", "数据2", "数据3" }, headers);
            // Register row 1 was given prefix U=, 2 decimal places and suffix V, so each sample
            // reads like U=12.34V; 数据1 shows two- or three-digit integers.
            Assert.All(second, v => Assert.Matches(new Regex(@"^U=\d{2}\.\d{2}V$"), v));
            Assert.All(first, v => Assert.Matches(new Regex(@"^\d{2,3}$"), v));
            Assert.Equal(22, allRows);
            // Preview of all slaves: one time column plus three columns for each of the two slaves
            // gives 7.
            Assert.Equal(7, allColumns);
        });
    }
}
