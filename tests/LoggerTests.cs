/*
 * Runs logger jobs end to end by pressing the main window's own buttons while the bash script
 * logger.sh under stubs answers on the serial port. Each test goes through WithLogger, which
 * starts the script, opens the window through Ui.Run, optionally connects, runs the body and stops
 * the script in a finally block. Results are read from the last captured message box, the
 * status-bar labels and the grids. Several tests take a MainWindowTests.Snapshot after a write,
 * delete everything, read the logger back and compare snapshots.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using 数据记录仪配置工具;
using Xunit;

/// <summary>
/// Logger jobs through the window's own handlers, against the stand-in logger in stubs/
/// (a fresh, never-written one for each test). Run under stubs/glue.sh, as the README says.
/// </summary>
public class LoggerTests
{
    /// <summary>
    /// Static, so the serial pump is started by the first WithLogger call only and then shared by
    /// every later test in the process.
    /// </summary>
    static bool pumping;

    /// <summary>
    /// Quotes the script path so a root containing spaces stays one bash argument, then blocks
    /// until the script exits and hands back its exit code (start and stop are the commands used).
    /// </summary>
    static int Logger(string command)
    {
        var p = Process.Start(new ProcessStartInfo("bash", "\"" + Path.Combine(Ui.Root, "stubs", "logger.sh") + "\" " + command) { UseShellExecute = false });
        p.WaitForExit();
        return p.ExitCode;
    }

    /// <summary>
    /// The body runs on the window's UI thread inside Ui.Run; connect defaults to true so most
    /// bodies start with an open link, and tests that need the unconnected state pass false.
    /// </summary>
    static void WithLogger(Action<Ui> body, bool connect = true)
    {
        // This check sits before the try, so if the start fails no window is created and the
        // finally's stop is not reached.
        Assert.Equal(0, Logger("start"));
        // The lambda reads frmMain.MyMainForm on every call, so the pump follows whichever window
        // the current test created, and it yields null while none exists.
        if (!pumping) { StandIn.SerialPump.Start(() => frmMain.MyMainForm?.serialPort_主机); pumping = true; }
        try
        {
            Ui.Run(ui =>
            {
                if (connect) ui.Press("btn连接主机");
                body(ui);
            });
        }
        finally { Logger("stop"); }
    }

    static void AddSlaves(Ui ui, int count)
    {
        // Every added slave gets register row 0 typed as 32-bit float and the "T=" prefix on
        // register row 2; the preview test relies on both.
        for (int i = 0; i < count; i++)
            MainWindowTests.AddSlave(ui, f =>
            {
                f.dgv_从机参数.Rows[0].Cells["dgv_数据类型_从机参数"].Value = "32位浮点数";
                f.dgv_从机参数.Rows[2].Cells["dgv_数据前缀_从机参数"].Value = "T=";
            });
    }

    /// <summary>
    /// Asserting the success box here stops a test at the download itself, rather than letting a
    /// failed write surface later as a snapshot mismatch.
    /// </summary>
    static void Download(Ui ui)
    {
        ui.Press("btn下载当前配置参数到主机_参数设置");
        Assert.Equal("Success: 写入当前配置信息到主机成功.", ui.Messages.Last());
    }

    [Fact]
    public void Connect_fills_the_status_bar_polls_and_disconnects()
    {
        WithLogger(ui =>
        {
            Assert.Equal("提示: 主机设备已连接.", ui.Messages.Last());
            var status = ui.Get<ToolStripStatusLabel>("status系统状态");
            Assert.Equal("通讯串口: /DEV/TTYUSB0", ui.Get<ToolStripStatusLabel>("status通讯串口").Text);
            Assert.Equal("设备型号: JM342", ui.Get<ToolStripStatusLabel>("status设备型号").Text);
            Assert.StartsWith("软件版本: V", ui.Get<ToolStripStatusLabel>("status软件版本").Text);
            Assert.Equal("SD卡状态: 正常", ui.Get<ToolStripStatusLabel>("statusSD卡状态").Text);
            Assert.NotEqual("读取时间失败.", ui.Form.txt读取设备时间.Text);
            // The 2.5 s wait lets at least one status poll be answered, which is what turns the
            // system-status label to 正常 on light green.
            ui.Wait(2.5);
            Assert.Equal("系统状态: 正常", status.Text);
            Assert.Equal(Color.LightGreen, status.BackColor);

            ui.Press("btn复位并进入BootLoader");
            Assert.Equal("提示: 此功能暂未完成.", ui.Messages.Last());

            // A second press on the same button disconnects: its text returns to 连接主机, the status
            // label empties and the serial port is closed.
            ui.Press("btn连接主机");
            Assert.Equal("连接主机", ui.Get<Button>("btn连接主机").Text);
            Assert.Equal("系统状态:", status.Text);
            Assert.False(ui.Form.serialPort_主机.IsOpen);
        });
    }

    [Fact]
    public void Logger_jobs_refuse_to_run_unless_the_status_light_is_green()
    {
        // With connect: false the status light never turns green, so the preview job is refused
        // and no preview columns are built.
        WithLogger(ui =>
        {
            ui.Press("btn取得主机配置参数并预览_主机操作");
            Assert.Equal("Error: 当前主机系统状态异常,禁止操作此功能.", ui.Messages.Last());
            Assert.Empty(ui.Form.dgw预览.Columns);
        }, connect: false);
    }

    [Fact]
    public void Reading_a_never_written_logger_fails_cleanly()
    {
        WithLogger(ui =>
        {
            // The logger was just started and never written, so reading its configuration must
            // report failure and leave the slave grid empty.
            ui.Press("btn取得主机配置参数到界面_参数设置");
            Assert.Equal("Error: 取得主机配置参数失败,请检查设备接线或上电是否正常!", ui.Messages.Last());
            Assert.Empty(ui.Form.dgv_从机.Rows);
        });
    }

    [Fact]
    public void An_image_over_1024_bytes_goes_down_and_comes_back_whole()
    {
        WithLogger(ui =>
        {
            AddSlaves(ui, 4);
            Download(ui);
            var before = MainWindowTests.Snapshot(ui.Form);
            // The download log must contain the step 写入中: 2, showing the configuration went down
            // in more than one write.
            Assert.Contains("写入中: 2", ui.Form.richTextBoxCOM.Text);

            // The Yes answer is queued before the press, so it is waiting when the delete-all
            // confirmation opens.
            ui.Answer("Yes");
            ui.Press("btn全部删除");
            ui.Press("btn取得主机配置参数到界面_参数设置");
            Assert.Equal("Success: 取得主机配置参数成功.", ui.Messages.Last());
            Assert.Equal(before, MainWindowTests.Snapshot(ui.Form));

            // Renaming a column to this long name must make the next download report the
            // over-32-byte length error.
            ui.Form.dgv_从机参数.Rows[2].Cells["dgv_数据列名称_从机参数"].Value = "温度传感器一号通道的测量数据平均值";
            ui.Press("btn下载当前配置参数到主机_参数设置");
            Assert.Contains(ui.Messages, m => m.StartsWith("Error: 数据列名称长度大于32字节:"));
        });
    }

    [Fact]
    public void Host_preview_reads_the_loggers_image()
    {
        WithLogger(ui =>
        {
            AddSlaves(ui, 2);
            Download(ui);
            ui.Press("btn取得主机配置参数并预览_主机操作");
            // Two slaves each show two data columns, because the 32-bit float in register 0 takes
            // register 1: headers are time, then 数据1 and 数据3 per slave, and column 2 is the first
            // slave's 数据3 carrying the "T=" prefix.
            Assert.Equal(22, ui.Form.dgw预览.Rows.Count);
            Assert.Equal(new[] { "时间", "数据1", "数据3", "数据1", "数据3" }, ui.Form.dgw预览.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
            Assert.StartsWith("T=", Ui.Cell(ui.Form.dgw预览, 0, ui.Form.dgw预览.Columns[2].Name));
        });
    }

    [Fact]
    public void A_previewed_file_is_written_to_the_logger()
    {
        string file = Ui.Temp("to-logger.jm342dat");
        WithLogger(ui =>
        {
            AddSlaves(ui, 1);
            // The path is queued before the save press so the save dialog picks it up; the same is
            // done again for the load dialog.
            ui.File(file);
            ui.Press("btn保存当前配置参数到文件_参数设置");
            var saved = MainWindowTests.Snapshot(ui.Form);
            ui.File(file);
            ui.Press("btn载入配置参数文件并预览_下载配置参数");
            // Writes the file just loaded for preview, not the grids, to the logger; reading back
            // afterwards must reproduce the grids as they were when saved.
            ui.Press("btn写入当前载入的文件配置参数到主机_主机操作");
            Assert.StartsWith("Success: 写入当前配置信息到主机成功.", ui.Messages.Last());

            ui.Answer("Yes");
            ui.Press("btn全部删除");
            ui.Press("btn取得主机配置参数到界面_参数设置");
            Assert.Equal(saved, MainWindowTests.Snapshot(ui.Form));
        });
    }

    [Fact]
    public void Device_time_is_set_then_read_back()
    {
        WithLogger(ui =>
        {
            ui.Press("btn同步系统时间");
            Assert.StartsWith("Success: 设置设备时间为: ", ui.Messages.Last());
            // Clearing the box first means a stale time left over from connecting cannot satisfy
            // the check after the read.
            ui.Form.txt读取设备时间.Text = "";
            ui.Press("btn读取设备时间");
            var read = DateTime.Parse(ui.Form.txt读取设备时间.Text);
            // The read-back time must lie between 2 s ahead of and 5 s behind the local clock.
            Assert.InRange((DateTime.Now - read).TotalSeconds, -2, 5);
        });
    }

    [Fact]
    public void SD_card_info_then_format_with_its_countdown()
    {
        WithLogger(ui =>
        {
            ui.Press("btn获取SD卡信息");
            Assert.Equal("7.948 G", ui.Form.txtSD卡容量信息.Text);

            // Yes confirms the format; the countdown label must end on 格式化完成., and a 警告: box must
            // also have appeared during the format.
            ui.Answer("Yes");
            ui.Press("btn格式化SD卡");
            Assert.Equal("Success: 提示: 格式化完成!", ui.Messages.Last());
            Assert.Equal("格式化完成.", ui.Get<Label>("lbl格式化中_倒计时").Text);
            Assert.Contains(ui.Messages, m => m.StartsWith("警告: "));
            ui.Press("btn获取SD卡信息");
            Assert.Equal("SD卡状态: 正常", ui.Get<ToolStripStatusLabel>("statusSD卡状态").Text);
        });
    }

    [Fact]
    public void Port_scan_finds_the_logger_and_saves_its_port()
    {
        // Removing Set.ini makes the scan write the port name afresh, so the file check proves
        // this scan saved it.
        System.IO.File.Delete(csInit.CurrentDir + "Set.ini");
        WithLogger(ui =>
        {
            ui.Get<ToolStripMenuItem>("扫描串口ToolStripMenuItem").PerformClick();
            Assert.Equal("通讯串口: /DEV/TTYUSB0", ui.Get<ToolStripStatusLabel>("status通讯串口").Text);
            Assert.Contains("Name=/DEV/TTYUSB0", System.IO.File.ReadAllText(csInit.CurrentDir + "Set.ini"));

            // A port that cannot be opened (no upper-cased /DEV path), listed first as the newest /dev entry
            System.IO.File.Delete(csInit.CurrentDir + "Set.ini");
            ui.Get<ToolStripStatusLabel>("status通讯串口").Text = "";
            System.IO.File.WriteAllText("/dev/ttyACM7", "");
            try { ui.Get<ToolStripMenuItem>("扫描串口ToolStripMenuItem").PerformClick(); }
            finally { System.IO.File.Delete("/dev/ttyACM7"); }
            // The log shows /DEV/TTYACM7 was tried, yet the status label ends on /DEV/TTYUSB0, so
            // the scan moved past the port it could not open.
            Assert.Contains("/DEV/TTYACM7", ui.Form.richTextBoxCOM.Text);
            Assert.Equal("通讯串口: /DEV/TTYUSB0", ui.Get<ToolStripStatusLabel>("status通讯串口").Text);
        }, connect: false);
    }

    [Fact]
    public void Odd_parity_reads_back_as_odd_parity()
    {
        WithLogger(ui =>
        {
            AddSlaves(ui, 1);
            // Row 2 of the system grid is parity, whose default is 无校验, so reading back 奇校验 shows
            // the choice made the round trip.
            ui.Form.dgv_系统参数.Rows[2].Cells["dgv_值_系统参数"].Value = "奇校验";
            Download(ui);
            ui.Press("btn取得主机配置参数到界面_参数设置");
            Assert.Equal("奇校验", Ui.Cell(ui.Form.dgv_系统参数, 2, "dgv_值_系统参数"));
        });
    }

    [Fact]
    public void The_link_drops_after_two_missed_status_answers()
    {
        WithLogger(ui =>
        {
            // Stopping the script mid-session leaves status polls unanswered; within 4 s the
            // window must report the lost device and reset the connect button.
            Logger("stop");
            ui.Wait(4);
            Assert.Equal("Error: 检测到设备已经断开,请检查重新连接.", ui.Messages.Last());
            Assert.Equal("连接主机", ui.Get<Button>("btn连接主机").Text);
        });
    }
}
