/*
 * Moves a data-logger configuration between the main form's three grids and a JSON file, and
 * builds previews filled with random values that show the columns that configuration would log.
 * Saving reads dgv_系统参数 by fixed row index, and each dgv_从机 row together with its block of
 * dgv_从机参数 rows, into a 系统参数 object that JavaScriptSerializer writes out. Loading clears the
 * grids, deserializes the file and writes the values back in the same row order. The preview
 * methods add a frozen time column plus one column per named detail row, then fill 22 rows with
 * random numbers formatted by each row's decimal-place setting. The static fmMain and RT fields
 * are shared by the grid and logging methods, so they must be assigned before those methods run.
 */
using System;
using System.Windows.Forms;
using System.Web.Script.Serialization;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Drawing;

namespace 数据记录仪配置工具
{
    class cls_JSS
    {
        /// <summary>
        /// Main form whose grids dgv_系统参数, dgv_从机, dgv_从机参数 and dgw预览 these methods read and write.
        /// It is null until assigned, and every grid method dereferences it straight away.
        /// </summary>
        public static frmMain fmMain;

        /// <summary>
        /// Log box that AppendRichbox_COM writes to. Both the success and the error paths of the
        /// save, load and preview methods log here.
        /// </summary>
        public static RichTextBox RT;
        /// <summary>
        /// Has the same signature as AppendRichbox_COM, so that method can pass itself to Invoke
        /// and run again on the box's own thread.
        /// </summary>
        public delegate void AppendRich(Object text);

        /// <summary>
        /// Serializes the whole 配置参数 graph to JSON and overwrites the file at 参数完整路径 with the
        /// system default code page. The ref parameter is only read. Any exception (bad path,
        /// access denied, serializer error) shows a message box and returns false, so callers only
        /// need to check the bool.
        /// </summary>
        public static bool 写入设置到dat文件(ref 系统参数 配置参数, string 参数完整路径)
        {
            try
            {
                // The folder created is always "Model" under csInit.CurrentDir, whatever 参数完整路径
                // is. If the target path points to another missing folder, WriteAllText throws and
                // the catch reports it.
                if (!Directory.Exists(csInit.CurrentDir + "Model"))
                {
                    Directory.CreateDirectory(csInit.CurrentDir + "Model");
                }

                StringBuilder sb = new StringBuilder();
                JavaScriptSerializer jss = new JavaScriptSerializer();
                jss.Serialize(配置参数, sb);
                File.WriteAllText(参数完整路径, sb.ToString(), System.Text.Encoding.Default);
                return (true);
            }
            catch (Exception e)
            {
                MessageBox.Show("写入配置参数到dat文件发生异常:" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return (false);
            }
        }

        /// <summary>
        /// Replaces the caller's 配置参数 with the deserialized object through ref. The parameter is
        /// blanked first, so on every failure (missing file, empty file, bad JSON) the caller is
        /// left with the cleared object, not stale values. Each failure shows its own message box
        /// and returns false.
        /// </summary>
        public static bool 读取设置从dat文件(ref 系统参数 配置参数, string 参数完整路径)
        {
            try
            {
                // Clearing needs a non-null 配置参数 with a non-null all单个从机 list. Otherwise the clear
                // throws inside 清空参数变量, which shows its own message and makes this method return
                // false.
                if (清空参数变量(ref 配置参数) == false)
                {
                    return (false);
                }

                if (!File.Exists(参数完整路径))
                {
                    MessageBox.Show("下列配置参数文件不存在:" + Environment.NewLine + 参数完整路径, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return (false);
                }

                string strTemp = File.ReadAllText(参数完整路径, System.Text.Encoding.Default);
                // Only a zero-length file gets this specific message. Other content that cannot be
                // parsed reaches Deserialize, and its exception is reported by the catch below
                // together with the path.
                if (string.IsNullOrEmpty(strTemp))
                {
                    MessageBox.Show("下列配置参数文件内容为空:" + Environment.NewLine + 参数完整路径, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return (false);
                }

                JavaScriptSerializer serializer = new JavaScriptSerializer();
                配置参数 = (系统参数)serializer.Deserialize(strTemp, typeof(系统参数));

                return (true);
            }
            catch (Exception e)
            {
                MessageBox.Show("读取配置参数文件发生异常:" + e.Message + Environment.NewLine + 参数完整路径, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return (false);
            }
        }

        /// <summary>
        /// Sets each string field of the object to "" and empties its slave list in place, keeping
        /// the same list instance. If that throws, for example because the list is null, it shows a
        /// message and returns false.
        /// </summary>
        public static bool 清空参数变量(ref 系统参数 配置参数)
        {
            try
            {
                配置参数.Keep1 = "";
                配置参数.Keep2 = "";
                配置参数.Keep3 = "";
                配置参数.Keep4 = "";
                配置参数.Keep5 = "";

                配置参数.波特率 = "";
                配置参数.停止位 = "";
                配置参数.校验方式 = "";
                配置参数.文件格式 = "";
                配置参数.文件新建方式 = "";
                配置参数.文件名的前缀 = "";
                配置参数.记录频率间隔_ms = "";
                配置参数.是否使能蜂鸣器 = "";
                配置参数.配置信息版本号 = "";

                配置参数.设备数量 = "";
                配置参数.结构体偏移地址 = "";
                配置参数.all单个从机.Clear();

                return (true);
            }
            catch (Exception e)
            {
                MessageBox.Show("清空参数变量发生异常:" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return (false);
            }
            
        }

        public static bool 存储界面参数到文件(string dat文件路径)
        {
            try
            {
                系统参数 配置参数 = new 系统参数();
                清空参数变量(ref 配置参数);

                配置参数.Keep1 = "";
                配置参数.Keep2 = "";
                配置参数.Keep3 = "";
                配置参数.Keep4 = "";
                配置参数.Keep5 = "";

                配置参数.波特率 = fmMain.dgv_系统参数.Rows[0].Cells["dgv_值_系统参数"].Value.ToString();
                配置参数.停止位 = fmMain.dgv_系统参数.Rows[1].Cells["dgv_值_系统参数"].Value.ToString();
                配置参数.校验方式 = fmMain.dgv_系统参数.Rows[2].Cells["dgv_值_系统参数"].Value.ToString();
                配置参数.文件格式 = fmMain.dgv_系统参数.Rows[3].Cells["dgv_值_系统参数"].Value.ToString();
                配置参数.文件新建方式 = fmMain.dgv_系统参数.Rows[4].Cells["dgv_值_系统参数"].Value.ToString();
                配置参数.文件名的前缀 = fmMain.dgv_系统参数.Rows[5].Cells["dgv_值_系统参数"].Value.ToString();
                配置参数.记录频率间隔_ms = fmMain.dgv_系统参数.Rows[6].Cells["dgv_值_系统参数"].Value.ToString();
                配置参数.是否使能蜂鸣器 = fmMain.dgv_系统参数.Rows[7].Cells["dgv_值_系统参数"].Value.ToString();
                配置参数.配置信息版本号 = fmMain.dgv_系统参数.Rows[8].Cells["dgv_值_系统参数"].Value.ToString();


                // The count is stored as text, e.g. "3" for three slave rows. The loop below adds
                // exactly one list entry per row, so this count matches the list length.
                配置参数.设备数量 = fmMain.dgv_从机.Rows.Count.ToString();
                if (fmMain.dgv_从机.Rows.Count > 0)
                {
                    for (int i = 0; i < fmMain.dgv_从机.Rows.Count; i++)
                    {
                        配置参数.all单个从机.Add(new 从机参数());

                        配置参数.all单个从机[i].是否取消 = false;
                        配置参数.all单个从机[i].序号 = fmMain.dgv_从机.Rows[i].Cells["dgv_序号"].Value.ToString();

                        // The out arguments write straight into the fields of the new entry. A
                        // false return ends the save here without any message from this method.
                        if (fmMain.取得序号的起始中止行(配置参数.all单个从机[i].序号, out 配置参数.all单个从机[i].序号是否存在, out 配置参数.all单个从机[i].序号所在起始行, out 配置参数.all单个从机[i].序号所在终止行) == false)
                        {
                            return (false);
                        }

                        // The 序号 must have detail rows, and both bounds must be non-negative. For
                        // example, a start row of -1 stops the save with a message that lists all
                        // three values.
                        if (配置参数.all单个从机[i].序号是否存在 == false || 配置参数.all单个从机[i].序号所在起始行 < 0 || 配置参数.all单个从机[i].序号所在终止行 < 0)
                        {
                            MessageBox.Show("此从机序号:" + 配置参数.all单个从机[i].序号 + "的详细参数不存在或起始中止行数小于0." + Environment.NewLine
                                + "详细参数是否存在: " + (配置参数.all单个从机[i].序号是否存在 ? "存在" : "不存在") + Environment.NewLine
                                + "序号所在起始行: " + 配置参数.all单个从机[i].序号所在起始行.ToString() + Environment.NewLine
                                + "序号所在终止行: " + 配置参数.all单个从机[i].序号所在终止行.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return (false);
                        }

                        配置参数.all单个从机[i].Keep1 = "";
                        配置参数.all单个从机[i].Keep2 = "";
                        配置参数.all单个从机[i].Keep3 = "";

                        配置参数.all单个从机[i].Keep4 = "";
                        配置参数.all单个从机[i].Keep5 = "";

                        配置参数.all单个从机[i].从机地址 = fmMain.dgv_从机.Rows[i].Cells["dgv_从机地址"].Value.ToString();
                        配置参数.all单个从机[i].起始地址 = fmMain.dgv_从机.Rows[i].Cells["dgv_起始地址"].Value.ToString();
                        配置参数.all单个从机[i].寄存器数量 = fmMain.dgv_从机.Rows[i].Cells["dgv_寄存器数量"].Value.ToString();
                        配置参数.all单个从机[i].功能码 = fmMain.dgv_从机.Rows[i].Cells["dgv_功能码"].Value.ToString();
                        配置参数.all单个从机[i].读取设备超时时间 = fmMain.dgv_从机.Rows[i].Cells["dgv_读取设备超时时间"].Value.ToString();

                        // Passes the start and end rows as an inclusive range. A null result (any
                        // cell failure) stops the save before any file is touched.
                        配置参数.all单个从机[i].all从机参数 = cls_JSS.所有详细参数(配置参数.all单个从机[i].序号所在起始行, 配置参数.all单个从机[i].序号所在终止行, out 配置参数.all单个从机[i].读取数量);
                        if (配置参数.all单个从机[i].all从机参数 == null)
                        {
                            MessageBox.Show("此从机序号:" + 配置参数.all单个从机[i].序号 + "的详细参数含空值,无法存储.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return (false);
                        }
                    }
                }

                // The write happens only after every slave has been collected. A failure on any
                // slave therefore returns before this point and leaves an existing file unchanged.
                if (写入设置到dat文件(ref 配置参数, dat文件路径) == false)
                {
                    return (false);
                }

                // 返回当前日期时间 returns "", so this log line ends directly after the path.
                AppendRichbox_COM("INFO ---> 存储界面参数到文件成功: " + dat文件路径 + 返回当前日期时间() + Environment.NewLine);
                MessageBox.Show("存储界面参数到文件成功" + Environment.NewLine + dat文件路径, "Success", MessageBoxButtons.OK, MessageBoxIcon.None);

                return (true);
            }
            catch (Exception e)
            {
                AppendRichbox_COM("Error ---> 存储界面参数到文件发生异常: " + e.Message + 返回当前日期时间() + Environment.NewLine);
                MessageBox.Show("存储界面参数到文件发生异常:" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return (false);
            }
        }

        /// <summary>
        /// Copies dgv_从机参数 rows 起始行 through 中止行, both inclusive, into a list, trimming ten cells
        /// per row in constructor argument order. For example, rows 4 to 7 give 行数 = 4 and four
        /// entries. The out parameter is set to "0" first so it has a value even when the catch
        /// returns null. Any exception, such as a null cell or a row index out of range, returns
        /// null rather than a partial list.
        /// </summary>
        public static List<单个从机详细参数> 所有详细参数(int 起始行, int 中止行, out string 三级结构体的数量)
        {
            三级结构体的数量 = "0";

            try
            {
                List<单个从机详细参数> 多个从机详细参数 = new List<单个从机详细参数>();
                多个从机详细参数.Clear();

                DataGridView dgv_从机参数 = fmMain.dgv_从机参数;

                // If 中止行 is less than 起始行, 行数 is zero or negative, the loop is skipped, and an
                // empty list comes back with a count of "0".
                int 行数 = 中止行 - 起始行 + 1;

                int i = 0;
                for (int j = 0; j < 行数; j++)
                {
                    int LineNumber = 起始行 + j;

                    多个从机详细参数.Add(new 单个从机详细参数(
                        dgv_从机参数.Rows[LineNumber].Cells["dgv_起始地址_从机参数"].Value.ToString().Trim(),
                        dgv_从机参数.Rows[LineNumber].Cells["dgv_数据类型_从机参数"].Value.ToString().Trim(),
                        dgv_从机参数.Rows[LineNumber].Cells["dgv_数据列名称_从机参数"].Value.ToString().Trim(),
                        dgv_从机参数.Rows[LineNumber].Cells["dgv_数据大小端_从机参数"].Value.ToString().Trim(),
                        dgv_从机参数.Rows[LineNumber].Cells["dgv_高低字节交换_从机参数"].Value.ToString().Trim(),
                        dgv_从机参数.Rows[LineNumber].Cells["dgv_记录格式_从机参数"].Value.ToString().Trim(),
                        dgv_从机参数.Rows[LineNumber].Cells["dgv_小数位数_从机参数"].Value.ToString().Trim(),
                        dgv_从机参数.Rows[LineNumber].Cells["dgv_数据格式化宽度_从机参数"].Value.ToString().Trim(),
                        dgv_从机参数.Rows[LineNumber].Cells["dgv_数据前缀_从机参数"].Value.ToString().Trim(),
                        dgv_从机参数.Rows[LineNumber].Cells["dgv_数据后缀_从机参数"].Value.ToString().Trim()));

                    // Only rows whose data type is neither blank nor "---" are counted. For
                    // example, data types "A", "---", "", "B" add four entries but give a count of
                    // 2, so 读取数量 can be smaller than the list length.
                    if (dgv_从机参数.Rows[LineNumber].Cells["dgv_数据类型_从机参数"].Value != null && dgv_从机参数.Rows[LineNumber].Cells["dgv_数据类型_从机参数"].Value.ToString().Trim() != "" && dgv_从机参数.Rows[LineNumber].Cells["dgv_数据类型_从机参数"].Value.ToString().Trim() != "---")
                    {
                        i++;
                    }
                }
                三级结构体的数量 = i.ToString();

                return (多个从机详细参数);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Clears the grids before reading the file, so a failed read leaves them blank. dgv_系统参数
        /// keeps its rows and only its value cells are emptied, while the two slave grids lose all
        /// their rows. Rows 0 to 8 mirror the save order in 存储界面参数到文件. For each slave, one dgv_从机
        /// row is added, followed by one dgv_从机参数 row per detail entry; only the first of those
        /// rows carries the slave's 序号.
        /// </summary>
        public static bool 读取参数文件到界面(string dat文件路径)
        {
            try
            {
                系统参数 配置参数 = new 系统参数();
                清空参数变量(ref 配置参数);

                fmMain.dgv_系统参数.ClearSelection();
                fmMain.dgv_从机.ClearSelection();
                fmMain.dgv_从机参数.ClearSelection();

                fmMain.dgv_从机.Rows.Clear();
                fmMain.dgv_从机参数.Rows.Clear();
                for (int i = 0; i < fmMain.dgv_系统参数.Rows.Count; i++)
                {
                    fmMain.dgv_系统参数.Rows[i].Cells["dgv_值_系统参数"].Value = "";
                }

                if (读取设置从dat文件(ref 配置参数, dat文件路径) == false)
                {
                    return (false);
                }

                fmMain.dgv_系统参数.Rows[0].Cells["dgv_值_系统参数"].Value = 配置参数.波特率;
                fmMain.dgv_系统参数.Rows[1].Cells["dgv_值_系统参数"].Value = 配置参数.停止位;
                fmMain.dgv_系统参数.Rows[2].Cells["dgv_值_系统参数"].Value = 配置参数.校验方式;
                fmMain.dgv_系统参数.Rows[3].Cells["dgv_值_系统参数"].Value = 配置参数.文件格式;

                // Normalises 文件新建方式 for display. The stored value "0" shows as "每天0点自动新建文件". Any
                // other value accepted by csInit.IsDigital shows unchanged. A value that is
                // neither that text nor accepted by IsDigital falls back to the text.
                if (配置参数.文件新建方式 == "每天0点自动新建文件" || csInit.IsDigital(配置参数.文件新建方式))
                {
                    if (配置参数.文件新建方式 == "0")
                    {
                        fmMain.dgv_系统参数.Rows[4].Cells["dgv_值_系统参数"].Value = "每天0点自动新建文件";
                    }
                    else
                    {
                        fmMain.dgv_系统参数.Rows[4].Cells["dgv_值_系统参数"].Value = 配置参数.文件新建方式;
                    }
                }
                else
                {
                    fmMain.dgv_系统参数.Rows[4].Cells["dgv_值_系统参数"].Value = "每天0点自动新建文件";
                }

                fmMain.dgv_系统参数.Rows[5].Cells["dgv_值_系统参数"].Value = 配置参数.文件名的前缀;
                fmMain.dgv_系统参数.Rows[6].Cells["dgv_值_系统参数"].Value = 配置参数.记录频率间隔_ms;
                fmMain.dgv_系统参数.Rows[7].Cells["dgv_值_系统参数"].Value = 配置参数.是否使能蜂鸣器;
                fmMain.dgv_系统参数.Rows[8].Cells["dgv_值_系统参数"].Value = 配置参数.配置信息版本号;


                for (int i = 0; i < 配置参数.all单个从机.Count; i++)
                {
                    int index = fmMain.dgv_从机.Rows.Add();
                    fmMain.dgv_从机.Rows[index].Cells["dgv_序号"].Value = 配置参数.all单个从机[i].序号;
                    fmMain.dgv_从机.Rows[index].Cells["dgv_从机地址"].Value = 配置参数.all单个从机[i].从机地址;
                    fmMain.dgv_从机.Rows[index].Cells["dgv_起始地址"].Value = 配置参数.all单个从机[i].起始地址;
                    fmMain.dgv_从机.Rows[index].Cells["dgv_寄存器数量"].Value = 配置参数.all单个从机[i].寄存器数量;
                    fmMain.dgv_从机.Rows[index].Cells["dgv_功能码"].Value = 配置参数.all单个从机[i].功能码;
                    fmMain.dgv_从机.Rows[index].Cells["dgv_读取设备超时时间"].Value = 配置参数.all单个从机[i].读取设备超时时间;


                    // A slave with an empty detail list adds no dgv_从机参数 rows, so its 序号 appears
                    // only in dgv_从机.
                    for (int j = 0; j < 配置参数.all单个从机[i].all从机参数.Count; j++)
                    {
                        int index_从机参数 = fmMain.dgv_从机参数.Rows.Add();

                        if (j == 0)
                        {
                            fmMain.dgv_从机参数.Rows[index_从机参数].Cells["dgv_序号_从机参数"].Value = 配置参数.all单个从机[i].序号;
                        }
                        else
                        {
                            fmMain.dgv_从机参数.Rows[index_从机参数].Cells["dgv_序号_从机参数"].Value = "";
                        }
                        
                        fmMain.dgv_从机参数.Rows[index_从机参数].Cells["dgv_起始地址_从机参数"].Value = 配置参数.all单个从机[i].all从机参数[j].起始地址;
                        fmMain.dgv_从机参数.Rows[index_从机参数].Cells["dgv_数据类型_从机参数"].Value = 配置参数.all单个从机[i].all从机参数[j].数据类型;
                        fmMain.dgv_从机参数.Rows[index_从机参数].Cells["dgv_数据列名称_从机参数"].Value = 配置参数.all单个从机[i].all从机参数[j].数据列名称;
                        fmMain.dgv_从机参数.Rows[index_从机参数].Cells["dgv_数据大小端_从机参数"].Value = 配置参数.all单个从机[i].all从机参数[j].数据大小端选择;
                        fmMain.dgv_从机参数.Rows[index_从机参数].Cells["dgv_高低字节交换_从机参数"].Value = 配置参数.all单个从机[i].all从机参数[j].高低字节交换;
                        fmMain.dgv_从机参数.Rows[index_从机参数].Cells["dgv_记录格式_从机参数"].Value = 配置参数.all单个从机[i].all从机参数[j].记录格式;
                        fmMain.dgv_从机参数.Rows[index_从机参数].Cells["dgv_小数位数_从机参数"].Value = 配置参数.all单个从机[i].all从机参数[j].小数位数;
                        fmMain.dgv_从机参数.Rows[index_从机参数].Cells["dgv_数据格式化宽度_从机参数"].Value = 配置参数.all单个从机[i].all从机参数[j].数据格式化宽度;
                        fmMain.dgv_从机参数.Rows[index_从机参数].Cells["dgv_数据前缀_从机参数"].Value = 配置参数.all单个从机[i].all从机参数[j].数据前缀;
                        fmMain.dgv_从机参数.Rows[index_从机参数].Cells["dgv_数据后缀_从机参数"].Value = 配置参数.all单个从机[i].all从机参数[j].数据后缀;
                    }
                }

                fmMain.dgv_系统参数.AllowUserToResizeColumns = true;
                fmMain.dgv_从机.AllowUserToResizeColumns = true;
                fmMain.dgv_从机参数.AllowUserToResizeColumns = true;

                AppendRichbox_COM("INFO ---> 读取参数文件到界面成功: " + dat文件路径 + 返回当前日期时间() + Environment.NewLine);

                return (true);
            }
            catch (Exception e)
            {
                AppendRichbox_COM("Error ---> 读取参数文件到界面发生异常: " + e.Message + 返回当前日期时间() + Environment.NewLine);
                MessageBox.Show("读取参数文件到界面发生异常:" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return (false);
            }
        }

        /// <summary>
        /// Builds the host-operation preview in fmMain.dgw预览 from the file, not from the grids. It
        /// clears the path box and the grid, reads the file, logs each slave's settings, adds
        /// columns for each detail entry whose column name is not blank or "---", and fills 22
        /// rows. lst预览产生随机数用 grows in step with the columns, so index j refers to the same column
        /// in both; the time column gets a placeholder entry at index 0 to keep that alignment. The
        /// path box is cleared here and not refilled.
        /// </summary>
        public static bool 读取参数文件到预览界面_主机操作(string dat文件路径)
        {
            try
            {
                系统参数 配置参数 = new 系统参数();
                清空参数变量(ref 配置参数);

                try
                {
                    // Any exception while resetting is ignored, so the grid is still rebuilt even
                    // if it was only partly cleared.
                    fmMain.txt配置参数文件路径_主机操作.Text = "";
                    fmMain.dgw预览.Columns.Clear();
                    fmMain.dgw预览.Rows.Clear();
                    fmMain.dgw预览.DataSource = null;
                }
                catch (Exception)
                {
                }

                List<详细参数_预览产生随机数用> lst预览产生随机数用 = new List<详细参数_预览产生随机数用>();
                lst预览产生随机数用.Clear();

                if (读取设置从dat文件(ref 配置参数, dat文件路径) == false)
                {
                    return (false);
                }

                #region 生成header2
                DataGridViewTextBoxColumn texColumn = new DataGridViewTextBoxColumn();
                texColumn.HeaderText = "时间";
                texColumn.Name = "dgv_时间";
                texColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
                texColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
                texColumn.Width = 170;
                texColumn.Frozen = true;
                fmMain.dgw预览.Columns.Add(texColumn);
                // The empty decimal-place field of this placeholder is never read, because the
                // fill loop handles column 0 separately.
                lst预览产生随机数用.Add(new 详细参数_预览产生随机数用("", "dgv_时间", "", "",""));

                for (int i = 0; i < 配置参数.all单个从机.Count; i++)
                {
                    AppendRichbox_COM("序号: " + 配置参数.all单个从机[i].序号 + Environment.NewLine);
                    AppendRichbox_COM("    从机地址: " + 配置参数.all单个从机[i].从机地址 + Environment.NewLine);
                    AppendRichbox_COM("    起始地址: " + 配置参数.all单个从机[i].起始地址 + Environment.NewLine);
                    AppendRichbox_COM("    寄存器数量: " + 配置参数.all单个从机[i].寄存器数量 + Environment.NewLine);
                    AppendRichbox_COM("    功能码: " + 配置参数.all单个从机[i].功能码 + Environment.NewLine);
                    AppendRichbox_COM("    读取设备超时时间: " + 配置参数.all单个从机[i].读取设备超时时间 + Environment.NewLine);

                    int n数据列名称数量 = 0;
                    StringBuilder sb数据列名称 = new StringBuilder();
                    sb数据列名称.Clear();
                    for (int j = 0; j < 配置参数.all单个从机[i].all从机参数.Count; j++)
                    {
                        if (配置参数.all单个从机[i].all从机参数[j].数据列名称.Trim() != "" && 配置参数.all单个从机[i].all从机参数[j].数据列名称.Trim() != "---")
                        {
                            DataGridViewTextBoxColumn texColumn单个从机的参数 = new DataGridViewTextBoxColumn();
                            texColumn单个从机的参数.HeaderText = 配置参数.all单个从机[i].all从机参数[j].数据列名称.Trim();
                            // Names combine the detail index j, the column name and the slave
                            // index i. For example, j = 2, name "T", i = 1 gives "dgv_2_T序号_1", so
                            // two slaves using the same title still get different column names.
                            texColumn单个从机的参数.Name = "dgv_" + j.ToString() + "_" + 配置参数.all单个从机[i].all从机参数[j].数据列名称.Trim() + "序号_" + i.ToString();
                            texColumn单个从机的参数.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                            texColumn单个从机的参数.SortMode = DataGridViewColumnSortMode.NotSortable;
                            n数据列名称数量++;
                            sb数据列名称.Append(配置参数.all单个从机[i].all从机参数[j].数据列名称.Trim() + ",");

                            fmMain.dgw预览.Columns.Add(texColumn单个从机的参数);
                            // The prefix and suffix are passed untrimmed here, unlike in the two
                            // grid-based previews, so any spaces around them appear in the cells.
                            lst预览产生随机数用.Add(new 详细参数_预览产生随机数用( 配置参数.all单个从机[i].all从机参数[j].数据类型.Trim(), "dgv_"+j.ToString()+"_"+ 配置参数.all单个从机[i].all从机参数[j].数据列名称.Trim() + "序号_" + i.ToString(), 配置参数.all单个从机[i].all从机参数[j].小数位数.Trim(),
                                配置参数.all单个从机[i].all从机参数[j].数据前缀, 配置参数.all单个从机[i].all从机参数[j].数据后缀));
                        }
                    }
                    AppendRichbox_COM("    数据列名称数量: " + n数据列名称数量.ToString() + Environment.NewLine);
                    AppendRichbox_COM("    数据列名称: " + sb数据列名称.ToString() + Environment.NewLine);
                }
                #endregion

                #region 某列随机，某列相同

                // A fixed 22 rows are added. Each time cell reads DateTime.Now separately, so the
                // timestamps differ only by build time, down to milliseconds. Every other cell
                // gets prefix + a random number in 10 to 100 + suffix.
                for (int i = 0; i < 22; i++)
                {
                    fmMain.dgw预览.Rows.Add();

                    for (int j = 0; j < fmMain.dgw预览.Columns.Count; j++)
                    {
                        if (j == 0)
                        {
                            fmMain.dgw预览.Rows[i].Cells[j].Value = "[" + DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss.fff") + "]";
                        }
                        else
                        {
                            string 小数位数 = lst预览产生随机数用[j].小数位数;
                            if (小数位数 != "" )
                            {
                                // For example, 小数位数 "2" gives the format "#0.00", so 37.5 prints
                                // as "37.50". Non-numeric text makes int.Parse throw, and a
                                // negative value makes PadRight throw; either aborts the whole
                                // preview through the outer catch.
                                string 格式化类型 = "#0." + "".PadRight(int.Parse(小数位数), '0');
                                fmMain.dgw预览.Rows[i].Cells[j].Value = lst预览产生随机数用[j].数据前缀 + GetRandomNumber(10, 100, int.Parse(小数位数)).ToString(格式化类型) + lst预览产生随机数用[j].数据后缀;
                            }
                            else
                            {
                                // With no decimal setting the value is rounded to whole numbers
                                // and printed with default ToString, e.g. "42".
                                fmMain.dgw预览.Rows[i].Cells[j].Value = lst预览产生随机数用[j].数据前缀 + GetRandomNumber(10, 100, 0).ToString() + lst预览产生随机数用[j].数据后缀;
                            }
                        }
                    }
                }
                #endregion

                #region 必须要加，否则出现datagridview卡顿

                fmMain.dgw预览.Font = new System.Drawing.Font("新宋体", 9);
                fmMain.dgw预览.RowsDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;     //整体内容
                fmMain.dgw预览.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;     //列头内容
                fmMain.dgw预览.RowsDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;     //整行内容
                fmMain.dgw预览.AllowUserToResizeColumns = true;      //虽然不会触发界面发生resize，但更啥都没有区别，只是允许不相关的列发生Size了
                fmMain.dgw预览.AllowUserToResizeRows = false;               //不允许行发生Resize
                fmMain.dgw预览.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;  //禁止设置表头的行高
                // RowTemplate applies only to rows added after this point, so the 22 rows already
                // filled keep their existing height.
                fmMain.dgw预览.RowTemplate.Height = 25;
                
                fmMain.dgw预览.Update();
                fmMain.dgw预览.ClearSelection();
                #endregion

                AppendRichbox_COM("INFO ---> 读取参数文件到预览界面成功: " + dat文件路径 + 返回当前日期时间() + Environment.NewLine);

                return (true);
            }
            catch (Exception e)
            {
                AppendRichbox_COM("Error ---> 读取参数文件到预览界面发生异常: " + e.Message + 返回当前日期时间() + Environment.NewLine);
                MessageBox.Show("读取参数文件到预览界面发生异常:" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return (false);
            }
        }

        /// <summary>
        /// Opens a modal preview for one slave, read from the grids rather than a file. index
        /// selects the dgv_从机 row whose settings are logged and gives the suffix for column names.
        /// 序号所在起始行 to 序号所在终止行, inclusive, select the detail rows, and 序号 only appears in the title
        /// and log text. The method returns after the user closes the dialog.
        /// </summary>
        public static bool 读取参数文件到预览界面_单个从机_参数设置(int index, string 序号, int 序号所在起始行, int 序号所在终止行)
        {
            try
            {
                frmPreview fmPreview = new frmPreview();
                fmPreview.StartPosition = FormStartPosition.Manual;
                fmPreview.fmMain = fmMain;
                fmPreview.Text = "预览从机 ---> 序号: " + 序号;
                // Centres the preview on the main form. For example, a main form at X = 100 with
                // width 800 and a preview width of 400 gives X = 100 + 400 - 200 = 300.
                fmPreview.Location = new Point(frmMain.MyMainForm.Location.X + frmMain.MyMainForm.Width / 2 - fmPreview.Width / 2
                    , frmMain.MyMainForm.Location.Y + frmMain.MyMainForm.Height / 2 - fmPreview.Height / 2);

                try
                {
                    fmPreview.dgw预览.Columns.Clear();
                    fmPreview.dgw预览.Rows.Clear();
                    fmPreview.dgw预览.DataSource = null;
                }
                catch (Exception)
                {
                }

                List<详细参数_预览产生随机数用> lst预览产生随机数用 = new List<详细参数_预览产生随机数用>();
                lst预览产生随机数用.Clear();

                DataGridViewTextBoxColumn texColumn = new DataGridViewTextBoxColumn();
                texColumn.HeaderText = "时间";
                texColumn.Name = "dgv_时间";
                texColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
                texColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
                texColumn.Width = 170;
                texColumn.Frozen = true;
                fmPreview.dgw预览.Columns.Add(texColumn);
                lst预览产生随机数用.Add(new 详细参数_预览产生随机数用("", "dgv_时间", "", "", ""));

                AppendRichbox_COM("序号: " + fmMain.dgv_从机.Rows[index].Cells["dgv_序号"].Value.ToString() + Environment.NewLine);
                AppendRichbox_COM("    从机地址: " + fmMain.dgv_从机.Rows[index].Cells["dgv_从机地址"].Value.ToString() + Environment.NewLine);
                AppendRichbox_COM("    起始地址: " + fmMain.dgv_从机.Rows[index].Cells["dgv_起始地址"].Value.ToString() + Environment.NewLine);
                AppendRichbox_COM("    寄存器数量: " + fmMain.dgv_从机.Rows[index].Cells["dgv_寄存器数量"].Value.ToString() + Environment.NewLine);
                AppendRichbox_COM("    功能码: " + fmMain.dgv_从机.Rows[index].Cells["dgv_功能码"].Value.ToString() + Environment.NewLine);
                AppendRichbox_COM("    读取设备超时时间: " + fmMain.dgv_从机.Rows[index].Cells["dgv_读取设备超时时间"].Value.ToString() + Environment.NewLine);

                int n数据列名称数量 = 0;
                StringBuilder sb数据列名称 = new StringBuilder();
                sb数据列名称.Clear();
                int 行数 = 序号所在终止行 - 序号所在起始行 + 1;
                for (int j = 0; j < 行数; j++)
                {
                    // A null name cell throws at ToString here and aborts the whole preview
                    // through the outer catch.
                    if (fmMain.dgv_从机参数.Rows[序号所在起始行+j].Cells["dgv_数据列名称_从机参数"].Value.ToString().Trim() != "" && fmMain.dgv_从机参数.Rows[序号所在起始行 + j].Cells["dgv_数据列名称_从机参数"].Value.ToString().Trim() != "---")
                    {
                        DataGridViewTextBoxColumn texColumn单个从机的参数 = new DataGridViewTextBoxColumn();
                        texColumn单个从机的参数.HeaderText = fmMain.dgv_从机参数.Rows[序号所在起始行 + j].Cells["dgv_数据列名称_从机参数"].Value.ToString().Trim();
                        texColumn单个从机的参数.Name = "dgv_" + j.ToString() + "_" + texColumn单个从机的参数.HeaderText + "序号_" + index.ToString();
                        texColumn单个从机的参数.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                        texColumn单个从机的参数.SortMode = DataGridViewColumnSortMode.NotSortable;
                        n数据列名称数量++;
                        sb数据列名称.Append(texColumn单个从机的参数.HeaderText + ",");

                        fmPreview.dgw预览.Columns.Add(texColumn单个从机的参数);
                        // Unlike the file-based preview, this path trims the prefix and suffix.
                        lst预览产生随机数用.Add(new 详细参数_预览产生随机数用(fmMain.dgv_从机参数.Rows[序号所在起始行 + j].Cells["dgv_数据类型_从机参数"].Value.ToString().Trim(), "dgv_" + j.ToString() + "_" + fmMain.dgv_从机参数.Rows[序号所在起始行 + j].Cells["dgv_数据列名称_从机参数"].Value.ToString().Trim() + "序号_" + index.ToString(),
                            fmMain.dgv_从机参数.Rows[序号所在起始行 + j].Cells["dgv_小数位数_从机参数"].Value.ToString().Trim(),
                            fmMain.dgv_从机参数.Rows[序号所在起始行 + j].Cells["dgv_数据前缀_从机参数"].Value.ToString().Trim(), fmMain.dgv_从机参数.Rows[序号所在起始行 + j].Cells["dgv_数据后缀_从机参数"].Value.ToString().Trim()));
                    }
                }
                AppendRichbox_COM("    数据列名称数量: " + n数据列名称数量.ToString() + Environment.NewLine);
                AppendRichbox_COM("    数据列名称: " + sb数据列名称.ToString() + Environment.NewLine);


                for (int i = 0; i < 22; i++)
                {
                    fmPreview.dgw预览.Rows.Add();

                    for (int j = 0; j < fmPreview.dgw预览.Columns.Count; j++)
                    {
                        if (j == 0)
                        {
                            fmPreview.dgw预览.Rows[i].Cells[j].Value = "[" + DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss.fff") + "]";
                        }
                        else
                        {
                            string 小数位数 = lst预览产生随机数用[j].小数位数;
                            if (小数位数 != "" )
                            {
                                string 格式化类型 = "#0." + "".PadRight(int.Parse(小数位数), '0');
                                fmPreview.dgw预览.Rows[i].Cells[j].Value = lst预览产生随机数用[j].数据前缀 + GetRandomNumber(10, 100, int.Parse(小数位数)).ToString(格式化类型) + lst预览产生随机数用[j].数据后缀;
                            }
                            else
                            {
                                fmPreview.dgw预览.Rows[i].Cells[j].Value = lst预览产生随机数用[j].数据前缀 + GetRandomNumber(10, 100, 0).ToString() + lst预览产生随机数用[j].数据后缀;
                            }
                        }
                    }
                }

                // Widens each data column to 8 pixels per byte of its header in the default code
                // page, but only when that exceeds 100. For example, a 15-byte header gets width
                // 120, and a 10-byte header (80) keeps its default width. Column 0 is skipped and
                // keeps its 170 width.
                if (fmPreview.dgw预览.Columns.Count > 0)
                {
                    for (int Index_Col = 1; Index_Col < fmPreview.dgw预览.Columns.Count; Index_Col++)
                    {
                        byte[] 表头字节 = System.Text.Encoding.Default.GetBytes(fmPreview.dgw预览.Columns[Index_Col].HeaderText);
                        if ((表头字节.Length * 8) > 100)
                        {
                            fmPreview.dgw预览.Columns[Index_Col].Width = (表头字节.Length * 8);
                        }
                    }
                }

                #region 必须要加，否则出现datagridview卡顿
                fmPreview.dgw预览.Font = new Font("新宋体", 9);
                fmPreview.dgw预览.RowsDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;     //整体内容
                fmPreview.dgw预览.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;     //列头内容
                fmPreview.dgw预览.RowsDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;     //整行内容
                fmPreview.dgw预览.AllowUserToResizeColumns = true;      //虽然不会触发界面发生resize，但更啥都没有区别，只是允许不相关的列发生Size了
                fmPreview.dgw预览.AllowUserToResizeRows = false;               //不允许行发生Resize
                fmPreview.dgw预览.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;  //禁止设置表头的行高
                fmPreview.dgw预览.RowTemplate.Height = 25;

                fmPreview.dgw预览.Update();
                fmPreview.dgw预览.ClearSelection();
                #endregion

                // ShowDialog blocks until the preview closes. The form is disposed only after
                // that, and only then is the success line logged.
                fmPreview.ShowDialog();
                fmPreview.Dispose();

                AppendRichbox_COM("INFO ---> 预览从机: " + 序号 + ",到界面成功." + 返回当前日期时间() + Environment.NewLine);

                return (true);
            }
            catch (Exception e)
            {
                AppendRichbox_COM("Error ---> 预览从机: " + 序号 + ",到界面发生异常: " + e.Message + 返回当前日期时间() + Environment.NewLine);
                MessageBox.Show("预览从机: " + 序号 + ",到界面发生异常:" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return (false);
            }
        }

        /// <summary>
        /// Previews every slave currently in dgv_从机 in one modal window. For each row it finds the
        /// detail block from the trimmed 序号 and adds that block's named columns. If any slave's
        /// lookup fails, the form is disposed and false is returned before anything is shown.
        /// Otherwise it fills, sizes and shows the window in the same way as the single-slave
        /// preview.
        /// </summary>
        public static bool 读取参数文件到预览界面_全部从机_参数设置()
        {
            try
            {
                frmPreview fmPreview = new frmPreview();
                fmPreview.StartPosition = FormStartPosition.Manual;
                fmPreview.fmMain = fmMain;
                fmPreview.Text = "预览从机 ---> 全部从机";
                fmPreview.Location = new Point(frmMain.MyMainForm.Location.X + frmMain.MyMainForm.Width / 2 - fmPreview.Width / 2
                    , frmMain.MyMainForm.Location.Y + frmMain.MyMainForm.Height / 2 - fmPreview.Height / 2);

                try
                {
                    fmPreview.dgw预览.Columns.Clear();
                    fmPreview.dgw预览.Rows.Clear();
                    fmPreview.dgw预览.DataSource = null;
                }
                catch (Exception)
                {
                }

                List<详细参数_预览产生随机数用> lst预览产生随机数用 = new List<详细参数_预览产生随机数用>();
                lst预览产生随机数用.Clear();

                DataGridViewTextBoxColumn texColumn = new DataGridViewTextBoxColumn();
                texColumn.HeaderText = "时间";
                texColumn.Name = "dgv_时间";
                texColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
                texColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
                texColumn.Width = 170;
                texColumn.Frozen = true;
                fmPreview.dgw预览.Columns.Add(texColumn);
                lst预览产生随机数用.Add(new 详细参数_预览产生随机数用("", "dgv_时间", "", "", ""));


                for (int i = 0; i < fmMain.dgv_从机.Rows.Count; i++)
                {
                    AppendRichbox_COM("序号: " + fmMain.dgv_从机.Rows[i].Cells["dgv_序号"].Value.ToString() + Environment.NewLine);
                    AppendRichbox_COM("    从机地址: " + fmMain.dgv_从机.Rows[i].Cells["dgv_从机地址"].Value.ToString() + Environment.NewLine);
                    AppendRichbox_COM("    起始地址: " + fmMain.dgv_从机.Rows[i].Cells["dgv_起始地址"].Value.ToString() + Environment.NewLine);
                    AppendRichbox_COM("    寄存器数量: " + fmMain.dgv_从机.Rows[i].Cells["dgv_寄存器数量"].Value.ToString() + Environment.NewLine);
                    AppendRichbox_COM("    功能码: " + fmMain.dgv_从机.Rows[i].Cells["dgv_功能码"].Value.ToString() + Environment.NewLine);
                    AppendRichbox_COM("    读取设备超时时间: " + fmMain.dgv_从机.Rows[i].Cells["dgv_读取设备超时时间"].Value.ToString() + Environment.NewLine);
                    
                    int n数据列名称数量 = 0;
                    StringBuilder sb数据列名称 = new StringBuilder();
                    sb数据列名称.Clear();


                    bool bIs存在 = false;
                    int n起始行 = -1;
                    int n中止行 = -1;
                    string str序号 = fmMain.dgv_从机.Rows[i].Cells["dgv_序号"].Value.ToString().Trim();
                    // A false return and a missing or negative range (checked below) show the same
                    // message, so the user cannot tell the two cases apart.
                    if (fmMain.取得序号的起始中止行(str序号, out bIs存在, out n起始行, out n中止行) == false)
                    {
                        MessageBox.Show("当前从机序号: " + str序号 + " 的参数不存在无法预览.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        fmPreview.Dispose();
                        fmPreview = null;
                        return (false);
                    }

                    if (bIs存在 == false || n起始行 < 0 || n中止行 < 0)
                    {
                        MessageBox.Show("当前从机序号: " + str序号 + " 的参数不存在无法预览.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        fmPreview.Dispose();
                        fmPreview = null;
                        return (false);
                    }

                    int 行数 = n中止行 - n起始行 + 1;

                    for (int j = 0; j < 行数; j++)
                    {
                        if (fmMain.dgv_从机参数.Rows[n起始行 + j].Cells["dgv_数据列名称_从机参数"].Value.ToString().Trim() != "" && fmMain.dgv_从机参数.Rows[n起始行 + j].Cells["dgv_数据列名称_从机参数"].Value.ToString().Trim() != "---")
                        {
                            DataGridViewTextBoxColumn texColumn单个从机的参数 = new DataGridViewTextBoxColumn();
                            texColumn单个从机的参数.HeaderText = fmMain.dgv_从机参数.Rows[n起始行 + j].Cells["dgv_数据列名称_从机参数"].Value.ToString().Trim();
                            // j restarts at 0 for every slave, so the row index i is what keeps
                            // names from different slaves distinct, e.g. "dgv_0_T序号_0" and
                            // "dgv_0_T序号_1".
                            texColumn单个从机的参数.Name = "dgv_" + j.ToString() + "_" + texColumn单个从机的参数.HeaderText + "序号_" + i.ToString();
                            texColumn单个从机的参数.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                            texColumn单个从机的参数.SortMode = DataGridViewColumnSortMode.NotSortable;
                            n数据列名称数量++;
                            sb数据列名称.Append(texColumn单个从机的参数.HeaderText + ",");

                            fmPreview.dgw预览.Columns.Add(texColumn单个从机的参数);
                            lst预览产生随机数用.Add(new 详细参数_预览产生随机数用(fmMain.dgv_从机参数.Rows[n起始行 + j].Cells["dgv_数据类型_从机参数"].Value.ToString().Trim(), "dgv_" + j.ToString() + "_" + texColumn单个从机的参数.HeaderText +  "序号_" + i.ToString(),
                                fmMain.dgv_从机参数.Rows[n起始行 + j].Cells["dgv_小数位数_从机参数"].Value.ToString().Trim(), fmMain.dgv_从机参数.Rows[n起始行 + j].Cells["dgv_数据前缀_从机参数"].Value.ToString().Trim()
                                , fmMain.dgv_从机参数.Rows[n起始行 + j].Cells["dgv_数据后缀_从机参数"].Value.ToString().Trim()));

                        }
                    }
                    AppendRichbox_COM("    数据列名称数量: " + n数据列名称数量.ToString() + Environment.NewLine);
                    AppendRichbox_COM("    数据列名称: " + sb数据列名称.ToString() + Environment.NewLine);
                }

                for (int i = 0; i < 22; i++)
                {
                    fmPreview.dgw预览.Rows.Add();

                    for (int j = 0; j < fmPreview.dgw预览.Columns.Count; j++)
                    {
                        if (j == 0)
                        {
                            fmPreview.dgw预览.Rows[i].Cells[j].Value = "[" + DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss.fff") + "]";
                        }
                        else
                        {
                            string 小数位数 = lst预览产生随机数用[j].小数位数;
                            if (小数位数 != "")
                            {
                                string 格式化类型 = "#0." + "".PadRight(int.Parse(小数位数), '0');
                                fmPreview.dgw预览.Rows[i].Cells[j].Value = lst预览产生随机数用[j].数据前缀 + GetRandomNumber(10, 100, int.Parse(小数位数)).ToString(格式化类型) + lst预览产生随机数用[j].数据后缀;
                            }
                            else
                            {
                                fmPreview.dgw预览.Rows[i].Cells[j].Value = lst预览产生随机数用[j].数据前缀 + GetRandomNumber(10, 100, 0).ToString() + lst预览产生随机数用[j].数据后缀;
                            }
                        }
                    }
                }

                // Same width rule as in the single-slave preview: 8 pixels per header byte,
                // applied only above 100, and the time column is skipped.
                if (fmPreview.dgw预览.Columns.Count > 0)
                {
                    for (int Index_Col = 1; Index_Col < fmPreview.dgw预览.Columns.Count; Index_Col++)
                    {
                        byte[] 表头字节 = System.Text.Encoding.Default.GetBytes(fmPreview.dgw预览.Columns[Index_Col].HeaderText);
                        if ((表头字节.Length * 8) > 100)
                        {
                            fmPreview.dgw预览.Columns[Index_Col].Width = (表头字节.Length * 8);
                        }
                    }
                }

                #region 必须要加，否则出现datagridview卡顿
                fmPreview.dgw预览.Font = new Font("新宋体", 9);
                fmPreview.dgw预览.RowsDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;     //整体内容
                fmPreview.dgw预览.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;     //列头内容
                fmPreview.dgw预览.RowsDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;     //整行内容
                fmPreview.dgw预览.AllowUserToResizeColumns = true;      //虽然不会触发界面发生resize，但更啥都没有区别，只是允许不相关的列发生Size了
                fmPreview.dgw预览.AllowUserToResizeRows = false;               //不允许行发生Resize
                fmPreview.dgw预览.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;  //禁止设置表头的行高
                fmPreview.dgw预览.RowTemplate.Height = 25;

                fmPreview.dgw预览.Update();
                fmPreview.dgw预览.ClearSelection();
                #endregion

                fmPreview.ShowDialog();
                fmPreview.Dispose();

                AppendRichbox_COM("INFO ---> 预览所有从机到界面成功." + 返回当前日期时间() + Environment.NewLine);

                return (true);
            }
            catch (Exception e)
            {
                AppendRichbox_COM("Error ---> 预览所有从机到界面发生异常: " + e.Message + 返回当前日期时间() + Environment.NewLine);
                MessageBox.Show("预览所有从机到界面发生异常:" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return (false);
            }
        }

        // One generator for all calls: generators seeded from the clock within one tick would
        // give neighbouring cells identical numbers.
        private static Random random = new Random();

        /// <summary>
        /// Scales NextDouble, which lies in [0, 1), to [minimum, maximum), then rounds to Len
        /// decimals with Math.Round's default to-even rule. For example, 0.25 with 10 and 100 gives
        /// 32.5, and Len 0 rounds that to 32. Rounding can reach maximum, e.g. 99.7 with Len 0
        /// gives 100. A Len below 0 or above 15 makes Math.Round throw.
        /// </summary>
        public static double GetRandomNumber(double minimum, double maximum, int Len)
        {
            var a = (random.NextDouble()) * (maximum - minimum) + minimum;
            a = Math.Round(a, Len);

            return (a);
        }

        /// <summary>
        /// When called from a thread other than the one that owns RT, it wraps itself in the
        /// AppendRich delegate and runs again on RT's thread through Invoke, which waits for
        /// completion. On RT's own thread it appends the text and scrolls to the caret. Empty text
        /// is skipped, and text must not be null because ToString is called on it.
        /// </summary>
        public static void AppendRichbox_COM(Object text)
        {
            if (RT.InvokeRequired)
            {
                AppendRich dl = new AppendRich(AppendRichbox_COM);
                RT.Invoke(dl, new Object[] { text });
            }
            else
            {
                if (string.IsNullOrEmpty(text.ToString()) == false)
                {
                    RT.AppendText(text.ToString());
                    RT.ScrollToCaret();
                }
            }
        }

        /// <summary>
        /// Returns an empty string. Every log line ends with this value, so no date or time text is
        /// added to them.
        /// </summary>
        private static string 返回当前日期时间()
        {
            return ("");
        }
    }

    
}
