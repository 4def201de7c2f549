/*
 * Static helpers used by the forms: the program directory, a wait that keeps the window
 * responsive, and character checks for decimal, hexadecimal and file-name input.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace 数据记录仪配置工具
{
    /// <summary>
    /// 公共函数: 程序目录、等待、字符判断
    /// </summary>
    public static class csInit
    {
        /// <summary>
        /// 程序所在目录(末尾带分隔符)
        /// </summary>
        public static string CurrentDir = Path.GetDirectoryName(typeof(csInit).Assembly.Location) + Path.DirectorySeparatorChar;

        #region 等待时间
        /// <summary>
        /// 等待指定的时间,等待中处理界面消息
        /// </summary>
        /// <param name="需要等待的时间">单位(秒)</param>
        public static void Pause(float 需要等待的时间)
        {
            // The deadline is taken from the wall clock, and a zero or negative time returns at
            // once.
            DateTime dt = DateTime.Now.AddSeconds(需要等待的时间);
            while (DateTime.Now < dt)
            {
                // Pumping messages on every pass lets the window repaint and handle input while
                // the caller waits.
                Application.DoEvents();
            }
        }
        #endregion

        #region 字符判断
        /// <summary>
        /// 是否为十进制数字(不能为空)
        /// </summary>
        public static bool IsDigital(string str)
        {
            if (string.IsNullOrEmpty(str))
                return false;
            foreach (char c in str)
            {
                // Only ASCII 0 to 9 pass, so "-5", " 5" and "1.5" all return false.
                if (c < '0' || c > '9')
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 是否为十六进制数字(不能为空)
        /// </summary>
        public static bool IsHex(string str)
        {
            if (string.IsNullOrEmpty(str))
                return false;
            foreach (char c in str)
            {
                // Accepts 0-9, a-f and A-F only, so a "0x" prefix fails.
                if (!Uri.IsHexDigit(c))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 不含文件名不允许的字符时返回true
        /// </summary>
        public static bool IsLegalCharacter(string str)
        {
            // The explicit list is rejected whatever the platform's invalid-name set contains.
            return str.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && str.IndexOfAny(new char[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }) < 0;
        }
        #endregion
    }
}
