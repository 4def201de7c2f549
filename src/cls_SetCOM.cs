/*
 * Drives a data logger over one shared serial port: ports are opened or scanned, commands go out
 * as spaced hex, and each reply is awaited by polling a shared receive string until it is long
 * enough, starts with 5A A5 and, when requested, passes a CRC16 check. Replies are split on spaces
 * into byte strings and decoded into status text for the main form, or into a 系统参数 holding slave
 * headers and per-address detail records. Configuration travels in blocks of up to 1024 bytes
 * framed with size, offset and CRC. fmMain, RT and serialPort_设置串口 must be set and a port opened
 * before any command runs.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Globalization;

namespace 数据记录仪配置工具
{
    /// <summary>
    /// Everything here is static, so the program has a single port, a single receive string and a
    /// single log target. Each command empties the shared receive string before sending, so two
    /// commands polling at the same time would disturb each other; commands have to run one after
    /// another.
    /// </summary>
    class cls_SetCOM
    {
        /// <summary>
        /// When true, the configuration write saves the converted data and each full frame as text
        /// files in csInit.CurrentDir, and the block read echoes each raw reply into the log; it
        /// starts false and this class only reads it.
        /// </summary>
        private static bool DEBUG_INFO_EN = false;              //测试信息打开与否
        /// <summary>
        /// Default for the baud-rate parameters and the rate every port scan applies; it is kept as
        /// text and turned into a number by int.Parse in 初始化串口.
        /// </summary>
        private const string BAUDRATE_STR = "9600";             //串口波特率字符串

        /// <summary>
        /// Target of every status label, text box and grid write in 连接主机, 扫描串口 and the two
        /// read-to-screen methods; those methods use it without a null check, so it has to be
        /// assigned first.
        /// </summary>
        public static frmMain fmMain;                           //主配置界面
        /// <summary>
        /// Polled as spaced hex text, three characters per byte as in "5A A5 01 ", and split on
        /// spaces for decoding. Each command method empties it immediately before sending so that
        /// only data arriving after the request is examined. The methods here never append to it;
        /// they only wait for it to grow.
        /// </summary>
        public static string tmpserialPort_设置串口_DataReceived = "";                  //串口接收缓存区
        /// <summary>
        /// The single port every method uses; it is closed, renamed and reopened in place rather
        /// than replaced, so the object must exist before the first call and later code works with
        /// whichever port was opened last.
        /// </summary>
        public static SerialPort serialPort_设置串口;                                   //串口(设置串口)
        /// <summary>
        /// Log control for AppendRichbox_COM, which every message in this class goes through; it
        /// must be assigned before any method that logs.
        /// </summary>
        public static RichTextBox RT;

        #region 串口操作

        /// <summary>
        /// Returns true only after the port is configured, opened and emptied. A configuration
        /// error returns false with the port closed, and any exception closes the port if it did
        /// open and logs the exception message.
        /// </summary>
        public static bool 初始化打开串口(string 串口, string 波特率 = BAUDRATE_STR)
        {
            try
            {
                //关闭串口
                if (serialPort_设置串口.IsOpen)
                {
                    // SerialPort throws InvalidOperationException when PortName is changed on an
                    // open port, so an open port is closed before 初始化串口 renames it.
                    serialPort_设置串口.Close();
                    // A short Pause(0.01f) separates closing from reconfiguring; every close in
                    // the scan loops is followed by the same pause.
                    csInit.Pause(0.01f);
                }

                //初始化指定的串口(选择指定的串口，波特率)
                if (!初始化串口(串口, 波特率))
                {
                    // 初始化串口 has already logged the reason, so only the result is passed up.
                    return false;
                }

                //打开串口
                serialPort_设置串口.Open();

                // Emptying the receive string and both driver buffers right after opening keeps
                // anything queued before the open from being read as the answer to the first
                // command.
                tmpserialPort_设置串口_DataReceived = "";
                //清空缓冲区
                serialPort_设置串口.DiscardOutBuffer();
                serialPort_设置串口.DiscardInBuffer();

                AppendRichbox_COM("INFO ---> 初始化打开设置串口:" + serialPort_设置串口.PortName + "完成." + Environment.NewLine);
                return true;
            }
            catch (Exception ex)
            {
                // The exception can come from opening or from a discard; closing here, when the
                // port did open, leaves it closed whichever step failed.
                if (serialPort_设置串口.IsOpen)
                {
                    serialPort_设置串口.Close();
                }

                AppendRichbox_COM("Error ---> 初始化打开:" + serialPort_设置串口.PortName + ",发生异常:" + ex.Message + 返回当前日期时间() + Environment.NewLine);
                return false;
            }
        }

        /// <summary>
        /// [设置串口_按钮_串口]关闭串口
        /// </summary>
        /// <returns></returns>
        public static bool 关闭串口()
        {
            try
            {
                // The receive string is emptied on both branches, even when the port was never
                // open, so no later poll starts with leftovers.
                tmpserialPort_设置串口_DataReceived = "";
                if (serialPort_设置串口.IsOpen)
                {
                    serialPort_设置串口.DiscardOutBuffer();
                    serialPort_设置串口.DiscardInBuffer();
                    // DTR is cleared and both buffers are discarded before closing. Both branches
                    // return true, so false means only that one of these calls threw.
                    serialPort_设置串口.DtrEnable = false;
                    serialPort_设置串口.Close();

                    AppendRichbox_COM("INFO ---> 关闭串口:" + serialPort_设置串口.PortName + "完成." + Environment.NewLine);
                    return true;
                }
                else
                {
                    AppendRichbox_COM("INFO ---> 关闭串口:" + serialPort_设置串口.PortName + ",串口没有打开无需关闭." + Environment.NewLine);
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                AppendRichbox_COM("Error ---> 关闭串口:" + serialPort_设置串口.PortName + "发生异常:" + ex.Message + Environment.NewLine);
                return false;
            }
        }

        /// <summary>
        /// [设置串口_按钮_串口]发送数据
        /// </summary>
        /// <param name="SendData"></param>
        /// <returns></returns>
        public static bool 发送数据(string SendData)
        {
            try
            {
                // Takes spaced or unspaced hex: spaces are removed and the rest is cut into
                // two-character pairs, each parsed as one base-16 byte. Example: "5A A5 01"
                // becomes "5AA501" and is written as the three bytes 0x5A, 0xA5, 0x01. Because
                // spaces are dropped, callers may join header, data and CRC text with any spacing.
                SendData = SendData.Replace(" ", "");
                //如果不是偶数就删去最后一个字母
                if (SendData.Length % 2 == 1)
                {
                    // An odd digit count would leave half a byte, so the final character is
                    // discarded: "5AA50" is written as 0x5A, 0xA5 only.
                    SendData = SendData.Remove(SendData.Length - 1, 1);
                }
                //将数据放入链表
                List<string> SubSendData = new List<string>();
                for (int i = 0; i < SendData.Length; i += 2)
                {
                    SubSendData.Add(SendData.Substring(i, 2));
                }
                //将数据转换为串口数据格式
                byte[] USART_SEND_DATA = new byte[SubSendData.Count];
                for (int i = 0; i < USART_SEND_DATA.Length; i++)
                {
                    // Convert.ToInt32 with base 16 throws FormatException on a pair such as "G1";
                    // nothing has been written at that point, and the catch logs the error and
                    // returns false.
                    USART_SEND_DATA[i] = (byte)(Convert.ToInt32(SubSendData[i], 16));
                }

                //设置超时时间
                serialPort_设置串口.WriteTimeout = 3000;
                // With WriteTimeout at 3000 ms, a write the driver cannot accept in time throws
                // TimeoutException into the same catch. The query methods in this class do not
                // look at this result; a failed send shows up there as their reply poll running
                // out.
                serialPort_设置串口.Write(USART_SEND_DATA, 0, USART_SEND_DATA.Length);

                return true;
            }
            catch (Exception ex)
            {
                AppendRichbox_COM("Error ---> 发送指令到设备发生异常:" + ex.Message + Environment.NewLine);
                return false;
            }
        }

        #endregion

        #region 函数

        /// <summary>
        /// 配置和初始化串口[指定串口]
        /// </summary>
        /// <param name="PortName">选择串口</param>
        private static bool 初始化串口(string PortName, string Baud_Rate = BAUDRATE_STR)
        {
            try
            {
                // Only sets properties and never opens the port, so the caller opens it
                // afterwards. Invalid input ends in the catch: int.Parse throws on non-numeric
                // text, BaudRate rejects zero or negative values, and PortName rejects an empty
                // name or a change on an open port.
                serialPort_设置串口.PortName    = PortName;                         //串口名
                serialPort_设置串口.BaudRate    = int.Parse(Baud_Rate);             //波特率
                // Parity, data bits and stop bits are the same for every port tried; only the name
                // and the rate vary between calls.
                serialPort_设置串口.Parity      = Parity.None;                      //校验位
                serialPort_设置串口.DataBits    = 8;                                //数据位
                serialPort_设置串口.StopBits    = StopBits.One;                     //停止位
                return true;
            }
            catch(Exception ex)
            {
                AppendRichbox_COM("Error ---> 初始化串口:" + PortName + ",发生异常: " + ex.Message + Environment.NewLine);
                return false;
            }
        }
        /// <summary>
        /// 匿名函数，追加richbox的内容
        /// </summary>
        public delegate void AppendRich(object text);
        /// <summary>
        /// 匿名函数，追加richbox的内容
        /// </summary>
        /// <param name="text"></param>
        public static void AppendRichbox_COM(object text)
        {
            // A call from a thread that does not own RT is passed to Invoke, which runs this same
            // method on RT's thread and waits for it to finish, so logging works from any thread.
            if (RT.InvokeRequired)
            {
                AppendRich ar = new AppendRich(AppendRichbox_COM);
                RT.Invoke(ar, text);
            }
            else
            {
                // Text that is empty after ToString is dropped without adding a timestamp.
                if (!string.IsNullOrEmpty(text.ToString()) == true)
                {
                    //如果最后一个元素是\n或者当前内容为空
                    if (RT.Text.Length < 2 || RT.Text.Substring(RT.Text.Length - 1, 1) == "\n")
                    {
                        // A timestamp begins each new line, that is, when the box holds fewer than
                        // two characters or ends with "\n". Messages that finish with
                        // Environment.NewLine ("\r\n" on Windows) therefore make the next message
                        // start stamped, while a message without it lets the next one continue on
                        // the same line without a stamp.
                        RT.AppendText(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss.fff] "));
                    }
                    RT.AppendText(text.ToString());
                    //转到末尾
                    RT.ScrollToCaret();
                }
            }
        }
        /// <summary>
        /// 【函数】返回日期和时间字符串
        /// </summary>
        /// <returns></returns>
        private static string 返回当前日期时间()
        {
            // Always returns an empty string, so the many log lines that append it gain nothing;
            // the timestamp on each line comes from AppendRichbox_COM instead.
            return "";      //无
        }
        /// <summary>
        /// [辅助调试]设备二级参数(USART1_B24_的値_1_的「二进制_继电器状态_32位」)二进制数 转换 十六进制数
        /// 输入：二进制_继电器状态_32位
        /// 成功：i累加和,s十六进制,ture   失败：null,null,fasle
        /// </summary>
        private static bool 二进制转16进制(string 二进制_继电器状态_32位, out int i累加和, out string s十六进制)
        {
            // Both outputs are set before the try, so they hold defined values on every return
            // path.
            s十六进制 = "";
            i累加和 = 0;
            try
            {
                string tmp16进制 = "";
                // Reads the bit string eight characters at a time as one base-2 byte, writes each
                // as two uppercase hex digits followed by a space, and adds each byte to the sum.
                // Example: "0000000111111111" gives "01 FF" and 1 + 255 = 256. An empty input
                // returns true with "" and 0; a length not divisible by 8, or any character other
                // than 0 and 1, throws and returns false with whatever was built so far.
                for (int i = 0; i < 二进制_继电器状态_32位.Length; i += 8)
                {
                    tmp16进制 = string.Format("{0:X}", Convert.ToInt32(二进制_继电器状态_32位.Substring(i, 8), 2)).PadLeft(2, '0');//返回的十六进制数
                    s十六进制 = s十六进制 + tmp16进制 + " ";
                    i累加和 += Convert.ToByte(tmp16进制, 16);
                }
                s十六进制 = s十六进制.Trim();
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 计算累加和
        /// </summary>
        /// <param name="bs"></param>
        /// <returns></returns>
        private static byte SumCheck(byte[] bs)
        {
            // Adds every byte into an int and keeps the low eight bits, which is the sum modulo
            // 256: {0xFF, 0x02} totals 257 and returns 0x01, and an empty array returns 0. The int
            // cannot overflow before roughly 8.4 million bytes of 0xFF.
            int sum = 0;
            for (int i = 0; i < bs.Length; i++)
                sum += bs[i];   //把每个字节逐一累加
            return (byte)(sum & 0xff);  //返回校验和
        }
        #endregion

        #region 宏函数(连接主机、读取配置、预配置、写入配置)

        #region  [发送宏函数]

        /// <summary>
        /// [连接主机]
        /// </summary>
        /// <returns></returns>
        public static bool 连接主机(ref bool 是否弹出提示)
        {
            // Starts as true; only the unsupported-model branch sets it to false, and that branch
            // has already shown its own message box before returning.
            是否弹出提示 = true;
            try
            {
                AppendRichbox_COM("INFO ---> 扫描主机串口中,请稍后..." + 返回当前日期时间() + Environment.NewLine);
                string[] ports = SerialPort.GetPortNames();
                // All five status labels go back to their bare captions and default colour first,
                // so nothing from an earlier connection remains if this attempt stops part-way.
                fmMain.status通讯串口.Text = "通讯串口:";
                fmMain.status系统状态.Text = "系统状态:";
                fmMain.statusSD卡状态.Text = "SD卡状态:";
                fmMain.status设备型号.Text = "设备型号:";
                fmMain.status软件版本.Text = "软件版本:";
                fmMain.status通讯串口.BackColor = SystemColors.Control;
                fmMain.status系统状态.BackColor = SystemColors.Control;
                fmMain.statusSD卡状态.BackColor = SystemColors.Control;
                fmMain.status设备型号.BackColor = SystemColors.Control;
                fmMain.status软件版本.BackColor = SystemColors.Control;
                //如果串口数据小于1
                if (ports.Length < 1)
                {
                    AppendRichbox_COM("Error ---> 连接主机失败,没有发现串口,数量: " + ports.Length.ToString() + 返回当前日期时间() + Environment.NewLine);
                    fmMain.status通讯串口.BackColor = Color.Red;
                    MessageBox.Show("连接主机设备失败,没有发现串口,数量: " + ports.Length.ToString(), "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                //读取出所有串口存储到一个数组
                string temp_val = "";
                foreach (string value in ports)
                {
                    temp_val += value.ToUpper() + " ";
                }
                AppendRichbox_COM("INFO ---> 获取到串口" + ports.Length + "个: " + temp_val + 返回当前日期时间() + Environment.NewLine);
                //发送和接收什么内容都不返回，并返回 设备信息及状态：0正常  1未检测到SD卡  2文件系统错误
                string tmp通讯串口 = "", tmpDUT主机系统状态 = "", tmpDUT主机SD卡状态 = "";
                //检查上次使用的COM（最好修改数据格式，防止Set.ini文件损坏）
                string file_设置文件 = csInit.CurrentDir + @"Set.ini";
                // The last working port is read from section SerialPort, key Name, of Set.ini in
                // csInit.CurrentDir, trimmed and upper-cased, with "" as the fallback. Each
                // successful connection below writes the port name back, so the next run tries it
                // first.
                string tmpCOM_Saved = IniFunc.GetString("SerialPort", "Name", "", file_设置文件).Trim().ToUpper();
                if (tmpCOM_Saved == null || tmpCOM_Saved == "")
                {
                    AppendRichbox_COM("INFO ---> 未获取到上次使用的串口" + 返回当前日期时间() + Environment.NewLine);
                }
                else
                {
                    AppendRichbox_COM("INFO ---> 获取到上次使用的串口" + tmpCOM_Saved + 返回当前日期时间() + Environment.NewLine);
                }
                // The saved port is tried first only when it appears in the current port list;
                // Contains compares the strings exactly, case included.
                if (tmpCOM_Saved != "" && ports.Length >= 1 && ports.Contains(tmpCOM_Saved))
                {
                    AppendRichbox_COM("Info ---> 尝试连接上次使用的COM: " + tmpCOM_Saved + Environment.NewLine);
                    if (serialPort_设置串口.IsOpen)
                    {
                        serialPort_设置串口.Close();
                        csInit.Pause(0.01f);
                    }
                    if (!初始化串口(tmpCOM_Saved, BAUDRATE_STR))
                    {
                        AppendRichbox_COM("Info ---> 上次使用的COM初始化失败" + Environment.NewLine);
                        // goto next continues with the full scan. The label is also reached by
                        // plain fall-through when the saved port opened but gave no valid status
                        // reply, because the else branch below is skipped.
                        goto next;      //调到后面
                    }
                    else
                    {
                        AppendRichbox_COM("Info ---> 上次使用的COM初始化完成" + Environment.NewLine);
                        try
                        {
                            serialPort_设置串口.Open();
                        }
                        catch (Exception ex)
                        {
                            AppendRichbox_COM("Info ---> 上次使用的COM打开失败:" + ex.Message + Environment.NewLine);
                            goto next;      //调到后面
                        }
                        AppendRichbox_COM("Info ---> 上次使用的COM初打开成功 , 开始获取系统状态 " + Environment.NewLine);
                        // Passing the third argument selects the logging overload of 取得系统状态, which
                        // also checks the CRC; its status outputs are used later under
                        // display_status.
                        if(取得系统状态(out tmpDUT主机系统状态, out tmpDUT主机SD卡状态, true))
                        {
                            tmp通讯串口 = tmpCOM_Saved;
                            IniFunc.WriteString("SerialPort", "Name", tmpCOM_Saved, file_设置文件);
                            // On success the scan is skipped and display_status runs with tmp通讯串口
                            // set; the saved port stays open for the queries that follow.
                            goto display_status;//直接显示
                        }
                    }
                }
                else
                {
                    AppendRichbox_COM("INFO ---> 上次使用的串口无效" + Environment.NewLine);
                }
                // Full scan over every listed port in order, including the saved one if it failed
                // above. The first port whose status reply passes is kept open and saved to
                // Set.ini; a port that failed is closed at the start of the next pass.
                next:
                    for (int i = 0; i < ports.Length; i++)
                    {
                        //关闭串口
                        if(serialPort_设置串口 != null)
                        if (serialPort_设置串口.IsOpen)
                        {
                            serialPort_设置串口.Close();
                            csInit.Pause(0.01f);
                        }
                        AppendRichbox_COM("Info ---> 尝试初始化串口:" + ports[i] + " " + Environment.NewLine);
                        if (!初始化串口(ports[i].ToUpper(), BAUDRATE_STR))
                        {
                            // A port whose settings could not be applied is skipped; 初始化串口 has
                            // logged the reason.
                            continue;
                        }
                        AppendRichbox_COM("Info ---> 串口" + ports[i] + "初始化完成 " + Environment.NewLine);
                        try
                        {
                            serialPort_设置串口.Open();
                        }
                        catch (Exception ex)
                        {
                            AppendRichbox_COM("Error ---> 打开串口异常, " + serialPort_设置串口.PortName + ": " + ex.Message);
                            // A port that cannot be opened, for example one already in use, is
                            // logged and skipped.
                            continue;
                        }
                        AppendRichbox_COM("Info ---> 串口" + ports[i] + "打开成功 " + Environment.NewLine);
                        if (cls_SetCOM.取得系统状态(out tmpDUT主机系统状态, out tmpDUT主机SD卡状态, true))
                        {
                            tmp通讯串口 = ports[i].ToUpper();
                            IniFunc.WriteString("SerialPort", "Name", ports[i].ToUpper(), file_设置文件);
                    AppendRichbox_COM("Info ---> 取得系统状态成功,开始获取其他信息 " + Environment.NewLine);
                    break;
                        }
                        // Application.DoEvents runs between ports so pending window messages are
                        // handled and the form can repaint while the scan goes on; each port can
                        // take up to about 500 polling passes.
                        Application.DoEvents();
                    }
        // Reached either by the saved-port jump or by leaving the scan loop; an empty tmp通讯串口 here
        // means no port gave a valid status reply, which ends the method with false and a message
        // box.
        display_status:
                if (tmp通讯串口 == "")
                {
                    AppendRichbox_COM("Error ---> 连接主机失败,请检查主机是否上电或接线是否正常." + 返回当前日期时间() + Environment.NewLine);
                    fmMain.status通讯串口.BackColor = Color.Red;
                    MessageBox.Show("连接主机失败,请检查主机是否上电或接线是否正常.", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                AppendRichbox_COM("INFO ---> 连接主机串口:" + tmp通讯串口 + "成功." + 返回当前日期时间() + Environment.NewLine);
                fmMain.status通讯串口.Text = "通讯串口: " + tmp通讯串口;
                fmMain.status通讯串口.BackColor = Color.LightGreen;
                // Only the exact text 正常 from 取得系统状态 is shown green; 内部错误 and 未知错误 are shown red,
                // but the connection still counts as made.
                if (tmpDUT主机系统状态 == "正常")
                {
                    fmMain.status系统状态.BackColor = Color.LightGreen;
                    fmMain.status系统状态.Text = "系统状态: " + tmpDUT主机系统状态;
                }
                else
                {
                    fmMain.status系统状态.BackColor = Color.Red;
                    fmMain.status系统状态.Text = "系统状态: " + tmpDUT主机系统状态;
                }
                string tmp设备型号 = "", tmp软件版本 = "", tmp设备时间 = "", tmpSD卡容量="";
                // The model query runs on the port just found. If it fails, the label only turns
                // red and the method goes on; if it succeeds, a model text without the required
                // substring stops the method with false after a message box.
                if (查询设备型号(out tmp设备型号))
                {
                    fmMain.status设备型号.Text = "设备型号: " + tmp设备型号;
                    //只支持JM34x系列产品
                    if (tmp设备型号.Contains("JM34"))
                    {
                        AppendRichbox_COM("INFO ---> 设备型号: " + tmp设备型号 + Environment.NewLine);
                        fmMain.status设备型号.BackColor = Color.LightGreen;
                    }
                    else
                    {
                        是否弹出提示 = false;
                        AppendRichbox_COM("INFO ---> 不支持此设备型号: " + tmp设备型号 + Environment.NewLine);
                        fmMain.status设备型号.BackColor = Color.Red;
                        MessageBox.Show("不支持此设备型号: " + tmp设备型号, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
                else
                {
                    fmMain.status设备型号.BackColor = Color.Red;
                }
                if (查询软件版本(out tmp软件版本))
                {
                    AppendRichbox_COM("INFO ---> 软件版本: " + tmp软件版本 + Environment.NewLine);
                    fmMain.status软件版本.Text = "软件版本: " + tmp软件版本;
                    fmMain.status软件版本.BackColor = Color.LightGreen;
                }
                else
                {
                    fmMain.status软件版本.BackColor = Color.Red;
                }
                // A failed time read is shown as text in the time box instead of stopping the
                // method; from here on nothing makes the method return false.
                if (!获取设备时间(out tmp设备时间))
                {
                    AppendRichbox_COM("Error ---> 读取设备当前时间失败. "+ tmp设备时间 + Environment.NewLine);
                    fmMain.txt读取设备时间.Text = "读取时间失败.";
                    fmMain.txt读取设备时间.ForeColor = Color.Red;
                }
                else
                {
                    AppendRichbox_COM("INFO ---> 设备当前时间为: " + tmp设备时间 + Environment.NewLine);
                    fmMain.txt读取设备时间.Text = tmp设备时间;
                    fmMain.txt读取设备时间.ForeColor = Color.LightGreen;
                }
                // 获取SD卡信息 re-reads the card state and overwrites the value from the status query.
                // Its mapping adds 格式化中, shown in yellow, which the status query never produces.
                // Any other state besides 正常 is shown red, and a failed call shows 获取SD卡失败.
                if (获取SD卡信息(out tmpDUT主机SD卡状态, out tmpSD卡容量))
                {
                    AppendRichbox_COM("INFO ---> SD卡状态: " + tmpDUT主机SD卡状态 + Environment.NewLine);
                    AppendRichbox_COM("INFO ---> SD卡容量: " + tmpSD卡容量 + Environment.NewLine);
                    fmMain.statusSD卡状态.Text = "SD卡状态: " + tmpDUT主机SD卡状态;
                    if (tmpDUT主机SD卡状态 == "正常")
                    {
                        fmMain.statusSD卡状态.BackColor = Color.LightGreen;
                        fmMain.txtSD卡容量信息.Text = tmpSD卡容量;
                        fmMain.txtSD卡容量信息.ForeColor = Color.LightGreen;
                    }
                    else if(tmpDUT主机SD卡状态 == "格式化中")
                    {
                        fmMain.txtSD卡容量信息.Text = tmpDUT主机SD卡状态;
                        fmMain.txtSD卡容量信息.ForeColor = Color.Yellow;
                        fmMain.statusSD卡状态.BackColor = Color.Yellow;
                    }
                    else
                    {
                        fmMain.txtSD卡容量信息.Text = tmpDUT主机SD卡状态;
                        fmMain.statusSD卡状态.BackColor = Color.Red;
                        fmMain.txtSD卡容量信息.ForeColor = Color.Red;
                    }
                }
                else
                {
                    fmMain.statusSD卡状态.BackColor = Color.Red;
                    fmMain.txtSD卡容量信息.Text = "获取SD卡失败";
                    fmMain.txtSD卡容量信息.ForeColor = Color.Red;
                }
                // True means a port answered and the model was not rejected; failures of the
                // version, time and SD queries are visible only as red fields.
                return true;
            }
            catch (Exception ex)
            {
                AppendRichbox_COM("Error ---> 连接主机发生异常: " + ex.Message + 返回当前日期时间() + Environment.NewLine);
                MessageBox.Show("连接主机发生异常: " + ex.Message, "异常", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// [取得系统状态]
        /// </summary>
        /// <returns></returns>
        public static bool 取得系统状态(out string 系统状态, out string SD卡状态, bool 是否校验 = true)
        {
            // Outputs are set empty first, so they remain "" on every false return.
            系统状态 = "";
            SD卡状态 = "";
            try
            {
                //清空接收缓冲区
                serialPort_设置串口.DiscardOutBuffer();
                serialPort_设置串口.DiscardInBuffer();
                // The two discards and the emptied string together make sure the length and prefix
                // test below can only see bytes that arrive after this request; stale bytes at the
                // start would keep the "5A A5 " test from ever matching before the timeout.
                tmpserialPort_设置串口_DataReceived = "";
                //获取系统状态
                发送数据(cls_SetCOM.指令.cmd_获取系统状态_JM34X);
                // Counts polling passes, each ending with Pause(0.001f); more than 500 passes is
                // what the log calls 0.5 seconds, but the limit is a pass count rather than a
                // measured time.
                int tmp超时 = 0;
                //等待返回数据(5A A5 01 01 00 00 10 C4)
                while (true)
                {
                    tmp超时++;
                    // At three characters per byte ("XX "), 36 characters hold twelve bytes, so
                    // indexes 8 and 9 used below exist once this test passes; the prefix must sit
                    // at the very start of the string.
                    if (tmpserialPort_设置串口_DataReceived.Length >= 36 &&
                        tmpserialPort_设置串口_DataReceived.Substring(0, 6) == "5A A5 ")
                    {
                        if (是否校验)
                        {
                            // The CRC is tested on the trimmed text as soon as the length is
                            // reached; a mismatch returns false at once instead of waiting for
                            // more bytes.
                            if (cls_CRC16.校验CRC16(tmpserialPort_设置串口_DataReceived.Trim()))
                            {
                                AppendRichbox_COM("INFO ---> 取得系统状态完成." + 返回当前日期时间() + Environment.NewLine);
                                break;
                            }
                            else
                            {
                                AppendRichbox_COM("Error ---> 取得系统状态失败." + 返回当前日期时间() + Environment.NewLine);
                                return false;
                            }
                        }
                        // Reached only with 是否校验 false: the reply is accepted on length and prefix
                        // alone.
                        AppendRichbox_COM("INFO ---> 取得系统状态完成." + 返回当前日期时间() + Environment.NewLine);
                        break;
                    }
                    else if (tmp超时 > 500)
                    {
                        AppendRichbox_COM("Error ---> 取得系统状态超时>0.5秒." + 返回当前日期时间() + Environment.NewLine);
                        return false;
                    }
                    // The pause between checks lets the receive string grow; without it the loop
                    // would use up its 500 passes almost at once.
                    csInit.Pause(0.001f);
                }
                //直接分割返回的数据即可
                string[] tmp返回数据指令 = tmpserialPort_设置串口_DataReceived.Split(new char[] { (char)(0x20) }, StringSplitOptions.RemoveEmptyEntries);
                //取得SD卡状态
                switch (tmp返回数据指令[8])
                {
                    // Byte 8 holds the card code and byte 9 the system code. Only the listed codes
                    // have names; any other value becomes 未知错误 while the method still returns
                    // true.
                    case "00":
                        SD卡状态 = "正常";
                        break;
                    case "01":
                        SD卡状态 = "未检测到SD卡";
                        break;
                    case "02":
                        SD卡状态 = "文件系统错误";
                        break;
                    default:
                        SD卡状态 = "未知错误";
                        break;
                }
                //取得系统状态
                switch (tmp返回数据指令[9])
                {
                    case "00":
                        系统状态 = "正常";
                        break;
                    case "01":
                        系统状态 = "内部错误";
                        break;
                    default:
                        系统状态 = "未知错误";
                        break;
                }
                return true;
            }
            catch (Exception ex)
            {
                AppendRichbox_COM("Error ---> 取得系统状态发生异常: " + ex.Message + 返回当前日期时间() + Environment.NewLine);
                return false;
            }
        }
        /// <summary>
        /// Silent version: nothing is logged, the CRC is always checked, and an exception just
        /// returns false. A call with only the two out arguments binds here, because C# prefers the
        /// candidate that needs no default value; adding a third argument selects the logging
        /// version.
        /// </summary>
        public static bool 取得系统状态(out string 系统状态, out string SD卡状态)
        {
            系统状态 = "";
            SD卡状态 = "";
            try
            {
                //清空接收缓冲区
                serialPort_设置串口.DiscardOutBuffer();
                serialPort_设置串口.DiscardInBuffer();
                tmpserialPort_设置串口_DataReceived = "";
                //获取系统状态
                发送数据(cls_SetCOM.指令.cmd_获取系统状态_JM34X);
                int tmp超时 = 0;
                //等待返回数据
                while (true)
                {
                    tmp超时++;
                    if (tmpserialPort_设置串口_DataReceived.Length >= 36 &&
                        tmpserialPort_设置串口_DataReceived.Substring(0, 6) == "5A A5 ")
                    {
                        if (cls_CRC16.校验CRC16(tmpserialPort_设置串口_DataReceived.Trim()))
                        {
                            break;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (tmp超时 > 500)
                    {
                        return false;
                    }
                    csInit.Pause(0.001f);
                }
                //直接分割返回的数据即可
                string[] tmp返回数据指令 = tmpserialPort_设置串口_DataReceived.Split(new char[] { (char)(0x20) }, StringSplitOptions.RemoveEmptyEntries);
                //取得SD卡状态
                switch (tmp返回数据指令[8])
                {
                    // Same byte 8 and byte 9 mapping as the logging overload; a new status code
                    // has to be added to both.
                    case "00":
                        SD卡状态 = "正常";
                        break;
                    case "01":
                        SD卡状态 = "未检测到SD卡";
                        break;
                    case "02":
                        SD卡状态 = "文件系统错误";
                        break;
                    default:
                        SD卡状态 = "未知错误";
                        break;
                }
                //取得系统状态
                switch (tmp返回数据指令[9])
                {
                    case "00":
                        系统状态 = "正常";
                        break;
                    case "01":
                        系统状态 = "内部错误";
                        break;
                    default:
                        系统状态 = "未知错误";
                        break;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        
        /// <summary>
        /// 格式化SD卡
        /// </summary>
        /// <returns></returns>
        public static bool 格式化SD卡(bool 是否校验 = true)
        {
            try
            {
                //清空接收缓冲区
                serialPort_设置串口.DiscardOutBuffer();
                serialPort_设置串口.DiscardInBuffer();
                tmpserialPort_设置串口_DataReceived = "";
                //格式化SD卡
                发送数据(cls_SetCOM.指令.cmd_格式化SD卡_JM34X);
                int tmp超时 = 0;
                //等待返回数据
                while (true)
                {
                    tmp超时++;
                    // Thirty characters is ten bytes. Apart from the optional CRC check the
                    // content is not examined, so any reply with the right prefix and length
                    // counts as success.
                    if (tmpserialPort_设置串口_DataReceived.Length >= 30 &&
                        tmpserialPort_设置串口_DataReceived.Substring(0, 6) == "5A A5 ")
                    {
                        if (是否校验)
                        {
                            if (cls_CRC16.校验CRC16(tmpserialPort_设置串口_DataReceived.Trim()))
                            {
                                AppendRichbox_COM("INFO ---> 发送格式化SD卡指令完成." + 返回当前日期时间() + Environment.NewLine);
                                break;
                            }
                            else
                            {
                                AppendRichbox_COM("Error ---> 发送格式化SD卡指令失败." + 返回当前日期时间() + Environment.NewLine);
                                return false;
                            }
                        }
                        AppendRichbox_COM("INFO ---> 发送格式化SD卡指令完成." + 返回当前日期时间() + Environment.NewLine);
                        break;
                    }
                    else if (tmp超时 > 500)
                    {
                        AppendRichbox_COM("Error ---> 发送格式化SD卡指令,返回超时>0.5秒." + 返回当前日期时间() + Environment.NewLine);
                        return false;
                    }
                    csInit.Pause(0.001f);
                }
                // True means only that a reply arrived; the card state afterwards can be read with
                // 获取SD卡信息, whose mapping includes 格式化中.
                return true;
            }
            catch (Exception ex)
            {
                AppendRichbox_COM("Error ---> 发送格式化SD卡发生异常: " + ex.Message + 返回当前日期时间() + Environment.NewLine);
                return false;
            }
        }
        /// <summary>
        /// 查询设备型号
        /// </summary>
        /// <param name="设备型号"></param>
        /// <param name="是否校验"></param>
        /// <returns></returns>
        public static bool 查询设备型号(out string 设备型号, bool 是否校验 = true)
        {
            设备型号 = "";
            try
            {
                //清空接收缓冲区
                serialPort_设置串口.DiscardOutBuffer();
                serialPort_设置串口.DiscardInBuffer();
                tmpserialPort_设置串口_DataReceived = "";
                //查询设备型号
                发送数据(cls_SetCOM.指令.cmd_查询设备型号_JM34X);
                int tmp超时 = 0;
                //等待返回数据
                while (true)
                {
                    tmp超时++;
                    // 72 characters is 24 bytes, which covers the slice taken below: 16 bytes
                    // starting at byte 6.
                    if (tmpserialPort_设置串口_DataReceived.Length >= 72 &&
                        tmpserialPort_设置串口_DataReceived.Substring(0, 6) == "5A A5 ")
                    {
                        if (是否校验)
                        {
                            if (cls_CRC16.校验CRC16(tmpserialPort_设置串口_DataReceived.Trim()))
                            {
                                AppendRichbox_COM("INFO ---> 查询设备型号完成." + 返回当前日期时间() + Environment.NewLine);
                                break;
                            }
                            else
                            {
                                AppendRichbox_COM("Error ---> 查询设备型号失败." + 返回当前日期时间() + Environment.NewLine);
                                return false;
                            }
                        }
                        AppendRichbox_COM("INFO ---> 查询设备型号完成." + 返回当前日期时间() + Environment.NewLine);
                        break;
                    }
                    else if (tmp超时 > 500)
                    {
                        AppendRichbox_COM("Error ---> 查询设备型号超时>0.5秒" + 返回当前日期时间() + Environment.NewLine);
                        return false;
                    }
                    csInit.Pause(0.001f);
                }
                // The shared string itself is trimmed, so its trailing space is gone until the
                // next command empties it.
                tmpserialPort_设置串口_DataReceived = tmpserialPort_设置串口_DataReceived.Trim();
                // Substring(18, 48) starts at byte 6 (6 × 3 characters) and covers 16 bytes in "XX
                // " form, the spaced hex that cls_ConvertToByte.Hex2Ascii receives throughout this
                // class; its result is the model text that 连接主机 checks.
                设备型号 = cls_ConvertToByte.Hex2Ascii(tmpserialPort_设置串口_DataReceived.Substring(18, 48));
                return true;
            }
            catch (Exception ex)
            {
                AppendRichbox_COM("Error ---> 查询设备型号发生异常: " + ex.Message + 返回当前日期时间() + Environment.NewLine);
                return false;
            }
        }
        /// <summary>
        /// 查询软件版本
        /// </summary>
        /// <param name="软件版本"></param>
        /// <param name="是否校验"></param>
        /// <returns></returns>
        public static bool 查询软件版本(out string 软件版本, bool 是否校验 = true)
        {
            软件版本 = "";
            try
            {
                //清空接收缓冲区
                serialPort_设置串口.DiscardOutBuffer();
                serialPort_设置串口.DiscardInBuffer();
                tmpserialPort_设置串口_DataReceived = "";
                //查询软件版本
                发送数据(cls_SetCOM.指令.cmd_查询软件版本_JM34X);
                int tmp超时 = 0;
                //等待返回数据
                while (true)
                {
                    tmp超时++;
                    // Same threshold and slice as the model query: 16 bytes from byte 6 become the
                    // version text, so both replies share this layout.
                    if (tmpserialPort_设置串口_DataReceived.Length >= 72 &&
                        tmpserialPort_设置串口_DataReceived.Substring(0, 6) == "5A A5 ")
                    {
                        if (是否校验)
                        {
                            if (cls_CRC16.校验CRC16(tmpserialPort_设置串口_DataReceived.Trim()))
                            {
                                AppendRichbox_COM("INFO ---> 查询软件版本完成." + 返回当前日期时间() + Environment.NewLine);
                                break;
                            }
                            else
                            {
                                AppendRichbox_COM("Error ---> 查询软件版本失败." + 返回当前日期时间() + Environment.NewLine);
                                return false;
                            }
                        }
                        AppendRichbox_COM("INFO ---> 查询软件版本完成." + 返回当前日期时间() + Environment.NewLine);
                        break;
                    }
                    else if (tmp超时 > 500)
                    {
                        AppendRichbox_COM("Error ---> 查询软件版本超时>0.5秒." + 返回当前日期时间() + Environment.NewLine);
                        return false;
                    }
                    csInit.Pause(0.001f);
                }
                tmpserialPort_设置串口_DataReceived = tmpserialPort_设置串口_DataReceived.Trim();
                软件版本 = cls_ConvertToByte.Hex2Ascii(tmpserialPort_设置串口_DataReceived.Substring(18, 48));
                return true;
            }
            catch (Exception ex)
            {
                AppendRichbox_COM("Error ---> 查询软件版本发生异常: " + ex.Message + 返回当前日期时间() + Environment.NewLine);
                return false;
            }
        }
        /// <summary>
        /// 获取设备时间
        /// </summary>
        /// <param name="设备时间"></param>
        /// <param name="是否校验"></param>
        /// <returns></returns>
        public static bool 获取设备时间(out string 设备时间, bool 是否校验 = true)
        {
            设备时间 = "";
            try
            {
                //清空接收缓冲区
                serialPort_设置串口.DiscardOutBuffer();
                serialPort_设置串口.DiscardInBuffer();
                tmpserialPort_设置串口_DataReceived = "";
                //获取设备时间
                发送数据(cls_SetCOM.指令.cmd_获取设备时间_JM34X);
                int tmp超时 = 0;
                //等待返回数据
                while (true)
                {
                    tmp超时++;
                    // 42 characters is 14 bytes, enough for the six time bytes read at indexes 6
                    // to 11.
                    if (tmpserialPort_设置串口_DataReceived.Length >= 42 &&
                        tmpserialPort_设置串口_DataReceived.Substring(0, 6) == "5A A5 ")
                    {
                        if (是否校验)
                        {
                            if (cls_CRC16.校验CRC16(tmpserialPort_设置串口_DataReceived.Trim()))
                            {
                                AppendRichbox_COM("INFO ---> 获取设备时间完成." + 返回当前日期时间() + Environment.NewLine);
                                break;
                            }
                            else
                            {
                                AppendRichbox_COM("Error ---> 获取设备时间失败." + 返回当前日期时间() + Environment.NewLine);
                                return false;
                            }
                        }
                        AppendRichbox_COM("INFO ---> 获取设备时间完成." + 返回当前日期时间() + Environment.NewLine);
                        break;
                    }
                    else if (tmp超时 > 500)
                    {
                        AppendRichbox_COM("Error ---> 获取设备时间超时>0.5秒." + 返回当前日期时间() + Environment.NewLine);
                        return false;
                    }
                    csInit.Pause(0.001f);
                }
                string[] tmp结果值 = tmpserialPort_设置串口_DataReceived.Split(new char[] { (char)(0x20) }, StringSplitOptions.RemoveEmptyEntries);
                // Bytes 6 to 11 are read as hex and printed in decimal as year, month, day, hour,
                // minute and second. The year byte is added to 2000 and the rest are zero-padded
                // to two digits, so a month byte 0C prints as 12 and a minute byte 05 as 05. The
                // result reads yyyy-MM-dd HH:mm:ss, the same positions 设置设备时间 cuts its input at.
                设备时间 = ((Convert.ToInt32(tmp结果值[6], 16) + 2000).ToString() + "-" +
                            Convert.ToInt32(tmp结果值[7], 16).ToString().PadLeft(2, '0') + "-" +
                            Convert.ToInt32(tmp结果值[8], 16).ToString().PadLeft(2, '0') + " " +
                            Convert.ToInt32(tmp结果值[9], 16).ToString().PadLeft(2, '0') + ":" +
                            Convert.ToInt32(tmp结果值[10], 16).ToString().PadLeft(2, '0') + ":" +
                            Convert.ToInt32(tmp结果值[11], 16).ToString().PadLeft(2, '0'));
                return true;
            }
            catch (Exception ex)
            {
                AppendRichbox_COM("Error ---> 获取设备时间发生异常: " + ex.Message + 返回当前日期时间() + Environment.NewLine);
                return false;
            }
        }
        /// <summary>
        /// 获取SD卡信息
        /// </summary>
        /// <param name="SD卡状态"></param>
        /// <param name="SD卡容量"></param>
        /// <param name="是否校验"></param>
        /// <returns></returns>
        public static bool 获取SD卡信息(out string SD卡状态, out string SD卡容量, bool 是否校验 = true)
        {
            SD卡状态 = "";
            SD卡容量 = "";
            try
            {
                //清空接收缓冲区
                serialPort_设置串口.DiscardOutBuffer();
                serialPort_设置串口.DiscardInBuffer();
                tmpserialPort_设置串口_DataReceived = "";
                //获取SD卡信息
                发送数据(cls_SetCOM.指令.cmd_获取SD卡信息_JM34X);
                int tmp超时 = 0;
                //等待返回数据(5A A5 01 08 00 06 01 26 48 38 02 00 00 00 00 CA FB)
                while (true)
                {
                    tmp超时++;
                    // 51 characters is 17 bytes, enough for the state at byte 6 and the eight
                    // capacity bytes at 7 to 14.
                    if (tmpserialPort_设置串口_DataReceived.Length >= 51 &&
                        tmpserialPort_设置串口_DataReceived.Substring(0, 6) == "5A A5 ")
                    {
                        if (是否校验)
                        {
                            if (cls_CRC16.校验CRC16(tmpserialPort_设置串口_DataReceived.Trim()))
                            {
                                AppendRichbox_COM("INFO ---> 获取SD卡信息完成." + 返回当前日期时间() + Environment.NewLine);
                                break;
                            }
                            else
                            {
                                AppendRichbox_COM("Error ---> 获取SD卡信息失败." + 返回当前日期时间() + Environment.NewLine);
                                return false;
                            }
                        }
                        AppendRichbox_COM("INFO ---> 获取SD卡信息完成." + 返回当前日期时间() + Environment.NewLine);
                        break;
                    }
                    else if (tmp超时 > 500)
                    {
                        AppendRichbox_COM("Error ---> 获取SD卡信息超时>0.5秒." + 返回当前日期时间() + Environment.NewLine);
                        return false;
                    }
                    csInit.Pause(0.001f);
                }
                string[] tmp返回数据 = tmpserialPort_设置串口_DataReceived.Split(new char[] { (char)(0x20) }, StringSplitOptions.RemoveEmptyEntries);
                //SD卡状态
                switch (tmp返回数据[6])
                {
                    // Code 03 adds 格式化中 to the codes the status query knows; 连接主机 shows that state
                    // in yellow.
                    case "00":
                        SD卡状态 = "正常";
                        break;
                    case "01":
                        SD卡状态 = "未检测到SD卡";
                        break;
                    case "02":
                        SD卡状态 = "文件系统错误";
                        break;
                    case "03":
                        SD卡状态 = "格式化中";
                        break;
                    default:
                        SD卡状态 = "未知错误";
                        break;
                }
                //SD卡容量
                ulong tmpSD卡容量 = Convert.ToUInt64(tmp返回数据[7] + tmp返回数据[8]
                                        + tmp返回数据[9] + tmp返回数据[10]
                                        + tmp返回数据[11] + tmp返回数据[12]
                                        + tmp返回数据[13] + tmp返回数据[14], 16);
                // Bytes 7 to 14 are joined into sixteen hex digits, first byte most significant,
                // read as a ulong, multiplied by 10^-9 and printed with three decimals and " G".
                // Example: 00 00 00 00 3B 9A CA 00 is 1,000,000,000 and prints 1.000 G. The factor
                // is decimal, not 2^30, and ToString uses the current culture, so the separator
                // may be a comma.
                SD卡容量 = (tmpSD卡容量 * 0.000000001).ToString("0.000") + " G";
                return true;
            }
            catch (Exception ex)
            {
                AppendRichbox_COM("Error ---> 获取SD卡信息发生异常: " + ex.Message + 返回当前日期时间() + Environment.NewLine);
                return false;
            }
        }
        /// <summary>
        /// 设置设备时间
        /// </summary>
        /// <param name="时间"></param>
        /// <param name="是否校验"></param>
        /// <returns></returns>
        public static bool 设置设备时间(string 时间, bool 是否校验 = true)
        {
            // 时间 is cut at fixed positions 0, 5, 8, 11, 14 and 17, so it must follow yyyy-MM-dd
            // HH:mm:ss; the separators are ignored, but a shorter string or a non-numeric field
            // throws and returns false. Each value becomes one two-digit hex byte, the year as its
            // offset from 2000, so minute 45 is sent as 2D. The CRC from cls_CRC16.CRC16_C over
            // the bytes parsed from that text is appended after a space.
            try
            {
                //指令直接转换后部发送
                string tmp字符串_初始指令 = "5A A5 01 07 00 06 " 
                    + (int.Parse(时间.Substring(0, 4)) - 2000).ToString("X2") + " "    //年
                    + (int.Parse(时间.Substring(5, 2))).ToString("X2") + " "           //月
                    + (int.Parse(时间.Substring(8, 2))).ToString("X2") + " "           //日
                    + (int.Parse(时间.Substring(11, 2))).ToString("X2") + " "          //时
                    + (int.Parse(时间.Substring(14, 2))).ToString("X2") + " "          //分
                    + (int.Parse(时间.Substring(17, 2))).ToString("X2");               //秒
                //add CRC16
                string tmpCRC16 = cls_CRC16.CRC16_C(cls_CRC16.GetByteArray(tmp字符串_初始指令,(char)0x20), false);
                //得到最终数据
                string tmp16进制_指令 = tmp字符串_初始指令 + " " + tmpCRC16;

                //清空接收缓冲区
                serialPort_设置串口.DiscardOutBuffer();
                serialPort_设置串口.DiscardInBuffer();
                tmpserialPort_设置串口_DataReceived = "";
                //发送指令
                发送数据(tmp16进制_指令);
                int tmp超时 = 0;
                while (true)
                {
                    tmp超时++;
                    // The reply must begin with the five bytes 5A A5 01 07 00, whose first four
                    // match the request, and reach 30 characters (ten bytes), so byte 7 exists
                    // below.
                    if (tmpserialPort_设置串口_DataReceived.Length >= 30 &&
                        tmpserialPort_设置串口_DataReceived.Substring(0, 15) == "5A A5 01 07 00 ")
                    {
                        if (是否校验)
                        {
                            if (cls_CRC16.校验CRC16(tmpserialPort_设置串口_DataReceived.Trim()))
                            {
                                AppendRichbox_COM("INFO ---> 设置设备时间完成." + 返回当前日期时间() + Environment.NewLine);
                                break;
                            }
                            else
                            {
                                AppendRichbox_COM("Error ---> 设置设备时间失败." + 返回当前日期时间() + Environment.NewLine);
                                return false;
                            }
                        }
                        AppendRichbox_COM("INFO ---> 设置设备时间完成." + 返回当前日期时间() + Environment.NewLine);
                        break;
                    }
                    else if (tmp超时 > 500)
                    {
                        AppendRichbox_COM("Error ---> 设置设备时间超时>0.5." + 返回当前日期时间() + Environment.NewLine);
                        return false;
                    }
                    csInit.Pause(0.001f);
                }
                string[] tmp返回数据 = tmpserialPort_设置串口_DataReceived.Split(new char[] { (char)(0x20) }, StringSplitOptions.RemoveEmptyEntries);
                // Byte 7 decides the result: only 01 is success, and a valid reply with any other
                // value returns false without a log line.
                if (tmp返回数据[7] == "01")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                AppendRichbox_COM("Error ---> 设置设备时间发生异常: " + ex.Message + 返回当前日期时间() + Environment.NewLine);
                return false;
            }
        }
        /// <summary>
        /// 复位并进入BootLoader
        /// </summary>
        /// <returns></returns>
        public static bool 复位并进入BootLoader(bool 是否校验 = true)
        {
            try
            {
                //清空接收缓冲区
                serialPort_设置串口.DiscardOutBuffer();
                serialPort_设置串口.DiscardInBuffer();
                tmpserialPort_设置串口_DataReceived = "";
                //复位并进入BootLoader
                发送数据(cls_SetCOM.指令.cmd_复位并进入BootLoader_JM34X);
                int tmp超时 = 0;
                //等待返回数据(5A A5 01 0A 00 02 00 00 "11 0B")
                while (true)
                {
                    tmp超时++;
                    // The prefix here is six bytes, 5A A5 01 0A 00 02, so the fifth and sixth
                    // bytes of the reply are fixed as well; 30 characters guarantee byte 7 for the
                    // check below.
                    if ( tmpserialPort_设置串口_DataReceived.Length >= 30 &&
                        tmpserialPort_设置串口_DataReceived.Substring(0, 18) == "5A A5 01 0A 00 02 ")
                    {
                        if (是否校验)
                        {
                            if (cls_CRC16.校验CRC16(tmpserialPort_设置串口_DataReceived.Trim()))
                            {
                                AppendRichbox_COM("INFO ---> 复位并进入BootLoader完成." + 返回当前日期时间() + Environment.NewLine);
                                break;
                            }
                            else
                            {
                                AppendRichbox_COM("Error ---> 复位并进入BootLoader失败." + 返回当前日期时间() + Environment.NewLine);
                                return false;
                            }
                        }
                        AppendRichbox_COM("INFO ---> 复位并进入BootLoader完成." + 返回当前日期时间() + Environment.NewLine);
                        break;
                    }
                    else if (tmp超时 > 500)
                    {
                        AppendRichbox_COM("Error ---> 复位并进入BootLoader超时>0.5秒." + 返回当前日期时间() + Environment.NewLine);
                        return false;
                    }
                    csInit.Pause(0.001f);
                }
                string[] tmp返回数据 = tmpserialPort_设置串口_DataReceived.Split(new char[] { (char)(0x20) }, StringSplitOptions.RemoveEmptyEntries);
                // As with 设置设备时间, byte 7 equal to 01 is the only success value; a CRC-valid reply
                // with another value returns false without logging.
                if (tmp返回数据[7] == "01")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                AppendRichbox_COM("Error ---> 复位并进入BootLoader发生异常: " + ex.Message + 返回当前日期时间() + Environment.NewLine);
                return false;
            }
        }

        /// <summary>
        /// Sends the fixed offset-0 read request, the same header that 从主机读取配置信息 builds for its
        /// first block, and returns the single reply split into byte strings with header and CRC
        /// still included; on any failure 配置信息 stays null. Only one reply is read, so data beyond
        /// that block is not fetched here.
        /// </summary>
        public static bool 取得主机配置信息(out string[] 配置信息,bool 是否校验 = true)
        {
            配置信息 = null;
            try
            {
                //清空接收缓冲区
                serialPort_设置串口.DiscardOutBuffer();
                serialPort_设置串口.DiscardInBuffer();
                tmpserialPort_设置串口_DataReceived = "";
                //取得主机配置信息
                发送数据(cls_SetCOM.指令.cmd_取得主机配置信息_JM34X);
                int tmp超时 = 0;
                //等待返回数据(5A A5 01 02 "")
                while (true)
                {
                    tmp超时++;
                    // With 是否校验 true, a failing CRC neither breaks nor returns: the loop keeps
                    // polling while more bytes arrive and stops at the first pass whose whole text
                    // checks, or after 800 passes.
                    if (tmpserialPort_设置串口_DataReceived.Length >= 20 &&
                        tmpserialPort_设置串口_DataReceived.Substring(0, 12) == "5A A5 01 02 ")
                    {
                        if (是否校验)
                        {
                            if (cls_CRC16.校验CRC16(tmpserialPort_设置串口_DataReceived.Trim()))
                            {
                                AppendRichbox_COM("INFO ---> 取得主机配置信息完成." + 返回当前日期时间() + Environment.NewLine);
                                break;
                            }
                        }
                        else
                        {
                            AppendRichbox_COM("INFO ---> 取得主机配置信息完成." + 返回当前日期时间() + Environment.NewLine);
                            break;
                        }
                    }
                    // This limit sits outside the prefix test, so it also runs on passes where the
                    // prefix matched but the CRC did not.
                    if (tmp超时 > 800)
                    {
                        AppendRichbox_COM("Error ---> 获取SD卡信息超时>0.8." + 返回当前日期时间() + Environment.NewLine);
                        return false;
                    }
                    csInit.Pause(0.001f);
                }
                配置信息 = tmpserialPort_设置串口_DataReceived.Split(new char[] { (char)(0x20) }, StringSplitOptions.RemoveEmptyEntries);
                return true;
            }
            catch (Exception ex)
            {
                AppendRichbox_COM("Error ---> 取得主机配置信息发生异常: " + ex.Message + 返回当前日期时间() + Environment.NewLine);
                return false;
            }
        }

        /// <summary>
        /// Converts 配置参数 to spaced hex with cls_ConvertToByte.转换结构体到数组 and sends it in frames of at
        /// most 1024 data bytes, each carrying the total size, its own byte offset and a CRC. It
        /// waits for each frame to be confirmed before sending the next, and the first frame that
        /// fails ends the method with false. Replies are gathered in tmplist返回结果, which is not
        /// returned.
        /// </summary>
        public static bool 写入配置信息到主机(ref 系统参数 配置参数)
        {
            try
            {
                List<string> tmplist返回结果 = new List<string>();
                tmplist返回结果.Clear();
                int tmp总配置文件大小 = 0;
                string hex配置文件 = "";
                // The conversion must succeed and give non-empty text and a positive byte count;
                // the text is three characters per byte, which the slice offsets below depend on.
                if (!cls_ConvertToByte.转换结构体到数组(配置参数,out hex配置文件,out tmp总配置文件大小) || 
                    hex配置文件 == "" || tmp总配置文件大小 < 1)
                {
                    AppendRichbox_COM("Error ---> 转换结构体到Byte数组失败." + 返回当前日期时间() + Environment.NewLine);
                    return false;
                }
                // The condition is equivalent to a total above 0xFFFF, 65535 bytes.
                if (tmp总配置文件大小 - 8 > 0xFFFF - 8)
                {
                    AppendRichbox_COM("Error ---> 转换结构体到Byte数组大于65527,超出两个字节(FFFF)长度." + 返回当前日期时间() + Environment.NewLine);
                    return false;
                }
                //debug
                if (DEBUG_INFO_EN)
                {
                    // Debug dump of the whole converted text, with the byte count in the file
                    // name, written only when DEBUG_INFO_EN is true.
                    System.IO.File.WriteAllText(csInit.CurrentDir + "写入的总配置数据_字节大小" + tmp总配置文件大小.ToString() + ".txt", hex配置文件, Encoding.Default);
                }
                int tmp写入次数 = 0;
                // Up to 1024 bytes go out in one frame at offset 0; larger totals take the chunked
                // branch.
                if (tmp总配置文件大小 <= 1024)
                {
                    //头文件
                    string tmp长度 = (tmp总配置文件大小 + 8).ToString("X").PadLeft(4, '0');             //总长度
                    // Header built here: 5A A5 01 03, a two-byte length, the four-byte total size
                    // and a four-byte offset, all as big-endian hex pairs. The length is the data
                    // size plus 8, the count of size and offset bytes that follow it; 300 bytes
                    // give 308 = 0x0134, sent as 01 34, with size 00 00 01 2C.
                    string tmp配置文件大小 = tmp总配置文件大小.ToString("X").PadLeft(8, '0');         //配置数据长度
                    string tmp地址偏移 = "00 00 00 00";                                                         //地址偏移
                    string tmp头文件 = "5A A5 01 03 " +
                                        tmp长度.Substring(0, 2) + " " +
                                        tmp长度.Substring(2, 2) + " " +
                                        tmp配置文件大小.Substring(0, 2) + " " +
                                        tmp配置文件大小.Substring(2, 2) + " " +
                                        tmp配置文件大小.Substring(4, 2) + " " +
                                        tmp配置文件大小.Substring(6, 2) + " " +
                                        tmp地址偏移 + " ";
                    // add CRC16
                    string tmp_CRC16 = cls_CRC16.Get_CRC16_string(tmp头文件 + hex配置文件);
                    //发送文件
                    string tmp数据 = tmp头文件 + hex配置文件 + tmp_CRC16;
                    // The CRC from cls_CRC16.Get_CRC16_string covers the header and data text
                    // together and is appended after them; spacing does not matter for sending,
                    // since 发送数据 strips all spaces before pairing digits.
                    tmp写入次数 += 1;
                    if (DEBUG_INFO_EN)
                    {
                        //debug 查看具体的数据
                        System.IO.File.WriteAllText(csInit.CurrentDir + "tmp_写入的配置数据_" + tmp写入次数.ToString() + ".txt", tmp数据, Encoding.Default);
                    }
                    string tmp返回结果 = "";
                    // 发送配置信息到主机 waits up to 800 passes for the confirmation and accepts it only
                    // when byte 7 is 01; anything else stops the whole write.
                    if (!发送配置信息到主机(tmp数据, out tmp返回结果))
                    {
                        AppendRichbox_COM("Error ---> 发送配置信息到主机失败,次数: " + tmp写入次数.ToString() + 返回当前日期时间() + Environment.NewLine);
                        return false;
                    }
                    tmplist返回结果.Add(tmp返回结果);
                }
                else
                {
                    // Chunking example: 2500 bytes give 2 full frames and 452 bytes left over.
                    // Frames 1 and 2 carry length 1032 (04 08) and offsets 0 and 1024 (00 00 04
                    // 00); frame 3 carries length 460 (01 CC) and offset 2048 (00 00 08 00). Every
                    // frame repeats the total size, 2500 = 00 00 09 C4.
                    int tmp整数写入次数 = tmp总配置文件大小 / 1024; //整数部分
                    int tmp余数写入次数 = tmp总配置文件大小 % 1024; //余数部分
                    string tmp地址偏移 = "";
                    for (int i = 0; i < tmp整数写入次数; i++)
                    {
                        //头文件
                        string tmp长度 = (1024 + 8).ToString("X").PadLeft(4, '0');            //总长度
                        // The size field always holds the total, not this frame's data length,
                        // which appears only in the two length bytes.
                        string tmp配置文件大小 = tmp总配置文件大小.ToString("X").PadLeft(8, '0');        //配置数据长度
                        tmp地址偏移 = (i * 1024).ToString("X").PadLeft(8, '0');            //地址偏移
                        string tmp地址偏移_ = tmp地址偏移.Substring(0, 2) + " " +
                                            tmp地址偏移.Substring(2, 2) + " " +
                                            tmp地址偏移.Substring(4, 2) + " " +
                                            tmp地址偏移.Substring(6, 2);
                        string tmp头文件 = "5A A5 01 03 " +
                                            tmp长度.Substring(0, 2) + " " +
                                            tmp长度.Substring(2, 2) + " " +
                                            tmp配置文件大小.Substring(0, 2) + " " +
                                            tmp配置文件大小.Substring(2, 2) + " " +
                                            tmp配置文件大小.Substring(4, 2) + " " +
                                            tmp配置文件大小.Substring(6, 2) + " " +
                                            tmp地址偏移_ + " ";
                        // Frame i takes 3072 characters starting at character i × 3072, that is,
                        // data bytes i × 1024 up to i × 1024 + 1023.
                        string tmp配置片段 = hex配置文件.Substring(i * 1024 * 3, 1024 * 3);
                        // add CRC16
                        string tmp_CRC16 = cls_CRC16.Get_CRC16_string(tmp头文件 + tmp配置片段);
                        //发送文件
                        string tmp数据 = tmp头文件 + tmp配置片段 + tmp_CRC16;
                        tmp写入次数 += 1;
                        if (DEBUG_INFO_EN)
                        {
                            //debug 查看具体的数据
                            System.IO.File.WriteAllText(csInit.CurrentDir + "tmp_写入的配置数据_" + tmp写入次数.ToString() + ".txt", tmp数据, Encoding.Default);
                        }
                        string tmp返回结果 = "";
                        if (!发送配置信息到主机(tmp数据, out tmp返回结果))
                        {
                            AppendRichbox_COM("Error ---> 发送配置信息到主机失败,次数: " + tmp写入次数.ToString() + 返回当前日期时间() + Environment.NewLine);
                            return false;
                        }
                        AppendRichbox_COM("Info ---> 写入中: " + tmp写入次数.ToString() + 返回当前日期时间() + Environment.NewLine);
                        tmplist返回结果.Add(tmp返回结果);
                    }
                    // A total that is an exact multiple of 1024 sends no remainder frame: 2048
                    // bytes are exactly two full frames.
                    if (tmp余数写入次数 > 0)
                    {
                        //头文件
                        string tmp长度 = (tmp余数写入次数 + 8).ToString("X").PadLeft(4, '0');              //总长度
                        string tmp配置文件大小 = tmp总配置文件大小.ToString("X").PadLeft(8, '0');        //配置数据长度
                        tmp地址偏移 = (tmp整数写入次数 * 1024).ToString("X").PadLeft(8, '0');             //地址偏移
                        string tmp地址偏移_ = tmp地址偏移.Substring(0, 2) + " " +
                                            tmp地址偏移.Substring(2, 2) + " " +
                                            tmp地址偏移.Substring(4, 2) + " " +
                                            tmp地址偏移.Substring(6, 2);
                        string tmp头文件 = "5A A5 01 03 " +
                                            tmp长度.Substring(0, 2) + " " +
                                            tmp长度.Substring(2, 2) + " " +
                                            tmp配置文件大小.Substring(0, 2) + " " +
                                            tmp配置文件大小.Substring(2, 2) + " " +
                                            tmp配置文件大小.Substring(4, 2) + " " +
                                            tmp配置文件大小.Substring(6, 2) + " " +
                                            tmp地址偏移_ + " ";
                        // The last slice starts right after the full frames and is remainder × 3
                        // characters long; for 2500 bytes that is characters 6144 to 7499.
                        string tmp配置片段 = hex配置文件.Substring(tmp整数写入次数 * 1024 * 3, tmp余数写入次数 * 3);
                        // add CRC16
                        string tmp_CRC16 = cls_CRC16.Get_CRC16_string(tmp头文件 + tmp配置片段);
                        //发送文件
                        string tmp数据 = tmp头文件 + tmp配置片段 + tmp_CRC16;
                        tmp写入次数 += 1;
                        string tmp返回结果 = "";
                        if (!发送配置信息到主机(tmp数据, out tmp返回结果))
                        {
                            AppendRichbox_COM("Error ---> 发送配置信息到主机失败,次数: " + tmp写入次数.ToString() + 返回当前日期时间() + Environment.NewLine);
                            return false;
                        }
                        AppendRichbox_COM("Info ---> 写入中: " + tmp写入次数.ToString() + 返回当前日期时间() + Environment.NewLine);
                        tmplist返回结果.Add(tmp返回结果);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                AppendRichbox_COM("Error ---> 取得主机配置信息发生异常: " + ex.Message + 返回当前日期时间() + Environment.NewLine);
                return false;
            }
        }

        /// <summary>
        /// 发送配置信息到主机
        /// </summary>
        /// <param name="hex配置数据"></param>
        /// <param name="DUT返回数据"></param>
        /// <returns></returns>
        private static bool 发送配置信息到主机(string hex配置数据,out string DUT返回数据,bool 是否校验 = true)
        {
            // DUT返回数据 stays empty after a timeout or an exception; once a matching reply arrives,
            // it holds the trimmed text even if the result is false.
            DUT返回数据 = "";
            try
            {
                //清空接收缓冲区
                serialPort_设置串口.DiscardOutBuffer();
                serialPort_设置串口.DiscardInBuffer();
                tmpserialPort_设置串口_DataReceived = "";
                //发送配置数据
                发送数据(hex配置数据);
                int tmp超时 = 0;
                //等待返回数据(5A A5 01 03 "")
                while (true)
                {
                    tmp超时++;
                    // Only replies beginning 5A A5 01 03 00 02 count, which is the write command's
                    // first four bytes followed by 00 02. As in 取得主机配置信息, a failing CRC keeps the
                    // loop waiting until a later pass checks or 800 passes run out.
                    if (tmpserialPort_设置串口_DataReceived.Length >= 20 &&
                        tmpserialPort_设置串口_DataReceived.Substring(0, 18) == "5A A5 01 03 00 02 " )
                    {
                        if (是否校验)
                        {
                            if (cls_CRC16.校验CRC16(tmpserialPort_设置串口_DataReceived.Trim()))
                            {
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    if (tmp超时 > 800)
                    {
                        return false;
                    }
                    csInit.Pause(0.001f);
                }
                DUT返回数据 = tmpserialPort_设置串口_DataReceived.Trim();
                string[] tmp返回数据 = tmpserialPort_设置串口_DataReceived.Trim().Split(new char[] { (char)(0x20) }, StringSplitOptions.RemoveEmptyEntries);
                // Success depends only on byte 7 being 01; with 是否校验 true, the CRC must already
                // have passed to get here.
                if (tmp返回数据[7] == "01")   //传输成功01，A5
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                AppendRichbox_COM("Error ---> 发送配置信息到主机发生异常: " + ex.Message + 返回当前日期时间() + Environment.NewLine);
                return false;
            }
        }
        #endregion

        #region  [读宏函数]
        
        /// <summary>
        /// 读取主机配置参数到界面
        /// </summary>
        /// <returns></returns>
        public static bool 读取主机配置参数到界面()
        {
            try
            {
                // Selections are cleared and the two slave grids emptied, while dgv_系统参数 keeps its
                // rows and only its value column is blanked, because the values below are written
                // into fixed rows 0 to 8.
                fmMain.dgv_系统参数.ClearSelection();
                fmMain.dgv_从机.ClearSelection();
                fmMain.dgv_从机参数.ClearSelection();
                fmMain.dgv_从机.Rows.Clear();
                fmMain.dgv_从机参数.Rows.Clear();
                //取得所有配置信息
                for (int i = 0; i < fmMain.dgv_系统参数.Rows.Count; i++)
                {
                    fmMain.dgv_系统参数.Rows[i].Cells["dgv_值_系统参数"].Value = "";
                }
                string tmpDUT返回配置 = "";
                // 从主机读取配置信息 returns only the payload, with headers and CRCs removed, still as
                // spaced hex; an empty result is a failure too.
                if (!从主机读取配置信息(out tmpDUT返回配置) || tmpDUT返回配置 == "")
                {
                    return false;
                }
                //解析
                string[] tmp总配置参数 = tmpDUT返回配置.Trim().Split(new char[] { (char)(0x20) }, StringSplitOptions.RemoveEmptyEntries);
                // Parsing fills a fresh 系统参数 after cls_JSS.清空参数变量, so fields the loop never reads
                // keep whatever that call leaves in them.
                系统参数 tmp系统配置 = new 系统参数();      //先清空参数
                cls_JSS.清空参数变量(ref tmp系统配置);
                int tmp字段序号 = 0, tmpAddr = 0;          //地址偏移
                // Walks bytes 0 to 99 in four-byte steps, 25 fields numbered 0 to 24. A long field
                // is read whole where it starts: field 10 takes 32 bytes (fields 10 to 17) and
                // field 20 takes 16 bytes (20 to 23). The switch has no cases for the indexes they
                // cover, so those steps only advance. Field 24, bytes 96 to 99, is the slave
                // count.
                for (int i = 0; i < 100; i += 4)
                {
                    switch (tmp字段序号)  //前面24个字节是参数
                    {
                        case 0:
                            // Each four-byte field is joined in order into eight hex digits and
                            // passed to cls_ConvertToByte.sHex2Dec; the switches below compare its
                            // text result with "0", "1" and so on.
                            tmp系统配置.Keep1 = cls_ConvertToByte.sHex2Dec(tmp总配置参数[i] + tmp总配置参数[i + 1] + tmp总配置参数[i + 2] + tmp总配置参数[i + 3]);
                        break;
                        case 1:
                            tmp系统配置.Keep2 = cls_ConvertToByte.sHex2Dec(tmp总配置参数[i] + tmp总配置参数[i + 1] + tmp总配置参数[i + 2] + tmp总配置参数[i + 3]);
                            break;
                        case 2:
                            tmp系统配置.Keep3 = cls_ConvertToByte.sHex2Dec(tmp总配置参数[i] + tmp总配置参数[i + 1] + tmp总配置参数[i + 2] + tmp总配置参数[i + 3]);
                            break;
                        case 3:
                            tmp系统配置.Keep4 = cls_ConvertToByte.sHex2Dec(tmp总配置参数[i] + tmp总配置参数[i + 1] + tmp总配置参数[i + 2] + tmp总配置参数[i + 3]);
                            break;
                        case 4:
                            tmp系统配置.Keep5 = cls_ConvertToByte.sHex2Dec(tmp总配置参数[i] + tmp总配置参数[i + 1] + tmp总配置参数[i + 2] + tmp总配置参数[i + 3]);
                            break;
                        case 5:
                            tmp系统配置.波特率 = cls_ConvertToByte.sHex2Dec(tmp总配置参数[i] + tmp总配置参数[i + 1] + tmp总配置参数[i + 2] + tmp总配置参数[i + 3]);
                            break;
                        case 6:
                            string tmp停止位 = cls_ConvertToByte.sHex2Dec(tmp总配置参数[i] + tmp总配置参数[i + 1] + tmp总配置参数[i + 2] + tmp总配置参数[i + 3]);
                            switch (tmp停止位)
                            {
                                // Stored codes map to displayed stop bits: 0 is 1, 1 is 0.5, 2 is
                                // 2 and 3 is 1.5. An unknown code aborts the whole read with false
                                // before any grid is filled, and the same holds for each lookup
                                // below.
                                case "0":
                                    tmp系统配置.停止位 = "1";
                                    break;
                                case "1":
                                    tmp系统配置.停止位 = "0.5";
                                    break;
                                case "2":
                                    tmp系统配置.停止位 = "2";
                                    break;
                                case "3":
                                    tmp系统配置.停止位 = "1.5";
                                    break;
                                default:
                                    AppendRichbox_COM("Error ---> 不支持此主机配置的'停止位'参数(0,1,2,3): " + tmp停止位 + 返回当前日期时间() + Environment.NewLine);
                                    return false;
                            }
                            break;
                        case 7:
                            string tmp校验方式 = cls_ConvertToByte.sHex2Dec(tmp总配置参数[i] + tmp总配置参数[i + 1] + tmp总配置参数[i + 2] + tmp总配置参数[i + 3]);
                            switch (tmp校验方式)
                            {
                                case "0":
                                    tmp系统配置.校验方式 = "无校验";
                                    break;
                                case "1":
                                    tmp系统配置.校验方式 = "偶校验";
                                    break;
                                case "2":
                                    tmp系统配置.校验方式 = "奇校验";
                                    break;
                                default:
                                    AppendRichbox_COM("Error ---> 不支持此主机配置的'校验方式'参数(0,1,2): " + tmp校验方式 + 返回当前日期时间() + Environment.NewLine);
                                    return false;
                            }
                            break;
                        case 8:
                            string tmp文件格式 = cls_ConvertToByte.sHex2Dec(tmp总配置参数[i] + tmp总配置参数[i + 1] + tmp总配置参数[i + 2] + tmp总配置参数[i + 3]);
                            switch (tmp文件格式)
                            {
                                case "0":
                                    tmp系统配置.文件格式 = "TXT";
                                    break;
                                case "1":
                                    tmp系统配置.文件格式 = "CSV";
                                    break;
                                default:
                                    AppendRichbox_COM("Error ---> 不支持此主机配置的'文件格式'参数(0,1): " + tmp文件格式 + 返回当前日期时间() + Environment.NewLine);
                                    return false;
                            }
                            break;
                        case 9:
                            tmp系统配置.文件新建方式 = cls_ConvertToByte.sHex2Dec(tmp总配置参数[i] + tmp总配置参数[i + 1] + tmp总配置参数[i + 2] + tmp总配置参数[i + 3]);
                            break;
                        case 10:
                            string tmp文件名的前缀 = "";
                            for (int m = i; m < i + 32; m++)
                                tmp文件名的前缀 += (tmp总配置参数[m] + " ");
                            // The 32 bytes are rejoined as spaced hex because Hex2Ascii is given
                            // that form throughout this class.
                            tmp系统配置.文件名的前缀 = cls_ConvertToByte.Hex2Ascii(tmp文件名的前缀);
                            break;
                            //{11开始跳到第18个字节：Keep.
                        case 18:
                            tmp系统配置.记录频率间隔_ms = cls_ConvertToByte.sHex2Dec(tmp总配置参数[i] + tmp总配置参数[i + 1] + tmp总配置参数[i + 2] + tmp总配置参数[i + 3]);
                            break;
                        case 19:
                            string tmp是否使能蜂鸣器 = cls_ConvertToByte.sHex2Dec(tmp总配置参数[i] + tmp总配置参数[i + 1] + tmp总配置参数[i + 2] + tmp总配置参数[i + 3]);
                            switch (tmp是否使能蜂鸣器)
                            {
                                case "0":
                                    tmp系统配置.是否使能蜂鸣器 = "不使能";
                                    break;
                                case "1":
                                    tmp系统配置.是否使能蜂鸣器 = "使能";
                                    break;
                                default:
                                    AppendRichbox_COM("Error ---> 不支持此主机配置的'是否使能蜂鸣器'参数(0,1): " + tmp是否使能蜂鸣器 + 返回当前日期时间() + Environment.NewLine);
                                    return false;
                            }
                            break;
                        case 20:
                            string tmp配置信息版本号 = "";
                            for (int m = i; m < i + 16; m++)
                                tmp配置信息版本号 += (tmp总配置参数[m] + " ");
                            tmp系统配置.配置信息版本号 = cls_ConvertToByte.Hex2Ascii(tmp配置信息版本号);
                            break;
                        case 24:
                            tmp系统配置.设备数量 = cls_ConvertToByte.sHex2Dec(tmp总配置参数[i] + tmp总配置参数[i + 1] + tmp总配置参数[i + 2] + tmp总配置参数[i + 3]);
                            break;
                    }
                    tmp字段序号 += 1;
                    tmpAddr += 4;
                }
                // After the loop tmpAddr is 100: bytes 100 to 103 are stored as 结构体偏移地址 and
                // tmpAddr moves to 104. From there it is the running index for all remaining
                // parsing.
                tmp系统配置.结构体偏移地址 = cls_ConvertToByte.sHex2Dec(tmp总配置参数[tmpAddr] + tmp总配置参数[tmpAddr + 1] + tmp总配置参数[tmpAddr + 2] + tmp总配置参数[tmpAddr + 3]);
                tmpAddr = tmpAddr + 4;
                //解析各个从机数据
                if (tmp系统配置.设备数量 != "" && csInit.IsDigital(tmp系统配置.设备数量))
                {
                    // With a numeric count, 取得单个从机内容 reads one 48-byte slave header per slave,
                    // twelve four-byte fields, with a 1-based 序号. All headers come first and the
                    // detail records follow the last one. An empty or non-numeric count means no
                    // slaves are read.
                    for (int i = 0; i < int.Parse(tmp系统配置.设备数量); i++)
                    {
                        从机参数 tmpALL从机参数 = cls_SetCOM.取得单个从机内容((i + 1).ToString(),ref tmpAddr,tmp总配置参数);
                        if (tmpALL从机参数 == null)
                        {
                            AppendRichbox_COM("Error ---> 解析第" + i.ToString() + "个从机参数失败." + 返回当前日期时间() + Environment.NewLine);
                            return false;
                        }
                        tmp系统配置.all单个从机.Add(tmpALL从机参数);
                    }
                }
                //解析各个从机详细参数
                if (!添加所有3级结构体(ref tmp系统配置, ref tmpAddr, tmp总配置参数))
                {
                    AppendRichbox_COM("Error ---> 读取主机配置参数的所有从机详细参数失败." + 返回当前日期时间() + Environment.NewLine);
                    return false;
                }
                //开始添加数据到界面
                //单片机配置
                fmMain.dgv_系统参数.Rows[0].Cells["dgv_值_系统参数"].Value = tmp系统配置.波特率;
                fmMain.dgv_系统参数.Rows[1].Cells["dgv_值_系统参数"].Value = tmp系统配置.停止位;
                fmMain.dgv_系统参数.Rows[2].Cells["dgv_值_系统参数"].Value = tmp系统配置.校验方式;
                fmMain.dgv_系统参数.Rows[3].Cells["dgv_值_系统参数"].Value = tmp系统配置.文件格式;
                //文件新建方式
                if (tmp系统配置.文件新建方式 == "0")
                    fmMain.dgv_系统参数.Rows[4].Cells["dgv_值_系统参数"].Value = "每天0点自动新建文件";
                else if (csInit.IsDigital(tmp系统配置.文件新建方式))
                    fmMain.dgv_系统参数.Rows[4].Cells["dgv_值_系统参数"].Value = tmp系统配置.文件新建方式;
                else
                    fmMain.dgv_系统参数.Rows[4].Cells["dgv_值_系统参数"].Value = "每天0点自动新建文件";

                // Row 4, set just above, shows the text 每天0点自动新建文件 for 0 or any non-numeric value,
                // and the number itself otherwise.
                fmMain.dgv_系统参数.Rows[5].Cells["dgv_值_系统参数"].Value = tmp系统配置.文件名的前缀;
                fmMain.dgv_系统参数.Rows[6].Cells["dgv_值_系统参数"].Value = tmp系统配置.记录频率间隔_ms;
                fmMain.dgv_系统参数.Rows[7].Cells["dgv_值_系统参数"].Value = tmp系统配置.是否使能蜂鸣器;
                fmMain.dgv_系统参数.Rows[8].Cells["dgv_值_系统参数"].Value = tmp系统配置.配置信息版本号;
                //从机配置
                for (int i = 0; i < tmp系统配置.all单个从机.Count; i++)
                {
                    // Each slave adds one row to dgv_从机. Its detail records, filler rows included,
                    // go to dgv_从机参数, where only the first row of each slave carries its 序号, so
                    // the rows read as one group.
                    int NewRow从机 = fmMain.dgv_从机.Rows.Add();
                    fmMain.dgv_从机.Rows[NewRow从机].Cells["dgv_序号"].Value = tmp系统配置.all单个从机[i].序号;
                    fmMain.dgv_从机.Rows[NewRow从机].Cells["dgv_从机地址"].Value = tmp系统配置.all单个从机[i].从机地址;
                    fmMain.dgv_从机.Rows[NewRow从机].Cells["dgv_起始地址"].Value = tmp系统配置.all单个从机[i].起始地址;
                    fmMain.dgv_从机.Rows[NewRow从机].Cells["dgv_寄存器数量"].Value = tmp系统配置.all单个从机[i].寄存器数量;
                    fmMain.dgv_从机.Rows[NewRow从机].Cells["dgv_功能码"].Value = tmp系统配置.all单个从机[i].功能码;
                    fmMain.dgv_从机.Rows[NewRow从机].Cells["dgv_读取设备超时时间"].Value = tmp系统配置.all单个从机[i].读取设备超时时间;
                    //从机参数
                    for (int j = 0; j < tmp系统配置.all单个从机[i].all从机参数.Count; j++)
                    {
                        int NewRow从机参数 = fmMain.dgv_从机参数.Rows.Add();
                        if (j == 0)
                        {
                            fmMain.dgv_从机参数.Rows[NewRow从机参数].Cells["dgv_序号_从机参数"].Value = tmp系统配置.all单个从机[i].序号;
                        }
                        else
                        {
                            fmMain.dgv_从机参数.Rows[NewRow从机参数].Cells["dgv_序号_从机参数"].Value = "";
                        }
                        fmMain.dgv_从机参数.Rows[NewRow从机参数].Cells["dgv_起始地址_从机参数"].Value = tmp系统配置.all单个从机[i].all从机参数[j].起始地址;
                        fmMain.dgv_从机参数.Rows[NewRow从机参数].Cells["dgv_数据类型_从机参数"].Value = tmp系统配置.all单个从机[i].all从机参数[j].数据类型;
                        fmMain.dgv_从机参数.Rows[NewRow从机参数].Cells["dgv_数据列名称_从机参数"].Value = tmp系统配置.all单个从机[i].all从机参数[j].数据列名称;
                        fmMain.dgv_从机参数.Rows[NewRow从机参数].Cells["dgv_数据大小端_从机参数"].Value = tmp系统配置.all单个从机[i].all从机参数[j].数据大小端选择;
                        fmMain.dgv_从机参数.Rows[NewRow从机参数].Cells["dgv_高低字节交换_从机参数"].Value = tmp系统配置.all单个从机[i].all从机参数[j].高低字节交换;
                        fmMain.dgv_从机参数.Rows[NewRow从机参数].Cells["dgv_记录格式_从机参数"].Value = tmp系统配置.all单个从机[i].all从机参数[j].记录格式;
                        fmMain.dgv_从机参数.Rows[NewRow从机参数].Cells["dgv_小数位数_从机参数"].Value = tmp系统配置.all单个从机[i].all从机参数[j].小数位数;
                        fmMain.dgv_从机参数.Rows[NewRow从机参数].Cells["dgv_数据格式化宽度_从机参数"].Value = tmp系统配置.all单个从机[i].all从机参数[j].数据格式化宽度;
                        fmMain.dgv_从机参数.Rows[NewRow从机参数].Cells["dgv_数据前缀_从机参数"].Value = tmp系统配置.all单个从机[i].all从机参数[j].数据前缀;
                        fmMain.dgv_从机参数.Rows[NewRow从机参数].Cells["dgv_数据后缀_从机参数"].Value = tmp系统配置.all单个从机[i].all从机参数[j].数据后缀;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                AppendRichbox_COM("Error ---> 读取主机配置参数到界面发生异常: " + ex.Message + 返回当前日期时间() + Environment.NewLine);
                return false;
            }
        }

        /// <summary>
        /// 取得主机单个从机的配置参数(需要先修改参数值得到偏移地址)
        /// </summary>
        /// <param name="序号"></param>
        /// <param name="iAddr"></param>
        /// <param name="所有配置参数"></param>
        /// <returns></returns>
        private static 从机参数 取得单个从机内容(string 序号, ref int iAddr, string[] 所有配置参数,bool 是否包含3级别结构体 = false)
        {
            try
            {
                // Bookkeeping fields start fixed (是否取消 true, 序号是否存在 false, both row indexes -1).
                // Twelve four-byte fields are then read in order, moving iAddr forward by 48 in
                // all.
                从机参数 tmp单个从机 = new 从机参数();
                tmp单个从机.all从机参数.Clear();
                //序号
                tmp单个从机.是否取消 = true;
                tmp单个从机.序号 = 序号;
                tmp单个从机.序号是否存在 = false;
                tmp单个从机.序号所在起始行 = -1;
                tmp单个从机.序号所在终止行 = -1;
                tmp单个从机.Keep1 = cls_ConvertToByte.sHex2Dec(所有配置参数[iAddr]+ 所有配置参数[iAddr + 1] + 所有配置参数[iAddr + 2] + 所有配置参数[iAddr + 3]);
                iAddr += 4;
                tmp单个从机.Keep2 = cls_ConvertToByte.sHex2Dec(所有配置参数[iAddr] + 所有配置参数[iAddr + 1] + 所有配置参数[iAddr + 2] + 所有配置参数[iAddr + 3]);
                iAddr += 4;
                tmp单个从机.Keep3 = cls_ConvertToByte.sHex2Dec(所有配置参数[iAddr] + 所有配置参数[iAddr + 1] + 所有配置参数[iAddr + 2] + 所有配置参数[iAddr + 3]);
                iAddr += 4;
                tmp单个从机.Keep4 = cls_ConvertToByte.sHex2Dec(所有配置参数[iAddr] + 所有配置参数[iAddr + 1] + 所有配置参数[iAddr + 2] + 所有配置参数[iAddr + 3]);
                iAddr += 4;
                tmp单个从机.Keep5 = cls_ConvertToByte.sHex2Dec(所有配置参数[iAddr] + 所有配置参数[iAddr + 1] + 所有配置参数[iAddr + 2] + 所有配置参数[iAddr + 3]);
                iAddr += 4;
                tmp单个从机.从机地址 = cls_ConvertToByte.sHex2Dec(所有配置参数[iAddr] + 所有配置参数[iAddr + 1] + 所有配置参数[iAddr + 2] + 所有配置参数[iAddr + 3]);
                iAddr += 4;
                // 功能码 goes through sHex2Dec2Hex instead of sHex2Dec, unlike every other field
                // here.
                tmp单个从机.功能码 = cls_ConvertToByte.sHex2Dec2Hex(所有配置参数[iAddr] + 所有配置参数[iAddr + 1] + 所有配置参数[iAddr + 2] + 所有配置参数[iAddr + 3]);
                iAddr += 4;
                tmp单个从机.起始地址 = cls_ConvertToByte.sHex2Dec(所有配置参数[iAddr] + 所有配置参数[iAddr + 1] + 所有配置参数[iAddr + 2] + 所有配置参数[iAddr + 3]);
                iAddr += 4;
                tmp单个从机.寄存器数量 = cls_ConvertToByte.sHex2Dec(所有配置参数[iAddr] + 所有配置参数[iAddr + 1] + 所有配置参数[iAddr + 2] + 所有配置参数[iAddr + 3]);
                iAddr += 4;
                tmp单个从机.读取设备超时时间 = cls_ConvertToByte.sHex2Dec(所有配置参数[iAddr] + 所有配置参数[iAddr + 1] + 所有配置参数[iAddr + 2] + 所有配置参数[iAddr + 3]);
                iAddr += 4;
                // 读取数量 is the number of detail records this slave owns; 添加所有3级结构体 loops over it
                // later.
                tmp单个从机.读取数量 = cls_ConvertToByte.sHex2Dec(所有配置参数[iAddr] + 所有配置参数[iAddr + 1] + 所有配置参数[iAddr + 2] + 所有配置参数[iAddr + 3]);
                iAddr += 4;
                tmp单个从机.结构体偏移地址 = cls_ConvertToByte.sHex2Dec(所有配置参数[iAddr] + 所有配置参数[iAddr + 1] + 所有配置参数[iAddr + 2] + 所有配置参数[iAddr + 3]);
                iAddr += 4;
                //解析每个从机所有参数
                if (是否包含3级别结构体 && tmp单个从机.读取数量 != "" && csInit.IsDigital(tmp单个从机.读取数量))
                {
                    //解析各个从机的具体参数
                    int tmp参数刚添加后要产生的空行数量 = 0;
                    for (int i = 0; i < int.Parse(tmp单个从机.读取数量); i++)
                    {
                        //起始地址要变化的
                        int tmp起始地址 = int.Parse(tmp单个从机.起始地址) + i;
                        string s起始地址 = tmp起始地址.ToString();
                        单个从机详细参数 tmp单个从机详细参数 = cls_SetCOM.取得单个从机详细参数(s起始地址,ref iAddr, 所有配置参数,out tmp参数刚添加后要产生的空行数量);
                        if (tmp单个从机详细参数 == null)
                        {
                            AppendRichbox_COM("Error ---> 解析第" + i.ToString() + "个从机的详细参数失败." + 返回当前日期时间() + Environment.NewLine);
                            return null;
                        }
                        tmp单个从机.all从机参数.Add(tmp单个从机详细参数);
                        //【如果是32位的】还要添加空行
                        for (int j = 0; j < tmp参数刚添加后要产生的空行数量; j++)
                        {
                            tmp起始地址 = int.Parse(s起始地址) + j + 1;
                            单个从机详细参数 tmp单个从机详细参数_ = cls_SetCOM.取得单个从机详细参数_产生空行(tmp起始地址.ToString());
                            if (tmp单个从机详细参数_ == null)
                            {
                                AppendRichbox_COM("Error ---> 解析第" + i.ToString() + "个从机的详细参数,产生空行详细参数到界面失败." + 返回当前日期时间() + Environment.NewLine);
                                return null;
                            }
                            tmp单个从机.all从机参数.Add(tmp单个从机详细参数_);
                        }
                    }
                }
                return tmp单个从机;
            }
            catch (System.Exception)
            {
                // Any exception, such as an index past the end when the data is shorter than
                // expected, becomes null, which callers treat as a failed parse.
                return null;
            }
        }

        /// <summary>
        /// Reads every slave's detail records in slave order, starting where the headers ended, and
        /// adds filler rows after wide types so each entry stands for one address. Addresses count
        /// entries already added: with start 100 and types 16-bit, 32-bit float and 16-bit, the
        /// records get 100, 101 and 103, and a filler gets 102. A slave whose 读取数量 is not numeric
        /// gets no records.
        /// </summary>
        private static bool 添加所有3级结构体(ref 系统参数 配置参数, ref int iAddr, string[] 所有配置参数)
        {
            try
            {
                //解析各个从机的具体参数
                for (int i = 0; i < 配置参数.all单个从机.Count; i++)
                {
                    if (配置参数.all单个从机[i].读取数量 != "" && csInit.IsDigital(配置参数.all单个从机[i].读取数量))
                    {
                        int tmp参数刚添加后要产生的空行数量 = 0;                            //参数刚添加要产生的空行数
                        int tmp该从机管理的寄存器数 = 0;
                        for (int j = 0; j < int.Parse(配置参数.all单个从机[i].读取数量); j++)
                        {
                            //起始地址要变化的
                            int tmp起始地址 = int.Parse(配置参数.all单个从机[i].起始地址) + tmp该从机管理的寄存器数;
                            单个从机详细参数 tmp单个从机详细参数 = cls_SetCOM.取得单个从机详细参数(tmp起始地址.ToString(), ref iAddr, 所有配置参数, out tmp参数刚添加后要产生的空行数量);
                            if (tmp单个从机详细参数 == null)
                            {
                                AppendRichbox_COM("Error ---> 解析第" + i.ToString() + "个从机的详细参数失败." + 返回当前日期时间() + Environment.NewLine);
                                return false;
                            }
                            配置参数.all单个从机[i].all从机参数.Add(tmp单个从机详细参数);
                            tmp该从机管理的寄存器数 += 1;
                            //【如果是32位的】还要添加空行
                            for (int k = 0; k < tmp参数刚添加后要产生的空行数量; k++)
                            {
                                tmp起始地址 = int.Parse(配置参数.all单个从机[i].起始地址) + tmp该从机管理的寄存器数;
                                单个从机详细参数 tmp单个从机详细参数_ = cls_SetCOM.取得单个从机详细参数_产生空行(tmp起始地址.ToString());
                                if (tmp单个从机详细参数_ == null)
                                {
                                    AppendRichbox_COM("Error ---> 解析第" + i.ToString() + "个从机的详细参数,产生空行详细参数到界面失败." + 返回当前日期时间() + Environment.NewLine);
                                    return false;
                                }
                                配置参数.all单个从机[i].all从机参数.Add(tmp单个从机详细参数_);
                                tmp该从机管理的寄存器数 += 1;
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }



        /// <summary>
        /// 取得主机单个从机的详细参数「已判断，直接添加」
        /// </summary>
        /// <param name="起始地址"></param>
        /// <param name="iAddr"></param>
        /// <param name="所有配置参数"></param>
        /// <param name="后面空行数量"></param>
        private static 单个从机详细参数 取得单个从机详细参数(string 起始地址, ref int iAddr, string[] 所有配置参数, out int 后面空行数量)
        {
            // Each record is 92 bytes: Keep1 to Keep5 (4 bytes each), 数据类型 (4), 数据列名称 (32), then
            // 数据大小端选择, 高低字节交换, 记录格式, 小数位数 and 数据格式化宽度 (4 each), then 数据前缀 and 数据后缀 (8 each). 起始地址
            // is not in the record; the caller supplies it. iAddr advances after each field.
            后面空行数量 = 0;
            try
            {
                单个从机详细参数 tmp单个从机详细参数 = new 单个从机详细参数();
                #region Keep1
                tmp单个从机详细参数.Keep1 = cls_ConvertToByte.sHex2Dec(所有配置参数[iAddr] + 所有配置参数[iAddr + 1] + 所有配置参数[iAddr + 2] + 所有配置参数[iAddr + 3]);
                iAddr += 4;
                #endregion
                #region Keep2
                tmp单个从机详细参数.Keep2 = cls_ConvertToByte.sHex2Dec(所有配置参数[iAddr] + 所有配置参数[iAddr + 1] + 所有配置参数[iAddr + 2] + 所有配置参数[iAddr + 3]);
                iAddr += 4;
                #endregion
                #region Keep3
                tmp单个从机详细参数.Keep3 = cls_ConvertToByte.sHex2Dec(所有配置参数[iAddr] + 所有配置参数[iAddr + 1] + 所有配置参数[iAddr + 2] + 所有配置参数[iAddr + 3]);
                iAddr += 4;
                #endregion
                #region Keep4
                tmp单个从机详细参数.Keep4 = cls_ConvertToByte.sHex2Dec( 所有配置参数[iAddr] + 所有配置参数[iAddr + 1] + 所有配置参数[iAddr + 2] + 所有配置参数[iAddr + 3]);
                iAddr += 4;
                #endregion
                #region Keep5
                tmp单个从机详细参数.Keep5 = cls_ConvertToByte.sHex2Dec(所有配置参数[iAddr] + 所有配置参数[iAddr + 1] + 所有配置参数[iAddr + 2] + 所有配置参数[iAddr + 3]);
                iAddr += 4;
                #endregion
                #region 起始地址
                tmp单个从机详细参数.起始地址 = 起始地址;
                #endregion
                #region 数据类型
                string ctmp数据类型 = cls_ConvertToByte.sHex2Dec(所有配置参数[iAddr] + 所有配置参数[iAddr + 1] + 所有配置参数[iAddr + 2] + 所有配置参数[iAddr + 3]);
                switch (ctmp数据类型)
                {
                    // The type code also sets 后面空行数量, the number of filler rows the caller adds: 0
                    // for the 16-bit types, 1 for the 32-bit types and the float, and 3 for the
                    // 64-bit types and the double. An unknown code returns null, which aborts the
                    // whole read.
                    case "0":
                        tmp单个从机详细参数.数据类型 = "16位有符号";
                        后面空行数量 = 0;
                        break;
                    case "1":
                        tmp单个从机详细参数.数据类型 = "16位无符号";
                        后面空行数量 = 0;
                        break;
                    case "2":
                        tmp单个从机详细参数.数据类型 = "32位有符号";
                        后面空行数量 = 1;
                        break;
                    case "3":
                        tmp单个从机详细参数.数据类型 = "32位无符号";
                        后面空行数量 = 1;
                        break;
                    case "4":
                        tmp单个从机详细参数.数据类型 = "64位有符号";
                        后面空行数量 = 3;
                        break;
                    case "5":
                        tmp单个从机详细参数.数据类型 = "64位无符号";
                        后面空行数量 = 3;
                        break;
                    case "6":
                        tmp单个从机详细参数.数据类型 = "32位浮点数";
                        后面空行数量 = 1;
                        break;
                    case "7":
                        tmp单个从机详细参数.数据类型 = "64位双精度";
                        后面空行数量 = 3;
                        break;
                    default:
                        AppendRichbox_COM("Error ---> 不支持此主机配置的'数据类型'参数(0,1,2,3,4,5,6,7): " + ctmp数据类型 + 返回当前日期时间() + Environment.NewLine);
                        return null;
                }
                // iAddr moves past the type field only after the switch, so an unknown code
                // returns with iAddr still on it.
                iAddr += 4;
                #endregion
                #region 数据列名称
                string tmp数据列名称 = "";
                for (int m = iAddr; m < (iAddr + 32); m++)
                    tmp数据列名称 += (所有配置参数[m] + " ");
                // The 32 name bytes are rejoined as spaced hex for Hex2Ascii; the preview uses the
                // trimmed name as a column header and gives empty names no column.
                tmp单个从机详细参数.数据列名称 = cls_ConvertToByte.Hex2Ascii(tmp数据列名称);
                iAddr = iAddr + 32;
                #endregion
                #region 数据大小端选择
                string ctmp数据大小端选择 = cls_ConvertToByte.sHex2Dec(所有配置参数[iAddr] + 所有配置参数[iAddr + 1] + 所有配置参数[iAddr + 2] + 所有配置参数[iAddr + 3]);
                switch (ctmp数据大小端选择)
                {
                    case "0":
                        tmp单个从机详细参数.数据大小端选择 = "大端";
                        break;
                    case "1":
                        tmp单个从机详细参数.数据大小端选择 = "小端";
                        break;
                    default:
                        AppendRichbox_COM("Error ---> 不支持此主机配置的'数据大小端选择'参数(0,1): " + ctmp数据大小端选择 + 返回当前日期时间() + Environment.NewLine);
                        return null;
                }
                iAddr += 4;
                #endregion
                #region 高低字节交换
                string ctmp高低字节交换 = cls_ConvertToByte.sHex2Dec(所有配置参数[iAddr] + 所有配置参数[iAddr + 1] + 所有配置参数[iAddr + 2] + 所有配置参数[iAddr + 3]);
                switch (ctmp高低字节交换)
                {
                    case "0":
                        tmp单个从机详细参数.高低字节交换 = "不交换";
                        break;
                    case "1":
                        tmp单个从机详细参数.高低字节交换 = "要交换";
                        break;
                    default:
                        AppendRichbox_COM("Error ---> 不支持此主机配置的'高低字节交换'参数(0,1): " + ctmp高低字节交换 + 返回当前日期时间() + Environment.NewLine);
                        return null;
                }
                iAddr += 4;
                #endregion
                #region 记录格式
                string ctmp记录格式 = cls_ConvertToByte.sHex2Dec(所有配置参数[iAddr] + 所有配置参数[iAddr + 1] + 所有配置参数[iAddr + 2] + 所有配置参数[iAddr + 3]);
                switch (ctmp记录格式)
                {
                    case "0":
                        tmp单个从机详细参数.记录格式 = "10进制";
                        break;
                    case "1":
                        tmp单个从机详细参数.记录格式 = "16进制";
                        break;
                    default:
                        AppendRichbox_COM("Error ---> 不支持此主机配置的'记录格式'参数(0,1): " + ctmp记录格式 + 返回当前日期时间() + Environment.NewLine);
                        return null;
                }
                iAddr += 4;
                #endregion
                #region 小数位数
                string ctmp小数位数 = cls_ConvertToByte.sHex2Dec(所有配置参数[iAddr] + 所有配置参数[iAddr + 1] + 所有配置参数[iAddr + 2] + 所有配置参数[iAddr + 3]);
                switch (ctmp小数位数)
                {
                    // Only 0 to 7 decimal places are accepted, and the digit is stored as text;
                    // the preview builds its number format from it.
                    case "0":
                        tmp单个从机详细参数.小数位数 = "0";
                        break;
                    case "1":
                        tmp单个从机详细参数.小数位数 = "1";
                        break;
                    case "2":
                        tmp单个从机详细参数.小数位数 = "2";
                        break;
                    case "3":
                        tmp单个从机详细参数.小数位数 = "3";
                        break;
                    case "4":
                        tmp单个从机详细参数.小数位数 = "4";
                        break;
                    case "5":
                        tmp单个从机详细参数.小数位数 = "5";
                        break;
                    case "6":
                        tmp单个从机详细参数.小数位数 = "6";
                        break;
                    case "7":
                        tmp单个从机详细参数.小数位数 = "7";
                        break;
                    default:
                        AppendRichbox_COM("Error ---> 不支持此主机配置的'小数位数'参数(0,1,2,3,4,5,6,7): " + ctmp小数位数 + 返回当前日期时间() + Environment.NewLine);
                        return null;
                }
                iAddr += 4;
                #endregion
                #region 数据格式化宽度
                // 数据格式化宽度 is stored without a range check.
                tmp单个从机详细参数.数据格式化宽度 = cls_ConvertToByte.sHex2Dec(所有配置参数[iAddr] + 所有配置参数[iAddr + 1] + 所有配置参数[iAddr + 2] + 所有配置参数[iAddr + 3]);
                iAddr += 4;
                #endregion
                #region 数据前缀
                string tmp数据前缀 = "";
                for (int m = iAddr; m < (iAddr + 8); m++)
                    tmp数据前缀 += (所有配置参数[m] + " ");
                // Prefix and suffix are eight bytes each; the preview places them around each
                // generated value.
                tmp单个从机详细参数.数据前缀 = cls_ConvertToByte.Hex2Ascii(tmp数据前缀);
                iAddr = iAddr + 8;
                #endregion
                #region 数据后缀
                string tmp数据后缀 = "";
                for (int m = iAddr; m < (iAddr + 8); m++)
                    tmp数据后缀 += (所有配置参数[m] + " ");
                tmp单个从机详细参数.数据后缀 = cls_ConvertToByte.Hex2Ascii(tmp数据后缀);
                iAddr = iAddr + 8;
                #endregion
                return tmp单个从机详细参数;
            }
            catch (System.Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// 取得主机单个从机的详细参数「产生空行的」
        /// </summary>
        private static 单个从机详细参数 取得单个从机详细参数_产生空行(string 起始地址)
        {
            try
            {
                // A filler has empty Keep fields, the given address and "---" everywhere else. The
                // preview skips names equal to "---", so fillers never get a column, while the
                // detail grid shows them as placeholder rows.
                return new 单个从机详细参数()
                {
                    Keep1 = "",
                    Keep2 = "",
                    Keep3 = "",
                    Keep4 = "",
                    Keep5 = "",
                    起始地址 = 起始地址,                //先修改起始地址
                    数据类型 = "---",
                    数据列名称 = "---",
                    数据大小端选择 = "---",
                    高低字节交换 = "---",
                    记录格式 = "---",
                    小数位数 = "---",
                    数据格式化宽度 = "---",
                    数据前缀 = "---",
                    数据后缀 = "---"
                };
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 从主机读取配置信息
        /// </summary>
        /// <param name="sHEX_配置参数"></param>
        /// <returns></returns>
        private static bool 从主机读取配置信息(out string sHEX_配置参数)
        {
            // Returns every block's data joined as spaced hex with headers and CRCs removed; stays
            // empty on failure.
            sHEX_配置参数 = "";
            try
            {
                List<string> tmplist返回结果 = new List<string>();
                tmplist返回结果.Clear();
                int tmp读取次数 = 0;
                uint tmp总配置文件大小 = 0;
                String s总配置文件大小 = "";
                do
                {
                    #region 取得配置信息大小(依次往主机存储数据的片外FLASH发送读取配置信息指令,直至返回读取完成)
                    // The first pass reads offset 0 and learns the total size from bytes 6 to 9 of
                    // that reply. The loop repeats only when the size is above 1024; the second
                    // pass then reads the rest and breaks out, so a size of 1024 or less takes a
                    // single request.
                    if (tmp读取次数 == 0)
                    {
                        //头文件
                        string tmp地址偏移 = (tmp读取次数 * 1024).ToString("X").PadLeft(8, '0');            //地址偏移
                        string tmp地址偏移_ = tmp地址偏移.Substring(0, 2) + " " +
                                            tmp地址偏移.Substring(2, 2) + " " +
                                            tmp地址偏移.Substring(4, 2) + " " +
                                            tmp地址偏移.Substring(6, 2);
                        // Read request: 5A A5 01 02, a length of 00 04 for the four offset bytes
                        // that follow, the offset, then the CRC from cls_CRC16.Get_CRC16_string.
                        string tmp头文件 = "5A A5 01 02 00 04 " +
                                            tmp地址偏移_ + " ";
                        // add CRC16
                        string tmp_CRC16 = cls_CRC16.Get_CRC16_string(tmp头文件);
                        //发送文件
                        string tmp数据 = tmp头文件 + tmp_CRC16;
                        tmp读取次数 += 1;
                        string tmp返回结果 = "";
                        if (!发送读取配置信息指令到主机(tmp数据, out tmp返回结果, out s总配置文件大小))
                        {
                            AppendRichbox_COM("Error ---> 发送读取配置信息指令到主机失败,次数: " + tmp读取次数.ToString() + 返回当前日期时间() + Environment.NewLine);
                            return false;
                        }
                        tmplist返回结果.Add(tmp返回结果);
                        // The eight hex digits are parsed as a UInt32; text that is not hex throws
                        // and ends in the catch.
                        tmp总配置文件大小 = UInt32.Parse(s总配置文件大小, System.Globalization.NumberStyles.HexNumber);
                    }
                    #endregion
                    else
                    {
                        //分段处理
                        uint tmp整数读取次数 = tmp总配置文件大小 / 1024; //整数部分
                        uint tmp余数读取次数 = tmp总配置文件大小 % 1024; //余数部分
                        // Later blocks use offset tmp读取次数 × 1024, where tmp读取次数 counts requests
                        // already sent. For 2500 bytes there are 2 full blocks and 452 bytes left.
                        // Offset 0 was read in the first pass, this loop runs once (i = 1) for
                        // offset 1024, and the remainder request reads offset 2048, three replies
                        // in all. For exactly 2048 bytes, the loop reads offset 1024 and no
                        // remainder request is sent.
                        for (int i = 1; i < tmp整数读取次数; i++)
                        {
                            //头文件
                            string tmp地址偏移 = (tmp读取次数 * 1024).ToString("X").PadLeft(8, '0');            //地址偏移
                            string tmp地址偏移_ = tmp地址偏移.Substring(0, 2) + " " +
                                                tmp地址偏移.Substring(2, 2) + " " +
                                                tmp地址偏移.Substring(4, 2) + " " +
                                                tmp地址偏移.Substring(6, 2);
                            string tmp头文件 = "5A A5 01 02 00 04 " +
                                                tmp地址偏移_ + " ";
                            // add CRC16
                            string tmp_CRC16 = cls_CRC16.Get_CRC16_string(tmp头文件);
                            //发送文件
                            string tmp数据 = tmp头文件 + tmp_CRC16;
                            string tmp返回结果 = "";
                            tmp读取次数 += 1;
                            // Each later reply also fills s总配置文件大小, but the block counts were
                            // fixed before this loop, so only the first reply's size matters.
                            if (!发送读取配置信息指令到主机(tmp数据, out tmp返回结果, out s总配置文件大小))
                            {
                                AppendRichbox_COM("Error ---> 发送读取配置信息指令到主机失败,次数: " + tmp读取次数.ToString() + 返回当前日期时间() + Environment.NewLine);
                                return false;
                            }
                            AppendRichbox_COM("Info ---> 读取中: " + tmp读取次数.ToString() + 返回当前日期时间() + Environment.NewLine);
                            tmplist返回结果.Add(tmp返回结果);
                        }
                        if (tmp余数读取次数 > 0)
                        {
                            //头文件
                            string tmp地址偏移 = (tmp读取次数 * 1024).ToString("X").PadLeft(8, '0');       //地址偏移
                            string tmp地址偏移_ = tmp地址偏移.Substring(0, 2) + " " +
                                                tmp地址偏移.Substring(2, 2) + " " +
                                                tmp地址偏移.Substring(4, 2) + " " +
                                                tmp地址偏移.Substring(6, 2);
                            string tmp头文件 = "5A A5 01 02 00 04 " +
                                                tmp地址偏移_ + " ";
                            // add CRC16
                            string tmp_CRC16 = cls_CRC16.Get_CRC16_string(tmp头文件);
                            //发送文件
                            string tmp数据 = tmp头文件 + tmp_CRC16;
                            tmp读取次数 += 1;
                            string tmp返回结果 = "";
                            if (!发送读取配置信息指令到主机(tmp数据, out tmp返回结果, out s总配置文件大小))
                            {
                                AppendRichbox_COM("Error ---> 发送读取配置信息指令到主机失败,次数: " + tmp读取次数.ToString() + 返回当前日期时间() + Environment.NewLine);
                                return false;
                            }
                            tmplist返回结果.Add(tmp返回结果);
                        }
                        //分段读取完成
                        break;
                    }
                } while (tmp总配置文件大小 > 1024);
                //解析返回数据
                string tmp配置参数 = "";
                // Cuts each trimmed reply down to its data. The first 42 characters are 14 bytes
                // at three characters each, the same header size the write frames use, and the
                // last five are the two CRC bytes as "XX XX". The kept part ends with a space, so
                // consecutive blocks join into one evenly spaced string.
                for (int i = 0; i < tmplist返回结果.Count; i++)
                {
                    tmp配置参数 += tmplist返回结果[i].Substring(42, tmplist返回结果[i].Length - 47);
                }
                sHEX_配置参数 = tmp配置参数;
                return true;
            }
            catch (Exception ex)
            {
                AppendRichbox_COM("Error ---> 从主机读取配置信息发生异常: " + ex.Message + 返回当前日期时间() + Environment.NewLine);
                return false;
            }
        }

        /// <summary>
        /// 发送读取配置信息到主机
        /// </summary>
        /// <param name="hex配置数据"></param>
        /// <param name="DUT返回数据"></param>
        /// <param name="s总配置文件大小"></param>
        /// <returns></returns>
        private static bool 发送读取配置信息指令到主机(string hex配置数据, out string DUT返回数据, out string s总配置文件大小, bool 是否校验 = true)
        {
            DUT返回数据 = "";
            s总配置文件大小 = "";
            try
            {
                //清空接收缓冲区
                serialPort_设置串口.DiscardOutBuffer();
                serialPort_设置串口.DiscardInBuffer();
                tmpserialPort_设置串口_DataReceived = "";
                //发送读取指令
                发送数据(hex配置数据);
                int tmp超时 = 0;
                //等待返回数据(5A A5 01 02 "")
                while (true)
                {
                    tmp超时++;
                    // Accepts replies that start with the read command's four bytes; a failing CRC
                    // keeps the loop waiting, as in the other block transfers.
                    if (tmpserialPort_设置串口_DataReceived.Length >= 20 &&
                        tmpserialPort_设置串口_DataReceived.Substring(0, 12) == "5A A5 01 02 ")
                    {
                        if (是否校验)
                        {
                            if (cls_CRC16.校验CRC16(tmpserialPort_设置串口_DataReceived.Trim()))
                            {
                                if (DEBUG_INFO_EN)
                                {
                                    AppendRichbox_COM("INFO ---> 发送读取配置信息指令到主机完成,返回内容: " + tmpserialPort_设置串口_DataReceived + 返回当前日期时间() + Environment.NewLine);
                                }
                                AppendRichbox_COM("INFO ---> 发送读取配置信息指令到主机完成." + 返回当前日期时间() + Environment.NewLine);
                                break;
                            }
                        }
                        else
                        {
                            if (DEBUG_INFO_EN)
                            {
                                AppendRichbox_COM("INFO ---> 发送读取配置信息指令到主机完成,返回内容: " + tmpserialPort_设置串口_DataReceived + 返回当前日期时间() + Environment.NewLine);
                            }
                            AppendRichbox_COM("INFO ---> 发送读取配置信息指令到主机完成." + 返回当前日期时间() + Environment.NewLine);
                            break;
                        }
                    }
                    // 2000 passes is the longest wait in this class; the other commands stop after
                    // 500 or 800.
                    if (tmp超时 > 2000)
                    {
                        AppendRichbox_COM("Error ---> 发送读取配置信息指令到主机主机超时>2.0秒" + 返回当前日期时间() + Environment.NewLine);
                        return false;
                    }
                    csInit.Pause(0.001f);
                }
                DUT返回数据 = tmpserialPort_设置串口_DataReceived.Trim();
                string[] tmp返回数据 = tmpserialPort_设置串口_DataReceived.Trim().Split(new char[] { (char)(0x20) }, StringSplitOptions.RemoveEmptyEntries);
                // A reply of 16 bytes or fewer is refused; otherwise bytes 6 to 9 are handed back
                // as the eight-digit total size, which the caller parses as hex.
                if (tmp返回数据.Length <= 16)
                {
                    return false;
                }
                s总配置文件大小 = tmp返回数据[6] + tmp返回数据[7] + tmp返回数据[8] + tmp返回数据[9];
                return true;
            }
            catch (Exception ex)
            {
                AppendRichbox_COM("Error ---> 发送读取配置信息指令到主机发生异常: " + ex.Message + 返回当前日期时间() + Environment.NewLine);
                return false;
            }
        }

        /// <summary>
        /// 读取主机配置参数到界面(预览)
        /// </summary>
        /// <returns></returns>
        public static bool 读取主机配置参数到界面_预览()
        {
            try
            {
                //清空界面
                try
                {
                    // Clearing the preview has its own empty catch, so a failure there does not
                    // stop the read.
                    fmMain.txt配置参数文件路径_主机操作.Text = "";
                    fmMain.dgw预览.Columns.Clear();
                    fmMain.dgw预览.Rows.Clear();
                    fmMain.dgw预览.DataSource = null;
                }
                catch (Exception) { }

                //取得所有配置信息
                string tmpDUT返回配置 = "";
                if (!从主机读取配置信息(out tmpDUT返回配置) || tmpDUT返回配置 == "")
                {
                    return false;
                }
                //解析
                string[] tmp总配置参数 = tmpDUT返回配置.Trim().Split(new char[] { (char)(0x20) }, StringSplitOptions.RemoveEmptyEntries);
                系统参数 tmp系统配置 = new 系统参数();      //先清空参数
                cls_JSS.清空参数变量(ref tmp系统配置);
                int tmp字段序号 = 0, tmpAddr = 0;          //地址偏移
                // The header and slave parsing from here to 添加所有3级结构体 repeats 读取主机配置参数到界面 step for
                // step; a layout change has to be made in both places.
                for (int i = 0; i < 100; i += 4)
                {
                    switch (tmp字段序号)  //前面24个字节是参数
                    {
                        case 0:
                            tmp系统配置.Keep1 = cls_ConvertToByte.sHex2Dec(tmp总配置参数[i] + tmp总配置参数[i + 1] + tmp总配置参数[i + 2] + tmp总配置参数[i + 3]);
                            break;
                        case 1:
                            tmp系统配置.Keep2 = cls_ConvertToByte.sHex2Dec(tmp总配置参数[i] + tmp总配置参数[i + 1] + tmp总配置参数[i + 2] + tmp总配置参数[i + 3]);
                            break;
                        case 2:
                            tmp系统配置.Keep3 = cls_ConvertToByte.sHex2Dec(tmp总配置参数[i] + tmp总配置参数[i + 1] + tmp总配置参数[i + 2] + tmp总配置参数[i + 3]);
                            break;
                        case 3:
                            tmp系统配置.Keep4 = cls_ConvertToByte.sHex2Dec(tmp总配置参数[i] + tmp总配置参数[i + 1] + tmp总配置参数[i + 2] + tmp总配置参数[i + 3]);
                            break;
                        case 4:
                            tmp系统配置.Keep5 = cls_ConvertToByte.sHex2Dec(tmp总配置参数[i] + tmp总配置参数[i + 1] + tmp总配置参数[i + 2] + tmp总配置参数[i + 3]);
                            break;
                        case 5:
                            tmp系统配置.波特率 = cls_ConvertToByte.sHex2Dec(tmp总配置参数[i] + tmp总配置参数[i + 1] + tmp总配置参数[i + 2] + tmp总配置参数[i + 3]);
                            break;
                        case 6:
                            string tmp停止位 = cls_ConvertToByte.sHex2Dec(tmp总配置参数[i] + tmp总配置参数[i + 1] + tmp总配置参数[i + 2] + tmp总配置参数[i + 3]);
                            switch (tmp停止位)
                            {
                                case "0":
                                    tmp系统配置.停止位 = "1";
                                    break;
                                case "1":
                                    tmp系统配置.停止位 = "0.5";
                                    break;
                                case "2":
                                    tmp系统配置.停止位 = "2";
                                    break;
                                case "3":
                                    tmp系统配置.停止位 = "1.5";
                                    break;
                                default:
                                    AppendRichbox_COM("Error ---> 不支持此主机配置的'停止位'参数(0,1,2,3): " + tmp停止位 + 返回当前日期时间() + Environment.NewLine);
                                    return false;
                            }
                            break;
                        case 7:
                            string tmp校验方式 = cls_ConvertToByte.sHex2Dec(tmp总配置参数[i] + tmp总配置参数[i + 1] + tmp总配置参数[i + 2] + tmp总配置参数[i + 3]);
                            switch (tmp校验方式)
                            {
                                case "0":
                                    tmp系统配置.校验方式 = "无校验";
                                    break;
                                case "1":
                                    tmp系统配置.校验方式 = "偶校验";
                                    break;
                                case "2":
                                    tmp系统配置.校验方式 = "奇校验";
                                    break;
                                default:
                                    AppendRichbox_COM("Error ---> 不支持此主机配置的'校验方式'参数(0,1,2): " + tmp校验方式 + 返回当前日期时间() + Environment.NewLine);
                                    return false;
                            }
                            break;
                        case 8:
                            string tmp文件格式 = cls_ConvertToByte.sHex2Dec(tmp总配置参数[i] + tmp总配置参数[i + 1] + tmp总配置参数[i + 2] + tmp总配置参数[i + 3]);
                            switch (tmp文件格式)
                            {
                                case "0":
                                    tmp系统配置.文件格式 = "TXT";
                                    break;
                                case "1":
                                    tmp系统配置.文件格式 = "CSV";
                                    break;
                                default:
                                    AppendRichbox_COM("Error ---> 不支持此主机配置的'文件格式'参数(0,1): " + tmp文件格式 + 返回当前日期时间() + Environment.NewLine);
                                    return false;
                            }
                            break;
                        case 9:
                            tmp系统配置.文件新建方式 = cls_ConvertToByte.sHex2Dec(tmp总配置参数[i] + tmp总配置参数[i + 1] + tmp总配置参数[i + 2] + tmp总配置参数[i + 3]);
                            break;
                        case 10:
                            string tmp文件名的前缀 = "";
                            for (int m = i; m < i + 32; m++)
                                tmp文件名的前缀 += (tmp总配置参数[m] + " ");
                            tmp系统配置.文件名的前缀 = cls_ConvertToByte.Hex2Ascii(tmp文件名的前缀);
                            break;
                        //{11开始跳到第18个字节：Keep.
                        case 18:
                            tmp系统配置.记录频率间隔_ms = cls_ConvertToByte.sHex2Dec(tmp总配置参数[i] + tmp总配置参数[i + 1] + tmp总配置参数[i + 2] + tmp总配置参数[i + 3]);
                            break;
                        case 19:
                            string tmp是否使能蜂鸣器 = cls_ConvertToByte.sHex2Dec(tmp总配置参数[i] + tmp总配置参数[i + 1] + tmp总配置参数[i + 2] + tmp总配置参数[i + 3]);
                            switch (tmp是否使能蜂鸣器)
                            {
                                case "0":
                                    tmp系统配置.是否使能蜂鸣器 = "不使能";
                                    break;
                                case "1":
                                    tmp系统配置.是否使能蜂鸣器 = "使能";
                                    break;
                                default:
                                    AppendRichbox_COM("Error ---> 不支持此主机配置的'是否使能蜂鸣器'参数(0,1): " + tmp是否使能蜂鸣器 + 返回当前日期时间() + Environment.NewLine);
                                    return false;
                            }
                            break;
                        case 20:
                            string tmp配置信息版本号 = "";
                            for (int m = i; m < i + 16; m++)
                                tmp配置信息版本号 += (tmp总配置参数[m] + " ");
                            tmp系统配置.配置信息版本号 = cls_ConvertToByte.Hex2Ascii(tmp配置信息版本号);
                            break;
                        case 24:
                            tmp系统配置.设备数量 = cls_ConvertToByte.sHex2Dec(tmp总配置参数[i] + tmp总配置参数[i + 1] + tmp总配置参数[i + 2] + tmp总配置参数[i + 3]);
                            break;
                    }
                    tmp字段序号 += 1;
                    tmpAddr += 4;
                }
                tmp系统配置.结构体偏移地址 = cls_ConvertToByte.sHex2Dec(tmp总配置参数[tmpAddr] + tmp总配置参数[tmpAddr + 1] + tmp总配置参数[tmpAddr + 2] + tmp总配置参数[tmpAddr + 3]);
                tmpAddr = tmpAddr + 4;
                //解析各个从机数据
                if (tmp系统配置.设备数量 != "" && csInit.IsDigital(tmp系统配置.设备数量))
                {
                    for (int i = 0; i < int.Parse(tmp系统配置.设备数量); i++)
                    {
                        从机参数 tmpALL从机参数 = cls_SetCOM.取得单个从机内容((i + 1).ToString(), ref tmpAddr, tmp总配置参数);
                        if (tmpALL从机参数 == null)
                        {
                            AppendRichbox_COM("Error ---> 解析第" + i.ToString() + "个从机参数失败." + 返回当前日期时间() + Environment.NewLine);
                            return false;
                        }
                        tmp系统配置.all单个从机.Add(tmpALL从机参数);
                    }
                }
                //解析各个从机详细参数
                if (!添加所有3级结构体(ref tmp系统配置, ref tmpAddr, tmp总配置参数))
                {
                    AppendRichbox_COM("Error ---> 读取主机配置参数的所有从机详细参数失败." + 返回当前日期时间() + Environment.NewLine);
                    return false;
                }
                //开始添加数据到界面
                List<详细参数_预览产生随机数用> tmplist详细参数_预览产生随机数用 = new List<详细参数_预览产生随机数用>();//临时保存详细参数信息,用来生成随机数据显示到预览界面
                //添加列信息到界面
                tmplist详细参数_预览产生随机数用.Clear();
                //添加时间列
                DataGridViewTextBoxColumn column_时间 = new DataGridViewTextBoxColumn();
                // The list gets one entry per grid column, in the same order, starting with this
                // frozen time column whose entry is empty. The row loop finds each column's type,
                // decimals, prefix and suffix by that column's index in the list.
                column_时间.HeaderText = "时间";
                column_时间.Name = "dgv_时间";
                column_时间.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
                column_时间.SortMode = DataGridViewColumnSortMode.NotSortable;
                column_时间.Width = 170;
                column_时间.Frozen = true;
                fmMain.dgw预览.Columns.Add(column_时间);                                        //添加新列
                tmplist详细参数_预览产生随机数用.Add(new 详细参数_预览产生随机数用("",              //数据类型
                                                                                column_时间.Name,   //列名键值对
                                                                                "",//小数位数
                                                                                "",           //数据前缀
                                                                                ""));          //数据后缀
                // Each slave's header goes to the log, followed by one column per detail record
                // whose trimmed name is neither empty nor "---", so fillers and unnamed records
                // get no column.
                for (int i = 0; i < tmp系统配置.all单个从机.Count; i++)
                {
                    //解析所有从机参数信息
                    AppendRichbox_COM("序号: " + tmp系统配置.all单个从机[i].序号 + Environment.NewLine);
                    AppendRichbox_COM("    从机地址: " + tmp系统配置.all单个从机[i].从机地址 + Environment.NewLine);
                    AppendRichbox_COM("    起始地址: " + tmp系统配置.all单个从机[i].起始地址 + Environment.NewLine);
                    AppendRichbox_COM("    寄存器数量: " + tmp系统配置.all单个从机[i].寄存器数量 + Environment.NewLine);
                    AppendRichbox_COM("    功能码: " + tmp系统配置.all单个从机[i].功能码 + Environment.NewLine);
                    AppendRichbox_COM("    读取设备超时时间: " + tmp系统配置.all单个从机[i].读取设备超时时间 + Environment.NewLine);
                    int tmp数据列名称数量 = 0;
                    StringBuilder tmp数据列名称 = new StringBuilder();
                    tmp数据列名称.Clear();
                    for (int j = 0; j < tmp系统配置.all单个从机[i].all从机参数.Count; j++)
                    {
                        //跳过时间捕获行 和 数据列名称为空的
                        if (tmp系统配置.all单个从机[i].all从机参数[j].数据列名称.Trim() != "" &&
                            tmp系统配置.all单个从机[i].all从机参数[j].数据列名称.Trim() != "---")
                        {
                            DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                            column.HeaderText = tmp系统配置.all单个从机[i].all从机参数[j].数据列名称.Trim();       //显示列名
                            // The column Name joins record index j, the name and slave index i, so
                            // equal names from different records or slaves stay distinct keys.
                            column.Name = "dgv_" + j.ToString() + "_" + tmp系统配置.all单个从机[i].all从机参数[j].数据列名称.Trim() + "序号_" + i.ToString();       //列名键值对(作为标识符)
                            column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                            column.SortMode = DataGridViewColumnSortMode.NotSortable;//列排序模式
                            tmp数据列名称数量 += 1;
                            tmp数据列名称.Append(tmp系统配置.all单个从机[i].all从机参数[j].数据列名称.Trim() + ",");
                            fmMain.dgw预览.Columns.Add(column);                                        //添加新列
                            tmplist详细参数_预览产生随机数用.Add(new 详细参数_预览产生随机数用(tmp系统配置.all单个从机[i].all从机参数[j].数据类型.Trim(),              //数据类型
                                                                                            column.Name,   //列名键值对
                                                                                            tmp系统配置.all单个从机[i].all从机参数[j].小数位数.Trim(),//小数位数
                                                                                            tmp系统配置.all单个从机[i].all从机参数[j].数据前缀,           //数据前缀
                                                                                            tmp系统配置.all单个从机[i].all从机参数[j].数据后缀));          //数据后缀
                        }
                    }
                    AppendRichbox_COM("    数据列名称数量: " + tmp数据列名称数量.ToString() + Environment.NewLine);
                    AppendRichbox_COM("    数据列名称: " + tmp数据列名称 + Environment.NewLine);
                }
                //添加行
                for (int i = 0; i < 22; i++)
                {
                    // Fills 22 rows: column 0 gets the current time in brackets, and every other
                    // column gets a value from cls_JSS.GetRandomNumber(10, 100, decimals) framed
                    // by that column's prefix and suffix.
                    fmMain.dgw预览.Rows.Add();
                    for (int j = 0; j < fmMain.dgw预览.Columns.Count; j++)
                    {
                        if (j == 0)
                        {
                            fmMain.dgw预览.Rows[i].Cells[j].Value = "[" + DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss.fff") + "]";              //时间列
                        }
                        else
                        {
                            string tmp小数位数 = tmplist详细参数_预览产生随机数用[j].小数位数;
                            if (tmp小数位数 != "")
                            {
                                // PadRight writes one 0 per decimal place, so 3 decimals give the
                                // format #0.000.
                                string 格式化类型 = "#0." + "".PadRight(int.Parse(tmp小数位数), '0');
                                fmMain.dgw预览.Rows[i].Cells[j].Value = (tmplist详细参数_预览产生随机数用[j].数据前缀 + cls_JSS.GetRandomNumber(10, 100, int.Parse(tmp小数位数)).ToString(格式化类型) + tmplist详细参数_预览产生随机数用[j].数据后缀);
                            }
                            else
                            {
                                fmMain.dgw预览.Rows[i].Cells[j].Value = (tmplist详细参数_预览产生随机数用[j].数据前缀 + cls_JSS.GetRandomNumber(10, 100, 0).ToString() + tmplist详细参数_预览产生随机数用[j].数据后缀);
                            }
                        }
                    }
                }
                //设置界面
                fmMain.dgw预览.Font = new Font("新宋体", 9f);
                fmMain.dgw预览.RowsDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                fmMain.dgw预览.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                fmMain.dgw预览.RowsDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                fmMain.dgw预览.AllowUserToResizeColumns = true;
                fmMain.dgw预览.AllowUserToResizeRows = false;
                fmMain.dgw预览.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
                fmMain.dgw预览.RowTemplate.Height = 25;
                fmMain.dgw预览.Update();
                //界面刷新
                fmMain.dgw预览.ClearSelection();
                AppendRichbox_COM("INFO ---> 读取主机配置参数到预览界面成功." + 返回当前日期时间() + Environment.NewLine);
                return true;
            }
            catch (Exception ex)
            {
                AppendRichbox_COM("Error ---> 读取主机配置参数到界面发生异常: " + ex.Message + 返回当前日期时间() + Environment.NewLine);
                return false;
            }
        }

        #endregion

        #region  [扫描串口]

        /// <summary>
        /// 扫描主机所在的串口(优先使用上次保存的串口)
        /// </summary>
        /// <returns></returns>
        public static bool 扫描串口()
        {
            try
            {
                AppendRichbox_COM("INFO ---> 扫描主机串口中,请稍后..." + 返回当前日期时间() + Environment.NewLine);
                // Same saved-port-first order as 连接主机, but a port is judged only by 检查通讯, and only
                // the port label is updated; model, version, time and card state are not read.
                string[] ports = SerialPort.GetPortNames();
                if (ports.Length < 1)
                {
                    AppendRichbox_COM("Error ---> 连接主机失败,没有发现串口,数量: " + ports.Length.ToString() + 返回当前日期时间() + Environment.NewLine);
                    return false;
                }
                //列出所有串口
                string temp_val = "";
                foreach (string value in ports)
                {
                    temp_val += value.ToUpper() + " ";
                }
                AppendRichbox_COM("INFO ---> 获取到串口" + ports.Length + "个: " + temp_val + 返回当前日期时间() + Environment.NewLine);
                string tmp通讯串口 = "";
                fmMain.status通讯串口.Text = "通讯串口:";
                fmMain.status通讯串口.BackColor = SystemColors.Control;
                //检查上次使用的COM
                string file_设置文件 = csInit.CurrentDir + @"Set.ini";
                string tmpCOM_Saved = IniFunc.GetString("SerialPort", "Name", "", file_设置文件).Trim().ToUpper();
                // The saved port is tried only if it is still listed; if it fails, the scan below
                // tries every port again, the saved one included.
                if (tmpCOM_Saved != "" && ports.Length >= 1 && ports.Contains(tmpCOM_Saved))
                {
                    AppendRichbox_COM("INFO ---> 初始化串口: " + tmpCOM_Saved + " ..." + 返回当前日期时间() + Environment.NewLine);
                    if (serialPort_设置串口.IsOpen)
                    {
                        serialPort_设置串口.Close();
                        csInit.Pause(0.01f);
                    }
                    if (初始化串口(tmpCOM_Saved, BAUDRATE_STR))
                    {
                        // Open errors on the saved port are not logged here; the scan below logs
                        // them for each port it tries.
                        bool tmp打开成功 = true;
                        try
                        {
                            serialPort_设置串口.Open();
                        }
                        catch (Exception)
                        {
                            tmp打开成功 = false;
                        }
                        if (tmp打开成功)
                        {
                            if (检查通讯())
                            {
                                tmp通讯串口 = tmpCOM_Saved;
                                IniFunc.WriteString("SerialPort", "Name", tmpCOM_Saved, file_设置文件);
                            }
                            else
                            {
                                AppendRichbox_COM("Error ---> 扫描主机串口: " + tmpCOM_Saved + " ... 失败." + 返回当前日期时间() + Environment.NewLine);
                            }
                        }
                    }
                }
                //逐个扫描所有串口
                if (tmp通讯串口 == "")
                {
                    for (int i = 0; i < ports.Length; i++)
                    {
                        string tmp串口名 = ports[i].ToUpper();
                        AppendRichbox_COM("INFO ---> 扫描主机串口: " + tmp串口名 + " ..." + 返回当前日期时间() + Environment.NewLine);
                        // Each pass first closes the port left open by the previous failed
                        // attempt, since 初始化串口 cannot rename an open port.
                        if (serialPort_设置串口.IsOpen)
                        {
                            serialPort_设置串口.Close();
                            csInit.Pause(0.01f);
                        }
                        if (!初始化串口(tmp串口名, BAUDRATE_STR))
                        {
                            continue;
                        }
                        try
                        {
                            serialPort_设置串口.Open();
                        }
                        catch (Exception ex)
                        {
                            AppendRichbox_COM("Error ---> 扫描主机串口: " + tmp串口名 + "... 失败: " + ex.Message + 返回当前日期时间() + Environment.NewLine);
                            continue;
                        }
                        // The first port that passes 检查通讯 is kept open, saved to Set.ini, and ends
                        // the loop.
                        if (检查通讯())
                        {
                            tmp通讯串口 = tmp串口名;
                            IniFunc.WriteString("SerialPort", "Name", tmp串口名, file_设置文件);
                            break;
                        }
                        AppendRichbox_COM("Error ---> 扫描主机串口: " + tmp串口名 + "... 失败" + 返回当前日期时间() + Environment.NewLine);
                    }
                }
                if (tmp通讯串口 == "")
                {
                    AppendRichbox_COM("Error ---> 扫描主机串口失败,请检查主机是否上电或接线是否正确." + 返回当前日期时间() + Environment.NewLine);
                    fmMain.status通讯串口.BackColor = Color.Red;
                    return false;
                }
                AppendRichbox_COM("INFO ---> 扫描主机串口成功,当前主机串口为: " + tmp通讯串口 + 返回当前日期时间() + Environment.NewLine);
                fmMain.status通讯串口.Text = "通讯串口: " + tmp通讯串口;
                fmMain.status通讯串口.BackColor = Color.LightGreen;
                return true;
            }
            catch (Exception ex)
            {
                AppendRichbox_COM("Error ---> 扫描主机串口发生异常: " + ex.Message + 返回当前日期时间() + Environment.NewLine);
                fmMain.status通讯串口.BackColor = Color.Red;
                return false;
            }
        }

        /// <summary>
        /// 检查当前串口与主机的通讯是否正常
        /// </summary>
        /// <returns></returns>
        public static bool 检查通讯()
        {
            try
            {
                //清空接收缓冲区
                serialPort_设置串口.DiscardOutBuffer();
                serialPort_设置串口.DiscardInBuffer();
                tmpserialPort_设置串口_DataReceived = "";
                // Sends the status command and returns the CRC result of the first reply that
                // reaches 36 characters and starts with 5A A5; the status bytes are not decoded.
                // It times out after 500 passes and logs nothing itself.
                发送数据(cls_SetCOM.指令.cmd_获取系统状态_JM34X);
                int tmp超时 = 0;
                //等待返回数据
                while (true)
                {
                    tmp超时++;
                    // Unlike the other polls, the first reply that meets the length and prefix
                    // test ends the call either way, returning the CRC result directly.
                    if (tmpserialPort_设置串口_DataReceived.Length >= 36 &&
                        tmpserialPort_设置串口_DataReceived.Substring(0, 6) == "5A A5 ")
                    {
                        return cls_CRC16.校验CRC16(tmpserialPort_设置串口_DataReceived.Trim());
                    }
                    if (tmp超时 > 500)
                    {
                        return false;
                    }
                    csInit.Pause(0.001f);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #endregion

        #region 操作指令

        /// <summary>
        /// 指令集
        /// </summary>
        public struct 指令
        {
            /// <summary>
            /// 指令_JM34X_获取设备系统状态
            /// </summary>
            public const string cmd_获取系统状态_JM34X = "5A A5 01 01 00 00 10 C4";
            /// <summary>
            /// 指令_JM34X_查询设备型号
            /// </summary>
            public const string cmd_查询设备型号_JM34X = "5A A5 01 04 00 00 00 C5";
            /// <summary>
            /// 指令_JM34X_查询软件版本
            /// </summary>
            public const string cmd_查询软件版本_JM34X = "5A A5 01 05 00 00 51 05";
            /// <summary>
            /// 指令_JM34X_获取设备时间
            /// </summary>
            public const string cmd_获取设备时间_JM34X = "5A A5 01 06 00 00 A1 05";
            /// <summary>
            /// 指令_JM34X_获取SD卡信息
            /// </summary>
            public const string cmd_获取SD卡信息_JM34X = "5A A5 01 08 00 00 C0 C6";
            /// <summary>
            /// 指令_JM34X_取得主机配置信息
            /// </summary>
            public const string cmd_取得主机配置信息_JM34X = "5A A5 01 02 00 04 00 00 00 00 87 FD";

            /// <summary>
            /// 指令_JM34X_复位并进入BootLoader
            /// </summary>
            public const string cmd_复位并进入BootLoader_JM34X = "5A A5 01 0A 00 00 61 06";
            /// <summary>
            /// 指令_JM34X_格式化SD卡
            /// </summary>
            public const string cmd_格式化SD卡_JM34X = "5A A5 01 09 00 00 91 06";

        }
        #endregion
    }
}
