/*
 * Shows a fixed block of contact details followed by a version-by-version change list in a black,
 * non-wrapping text box. The constructor builds the controls through InitializeComponent. The Load
 * event then fills the text via AddLOG, and clicks on links in that text are handed to the system
 * to open. The designer code makes the window fixed-size, centered, kept on top and absent from
 * the taskbar.
 */
using System;
using System.Windows.Forms;

namespace 数据记录仪配置工具
{
    public partial class frmINFO : Form
    {
        public frmMain fmMain;
        /// <summary>
        /// InitializeComponent creates richTextBox1 and wires the Load and LinkClicked handlers, so
        /// it has to run before any code touches the text box; no content is filled in here, it
        /// only appears once Load fires.
        /// </summary>
        public frmINFO()
        {
            InitializeComponent();
           
        }

        /// <summary>
        /// Load fires before the window first becomes visible, so the text is already in place when
        /// the user first sees the form.
        /// </summary>
        private void frmINFO_Load(object sender, EventArgs e)
        {
            richTextBox1.Text = "";
            AddLOG();
        }

        private void frmINFO_Activated(object sender, EventArgs e)
        {

        }

        private void frmINFO_FormClosed(object sender, FormClosedEventArgs e)
        {
            
        }

        /// <summary>
        /// Builds the whole display text by assigning and then appending to richTextBox1.Text one
        /// line at a time, so the order of the statements is the order on screen. Every piece ends
        /// with Environment.NewLine, so each item gets its own line; with WordWrap off, long lines
        /// scroll sideways instead of wrapping.
        /// </summary>
        private void AddLOG()
        {
            // Plain assignment rather than append, so a second call to AddLOG replaces the content
            // instead of doubling it.
            richTextBox1.Text = "示例市样本仪器科技有限公司注册于2014年（简称EXI）主要从事于仪表仪器的研发设计与生产销售。" + Environment.NewLine;
            richTextBox1.Text += "是国内首家研发生产工业串口数据记录仪的企业。主营：工业串口数据记录仪、电能计量仪表、微安表、毫伏表、计数器、直流电源、功率计、智能烙铁、等智能电子仪表仪器。" + Environment.NewLine;
            richTextBox1.Text += "\t联系人：张经理" + Environment.NewLine;
            richTextBox1.Text += "\t手机：13800000000" + Environment.NewLine;
            richTextBox1.Text += "\t电话：010-00000000" + Environment.NewLine;
            richTextBox1.Text += "\t地址：示例市示例区示例路1号示例大厦101" + Environment.NewLine;
            richTextBox1.Text += "\t主页：http://www.instruments.example/" + Environment.NewLine;
            // The extra NewLine leaves a blank line between the contact block and the version
            // history.
            richTextBox1.Text += "\t店铺：https://shop.instruments.example/index.htm" + Environment.NewLine + Environment.NewLine;
            // From here, entries run newest first: a header line starting with a space, then
            // tab-indented numbered items, then a line holding only a tab that separates it from
            // the next header.
            richTextBox1.Text += " V1.1.5 (2024-03-21)" + Environment.NewLine;
            richTextBox1.Text += "\t1. 修改版本号为三段. " + Environment.NewLine;
            richTextBox1.Text += "\t2. 修改了扫描串口时找不到串口的Bug " + Environment.NewLine;
            richTextBox1.Text += "\t3. 解决了\"获取时间\"、\"获取SD卡状态\"时容易卡死的bug ." + Environment.NewLine;
            richTextBox1.Text += "\t4. 修改了Logo" + Environment.NewLine;
            richTextBox1.Text += "\t5. 更新了网址 ." + Environment.NewLine;
            richTextBox1.Text += "\t6. 删除了部分无用菜单 ." + Environment.NewLine;
            richTextBox1.Text += "\t" + Environment.NewLine;
            richTextBox1.Text += " V1.1.4.2 (2023-07-04)" + Environment.NewLine;
            richTextBox1.Text += "\t1. 增加了串口连接时的详细信息打印." + Environment.NewLine;
            richTextBox1.Text += "\t2. 删除了大量的无用代码" + Environment.NewLine;
            richTextBox1.Text += "\t3. 修改了连接主机是找不到串口的Bug." + Environment.NewLine;
            richTextBox1.Text += "\t" + Environment.NewLine;
            richTextBox1.Text += " V1.1.4.1 (2021-08-16)" + Environment.NewLine;
            richTextBox1.Text += "\t1. 禁止了自定义功能码." + Environment.NewLine;
            richTextBox1.Text += "\t" + Environment.NewLine;
            richTextBox1.Text += " V1.1.4.0 (2021-08-16)" + Environment.NewLine;
            richTextBox1.Text += "\t1. 增加了对04功能码的支持." + Environment.NewLine;
            richTextBox1.Text += "\t" + Environment.NewLine;
            richTextBox1.Text += " V1.1.3.0 (2021-06-02)" + Environment.NewLine;
            richTextBox1.Text += "\t1. 增加了2400波特率支持." + Environment.NewLine;
            richTextBox1.Text += "\t2. 参数设置->系统参数设置中, 记录的频率间隔范围需修改为大于等于10ms(当前为最小1000ms)." + Environment.NewLine;
            richTextBox1.Text += "\t3. 修正修改从机时,删除原有的前后缀数据后会报对象未实例化错误." + Environment.NewLine;
            richTextBox1.Text += "\t" + Environment.NewLine;
            richTextBox1.Text += " V1.1.2.0 (2021-04-02)" + Environment.NewLine;
            richTextBox1.Text += "\t1. 增加了2400波特率支持." + Environment.NewLine;
            richTextBox1.Text += "\t2. 参数设置->系统参数设置中, 记录的频率间隔范围需修改为大于等于10ms(当前为最小1000ms)." + Environment.NewLine;
            richTextBox1.Text += "\t3. 修正修改从机时,删除原有的前后缀数据后会报对象未实例化错误." + Environment.NewLine;
            richTextBox1.Text += "\t" + Environment.NewLine;
            richTextBox1.Text += " V1.1.0.0 (2021-04-01)(重要版本更新)" + Environment.NewLine;
            richTextBox1.Text += "\t1. 由于修改了连接波特率,故此版本的软件不再与2021年4月10日前出货的设备适配 ." + Environment.NewLine;
            richTextBox1.Text += "\t2. 老版本的设备需要使用V1.0.0.7及以前的上位机软件或升级固件到V1.1.1及更高版本." + Environment.NewLine;
            richTextBox1.Text += "\t3. 修改了通讯波特率,增加了串口写超时,解决部分串口写入异常导致死机的问题." + Environment.NewLine;
            richTextBox1.Text += "\t4. 调整了窗口大小,方便笔记本屏幕使用" + Environment.NewLine;
            richTextBox1.Text += "\t5. 修改了表格编辑模式,操作更方便 ." + Environment.NewLine;
            richTextBox1.Text += "\t6. 修改了蜂鸣器默认状态为使能状态 ." + Environment.NewLine;
            richTextBox1.Text += "\t" + Environment.NewLine;
            richTextBox1.Text += " V1.0.0.7 (2021-02-25)" + Environment.NewLine;
            richTextBox1.Text += "\t1. 尝试修正USB Hub或某种状况下点击连接时,上位机会Down掉." + Environment.NewLine;
            richTextBox1.Text += "\t2. 参数设置->系统参数设置中, 记录的频率间隔范围需修改为大于等于10ms(当前为最小1000ms)." + Environment.NewLine;
            richTextBox1.Text += "\t3. 修正修改从机时,删除原有的前后缀数据后会报对象未实例化错误." + Environment.NewLine;
            richTextBox1.Text += "\t" + Environment.NewLine;
            richTextBox1.Text += " V1.0.0.6 (2020-07-29)" + Environment.NewLine;
            richTextBox1.Text += "\t1. 修正bug和加入功能及优化." + Environment.NewLine;
            richTextBox1.Text += "\t" + Environment.NewLine;
            richTextBox1.Text += " V1.0.0.5 (2020-07-27)" + Environment.NewLine;
            richTextBox1.Text += "\t1. 修正连接串口被占用不继续扫描的bug." + Environment.NewLine;
            richTextBox1.Text += "\t" + Environment.NewLine;
            richTextBox1.Text += " V1.0.0.3 ~ V1.0.0.4 (2020-07-24)" + Environment.NewLine;
            richTextBox1.Text += "\t1. 修正bug." + Environment.NewLine;
            richTextBox1.Text += "\t" + Environment.NewLine;
            richTextBox1.Text += " V1.0.0.2 (2020-07-21 ~ 2020-07-23)" + Environment.NewLine;
            richTextBox1.Text += "\t1. 再次修正bug及新加入归总的功能,更换LOG及图标." + Environment.NewLine;
            richTextBox1.Text += "\t" + Environment.NewLine;
            richTextBox1.Text += " V1.0.0.1 (2020-07-06 ~ 2020-07-21)" + Environment.NewLine;
            richTextBox1.Text += "\t1. 修正bug及新加入归总的功能." + Environment.NewLine;
            richTextBox1.Text += "\t" + Environment.NewLine;
            richTextBox1.Text += " V1.0.0.0 (2020-07-05)" + Environment.NewLine;
            richTextBox1.Text += "\t1. 开始编写数据记录仪配置工具" + Environment.NewLine;
            // The oldest entry ends with the same tab-only separator line as all the others, so
            // the text finishes with a line that looks empty.
            richTextBox1.Text += "\t" + Environment.NewLine;
        }

        private void richTextBox1_TextChanged(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// RichTextBox detects URLs in its text by default, so clicking the web addresses in the
        /// contact block raises this event, and the clicked text goes straight to Process.Start.
        /// </summary>
        private void richTextBox1_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            // Any exception from the launch is caught and ignored, so a failed click shows no
            // message and leaves the window as it was.
            try
            {
                System.Diagnostics.Process.Start(e.LinkText);
            }
            catch (Exception)
            {
                
            }
            
        }

        
    }
}
