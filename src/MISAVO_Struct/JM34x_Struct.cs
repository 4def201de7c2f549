/*
 * Builds a flat binary image of a device configuration: a fixed header, then up to ten
 * register-read records, then each record's data-item entries. Every multi-byte integer is written
 * little-endian through U32_To_Bytes. Callers add records with SysConfig.AddRegData, fill in the
 * public fields, then call To_Bytes. To_Bytes computes each record's RegData_Offset before that
 * record is serialized, so the offsets point at where its data items land in the same buffer.
 */
using MISAVO_Struct;
using System;
using System.Collections.Generic;

namespace MISAVO_Struct
{
    public class JM34x_Struct
    {
        public SysConfig_Def SysConfig;
        /// <summary>
        /// Upper bound on register-read records; AddRegData returns -1 once RegRead_Count reaches
        /// it.
        /// </summary>
        public static readonly int MAX_READ_CNT = 10;
        /// <summary>
        /// The RegRead array starts as ten null slots, and AddRegData is what fills them in order.
        /// </summary>
        public JM34x_Struct()
        {
            SysConfig = new SysConfig_Def();

            SysConfig.RegRead = new RegRead_Def[MAX_READ_CNT];
        }

        /// <summary>
        /// Least significant byte first, so 0x12345678 becomes 78 56 34 12.
        /// </summary>
        public static byte[] U32_To_Bytes(UInt32 data)
        {
            byte[] res = new byte[4] { (byte)data, (byte)(data>>8), (byte)(data >> 16), (byte)(data >> 24) };
            return res;

        }
      
     

        /// <summary>
        /// Layout is header (104 bytes), then RegRead_Count records of 48 bytes, then all data
        /// items of 92 bytes each, grouped by record in record order.
        /// </summary>
        public byte[] To_Bytes()
        {
            byte[] tempbuf;
            UInt32 DataCnt = 0;
            List<byte[]> ByteList = new List<byte[]>();
            ByteList.Add(SysConfig.ToBytes());

            for (int i = 0; i < this.SysConfig.RegRead_Count; i++)
            {
                // Offset = header size + all record headers + items of earlier records; e.g. with
                // two records holding 3 and 2 items, record 0 gets 104+2*48+0 = 200 and record 1
                // gets 200+3*92 = 476.
                SysConfig.RegRead[i].RegData_Offset = 0;
                SysConfig.RegRead[i].RegData_Offset += SysConfig.BytesCnt;
                SysConfig.RegRead[i].RegData_Offset += SysConfig.RegRead_Count * SysConfig.RegRead[i].BytesCnt;
                SysConfig.RegRead[i].RegData_Offset += new RegData_Def().BytesCnt * DataCnt;
                // DataCnt holds the running item total of the records already handled, so it must
                // be added after this record's offset is set.
                DataCnt += SysConfig.RegRead[i].RegData_Count;
                ByteList.Add(this.SysConfig.RegRead[i].ToBytes());
            }
            // Items are appended in the same record order the offsets assumed; reordering this
            // loop would make the stored offsets wrong.
            for (int j = 0; j < this.SysConfig.RegRead_Count; j++)
            {
                for (int l = 0; l < SysConfig.RegRead[j].RegData_Count; l++)
                {
                    ByteList.Add(this.SysConfig.RegRead[j].RegData[l].ToBytes());
                }

            }
            int length = 0;
            // Sums the piece lengths so the output is allocated once; the two-record example gives
            // 104+96+5*92 = 660 bytes.
            for (int len = 0; len < ByteList.Count; len++)
            {
                length += ByteList[len].Length;
            }
            tempbuf = new byte[length];
            int tempLen = 0;
            // Copies each piece in list order, advancing tempLen so the pieces sit back to back
            // with no padding.
            for (int w = 0; w < ByteList.Count; w++)
            {
                ByteList[w].CopyTo(tempbuf, tempLen);
                tempLen += ByteList[w].Length;
            }

            return tempbuf;

        }
        /// <summary>
        /// Header block: fourteen 32-bit values plus two fixed byte arrays, serialized in
        /// declaration order.
        /// </summary>
        public  class SysConfig_Def
        {
            public UInt32 Keep1;
            public UInt32 Keep2;
            public UInt32 Keep3;
            public UInt32 Keep4;
            public UInt32 Keep5;
            public UInt32 Baud;
            public UInt32 Stop;
            public UInt32 Parity;
            public UInt32 File_Format;
            public UInt32 File_Creat;
            /// <summary>
            /// ToBytes copies exactly 32 bytes from here, so a replacement array must be at least
            /// that long or Array.Copy throws.
            /// </summary>
            public byte[] FileName_Head = new byte[32];
            public UInt32 Delay_Time;
            public UInt32 Beep_En;
            /// <summary>
            /// Likewise copied as exactly 16 bytes.
            /// </summary>
            public byte[] SysConfig_Ver = new byte[16];
            public UInt32 RegRead_Count;
            public UInt32 RegRead_Offset;
            public RegRead_Def[] RegRead;
            /// <summary>
            /// 14 four-byte values + 32 + 16 = 104; To_Bytes also uses this as the start of the
            /// record area.
            /// </summary>
            public readonly UInt32 BytesCnt= 14*4+32+16; //104;



            /// <summary>
            /// On success the new record gets DataCnt fresh items and takes the next free slot; a
            /// negative DataCnt makes the item array allocation throw.
            /// </summary>
            public int AddRegData(int DataCnt)
            {
                if(this.RegRead_Count<JM34x_Struct.MAX_READ_CNT)
                   this.RegRead[this.RegRead_Count++] = new RegRead_Def(DataCnt);
                else
                {
                    return -1;
                }
                return 0;
            }
            public byte[] ToBytes()
            {
                byte[] bytes = new byte[this.BytesCnt];
                int i = 0;


 
                Array.Copy(U32_To_Bytes(this.Keep1), 0, bytes, i, 4);
                i += 4;
                Array.Copy(U32_To_Bytes(this.Keep2), 0, bytes, i, 4);
                i += 4;
                Array.Copy(U32_To_Bytes(this.Keep3), 0, bytes, i, 4);
                i += 4;
                Array.Copy(U32_To_Bytes(this.Keep4), 0, bytes, i, 4);
                i += 4;
                Array.Copy(U32_To_Bytes(this.Keep5), 0, bytes, i, 4);
                i += 4;
                Array.Copy(U32_To_Bytes(this.Baud), 0, bytes, i, 4);
                i += 4;
                Array.Copy(U32_To_Bytes(this.Stop), 0, bytes, i, 4);
                i += 4;
                Array.Copy(U32_To_Bytes(this.Parity), 0, bytes, i, 4);
                i += 4;
                Array.Copy(U32_To_Bytes(this.File_Format), 0, bytes, i, 4);
                i += 4;
                Array.Copy(U32_To_Bytes(this.File_Creat), 0, bytes, i, 4);
                i += 4;
                Array.Copy(this.FileName_Head, 0, bytes, i, 32);
                i += 32;
                Array.Copy(U32_To_Bytes(this.Delay_Time), 0, bytes, i, 4);
                i += 4;
                Array.Copy(U32_To_Bytes(this.Beep_En), 0, bytes, i, 4);
                i += 4;
                Array.Copy(this.SysConfig_Ver, 0, bytes, i, 16);
                i += 16;
                Array.Copy(U32_To_Bytes(this.RegRead_Count), 0, bytes, i, 4);
                i += 4;
                // Always overwritten with the header size, because records start immediately after
                // the header.
                this.RegRead_Offset = this.BytesCnt;
                Array.Copy(U32_To_Bytes(this.RegRead_Offset), 0, bytes, i, 4);
                i += 4;

              
                return bytes;



            }

        }

        /// <summary>
        /// Per-read record: twelve 32-bit values, 48 bytes, followed in the image by its data
        /// items.
        /// </summary>
        public class RegRead_Def
        {
            //所有读取寄存器的配置项。
            public UInt32 Keep1;
            public UInt32 Keep2;
            public UInt32 Keep3;
            public UInt32 Keep4;
            public UInt32 Keep5;
            public UInt32 Slave_Addr;
            public UInt32 FunNum;
            public UInt32 StartAddr;
            public UInt32 RegCnt;
            public UInt32 Over_Time;

            public UInt32 RegData_Count;
            public UInt32 RegData_Offset;

            public RegData_Def[] RegData;

            public readonly UInt32 BytesCnt = 12 * 4;// 48 ;


            /// <summary>
            /// RegData_Count and the RegData length both come from DataCnt, and every slot gets its
            /// own entry, so To_Bytes never meets a null item.
            /// </summary>
            public RegRead_Def(int DataCnt)
            {
                this.RegData_Count = (uint)DataCnt;
                this.RegData = new RegData_Def[DataCnt];
                for(int i=0;i< DataCnt;i++)
                {
                    this.RegData[i] = new RegData_Def();

                }

            }
            /// <summary>
            /// Field order here is the byte order of the record; RegData_Offset is written as it
            /// stands, so it is only meaningful after JM34x_Struct.To_Bytes has set it.
            /// </summary>
            public byte[] ToBytes()
            {
                byte[] bytes = new byte[this.BytesCnt];
                int i = 0;
     

                Array.Copy(U32_To_Bytes(this.Keep1), 0, bytes, i, 4);
                i += 4;
                Array.Copy(U32_To_Bytes(this.Keep2), 0, bytes, i, 4);
                i += 4;
                Array.Copy(U32_To_Bytes(this.Keep3), 0, bytes, i, 4);
                i += 4;
                Array.Copy(U32_To_Bytes(this.Keep4), 0, bytes, i, 4);
                i += 4;
                Array.Copy(U32_To_Bytes(this.Keep5), 0, bytes, i, 4);
                i += 4;
                Array.Copy(U32_To_Bytes(this.Slave_Addr), 0, bytes, i, 4);
                i += 4;
                Array.Copy(U32_To_Bytes(this.FunNum), 0, bytes, i, 4);
                i += 4;
                Array.Copy(U32_To_Bytes(this.StartAddr), 0, bytes, i, 4);
                i += 4;
                Array.Copy(U32_To_Bytes(this.RegCnt), 0, bytes, i, 4);
                i += 4;
                Array.Copy(U32_To_Bytes(this.Over_Time), 0, bytes, i, 4);
                i += 4;
                Array.Copy(U32_To_Bytes(this.RegData_Count), 0, bytes, i, 4);
                i += 4;
                Array.Copy(U32_To_Bytes(this.RegData_Offset), 0, bytes, i, 4);
                i += 4;
                return bytes;


            }

        }
        /// <summary>
        /// One data item: eleven 32-bit values plus 32-byte Name and two 8-byte affix arrays.
        /// </summary>
        public class RegData_Def
        {
            public UInt32 Keep1;
            public UInt32 Keep2;
            public UInt32 Keep3;
            public UInt32 Keep4;
            public UInt32 Keep5;
            public UInt32 Data_type; //0寄存器 1 软定义
            public byte[] Name=new byte[32];
            public UInt32 IsBigEndian; // 是否是大端。
            public UInt32 Swap; //交换。

            public UInt32 type; //UINT  INT BCD ASCII  FLOAT  HEX
            public UInt32 DecimalPlace;
            public UInt32 DataWidth;//BYTE  =1 CHAR WORD DWORD

            public byte[] Prefix= new byte[8];
            public byte[] Postfix = new byte[8];
            /// <summary>
            /// 11*4 + 32 + 8 + 8 = 92, which equals 23*4; To_Bytes uses this size for item offsets.
            /// </summary>
            public readonly UInt32 BytesCnt = 23 * 4;
            public byte[] ToBytes()
            {
                byte[] bytes = new byte[this.BytesCnt];
                int i = 0;


                Array.Copy(U32_To_Bytes(this.Keep1), 0, bytes, i, 4);
                i += 4;
                Array.Copy(U32_To_Bytes(this.Keep2), 0, bytes, i, 4);
                i += 4;
                Array.Copy(U32_To_Bytes(this.Keep3), 0, bytes, i, 4);
                i += 4;
                Array.Copy(U32_To_Bytes(this.Keep4), 0, bytes, i, 4);
                i += 4;
                Array.Copy(U32_To_Bytes(this.Keep5), 0, bytes, i, 4);
                i += 4;

                Array.Copy(U32_To_Bytes(this.Data_type), 0, bytes, i, 4);
                i += 4;
                // Name is copied as exactly 32 bytes, so it must stay at least that long.
                Array.Copy(this.Name, 0, bytes, i, 32);
                i += 32;

                Array.Copy(U32_To_Bytes(this.IsBigEndian), 0, bytes, i, 4);
                i += 4;
                Array.Copy(U32_To_Bytes(this.Swap), 0, bytes, i, 4);
                i += 4;

                Array.Copy(U32_To_Bytes(this.type), 0, bytes, i, 4);
                i += 4;
                Array.Copy(U32_To_Bytes(this.DecimalPlace), 0, bytes, i, 4);
                i += 4;
                Array.Copy(U32_To_Bytes(this.DataWidth), 0, bytes, i, 4);
                i += 4;
                // Prefix and Postfix are each copied as 8 bytes, ending the record at offset 92.
                Array.Copy(this.Prefix, 0, bytes, i, 8);
                i += 8;
                Array.Copy(this.Postfix, 0, bytes, i, 8);
                i += 8;
                return bytes;

            }

        }


    }

}
