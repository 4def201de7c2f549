/*
 * Holds the top-level settings as strings with preset defaults, plus all单个从机, which nests a 从机参数
 * list whose items each carry their own all从机参数 list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace 数据记录仪配置工具
{
    public class 系统参数
    {
        public String Keep1 = "";
        public String Keep2 = "";
        public String Keep3 = "";
        public String Keep4 = "";
        public String Keep5 = "";

        public String 波特率 = "9600";
        public String 停止位 = "1";
        public String 校验方式 = "无校验";

        public String 文件格式 = "CSV";
        
        public String 文件新建方式 = "0";
        public String 文件名的前缀 = "";
            public String 记录频率间隔_ms = "0";//记录文件的频率间隔
        public String 是否使能蜂鸣器 = "Y";//蜂鸣器警报功能


            public String 配置信息版本号 = "1.0.0";
            /// <summary>
            /// Kept as text apart from all单个从机, so nothing here keeps it equal to that list's
            /// Count.
            /// </summary>
            public String 设备数量 = "";
            public String 结构体偏移地址 = "";

        public List<从机参数> all单个从机 = new List<从机参数>();
        public 系统参数()
        {
        }
    }
}
