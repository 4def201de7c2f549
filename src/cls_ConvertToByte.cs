/*
 * Turns the logger settings from the main form into one byte image, written as space-separated
 * uppercase hex pairs, and reports bad entries to a RichTextBox log and a message box. 转换结构体到数组
 * validates the fields in a fixed order. It appends 4-byte little-endian values through
 * Dec2Hex_4字节 and zero-padded text through Ascii2Hex_变化字节, keeping a running byte offset so it can
 * store where each device's data starts. The other public helpers convert such hex text back to
 * numbers or text. Every error path logs through AppendRichbox_COM, so the shared RT field has to
 * be set before a conversion runs.
 */
namespace 数据记录仪配置工具
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;

    internal class cls_ConvertToByte
    {
        /// <summary>
        /// Has the same shape as AppendRichbox_COM, so that method can hand itself to Invoke.
        /// </summary>
        public delegate void AppendRich(object text);

        /// <summary>
        /// 设置主窗体对象
        /// </summary>
        public static frmMain fmMain;

        /// <summary>
        /// The log target for all error messages. It stays null until assigned from outside, and
        /// AppendRichbox_COM uses it without a null check.
        /// </summary>
        public static RichTextBox RT = null;

        /// <summary>
        /// 转换界面输入的参数到数组
        /// </summary>
        /// <param name="SysConfig">系统参数</param>
        /// <param name="hex数据结构体">输出的生成的结构体</param>
        /// <param name="数据长度">返回的字符串的长度</param>
        public static bool 转换结构体到数组(系统参数 SysConfig, out string hex数据结构体, out int 数据长度)
        {
            // The outputs are set here and filled only at the end, so every early return and the
            // catch leave "" and 0.
            hex数据结构体 = "";
            数据长度 = 0;

            int hex数据字节计数 = 0; //统计数组的字节数
            bool bolRetValue;

            try
            {
                List<string> strList = new List<string>();
                strList.Add("00 00 00 00");        //字节0~3：预留  采用20字节的数据结构
                strList.Add("00 00 00 00");        //字节4~7：预留
                strList.Add("00 00 00 00");        //字节8~11：预留
                strList.Add("00 00 00 00");        //字节12~15：预留
                strList.Add("00 00 00 00");        //字节16~19：预留
                // The counter must grow by exactly the bytes appended at each step, because its
                // value is written into the image as offsets. Any new field has to add its width
                // here too.
                hex数据字节计数 += 20;

                //字节20~23：波特率 
                if (!csInit.IsDigital(SysConfig.波特率))//判断是否为十进制数
                {
                    AppendRichbox_COM("Error ---> 波特率必须为大于等于0的整数: " + SysConfig.波特率 + 返回当前日期时间() + Environment.NewLine);
                    // Each failed check logs, then shows a modal box that blocks until it is
                    // dismissed, then returns false.
                    MessageBox.Show("波特率必须为大于等于0的整数:" + SysConfig.波特率, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                else
                {
                    // Dec2Hex_4字节 writes little-endian. For example, 9600 is 0x2580 and is stored
                    // as "80 25 00 00".
                    strList.Add(Dec2Hex_4字节(int.Parse(SysConfig.波特率)));
                    hex数据字节计数 += 4;
                }

                //字节24~27：停止位：   0：1bit   1：0.5bit   2：2bit   3：1.5bit
                switch (SysConfig.停止位)
                {
                    case "1": strList.Add(Dec2Hex_4字节(0)); break;
                    case "0.5": strList.Add(Dec2Hex_4字节(1)); break;
                    case "2": strList.Add(Dec2Hex_4字节(2)); break;
                    case "1.5": strList.Add(Dec2Hex_4字节(3)); break;
                    default:
                        AppendRichbox_COM("Error ---> 不支持此停止位: " + SysConfig.停止位 + 返回当前日期时间() + Environment.NewLine);
                        MessageBox.Show("不支持此停止位:" + SysConfig.停止位, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;//其他值，报错返回
                }
                hex数据字节计数 += 4;

                //字节28~31：校验方式：   0: 无校验    1： 偶校验    2  奇校验
                switch (SysConfig.校验方式)
                {
                    case "无校验": strList.Add(Dec2Hex_4字节(0)); break;
                    case "偶校验": strList.Add(Dec2Hex_4字节(1)); break;
                    case "奇校验": strList.Add(Dec2Hex_4字节(2)); break;
                    default:
                        AppendRichbox_COM("Error ---> 不支持此校验方式: " + SysConfig.校验方式 + 返回当前日期时间() + Environment.NewLine);
                        MessageBox.Show("不支持此校验方式:" + SysConfig.校验方式, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;//其他值，报错返回
                }
                hex数据字节计数 += 4;

                //字节32~35：文件格式  0：TXT   1：CSV
                switch (SysConfig.文件格式)
                {
                    case "TXT": strList.Add(Dec2Hex_4字节(0)); break;//TXT格式
                    case "CSV": strList.Add(Dec2Hex_4字节(1)); break;//CSV格式
                    default: AppendRichbox_COM("Error ---> 不支持此文件格式: " + SysConfig.文件格式 + 返回当前日期时间() + Environment.NewLine);
                        MessageBox.Show("不支持此文件格式:" + SysConfig.文件格式, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;//其他值，报错返回
                }
                hex数据字节计数 += 4;

                //添加与根目录文件数量相关的参数
                //字节36~39：文件新建方式
                //0:每天新建文件并删除历史文件 
                //1~98之间的值，停机xx天新建文件,相当于长时间无文件记录
                //99:每次强制新建文件
                //100:只有指示灯灭后的第一次通电时新建文件
                if (SysConfig.文件新建方式 == "每天0点自动新建文件")
                {
                    // The daily choice from the form is rewritten to "0" on SysConfig before
                    // validation, so it passes the digit check and encodes as 0.
                    SysConfig.文件新建方式 = "0";
                }

                // Any non-negative integer is accepted and written unchanged. A number too large
                // for int makes int.Parse throw into the outer catch.
                if (!csInit.IsDigital(SysConfig.文件新建方式) || int.Parse(SysConfig.文件新建方式) < 0)
                {
                    AppendRichbox_COM("Error ---> 文件新建方式内容错误,请载入重新编辑: " + SysConfig.文件新建方式 + 返回当前日期时间() + Environment.NewLine);
                    MessageBox.Show("文件新建方式内容错误,请载入重新编辑:" + SysConfig.文件新建方式, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                else
                {
                    strList.Add(Dec2Hex_4字节(int.Parse(SysConfig.文件新建方式)));
                    hex数据字节计数 += 4;
                }

                //字节40~71：文件名的前缀，长度不要大于32
                if (SysConfig.文件名的前缀 != "")
                {
                    if (SysConfig.文件名的前缀.Length > 32 || !csInit.IsLegalCharacter(SysConfig.文件名的前缀))
                    {
                        AppendRichbox_COM("Error ---> 文件名的前缀长度大于32或含非法字符: " + SysConfig.文件名的前缀 + 返回当前日期时间() + Environment.NewLine);
                        MessageBox.Show("文件名的前缀长度大于32或含非法字符:" + SysConfig.文件名的前缀, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
                // An empty prefix skips the checks and becomes 32 zero bytes. A non-empty one is
                // followed by zero bytes up to 32.
                strList.Add(Ascii2Hex_变化字节(SysConfig.文件名的前缀));
                hex数据字节计数 += 32;

                //日志间隔时间  字节72~75：
                //多少ms记录一次日志
                if (!csInit.IsDigital(SysConfig.记录频率间隔_ms) || int.Parse(SysConfig.记录频率间隔_ms) < 0)
                {
                    AppendRichbox_COM("Error ---> 记录频率间隔时间必须为大于等于0的整数: " + SysConfig.记录频率间隔_ms + 返回当前日期时间() + Environment.NewLine);
                    MessageBox.Show("记录频率间隔时间必须为大于等于0的整数:" + SysConfig.记录频率间隔_ms, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                else
                {
                    // 0 passes this check and is written as 00 00 00 00.
                    strList.Add(Dec2Hex_4字节(int.Parse(SysConfig.记录频率间隔_ms)));
                    hex数据字节计数 += 4;
                }

                //字节76~79：使能蜂鸣器0:不使能；1：使能
                switch (SysConfig.是否使能蜂鸣器)
                {
                    case "不使能": strList.Add(Dec2Hex_4字节(0)); break;//不使能
                    case "使能": strList.Add(Dec2Hex_4字节(1)); break;//使能
                    default:
                        AppendRichbox_COM("Error ---> 不支持此是否使能蜂鸣器: " + SysConfig.是否使能蜂鸣器 + 返回当前日期时间() + Environment.NewLine);
                        MessageBox.Show("不支持此是否使能蜂鸣器:" + SysConfig.是否使能蜂鸣器, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;//其他值，报错返回
                }
                hex数据字节计数 += 4;

                //字节80~95：配置信息版本号
                if (SysConfig.配置信息版本号 != "")
                {
                    if (SysConfig.配置信息版本号.Length > 16 || !csInit.IsLegalCharacter(SysConfig.配置信息版本号))
                    {
                        AppendRichbox_COM("Error ---> 配置信息版本号长度大于16或含非法字符: " + SysConfig.配置信息版本号 + 返回当前日期时间() + Environment.NewLine);
                        MessageBox.Show("配置信息版本号长度大于16或含非法字符:" + SysConfig.配置信息版本号, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
                // The version text has a 16-byte field, so the padding stops at 16 instead of the
                // default 32.
                strList.Add(Ascii2Hex_变化字节(SysConfig.配置信息版本号, 16));
                hex数据字节计数 += 16;

                //字节96~99：设备数量，必须和下面单个设备对应
                if (!csInit.IsDigital(SysConfig.设备数量) || int.Parse(SysConfig.设备数量) < 0 || int.Parse(SysConfig.设备数量) > 10)
                {
                    AppendRichbox_COM("Error ---> 设备数量必须为1~10的整数: " + SysConfig.设备数量 + 返回当前日期时间() + Environment.NewLine);
                    MessageBox.Show("设备数量必须为1~10的整数: " + SysConfig.设备数量, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                else
                {
                    strList.Add(Dec2Hex_4字节(int.Parse(SysConfig.设备数量)));
                    hex数据字节计数 += 4;
                }

                //字节100~103：第一个设备地址
                hex数据字节计数 += 4;
                strList.Add(Dec2Hex_4字节(hex数据字节计数));

                // Maps each device index to the list position of its pointer placeholder, so the
                // second loop can overwrite it once the parameter offsets are known.
                Hashtable ht_单个设备前4字节地址 = new Hashtable();
                ht_单个设备前4字节地址.Clear();

                //添加所有的设备数据结构体
                for (int i = 0; i < SysConfig.all单个从机.Count; i++)
                {
                    strList.Add("00 00 00 00");        //字节0~3：预留  采用20字节的数据结构
                    strList.Add("00 00 00 00");        //字节4~7：预留
                    strList.Add("00 00 00 00");        //字节8~11：预留
                    strList.Add("00 00 00 00");        //字节12~15：预留
                    strList.Add("00 00 00 00");        //字节16~19：预留
                    hex数据字节计数 += 20;

                    //字节20~23：从机地址
                    if (!csInit.IsDigital(SysConfig.all单个从机[i].从机地址) || int.Parse(SysConfig.all单个从机[i].从机地址) < 0)
                    {
                        AppendRichbox_COM("Error ---> 设备从机地址必须为大于0的整数: " + SysConfig.all单个从机[i].从机地址 + 返回当前日期时间() + Environment.NewLine);
                        MessageBox.Show("设备从机地址必须为大于0的整数: " + SysConfig.all单个从机[i].从机地址, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    else
                    {
                        strList.Add(Dec2Hex_4字节(int.Parse(SysConfig.all单个从机[i].从机地址)));
                        hex数据字节计数 += 4;
                    }

                    //字节24~27：功能码
                    if (!csInit.IsHex(SysConfig.all单个从机[i].功能码))
                    {
                        AppendRichbox_COM("Error ---> 功能码必须为16进制: " + SysConfig.all单个从机[i].功能码 + 返回当前日期时间() + Environment.NewLine);
                        MessageBox.Show("功能码必须为16进制: " + SysConfig.all单个从机[i].功能码, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    else
                    {
                        // The function code is read as hex, so "03" encodes as 3 and "10" as 16.
                        strList.Add(Dec2Hex_4字节(int.Parse(SysConfig.all单个从机[i].功能码, System.Globalization.NumberStyles.HexNumber)));
                        hex数据字节计数 += 4;
                    }

                    //字节28~31：起始地址
                    if (!csInit.IsDigital(SysConfig.all单个从机[i].起始地址) || int.Parse(SysConfig.all单个从机[i].起始地址) < 0)
                    {
                        AppendRichbox_COM("Error ---> 起始地址必须为大于0的整数: " + SysConfig.all单个从机[i].起始地址 + 返回当前日期时间() + Environment.NewLine);
                        MessageBox.Show("起始地址必须为大于0的整数: " + SysConfig.all单个从机[i].起始地址, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    else
                    {
                        strList.Add(Dec2Hex_4字节(int.Parse(SysConfig.all单个从机[i].起始地址)));
                        hex数据字节计数 += 4;
                    }

                    //字节32~35：寄存器数量
                    if (!csInit.IsDigital(SysConfig.all单个从机[i].寄存器数量) || int.Parse(SysConfig.all单个从机[i].寄存器数量) < 0)
                    {
                        AppendRichbox_COM("Error ---> 寄存器数量必须为大于0的整数: " + SysConfig.all单个从机[i].寄存器数量 + 返回当前日期时间() + Environment.NewLine);
                        MessageBox.Show("寄存器数量必须为大于0的整数: " + SysConfig.all单个从机[i].寄存器数量, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    else
                    {
                        strList.Add(Dec2Hex_4字节(int.Parse(SysConfig.all单个从机[i].寄存器数量)));
                        hex数据字节计数 += 4;
                    }

                    //字节36~39：单个从机读取设备数据的超时时间 单位  ms
                    if (!csInit.IsDigital(SysConfig.all单个从机[i].读取设备超时时间) || int.Parse(SysConfig.all单个从机[i].读取设备超时时间) < 0)
                    {
                        AppendRichbox_COM("Error ---> 寄存器数量必须为大于0的整数: " + SysConfig.all单个从机[i].读取设备超时时间 + 返回当前日期时间() + Environment.NewLine);
                        MessageBox.Show("寄存器数量必须为大于0的整数: " + SysConfig.all单个从机[i].读取设备超时时间, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    else
                    {
                        strList.Add(Dec2Hex_4字节(int.Parse(SysConfig.all单个从机[i].读取设备超时时间)));
                        hex数据字节计数 += 4;
                    }

                    //字节40~43：读取数量 
                    if (!csInit.IsDigital(SysConfig.all单个从机[i].读取数量) || int.Parse(SysConfig.all单个从机[i].读取数量) < 0)
                    {
                        AppendRichbox_COM("Error ---> 读取数量必须为大于0的整数: " + SysConfig.all单个从机[i].读取数量 + 返回当前日期时间() + Environment.NewLine);
                        MessageBox.Show("寄存器数量必须为大于0的整数: " + SysConfig.all单个从机[i].读取数量, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    else
                    {
                        strList.Add(Dec2Hex_4字节(int.Parse(SysConfig.all单个从机[i].读取数量)));
                        hex数据字节计数 += 4;
                    }

                    // The pointer field is counted before its placeholder is appended. Each device
                    // block is therefore 48 bytes: 20 reserved, six 4-byte values and the pointer.
                    hex数据字节计数 += 4;

                    //增加与数据采集相关的参数 
                    strList.Add("XX XX XX XX");    //字节44~47：下一个数据采集相关的参数地址
                    // The placeholder is not valid hex. The second loop runs over the same indices
                    // and replaces each one before the join, so none reach the output.
                    ht_单个设备前4字节地址.Add(i, strList.Count - 1);
                }//------------单个设备结构体结束------------------


                //增加数据采集的相关参数
                for (int i = 0; i < SysConfig.all单个从机.Count; i++)
                {
                    // By now the counter stands at the end of all device blocks, so device i's
                    // pointer is the offset of its first parameter block. With two devices and
                    // three usable rows on the first, the pointers are 104 + 2*48 = 200 and 200 +
                    // 3*92 = 476. A device with no usable rows gets the same pointer as the next
                    // one.
                    int index = int.Parse(ht_单个设备前4字节地址[i].ToString());//找到对应的地址
                    strList[index] = Dec2Hex_4字节(hex数据字节计数);

                    for (int j = 0; j < SysConfig.all单个从机[i].all从机参数.Count; j++)//逐行填入数据采集相关的参数
                    {
                        // Rows whose type is blank or "---" add no block and no bytes, so they
                        // don't shift later offsets. The switch below compares the untrimmed text,
                        // so a type with surrounding spaces ends in the unsupported-type error.
                        if (SysConfig.all单个从机[i].all从机参数[j].数据类型.Trim()!="" && SysConfig.all单个从机[i].all从机参数[j].数据类型.Trim() != "---")
                        {
                            strList.Add("00 00 00 00");     //字节0~3  ：预留
                            strList.Add("00 00 00 00");     //字节4~7  ：预留
                            strList.Add("00 00 00 00");     //字节8~11 ：预留
                            strList.Add("00 00 00 00");     //字节12~15：预留
                            strList.Add("00 00 00 00");     //字节16~19：预留
                            // Each usable row takes 92 bytes: 20 reserved, six 4-byte values, a
                            // 32-byte name and two 8-byte texts.
                            hex数据字节计数 += 20;

                            //追加本设备采集的数据类型
                            switch (SysConfig.all单个从机[i].all从机参数[j].数据类型)
                            {
                                // The type codes 0 to 7 follow the order of these cases.
                                case "16位有符号": strList.Add(Dec2Hex_4字节(0)); break;
                                case "16位无符号": strList.Add(Dec2Hex_4字节(1)); break;
                                case "32位有符号": strList.Add(Dec2Hex_4字节(2)); break;
                                case "32位无符号": strList.Add(Dec2Hex_4字节(3)); break;
                                case "64位有符号": strList.Add(Dec2Hex_4字节(4)); break;
                                case "64位无符号": strList.Add(Dec2Hex_4字节(5)); break;
                                case "32位浮点数": strList.Add(Dec2Hex_4字节(6)); break;
                                case "64位双精度": strList.Add(Dec2Hex_4字节(7)); break;
                                default:
                                    AppendRichbox_COM("Error ---> 不支持此数据类型: " + SysConfig.all单个从机[i].all从机参数[j].数据类型 + 返回当前日期时间() + Environment.NewLine);
                                    MessageBox.Show("不支持此数据类型:" + SysConfig.all单个从机[i].all从机参数[j].数据类型, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return false;//其他值，报错返回
                            }
                            hex数据字节计数 += 4;

                            //追加本设备采集的数据列名称
                            if (SysConfig.all单个从机[i].all从机参数[j].数据列名称 != "" && Encoding.Default.GetBytes(SysConfig.all单个从机[i].all从机参数[j].数据列名称).Length > 32)
                            {
                                AppendRichbox_COM("Error ---> 数据列名称长度大于32字节: " + SysConfig.all单个从机[i].all从机参数[j].数据列名称 + 返回当前日期时间() + Environment.NewLine);
                                MessageBox.Show("数据列名称长度大于32字节:" + SysConfig.all单个从机[i].all从机参数[j].数据列名称, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return false;
                            }
                            strList.Add(Ascii2Hex_变化字节(SysConfig.all单个从机[i].all从机参数[j].数据列名称));
                            hex数据字节计数 += 32;

                            //追加本设备采集的数据大小端选择
                            switch (SysConfig.all单个从机[i].all从机参数[j].数据大小端选择)
                            {
                                // Big-endian encodes as 0 and little-endian as 1.
                                case "大端": strList.Add(Dec2Hex_4字节(0)); break;
                                case "小端": strList.Add(Dec2Hex_4字节(1)); break;
                                default:
                                    AppendRichbox_COM("Error ---> 不支持此数据大小端: " + SysConfig.all单个从机[i].all从机参数[j].数据大小端选择 + 返回当前日期时间() + Environment.NewLine);
                                    MessageBox.Show("不支持此数据大小端:" + SysConfig.all单个从机[i].all从机参数[j].数据大小端选择, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return false;
                            }
                            hex数据字节计数 += 4;

                            //追加本设备采集的高低字节交换
                            switch (SysConfig.all单个从机[i].all从机参数[j].高低字节交换)
                            {
                                case "不交换": strList.Add(Dec2Hex_4字节(0)); break;
                                case "要交换": strList.Add(Dec2Hex_4字节(1)); break;
                                default:
                                    AppendRichbox_COM("Error ---> 不支持此高低字节交换: " + SysConfig.all单个从机[i].all从机参数[j].高低字节交换 + 返回当前日期时间() + Environment.NewLine);
                                    MessageBox.Show("不支持此高低字节交换:" + SysConfig.all单个从机[i].all从机参数[j].高低字节交换, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return false;
                            }
                            hex数据字节计数 += 4;

                            //追加本设备采集的记录格式
                            switch (SysConfig.all单个从机[i].all从机参数[j].记录格式)
                            {
                                case "10进制": strList.Add(Dec2Hex_4字节(0)); break;
                                case "16进制": strList.Add(Dec2Hex_4字节(1)); break;
                                default:
                                    AppendRichbox_COM("Error ---> 不支持此记录格式: " + SysConfig.all单个从机[i].all从机参数[j].记录格式 + 返回当前日期时间() + Environment.NewLine);
                                    MessageBox.Show("不支持此记录格式:" + SysConfig.all单个从机[i].all从机参数[j].记录格式, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return false;
                            }
                            hex数据字节计数 += 4;

                            //追加本设备采集的小数位数
                            switch (SysConfig.all单个从机[i].all从机参数[j].小数位数)
                            {
                                // Only the exact strings "0" to "6" match, so " 2" or "7" is
                                // rejected.
                                case "0": strList.Add(Dec2Hex_4字节(0)); break;
                                case "1": strList.Add(Dec2Hex_4字节(1)); break;
                                case "2": strList.Add(Dec2Hex_4字节(2)); break;
                                case "3": strList.Add(Dec2Hex_4字节(3)); break;
                                case "4": strList.Add(Dec2Hex_4字节(4)); break;
                                case "5": strList.Add(Dec2Hex_4字节(5)); break;
                                case "6": strList.Add(Dec2Hex_4字节(6)); break;
                                default:
                                    AppendRichbox_COM("Error ---> 不支持此小数位数: " + SysConfig.all单个从机[i].all从机参数[j].小数位数 + 返回当前日期时间() + Environment.NewLine);
                                    MessageBox.Show("不支持此小数位数:" + SysConfig.all单个从机[i].all从机参数[j].小数位数, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return false;
                            }
                            hex数据字节计数 += 4;

                            //追加本设备采集的显示宽度
                            if (!csInit.IsDigital(SysConfig.all单个从机[i].all从机参数[j].数据格式化宽度) || int.Parse(SysConfig.all单个从机[i].all从机参数[j].数据格式化宽度) < 0 || int.Parse(SysConfig.all单个从机[i].all从机参数[j].数据格式化宽度) > 50)
                            {
                                AppendRichbox_COM("Error ---> 数据格式化宽度必须为1~50的整数: " + SysConfig.all单个从机[i].all从机参数[j].数据格式化宽度 + 返回当前日期时间() + Environment.NewLine);
                                MessageBox.Show("数据格式化宽度必须为1~50的整数: " + SysConfig.all单个从机[i].all从机参数[j].数据格式化宽度, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return false;
                            }
                            else
                            {
                                strList.Add(Dec2Hex_4字节(int.Parse(SysConfig.all单个从机[i].all从机参数[j].数据格式化宽度)));//正确范围
                                hex数据字节计数 += 4;
                            }


                            //追加本设备采集的数据前缀
                            if (SysConfig.all单个从机[i].all从机参数[j].数据前缀 != "")
                            {
                                // Byte length, not character count, decides the 8-byte limit,
                                // because the field stores encoded bytes.
                                int byte_length = Encoding.Default.GetBytes(SysConfig.all单个从机[i].all从机参数[j].数据前缀).Length;

                                if (byte_length > 8)
                                {
                                    AppendRichbox_COM("Error ---> 数据前缀不能大于8个字节: " + SysConfig.all单个从机[i].all从机参数[j].数据前缀 + ",实际长度: " + byte_length.ToString() + 返回当前日期时间() + Environment.NewLine);
                                    MessageBox.Show("数据前缀不能大于8个字节: " + Environment.NewLine + SysConfig.all单个从机[i].all从机参数[j].数据前缀 + Environment.NewLine + "实际长度: " + byte_length.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return false;
                                }

                                // For CSV output both the ASCII comma and the full-width comma are
                                // refused, since a comma is the CSV column separator.
                                if (SysConfig.文件格式 == "CSV")
                                {
                                    if (SysConfig.all单个从机[i].all从机参数[j].数据前缀.Contains(",") || SysConfig.all单个从机[i].all从机参数[j].数据前缀.Contains("，"))
                                    {
                                        AppendRichbox_COM("Error ---> CSV格式的数据前缀不能含逗号: " + SysConfig.all单个从机[i].all从机参数[j].数据前缀 + 返回当前日期时间() + Environment.NewLine);
                                        MessageBox.Show(" CSV格式的数据前缀不能含逗号:" + SysConfig.all单个从机[i].all从机参数[j].数据前缀, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        return false;
                                    }
                                }

                            }
                            // An empty prefix skips the checks above and becomes 8 zero bytes.
                            strList.Add(Ascii2Hex_变化字节(SysConfig.all单个从机[i].all从机参数[j].数据前缀, 8));
                            hex数据字节计数 += 8;

                            //追加本设备采集的数据后缀
                            if (SysConfig.all单个从机[i].all从机参数[j].数据后缀 != "")
                            {
                                int byte_length = Encoding.Default.GetBytes(SysConfig.all单个从机[i].all从机参数[j].数据后缀).Length;

                                if (byte_length > 8)
                                {
                                    AppendRichbox_COM("Error ---> 数据后缀不能大于8个字节: " + SysConfig.all单个从机[i].all从机参数[j].数据后缀 + ",实际长度: " + byte_length.ToString() + 返回当前日期时间() + Environment.NewLine);
                                    MessageBox.Show("数据后缀不能大于8个字节: " + Environment.NewLine + SysConfig.all单个从机[i].all从机参数[j].数据后缀 + Environment.NewLine + "实际长度: " + byte_length.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return false;
                                }

                                // The suffix follows the same CSV comma rule as the prefix.
                                if (SysConfig.文件格式 == "CSV")
                                {
                                    if (SysConfig.all单个从机[i].all从机参数[j].数据后缀.Contains(",") || SysConfig.all单个从机[i].all从机参数[j].数据后缀.Contains("，"))
                                    {
                                        AppendRichbox_COM("Error ---> CSV格式的数据前缀不能含逗号: " + SysConfig.all单个从机[i].all从机参数[j].数据后缀 + 返回当前日期时间() + Environment.NewLine);
                                        MessageBox.Show(" CSV格式的数据前缀不能含逗号:" + SysConfig.all单个从机[i].all从机参数[j].数据后缀, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        return false;
                                    }
                                }
                            }
                            strList.Add(Ascii2Hex_变化字节(SysConfig.all单个从机[i].all从机参数[j].数据后缀,8));
                            hex数据字节计数 += 8;
                        }
                    }
                }
                // Each list entry already holds several space-separated bytes, so joining with
                // spaces gives one flat byte list. The result ends with a trailing space.
                hex数据结构体 = string.Join(" ", strList.ToArray()) + " ";

                // Counting tokens rather than list entries gives the byte total. With no devices
                // it is 104, the header alone.
                数据长度 = hex数据结构体.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Length;// 统计传出的字符串长度
                bolRetValue = true;
            }
            catch (Exception ex)
            {
                // Any exception not handled above lands here, such as an int.Parse overflow or a
                // null field. The outputs stay "" and 0.
                AppendRichbox_COM("Error ---> 转换结构体到数组发生异常: " + ex.Message + 返回当前日期时间() + Environment.NewLine);
                MessageBox.Show("转换结构体到数组发生异常:" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                bolRetValue = false;
            }
            return bolRetValue;
        }//------------------------------转换结构体到数组结束------------------------------

        /// <summary>
        /// Writes the int as four little-endian bytes. "X" uses two's complement for negatives, so
        /// -1 becomes "FF FF FF FF". Padding to eight digits means every result is exactly four
        /// bytes.
        /// </summary>
        private static string Dec2Hex_4字节(int 十进制数)//把十进制数，转换为十六进制字符串
        {
            try
            {
                string str = 十进制数.ToString("X").PadLeft(8, '0');
                return str.Substring(6, 2) + " " + str.Substring(4, 2) + " " + str.Substring(2, 2) + " " + str.Substring(0, 2);
            }
            catch (Exception ex)
            {
                AppendRichbox_COM("Error ---> 转换" + 十进制数.ToString() + "到4个字节的16进制字符串发生异常: " + ex.Message + 返回当前日期时间() + Environment.NewLine);
                return "";
            }
        }

        /// <summary>
        /// Reads a hex string without spaces as little-endian bytes and returns the decimal value,
        /// which undoes Dec2Hex_4字节 once its spaces are removed. For example, "80250000" is
        /// reversed to "00002580" and gives "9600". Reversed values from 80000000 up parse as
        /// negative, empty input gives "", and with an odd length the first character is skipped.
        /// </summary>
        public static string sHex2Dec(string 十六进制字符串)
        {
            try
            {
                string str = "";
                for (int i = 十六进制字符串.Length - 2; i >= 0; i -= 2)
                {
                    str += 十六进制字符串.Substring(i, 2); //把16进制转换为10进制
                }
                int int32 = Int32.Parse(str, System.Globalization.NumberStyles.HexNumber);
                return int32.ToString();
            }
            catch (Exception)
            {
                return "";
            }
        }
        /// <summary>
        /// Pads the encoded text with 00 bytes up to 字节数. For example, "AB" with 8 gives "41 42 00
        /// 00 00 00 00 00", and empty text gives 字节数 zero bytes. Text longer than 字节数 bytes is
        /// returned whole, so callers check the length first.
        /// </summary>
        private static string Ascii2Hex_变化字节(string 字符串, int 字节数 = 32)//仅接收有效ascii字符
        {
            try
            {
                //ASCII转换为16进制   每转换一次，后面加一个空格
                string str16Byte = Ascii2Hex(字符串);
                // Ascii2Hex also returns "" when it throws, for example on null text, so such text
                // is padded to all zeros here.
                if (str16Byte == "")//判断转换后是否是空
                {
                    for (int i = 0; i < 字节数; i++)
                    {
                        // Here each "00" carries its separator after it, and the final Trim drops
                        // the last one. The other branch puts the separator first, because
                        // Ascii2Hex's result has no trailing space.
                        str16Byte = str16Byte + "00 ";
                    }
                }
                else
                {
                    byte[] bytes = System.Text.Encoding.Default.GetBytes(字符串);//实际的ASCII码有多少字节数
                    for (int i = 0; i < 字节数 - bytes.Length; i++)
                    {
                        str16Byte = str16Byte + " 00";
                    }
                }
                return str16Byte.Trim();
            }
            catch (Exception ex)
            {
                AppendRichbox_COM("Error ---> 转换字符串" + 字符串 + "到16进制ASCII码发生异常: " + ex.Message + 返回当前日期时间() + Environment.NewLine);
                return "";
            }
        }

        private static string Ascii2Hex(string s)         //字符串转ascii值
        {
            try
            {
                // Encoding.Default can give more than one byte per character, so the byte count
                // may exceed the character count.
                byte[] bytes = System.Text.Encoding.Default.GetBytes(s);
                var sb = new StringBuilder();
                foreach (var item in bytes)
                {
                    sb.Append(item.ToString("X2") + " ");
                }
                return sb.ToString().Trim();
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// 16进制字符串转换成ASCII字符串
        /// </summary>
        /// <param name="s">每个字节之间以空格分割</param>
        public static string Hex2Ascii(string s)
        {
            try
            {
                string[] hexs = s.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                byte[] data = new byte[hexs.Length];
                for (int i = 0; i < hexs.Length; i++)
                {
                    data[i] = Convert.ToByte(hexs[i], 16);
                }
                // Removing every NUL drops the zero padding that Ascii2Hex_变化字节 adds, so "41 42 00
                // 00" comes back as "AB". NULs inside the text are removed too.
                return Encoding.Default.GetString(data).Replace("\0", "");
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Same byte reversal as sHex2Dec, but the result is returned as hex. For example,
        /// "0A000000" gives "A".
        /// </summary>
        public static string sHex2Dec2Hex(string 十六进制字符串)
        {
            // The reversed value is parsed as Int32, so a value from 80000000 up is negative and
            // prints as eight hex digits, e.g. "FFFFFFFF" stays "FFFFFFFF". Bad or empty input
            // gives "".
            try
            {
                string str = "";
                for (int i = 十六进制字符串.Length - 2; i >= 0; i -= 2)
                {
                    str += 十六进制字符串.Substring(i, 2); //按字节倒序
                }
                int int32 = Int32.Parse(str, System.Globalization.NumberStyles.HexNumber);
                return int32.ToString("X2");
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Can be called from any thread. Off the UI thread it re-enters itself through Invoke,
        /// which waits until the UI thread has appended the text. Empty text is ignored, but null
        /// text or an unset RT throws.
        /// </summary>
        public static void AppendRichbox_COM(object text)
        {
            if (RT.InvokeRequired)
            {
                AppendRich appendRich = new AppendRich(AppendRichbox_COM);
                RT.Invoke(appendRich, new object[] { text });//在主线程里加字符串 
            }
            else
            {
                if (!String.IsNullOrEmpty(text.ToString()))
                {
                    RT.AppendText(text.ToString());
                    // Scrolling to the caret keeps the newest line in view.
                    RT.ScrollToCaret();
                }
            }
        }//--------------------AppendRichbox_COM函数结束----------------------------

        private static string 返回当前日期时间()
        {
            // Always returns "", so the error lines built above carry no date or time.
            return "";
        }//--------返回当前日期时间函数结束------
    }
}
