/*
 * Exercises main-window jobs that need no logger: the start-up defaults, system-parameter editing,
 * saving and loading configuration files, deleting slaves, file previews, the log menu and the
 * other menus. AddSlave and Snapshot are helpers that the logger and slave-dialog tests also use.
 * Each test runs inside Ui.Run and queues its message-box answers, file paths and dialog actions
 * before the press that opens them. Results are checked through grid cells and the Messages list
 * that Ui fills from each box it answers.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using 数据记录仪配置工具;
using Xunit;

/// <summary>Jobs of the main window that need no logger.</summary>
public class MainWindowTests
{
    /// <summary>
    /// Queues the frmConfig handler (apply the optional edit, then confirm) before pressing 新增从机,
    /// because the handler has to be waiting when the modal dialog opens; with edit null the
    /// default slave is added.
    /// </summary>
    public static void AddSlave(Ui ui, System.Action<frmConfig> edit = null)
    {
        ui.Dialog<frmConfig>(f => { edit?.Invoke(f); f.btn新增修改从机.PerformClick(); });
        ui.Press("btn新增从机");
    }

    /// <summary>
    /// Rows come out in a fixed order: the system grid, then the slave grid, then the register
    /// grid, each row joined with "|" and null cells as "". With the nine default system rows,
    /// index 9 is the first slave row; equal lists mean equal row counts and values.
    /// </summary>
    public static List<string> Snapshot(frmMain f)
    {
        var all = new List<string>();
        foreach (DataGridView g in new[] { f.dgv_系统参数, f.dgv_从机, f.dgv_从机参数 })
            foreach (DataGridViewRow r in g.Rows)
                all.Add(string.Join("|", r.Cells.Cast<DataGridViewCell>().Select(c => (c.Value ?? "").ToString())));
        return all;
    }

    [Fact]
    public void Start_fills_the_nine_system_parameters_and_ticks_the_clock()
    {
        Ui.Run(ui =>
        {
            var g = ui.Form.dgv_系统参数;
            // The nine defaults are checked row by row against the value column; row 5 is empty by
            // default.
            Assert.Equal(9, g.Rows.Count);
            Assert.Equal(new[] { "9600", "1", "无校验", "CSV", "每天0点自动新建文件", "", "5000", "使能", "V1.0.0" },
                Enumerable.Range(0, 9).Select(i => Ui.Cell(g, i, "dgv_值_系统参数")));
            Assert.Contains("V1.1.5", ui.Form.Text);
            var clock = ui.Get<ToolStripStatusLabel>("status时间");
            string before = clock.Text;
            // Waiting 1.5 s guarantees the clock label has ticked past the text captured before
            // the wait.
            ui.Wait(1.5);
            Assert.StartsWith("时间: ", clock.Text);
            Assert.NotEqual(before, clock.Text);
        });
    }

    [Fact]
    public void File_rollover_takes_a_typed_count_and_the_values_can_be_cleared()
    {
        Ui.Run(ui =>
        {
            var g = ui.Form.dgv_系统参数;
            // Starting an edit on row 4's value cell gives its ComboBox editing control, whose
            // selection can then be changed directly.
            g.CurrentCell = g.Rows[4].Cells["dgv_值_系统参数"];
            g.BeginEdit(true);
            var cmb = (ComboBox)g.EditingControl;
            cmb.SelectedItem = "指定条数自动新建文件";
            // The short wait lets the count prompt that the selection opens be answered and
            // recorded in Messages.
            ui.Wait(0.3);
            Assert.Contains(ui.Messages, m => m.Contains("需在当前空白输入指定条数的数量"));
            cmb.Text = "50";
            g.EndEdit();
            Assert.Equal("50", Ui.Cell(g, 4, "dgv_值_系统参数"));

            ui.Get<ToolStripMenuItem>("删除系统参数值ToolStripMenuItem").PerformClick();
            // Null cells count as empty here, so the check passes whether the clear leaves "" or
            // null.
            Assert.All(g.Rows.Cast<DataGridViewRow>(), r => Assert.Equal("", (r.Cells["dgv_值_系统参数"].Value ?? "").ToString()));
        });
    }

    [Fact]
    public void Save_then_load_gives_the_same_grids_back()
    {
        string file = Ui.Temp("roundtrip.jm342dat");
        // Deleting any leftover file keeps File.Exists tied to this run's save.
        File.Delete(file);
        Ui.Run(ui =>
        {
            AddSlave(ui);
            AddSlave(ui, f => f.dgv_从机参数.Rows[0].Cells["dgv_数据类型_从机参数"].Value = "32位浮点数");
            ui.Form.dgv_系统参数.Rows[5].Cells["dgv_值_系统参数"].Value = "LOG";
            ui.File(file);
            ui.Press("btn保存当前配置参数到文件_参数设置");
            Assert.True(File.Exists(file));
            var before = Snapshot(ui.Form);

            // After confirming delete-all the slave grid must be empty, so the later equality
            // proves the load rebuilt every row.
            ui.Answer("Yes");
            ui.Press("btn全部删除");
            Assert.Equal(0, ui.Form.dgv_从机.Rows.Count);

            ui.File(file);
            ui.Press("btn载入配置参数文件到界面_参数设置");
            Assert.Equal(before, Snapshot(ui.Form));
        });
    }

    [Fact]
    public void Save_refuses_an_empty_value()
    {
        string file = Ui.Temp("refused.jm342dat");
        File.Delete(file);
        Ui.Run(ui =>
        {
            AddSlave(ui);
            // Row 6 holds 5000 by default; emptying it must block the save with the
            // greater-than-10 message and create no file.
            ui.Form.dgv_系统参数.Rows[6].Cells["dgv_值_系统参数"].Value = "";
            ui.File(file);
            ui.Press("btn保存当前配置参数到文件_参数设置");
            Assert.Contains(ui.Messages, m => m.Contains("不能为空,必须为大于10"));
            Assert.False(File.Exists(file));

            ui.Form.dgv_系统参数.Rows[6].Cells["dgv_值_系统参数"].Value = "5000";
            // With row 6 restored, a null prefix on register row 1 must still block the save,
            // though without a specific message being checked.
            ui.Form.dgv_从机参数.Rows[1].Cells["dgv_数据前缀_从机参数"].Value = null;
            ui.File(file);
            ui.Press("btn保存当前配置参数到文件_参数设置");
            Assert.DoesNotContain(ui.Messages, m => m.StartsWith("Success: "));
            Assert.False(File.Exists(file));
        });
    }

    [Fact]
    public void Deleting_a_slave_renumbers_the_rest()
    {
        Ui.Run(ui =>
        {
            AddSlave(ui);
            AddSlave(ui, f => f.cmb从机地址.Text = "07");
            ui.Form.dgv_从机.Rows[0].Selected = true;
            ui.Answer("Yes");
            // Deleting the first of two slaves leaves the 07 slave, renumbered to 1, with only its
            // own three register rows, also numbered from 1.
            ui.Press("btn删除从机");

            Assert.Equal(1, ui.Form.dgv_从机.Rows.Count);
            Assert.Equal("1", Ui.Cell(ui.Form.dgv_从机, 0, "dgv_序号"));
            Assert.Equal("07", Ui.Cell(ui.Form.dgv_从机, 0, "dgv_从机地址"));
            Assert.Equal(3, ui.Form.dgv_从机参数.Rows.Count);
            Assert.Equal("1", Ui.Cell(ui.Form.dgv_从机参数, 0, "dgv_序号_从机参数"));
        });
    }

    [Fact]
    public void Host_tab_previews_a_file_and_hides_one_slaves_columns()
    {
        string file = Ui.Temp("preview.jm342dat");
        Ui.Run(ui =>
        {
            AddSlave(ui);
            AddSlave(ui);
            ui.File(file);
            ui.Press("btn保存当前配置参数到文件_参数设置");

            ui.File(file);
            ui.Press("btn载入配置参数文件并预览_下载配置参数");
            var g = ui.Form.dgw预览;
            // Two default slaves of three registers give one time column plus six data columns,
            // over 22 sample rows.
            Assert.Equal(22, g.Rows.Count);
            Assert.Equal(7, g.Columns.Count);
            Assert.Equal(file, ui.Form.txt配置参数文件路径_主机操作.Text);

            ui.Form.chk_1.Checked = false;
            // Skip(1) passes over the time column; unchecking chk_1 hides the first slave's three
            // columns and leaves the second slave's shown.
            Assert.Equal(new[] { false, false, false, true, true, true },
                g.Columns.Cast<DataGridViewColumn>().Skip(1).Select(c => c.Visible));

            ui.Press("btn清空_下载配置参数");
            Assert.Empty(g.Columns);
        });
    }

    [Fact]
    public void Log_menu_clears_and_writes_the_log_as_text()
    {
        Ui.Run(ui =>
        {
            ui.Form.AppendRichbox_COM("INFO ---> log line" + System.Environment.NewLine);
            // Handing temp.txt to the desktop needs an opener Mono can use; where there is none,
            // Process.Start throws (platform-notes), after the file is written.
            var ex = Record.Exception(() => ui.Get<ToolStripMenuItem>("文本方式查看ToolStripMenuItem").PerformClick());
            // Either outcome passes, because temp.txt is already written before the opener is
            // started.
            Assert.True(ex == null || ex is System.ComponentModel.Win32Exception, "" + ex);
            Assert.Contains("INFO ---> log line", File.ReadAllText(csInit.CurrentDir + "temp.txt"));

            ui.Get<ToolStripMenuItem>("清空ToolStripMenuItem").PerformClick();
            Assert.Equal("", ui.Form.richTextBoxCOM.Text);
        });
    }

    [Fact]
    public void Menus_open_their_windows_and_exit_asks_first()
    {
        Ui.Run(ui =>
        {
            string about = null, info = null;
            // Both dialog actions are queued before the clicks; frmINFO's first control holds the
            // update history, which must mention V1.1.5.
            ui.Dialog<frmAbout>(f => { about = f.Text; f.Close(); });
            ui.Get<ToolStripMenuItem>("关于程序ToolStripMenuItem").PerformClick();
            ui.Dialog<frmINFO>(f => { info = f.Controls[0].Text; f.Close(); });
            ui.Get<ToolStripMenuItem>("查看更新记录ToolStripMenuItem").PerformClick();
            Assert.Equal("关于程序", about);
            Assert.Contains("V1.1.5", info);

            ui.Get<ToolStripMenuItem>("小算盘ToolStripMenuItem").PerformClick();
            Assert.StartsWith("Error: ", ui.Messages.Last());
            ui.Get<ToolStripMenuItem>("查看电脑SD卡记录ToolStripMenuItem").PerformClick();
            Assert.Equal("提示: 此功能暂未完成.", ui.Messages.Last());

            // Cancel on the exit confirmation must leave the window visible.
            ui.Answer("Cancel");
            ui.Get<ToolStripMenuItem>("退出程序ToolStripMenuItem").PerformClick();
            Assert.Equal("提示: 确实要关闭么?", ui.Messages.Last());
            Assert.True(ui.Form.Visible);
        });
    }
}
