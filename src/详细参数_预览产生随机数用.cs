/*
 * Carries five of 单个从机详细参数's fields, all of which must be supplied together through the only
 * constructor.
 */
using System;
using System.Windows.Forms;

namespace 数据记录仪配置工具
{
    public class 详细参数_预览产生随机数用
    {
        public String 数据类型 = "";
        public String 数据列名称 = "";
        public String 小数位数 = "";
        public String 数据前缀 = "";
        public String 数据后缀 = "";

        public 详细参数_预览产生随机数用(String 数据类型, String 数据列名称, String 小数位数,String 数据前缀,String 数据后缀)
        {
            this.数据类型 = 数据类型;
            this.数据列名称 = 数据列名称;
            this.小数位数 = 小数位数;
            this.数据前缀 = 数据前缀;
            this.数据后缀 = 数据后缀;
        }
    }
}
