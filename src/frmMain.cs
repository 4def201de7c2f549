/*
 * This is the main window of a configuration tool for a data-logging host device reached over a
 * serial port. On load it hands the form, the log RichTextBox and the serial port to the static
 * helpers cls_ConvertToByte, cls_JSS and cls_SetCOM, sets up the grids, and starts a background
 * thread. Once a second that thread marshals onto the UI thread to refresh the clock and, while
 * connected, poll the device status. Incoming serial bytes are turned into space-separated hex
 * text and appended to a string field on cls_SetCOM. The caption of btn连接主机 doubles as the
 * connection state: "连接主机" means disconnected and "断开连接" means connected, and both the status poll
 * and the connect handler branch on it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.IO;

namespace 数据记录仪配置工具
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Version text placed in the window title by frmMain_Load, between the fixed title and
        /// 软件标题信息.
        /// </summary>
        private const string SoftVer = "V1.1.5";
        /// <summary>
        /// Set to this in the constructor, giving a static handle to the form instance.
        /// </summary>
        public static frmMain MyMainForm;
        /// <summary>
        /// Suffix appended after the version in the window title.
        /// </summary>
        private string 软件标题信息 = "   (深圳市竞美科技有限公司)";
        /// <summary>
        /// A single about dialog is created with the form and reused on every menu click, while
        /// frmINFO is created anew each time.
        /// </summary>
        private frmAbout fmAbout = new frmAbout();
        private frmINFO fmINFO = null;
        private Thread showDateTimethread;
        /// <summary>
        /// Count of consecutive failed status polls; it is reset to 0 on a successful poll and on
        /// connect, and reaching 2 forces a disconnect.
        /// </summary>
        private int i系统断开状态 = 0;

        public 从机参数 s单个从机 = new 从机参数();
        
 
        
        /// <summary>
        /// True only while OnTimer_ShowTime is running inside the clock thread's delegate; a tick
        /// that finds it set skips its update.
        /// </summary>
        private bool b互斥= false;

        /// <summary>
        /// Controls whether the disconnect branch of btn连接主机_Click shows its "disconnected" box;
        /// the status poll clears it before its automatic disconnect so only its own error box
        /// appears, and a successful connect sets it back to true.
        /// </summary>
        private bool 断开连接是否提示 = true;

        private IContainer components;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem 版權ToolStripMenuItem;
        private ToolStripMenuItem 关于程序ToolStripMenuItem;
        private ToolStripMenuItem 查看更新记录ToolStripMenuItem;
        private ToolStripMenuItem 系统工具ToolStripMenuItem;
        private ToolStripMenuItem 小算盘ToolStripMenuItem;
        private ToolStripMenuItem 小画家ToolStripMenuItem;
        private ToolStripMenuItem 设备管理员ToolStripMenuItem;
        private ToolStripMenuItem 查看电脑SD卡记录ToolStripMenuItem;
        private ToolStripMenuItem 退出程序ToolStripMenuItem;
        public ToolStripMenuItem 记录查询ToolStripMenuItem;
        public RichTextBox richTextBoxCOM;
        public StatusStrip statusStrip1;
        public ToolStripStatusLabel status通讯串口;
        public ToolStripStatusLabel status设备型号;
        private ToolStripStatusLabel status时间;
        public ToolStripStatusLabel status系统状态;
        /// <summary>
        /// Its DataReceived handler turns raw bytes into hex text, and frmMain_Load hands the port
        /// itself to cls_SetCOM.
        /// </summary>
        public System.IO.Ports.SerialPort serialPort_主机;
        public DataGridView dgw预览;
        private TabControl tabControl1;
        private TabPage tab参数设置;
        private TabPage tab主机操作;
        private SplitContainer splitContainer1;
        private Button btn载入配置参数文件到界面_参数设置;
        private Button btn保存当前配置参数到文件_参数设置;
        public DataGridView dgv_从机;
        public DataGridView dgv_从机参数;
        private Button btn删除从机;
        private Button btn新增从机;
        private Button btn取得主机配置参数到界面_参数设置;
        private LinkLabel linkLabel1;
        private Button btn全部删除;
        private Button btn载入配置参数文件并预览_下载配置参数;
        private SplitContainer splitContainer2;
        private Button btn清空_下载配置参数;
        private Button btn连接主机;
        private Button btn写入当前载入的文件配置参数到主机_主机操作;
        private GroupBox grp操作;
        private Button btn同步系统时间;
        private DateTimePicker Datetime_时分秒;
        private DateTimePicker Datetime_年月日;
        private Button btn下载当前配置参数到主机_参数设置;
        public ToolStripStatusLabel status软件版本;
        public ToolStripStatusLabel statusSD卡状态;
        public ToolStripMenuItem 設置ToolStripMenuItem;
        private ToolStripMenuItem 扫描串口ToolStripMenuItem;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem 新增从机ToolStripMenuItem;
        private ToolStripMenuItem 删除从机ToolStripMenuItem;
        private ToolStripMenuItem 全部删除ToolStripMenuItem;
        private Button btn修改从机;
        private ToolStripMenuItem 修改从机ToolStripMenuItem;
        private Button btnDebug;
        private TextBox textBox1;
        private GroupBox grp从机参数;
        private GroupBox grp系统参数;
        public DataGridView dgv_系统参数;
        private DataGridViewComboBoxColumn dataGridViewComboBoxColumn1;
        private DataGridViewComboBoxColumn dataGridViewComboBoxColumn2;
        private DataGridViewComboBoxColumn dataGridViewComboBoxColumn3;
        private DataGridViewComboBoxColumn dataGridViewComboBoxColumn4;
        private DataGridViewComboBoxColumn dataGridViewComboBoxColumn5;
        private DataGridViewComboBoxColumn dataGridViewComboBoxColumn6;
        private DataGridViewComboBoxColumn dataGridViewComboBoxColumn7;
        private Button btn读取设备时间;
        private Button btn取得主机配置参数并预览_主机操作;
        private ContextMenuStrip contextMenuStrip2;
        private ToolStripMenuItem 清空ToolStripMenuItem;
        private ToolStripMenuItem 文本方式查看ToolStripMenuItem;
        private ContextMenuStrip contextMenuStrip3;
        private ToolStripMenuItem 删除系统参数值ToolStripMenuItem;
        private ToolStripMenuItem 取消选择ToolStripMenuItem;
        private ToolStripMenuItem 取消选择ToolStripMenuItem1;
        private ContextMenuStrip contextMenuStrip4;
        private ToolStripMenuItem 取消选择ToolStripMenuItem2;
        private DataGridViewComboEditBoxColumn dataGridViewComboEditBoxColumn1;
        private ToolStripMenuItem 预览从机ToolStripMenuItem;
        private ToolStripMenuItem 预览全部从机ToolStripMenuItem;
        private Label lbl提示_预览;
        public CheckBox chk_10;
        public CheckBox chk_9;
        public CheckBox chk_8;
        public CheckBox chk_7;
        public CheckBox chk_6;
        public CheckBox chk_5;
        public CheckBox chk_4;
        public CheckBox chk_3;
        public CheckBox chk_2;
        public CheckBox chk_1;
        public CheckBox chk显示全部;
        public TextBox txt配置参数文件路径_主机操作;
        private TabControl tabControl2;
        private TabPage tabPage1;
        private TabPage tabPage3;
        private Button btn复位并进入BootLoader;
        private TabPage tabPage2;
        private Button btn格式化SD卡;
        private Button btn获取SD卡信息;
        public TextBox txt读取设备时间;
        public TextBox txtSD卡容量信息;
        /// <summary>
        /// frmMain_Load looks some of these columns up by their Name strings ("dgv_序号", "dgv_功能码",
        /// "dgv_序号_从机参数", "dgv_起始地址_从机参数"), so a rename must keep those strings in step.
        /// </summary>
        private DataGridViewTextBoxColumn dgv_序号;
        private DataGridViewTextBoxColumn dgv_从机地址;
        private DataGridViewTextBoxColumn dgv_起始地址;
        private DataGridViewComboBoxColumn dgv_寄存器数量;
        private DataGridViewTextBoxColumn dgv_功能码;
        private DataGridViewTextBoxColumn dgv_读取设备超时时间;
        private Label lbl格式化中;
        private Label lbl格式化中_倒计时;
        private DataGridViewTextBoxColumn dgv_序号_从机参数;
        private DataGridViewTextBoxColumn dgv_起始地址_从机参数;
        private DataGridViewComboBoxColumn dgv_数据类型_从机参数;
        private DataGridViewTextBoxColumn dgv_数据列名称_从机参数;
        private DataGridViewComboBoxColumn dgv_数据大小端_从机参数;
        private DataGridViewComboBoxColumn dgv_高低字节交换_从机参数;
        private DataGridViewComboBoxColumn dgv_记录格式_从机参数;
        private DataGridViewComboBoxColumn dgv_小数位数_从机参数;
        private DataGridViewComboBoxColumn dgv_数据格式化宽度_从机参数;
        private DataGridViewTextBoxColumn dgv_数据前缀_从机参数;
        private DataGridViewTextBoxColumn dgv_数据后缀_从机参数;
        private DataGridViewTextBoxColumn dgv_参数名称_系统参数;
        private DataGridViewComboEditBoxColumn dgv_值_系统参数;

        public frmMain()
        {
            // InitializeComponent must run first because every statement below touches controls it
            // creates.
            InitializeComponent();

            MyMainForm = this;
            // Double buffering and full repaint on resize reduce flicker; UpdateStyles applies the
            // changed styles to the window.
            this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            this.UpdateStyles();

            // Empty DataError handlers suppress the default DataGridView error dialog, for example
            // when a combo box cell holds a value that is not in its item list.
            dgv_系统参数.DataError += ((object sender, DataGridViewDataErrorEventArgs e) => { });
            dgw预览.DataError += ((object sender, DataGridViewDataErrorEventArgs e) => { });
            dgv_从机.DataError += ((object sender, DataGridViewDataErrorEventArgs e) => { });
            dgv_从机参数.DataError += ((object sender, DataGridViewDataErrorEventArgs e) => { });

            DoubleBufferDataGridView.DoubleBufferedDataGridView(dgv_从机参数, true);
            DoubleBufferDataGridView.DoubleBufferedDataGridView(dgv_从机, true);
            DoubleBufferDataGridView.DoubleBufferedDataGridView(dgw预览, true);
        }
        /// <summary>
        /// Monitor taken around the b互斥 check-and-set in showDateTimeMethod's delegate.
        /// </summary>
        private object lockThis = new object();
        private void frmMain_Load(object sender, EventArgs e)
        {
            // The static helpers keep these references, so they must be set before any of their
            // methods run, including the status poll started by the thread at the end of this
            // method.
            cls_ConvertToByte.fmMain = this;
            cls_ConvertToByte.RT = richTextBoxCOM;
            cls_JSS.fmMain = this;
            cls_JSS.RT = richTextBoxCOM;
            cls_SetCOM.fmMain = this;
            cls_SetCOM.serialPort_设置串口 = serialPort_主机;
            cls_SetCOM.RT = richTextBoxCOM;

            dgv_从机.RowsDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgv_从机参数.RowsDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgw预览.RowsDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            // Fixed left panels of 320 and 218 pixels that stay put when the window resizes and
            // cannot be dragged.
            splitContainer1.SplitterDistance = 320;
            splitContainer1.FixedPanel = FixedPanel.Panel1;
            splitContainer1.IsSplitterFixed = true;

            splitContainer2.SplitterDistance = 218;
            splitContainer2.FixedPanel = FixedPanel.Panel1;
            splitContainer2.IsSplitterFixed = true;


            dgw预览.Font = new Font("新宋体", 9);
            // The sequence and function-code columns of the slave grid and the sequence and
            // start-address columns of the parameter grid cannot be edited by the user.
            dgv_从机.Columns["dgv_序号"].ReadOnly = true;
            dgv_从机.Columns["dgv_功能码"].ReadOnly = true;
            dgv_从机.Font = new Font("新宋体", 9);
            dgv_从机参数.Columns["dgv_序号_从机参数"].ReadOnly = true;
            dgv_从机参数.Columns["dgv_起始地址_从机参数"].ReadOnly = true;
            dgv_从机参数.Font = new Font("新宋体", 9);


            // With sorting off, clicking a header never reorders rows, so row order stays as the
            // rows were added.
            for (int i = 0; i < dgv_从机.Columns.Count; i++)
            {
                dgv_从机.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
            }

            for (int i = 0; i < dgv_从机参数.Columns.Count; i++)
            {
                dgv_从机参数.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
            }

            // EditOnEnter opens a cell's editor as soon as it gets focus, so a value cell can be
            // changed with a single click.
            dgv_系统参数.EditMode = DataGridViewEditMode.EditOnEnter;
            for (int i = 0; i < dgv_系统参数.Columns.Count; i++)
            {
                dgv_系统参数.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
            }



            lbl提示_预览.Text = "提示: 此为预览界面,数据随机生成,非SD卡数据,不支持读取SD卡!";

            
            this.Text = "MISAVO Modbus数据记录仪配置工具 " + SoftVer + this.软件标题信息;



            // CurrentDir is joined to "Model" with no separator, so it is expected to end with
            // one; the folder is created only if it is absent.
            if (!Directory.Exists(csInit.CurrentDir + @"Model")) { Directory.CreateDirectory(csInit.CurrentDir + @"Model"); }

            初始化系统参数();

            // Fills the clock label at once, because the thread's first Invoke cannot run until
            // this Load handler has returned.
            status时间.Text = "时间: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");


            
                       
            // As a background thread it does not keep the process alive once the foreground
            // threads end.
            showDateTimethread = new Thread(showDateTimeMethod);
            showDateTimethread.IsBackground = true;
            showDateTimethread.Start();       

        }

        /// <summary>
        /// Maximizes the window on each tick; any exception from setting WindowState is ignored.
        /// </summary>
        private void firstRun_Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                this.WindowState = FormWindowState.Maximized;//窗口最大化  
            }
            catch (Exception) { }
        }

        #region 一开机就打开各设备
        private bool 初始化打开各设备()
        {


            try
            {
                return true;
            }
            catch (Exception ex)
            {
                AppendRichbox_COM("INFO ---> 治具ID输入为空,没有更换治具ID." + 返回当前日期时间() + Environment.NewLine);
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
        }
        /// <summary>
        /// Closes the serial port through cls_SetCOM; a failure is logged to the text box and
        /// returned as false rather than thrown, so closing the form carries on.
        /// </summary>
        private bool 关闭各设备()
        {
            try
            {
                cls_SetCOM.关闭串口();
                return true;
            }
            catch (Exception ex)
            {
                AppendRichbox_COM("INFO ---> 关闭各设备发生异常:" + ex.Message + Environment.NewLine);
                return false;
            }
        }
        #endregion


        #region 串口数据
        /// <summary>
        /// SerialPort raises this on a worker thread, not the UI thread, so it only builds a string
        /// and touches no controls.
        /// </summary>
        private void serialPort_主机_DataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            try
            {
                // Reads just the bytes buffered at this moment; when BytesToRead is 0 the array is
                // empty and an empty string is appended.
                byte[] b = new byte[serialPort_主机.BytesToRead];
                serialPort_主机.Read(b, 0, b.Length);
                StringBuilder sb = new StringBuilder();
                for (int n = 0; n < b.Length; n++)
                {
                    // Each byte becomes two uppercase hex digits and a space, so bytes 0x01, 0x03,
                    // 0xAF give "01 03 AF ", and successive events keep concatenating onto the
                    // same field.
                    sb.AppendFormat("{0:X2} ", b[n]);
                }
                cls_SetCOM.tmpserialPort_设置串口_DataReceived += sb.ToString();
            }
            catch(Exception ex)
            {

            }
          
  
        }
        #endregion


        #region 关闭程序
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Any answer other than OK cancels the close and leaves everything running.
            DialogResult dr = MessageBox.Show("确实要关闭么?", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question); //弹出警示框
            if (dr != DialogResult.OK)
            {
                e.Cancel = true;   //将不会关闭程序
                return;
            }

            try
            {
                关闭各设备();

               // Aborts the clock thread so it makes no more Invoke calls on the closing form.
               showDateTimethread.Abort(); //停止线程
               showDateTimethread.DisableComObjectEagerCleanup();

                // Application.ExitThread leaves this thread's message loop and closes its windows.
                Application.ExitThread();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Holds a minimum size of 1024 by 730 after a user drag; dragging to 900 pixels wide snaps
        /// back to 1024. ResizeEnd is not raised by size changes made in code.
        /// </summary>
        private void frmMain_ResizeEnd(object sender, System.EventArgs e)
        {
            if (this.Height < 730) { this.Height = 730; }
            if (this.Width < 1024) { this.Width = 1024; }
        }

        #region 多种方式退出程序
        /// <summary>
        /// Tries three exit routes, each in its own try. Application.Exit closes the forms, and
        /// Environment.Exit ends the process with the current ExitCode, so the last call is reached
        /// only if the second throws.
        /// </summary>
        private void exitProgram()
        {
            try
            {
                Application.Exit();
            }
            catch (Exception) { }

            try { System.Environment.Exit(System.Environment.ExitCode); } catch (Exception) { } /*在本地停止应用程序,简单粗暴.*/
            try { System.Environment.Exit(0); } catch (Exception) { } //退出线程使用.
        }
        #endregion
        /// <summary>
        /// Runs exitProgram after the form has closed so the whole process ends as well.
        /// </summary>
        private void frmMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                exitProgram();
            }
            catch (Exception) { }
        }
        #endregion

        #region 返回当前日期时间
        /// <summary>
        /// Gives " ---&gt; " followed by the local time as yyyy-MM-dd HH:mm:ss.fff, meant to be
        /// appended to log lines.
        /// </summary>
        private string 返回当前日期时间()
        {
            return " ---> " + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
        }
        #endregion

        #region 关于菜单

        private void 关于程序ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // ShowDialog is modal and blocks until the about box closes; the same instance is
                // shown again next time.
                fmAbout.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }

        }

        private void 查看更新记录ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // A fresh frmINFO gets a reference to this form through fmMain before it is shown
                // modally.
                fmINFO = new frmINFO();
                fmINFO.fmMain = this;
                fmINFO.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }

        }
        #endregion


        #region 工具菜单

        private void 小算盘ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Started by name through the shell; if it cannot be started, the exception text
                // is shown in an error box.
                System.Diagnostics.Process.Start("calc.exe");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }

        }

        private void 小画家ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("mspaint.exe");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void 设备管理员ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("devmgmt.msc");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }


        private void 退出程序ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Close raises FormClosing, so the confirmation prompt still appears.
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        #endregion


        #region 权限管理菜单

        private bool _checkPower(string _Power)
        {
            try
            {
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
        }
        #endregion


        #region 记录查询菜单
        private void 查看记录ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                MessageBox.Show("此功能暂未完成.", "提示", MessageBoxButtons.OK, MessageBoxIcon.None);
            }
            catch(Exception ex) 
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand); 
            }
        }
        #endregion

        #region 通过循环等待时间
        /// <summary>
        /// 通过循环等待时间
        /// </summary>
        /// <param name="需要等待的时间">单位(秒),精度可以达到0.1秒</param>
        /// <returns></returns>
        public bool 通过循环等待时间(float 需要等待的时间)
        {
            string t等待;
            DateTime dt = System.DateTime.Now;
            dt = dt.AddSeconds(需要等待的时间);
            t等待 = dt.ToString("yyyy-MM-dd HH:mm:ss.fff");
            while (true)
            {
                dt = System.DateTime.Now;
                // The comparison is strict, so a wait of 0 still loops until the clock moves past
                // the target.
                if (System.Convert.ToDateTime(dt.ToString("yyyy-MM-dd HH:mm:ss.fff")) > System.Convert.ToDateTime(t等待))
                { break; }
                Application.DoEvents();
               
            }
            return true;
        }

       

        #endregion


        #region 显示日期时间线程

        /// <summary>
        /// Invoke blocks until the delegate finishes on the UI thread, and only then does the
        /// thread sleep, so the period is one second plus the time the status poll takes. Any
        /// exception, such as Invoke on a disposed form, ends the loop and the thread.
        /// </summary>
        private void showDateTimeMethod()
        {
            try
            {
                while (true)
                {
                    this.Invoke(new MethodInvoker(delegate ()
                    {
                        lock (lockThis)
                        {
                            // The check-and-set is done under lockThis, and the flag is cleared
                            // again once OnTimer_ShowTime returns normally.
                            if (!b互斥)
                            {
                                b互斥 = true;
                                OnTimer_ShowTime();
                                b互斥 = false;
                            }
                        }   
                    }));
                    Thread.Sleep(1000);   
                }
            }
            catch (Exception ex)
            {
                // If OnTimer_ShowTime threw, the flag would stay set; it is cleared here as the
                // thread ends.
                b互斥 = false;
            }

        }



        /// <summary>
        /// Runs on the UI thread. It updates the status-bar clock and both date pickers, and it
        /// polls the device only while the connect button reads "断开连接".
        /// </summary>
        private void OnTimer_ShowTime()
        {
            status时间.Text = "时间: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            Datetime_年月日.Value = DateTime.Now;
            Datetime_时分秒.Value = DateTime.Now;

            if (btn连接主机.Text == "断开连接")
            {
                string s系统状态, sSD卡状态;
                // Status "正常" shows green; for the SD card, "格式化中" shows yellow; any other text,
                // including an unknown state, shows red.
                if (cls_SetCOM.取得系统状态(out s系统状态, out sSD卡状态) == true)
                {
                    i系统断开状态 = 0;

                    if (s系统状态 == "正常")
                    {
                        status系统状态.BackColor = Color.LightGreen;
                        status系统状态.Text = "系统状态: " + s系统状态;
                    }
                    else
                    {
                        status系统状态.BackColor = Color.Red;
                        status系统状态.Text = "系统状态: " + s系统状态;
                    }

                    if (sSD卡状态 == "正常")
                    {
                        statusSD卡状态.BackColor = Color.LightGreen;
                        statusSD卡状态.Text = "SD卡状态: " + sSD卡状态;
                    }
                    else if (sSD卡状态 == "格式化中")
                    {
                        statusSD卡状态.BackColor = Color.Yellow;
                        statusSD卡状态.Text = "SD卡状态: " + sSD卡状态;
                    }
                    else
                    {
                        statusSD卡状态.BackColor = Color.Red;
                        statusSD卡状态.Text = "SD卡状态: " + sSD卡状态;
                    }
                }
                else
                {
                    // A single failed poll is tolerated. Fail then fail gives 2 and forces a
                    // disconnect, while fail, success, fail gives only 1 because a success resets
                    // the count.
                    i系统断开状态 = i系统断开状态 + 1;
                    if (i系统断开状态 >= 2)
                    {
                        // Clears the flag so the disconnect branch skips its own box. The handler
                        // is then called with null arguments, which it never reads; because the
                        // caption reads "断开连接" it disconnects, and later ticks stop polling. The
                        // count stays at 2 until the next connect resets it.
                        断开连接是否提示 = false;
                        btn连接主机_Click(null, null);
                        MessageBox.Show("检测到设备已经断开,请检查重新连接.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        AppendRichbox_COM("Error ---> 检测到设备已经断开,请检查重新连接." + Environment.NewLine);
                    }
                }
            }
            
           

        }

        #endregion

        #region 双击状态标签文字显示完整的提示.

        /// <summary>
        /// Saves the log box as plain text to temp.txt in CurrentDir and opens it with the program
        /// registered for .txt files. An existing temp.txt is deleted first, with a 0.1 second wait
        /// that pumps messages; an empty log does nothing.
        /// </summary>
        private void lbl测试状态_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (richTextBoxCOM.Text != "")
            {
                if (System.IO.File.Exists(csInit.CurrentDir + @"temp.txt"))
                {
                    System.IO.File.Delete(csInit.CurrentDir + @"temp.txt"); 
                    this.通过循环等待时间(0.1f);
                }

                richTextBoxCOM.SaveFile(csInit.CurrentDir + @"temp.txt", RichTextBoxStreamType.PlainText);

                


                if (System.IO.File.Exists(csInit.CurrentDir + @"temp.txt"))
                {
                    System.Diagnostics.Process.Start(csInit.CurrentDir + @"temp.txt");

                }
                
            }

        }


        #endregion



        #region DataGridView 为解决有空白行时右击报错的问题

        /// <summary>
        /// Releasing the right button on the preview grid clears both the current cell and the
        /// selection.
        /// </summary>
        private void dgw预览_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                dgw预览.CurrentCell = null;
                dgw预览.ClearSelection();
            }
        }

        /// <summary>
        /// The selection is cleared whenever GetClickedRow returns null for the click's Y
        /// coordinate.
        /// </summary>
        private void dgw预览_MouseDown(object sender, MouseEventArgs e)
        {
            DataGridView dataGridView = sender as DataGridView;
            if (GetClickedRow(dataGridView, e.Y) == null)
            {
                dataGridView.ClearSelection();
            }
        }

        private void dgw预览_MouseClick(object sender, MouseEventArgs e)
        {
            DataGridView dataGridView = sender as DataGridView;
            if (GetClickedRow(dataGridView, e.Y) == null)
            {
                dataGridView.ClearSelection();
            }
        }

        /// <summary>
        /// Same rule as dgw预览_MouseDown, applied to whichever grid raised the event, taken from
        /// sender.
        /// </summary>
        private void dgw条码流水号_MouseDown(object sender, MouseEventArgs e)
        {
            DataGridView dataGridView = sender as DataGridView;
            if (GetClickedRow(dataGridView, e.Y) == null)
            {
                dataGridView.ClearSelection();
            }
        }

        private void dgw条码流水号_MouseClick(object sender, MouseEventArgs e)
        {
            DataGridView dataGridView = sender as DataGridView;
            if (GetClickedRow(dataGridView, e.Y) == null)
            {
                dataGridView.ClearSelection();
            }
        }

        private void dgw测试参数_MouseClick(object sender, MouseEventArgs e)
        {
            DataGridView dataGridView = sender as DataGridView;
            if (GetClickedRow(dataGridView, e.Y) == null)
            {
                dataGridView.ClearSelection();
            }
        }

        private void dgw测试参数_MouseDown(object sender, MouseEventArgs e)
        {
            DataGridView dataGridView = sender as DataGridView;
            if (GetClickedRow(dataGridView, e.Y) == null)
            {
                dataGridView.ClearSelection();
            }
        }

        private void dgw测试状态_MouseDown(object sender, MouseEventArgs e)
        {
            DataGridView dataGridView = sender as DataGridView;
            if (GetClickedRow(dataGridView, e.Y) == null)
            {
                dataGridView.ClearSelection();
            }
        }

        private void dgw测试状态_MouseClick(object sender, MouseEventArgs e)
        {
            DataGridView dataGridView = sender as DataGridView;
            if (GetClickedRow(dataGridView, e.Y) == null)
            {
                dataGridView.ClearSelection();
            }
        }

        #endregion



        #region 网址超链接
        /// <summary>
        /// Opens the link with the default browser.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://shop.example/index.htm");
        }
        #endregion




        #region 连接/断开连接

        /// <summary>
        /// The button caption is the connection state: "连接主机" connects and "断开连接" disconnects.
        /// </summary>
        private void btn连接主机_Click(object sender, EventArgs e)
        {
            try
            {

                if (btn连接主机.Text == "连接主机")
                {
                    // Disabled during the attempt so a second click cannot start another
                    // connection; if cls_SetCOM.连接主机 returns false, the button is re-enabled and
                    // nothing else changes.
                    btn连接主机.Enabled = false;
                    bool b连接设备 = true;
                    if (cls_SetCOM.连接主机(ref b连接设备) == false)
                    {
                        btn连接主机.Enabled = true;
                        return;
                    }


                    // Host-only buttons and the operation group appear only while connected, and
                    // port scanning is locked until disconnect.
                    btn取得主机配置参数到界面_参数设置.Visible = true;
                    btn下载当前配置参数到主机_参数设置.Visible = true;
                    grp操作.Visible = true;

                    扫描串口ToolStripMenuItem.Enabled = false;

                    AppendRichbox_COM("INFO ---> 连接主机通讯成功." + Environment.NewLine);
                    显示当前日期时间();
                    MessageBox.Show("主机设备已连接.", "提示", MessageBoxButtons.OK, MessageBoxIcon.None);

                  

                    btn连接主机.BackColor = Color.LightGreen;
                    // Resets the failure count and the tick guard so polling starts fresh for this
                    // connection.
                    i系统断开状态 = 0;
                    b互斥 = false;




                    // The caption changes last. The message box above pumps messages, so clock
                    // ticks can run during it, and they start polling only once the caption reads
                    // "断开连接".
                    断开连接是否提示 = true;
                    btn连接主机.Text = "断开连接";
                    btn连接主机.Enabled = true;
                }
                else
                {
                    // Closes the port, hides the host-only controls and resets every status label
                    // to its bare caption and default color, leaving the button in its "连接主机"
                    // state.
                    cls_SetCOM.关闭串口();
                    btn取得主机配置参数到界面_参数设置.Visible = false;
                    btn下载当前配置参数到主机_参数设置.Visible = false;
                    grp操作.Visible = false;

                    扫描串口ToolStripMenuItem.Enabled = true;

                    status通讯串口.Text = "通讯串口:";
                    status系统状态.Text = "系统状态:";
                    statusSD卡状态.Text = "SD卡状态:";
                    status设备型号.Text = "设备型号:";
                    status软件版本.Text = "软件版本:";

                    status通讯串口.BackColor = SystemColors.Control;
                    status系统状态.BackColor = SystemColors.Control;
                    statusSD卡状态.BackColor = SystemColors.Control;
                    status设备型号.BackColor = SystemColors.Control;
                    status软件版本.BackColor = SystemColors.Control;
                    btn连接主机.Text = "连接主机";
                    btn连接主机.BackColor = Color.Transparent;

                    
                    AppendRichbox_COM("INFO ---> 断开主机通讯完成." + Environment.NewLine);

                    // False only when the status poll triggered this disconnect and shows its own
                    // error box instead.
                    if (断开连接是否提示 == true)
                    {
                        MessageBox.Show("主机设备已断开.", "提示", MessageBoxButtons.OK, MessageBoxIcon.None);
                    }
                    

                }
            }
            catch (Exception ex)
            {
                // Any exception from either branch is shown in an error box.
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }


        }




        #endregion
    }

}
