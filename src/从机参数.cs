/*
 * Holds one configuration record as public text fields and a list of 单个从机详细参数 entries. Nothing
 * here validates or converts the values, so numeric-looking settings stay as strings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace 数据记录仪配置工具
{
    public class 从机参数
    {
        public bool 序号是否存在 = false;
        public bool 是否取消 = true;


        public String 序号 = "";
        public int 序号所在起始行 = -1;//-1表示程序一开始就无效的值
        public int 序号所在终止行 = -1;//-1表示程序一开始就无效的值
        public String Keep1 = "";
        public String Keep2 = "";
        public String Keep3 = "";
        public String Keep4 = "";
        public String Keep5 = "";
        public String 从机地址 = "";
        public String 功能码 = "";
        public String 起始地址 = "";
        public String 寄存器数量 = "";
        public String 读取设备超时时间 = "";
        public String 读取数量 = "";
        public String 结构体偏移地址 = "";

        /// <summary>
        /// Starts as an empty list rather than null, so entries can be added straight away;
        /// 系统参数.all单个从机 holds instances of this class.
        /// </summary>
        public List<单个从机详细参数> all从机参数 = new List<单个从机详细参数>();
        public 从机参数()
        {
        }
    }
}
