/*
 * Computes and checks a 16-bit CRC over bytes written as space-separated hex text.
 * Get_CRC16_string and 校验CRC16 parse the text with GetByteArray and hand the bytes to CRC16_C,
 * which returns the two CRC bytes as hex text. Bad input gives an empty string, null or false
 * rather than an exception, except in 反转字符串.
 */
namespace 数据记录仪配置工具
{
    using System;
    using System.Collections.Generic;

    internal static class cls_CRC16
    {
        /// <summary>
        /// 输入16进制字符串，计算出它的CRC16
        /// </summary>
        public static string Get_CRC16_string(string s, bool 高位在前 = false)
        {
            // Bad hex makes GetByteArray return null, and CRC16_C turns null into "", so this
            // catch only handles a null s.
            try
            {
                return CRC16_C(GetByteArray(s.Trim(), ' '), 高位在前);
            }
            catch(Exception )
            {
                return "";
            }
        }//-------Get_CRC16_string函数结束--------------------------


        public static string CRC16_C(byte[] data, bool 高位在前 = false)
        {
            try
            {
                // The two bytes form one 16-bit register, with bytCRCLo as its high half and
                // bytCRCHi as its low half. Starting at FFFF, XORing each byte into the low half
                // and XORing A001 whenever a 1 bit shifts out is the CRC-16 used by Modbus RTU.
                byte bytCRCHi = 0xFF;
                byte bytCRCLo = 0xFF;

                byte bytCRCHiconst = 0x01;//上边两个变量带const
                byte bytCRCLoconst = 0xA0;
                byte tan;

                foreach (byte code in data)
                {
                    bytCRCHi ^= code;  //高位
                    for (int count = 0; count <= 7; count++)
                    {
                        int tan1 = bytCRCLo;
                        tan = bytCRCHi;

                        bytCRCLo >>= 1;
                        bytCRCHi >>= 1;

                        if ((tan1 & 0x01) == 0x01)
                            bytCRCHi |= 0x80;

                        if ((tan & 0x01) == 0x01)
                        {
                            bytCRCLo ^= bytCRCLoconst;
                            bytCRCHi ^= bytCRCHiconst;
                        }
                    }
                }

                // By default the low CRC byte comes first. Empty data gives "FF FF", and null data
                // is caught and gives "".
                if (高位在前 == true)
                    return bytCRCLo.ToString("X2") + " " + bytCRCHi.ToString("X2");
                else
                    return bytCRCHi.ToString("X2") + " " + bytCRCLo.ToString("X2");
            }
            catch (Exception)
            {
                return "";
            }
        }

        public static byte[] GetByteArray(string shex, char Split_Char)//用Split_Char分割字符串，并存入一个数组中
        {
            try
            {
                string[] asHexStrings = shex.Split(Split_Char); //用char分割字符串,存在hex字符串数组中
                List<byte> bytelist = new List<byte>();
                foreach (string digit in asHexStrings)
                {
                    // A piece that is not a hex byte throws and makes the whole result null. That
                    // includes a value above FF and the empty piece left by two adjacent
                    // separators.
                    bytelist.Add(System.Convert.ToByte(digit, 16));
                }
                return bytelist.ToArray();
            }
            catch (Exception)
            {
                return null;
            }
        }

        //转置字符串
        public static string 反转字符串(string original)
        {
            char[] arr = original.ToCharArray();
            Array.Reverse(arr);
            return new string(arr);
        }


        public static bool 校验CRC16(string HEX字符串)
        {
            try
            {
                // The input must end in exactly the two CRC bytes, written "XX YY" in uppercase,
                // low byte first, with no trailing space, because the check is a plain string
                // match. Input shorter than five characters throws and yields false.
                string 校验码 = HEX字符串.Substring(HEX字符串.Length - 5).Trim();
                
                string 要校验的内容 = HEX字符串.Substring(0, HEX字符串.Length - 5).Trim();
                string CRC16的结果 = CRC16_C(GetByteArray(要校验的内容, ' '), false);
                
                if (CRC16的结果 != 校验码)
                    return false;
                else
                    return true;
            }
            catch(Exception )
            {
                return false;
            }
        }
 }
}
