/*
 * Stores one entry of 从机参数.all从机参数 as public strings. The parameterless constructor leaves every
 * field empty. The ten-argument constructor fills every field except Keep1 to Keep5, which stay
 * empty.
 */
using System;
using System.Windows.Forms;

namespace 数据记录仪配置工具
{
    public class 单个从机详细参数
    {
        public String Keep1 = "";
        public String Keep2 = "";
        public String Keep3 = "";
        public String Keep4 = "";
        public String Keep5 = "";
        public String 起始地址 = "";
        public String 数据类型 = "";
        public String 数据列名称 = "";
        public String 数据大小端选择 = "";
        public String 高低字节交换 = "";
        public String 记录格式 = "";
        public String 小数位数 = "";
        public String 数据格式化宽度 = "";
        public String 数据前缀 = "";
        public String 数据后缀 = "";

        public 单个从机详细参数()
        {
        }
        /// <summary>
        /// Arguments are stored exactly as given, with no checks or trimming. A null argument
        /// therefore replaces that field's empty-string default with null.
        /// </summary>
        public 单个从机详细参数(String 起始地址, String 数据类型, String 数据列名称, String 数据大小端选择, String 高低字节交换, String 记录格式, String 小数位数, String 数据格式化宽度,String 数据前缀,String 数据后缀)
        {
            this.起始地址 = 起始地址;
            this.数据类型 = 数据类型;
            this.数据列名称 = 数据列名称;
            this.数据大小端选择 = 数据大小端选择;
            this.高低字节交换 = 高低字节交换;
            this.记录格式 = 记录格式;
            this.小数位数 = 小数位数;
            this.数据格式化宽度 = 数据格式化宽度;
            this.数据前缀 = 数据前缀;
            this.数据后缀 = 数据后缀;
        }
    }
}
