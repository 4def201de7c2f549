/*
 * Checks that JM34x_Struct.To_Bytes lays out a 104-byte header, a 48-byte block for each
 * AddRegData call and a 92-byte record for each register. Example: blocks of 3 and 1 registers
 * give 104 + 96 + 368 = 568 bytes.
 */
using System;
using MISAVO_Struct;
using Xunit;

/// <summary>The configuration-image struct class (a library call: nothing in the program uses it).</summary>
public class StructTests
{
    static uint U32(byte[] b, int at) { return BitConverter.ToUInt32(b, at); }

    [Fact]
    public void To_Bytes_lays_out_header_blocks_and_records_and_caps_blocks_at_ten()
    {
        var s = new JM34x_Struct();
        s.SysConfig.Baud = 9600;
        Assert.Equal(0, s.SysConfig.AddRegData(3));
        Assert.Equal(0, s.SysConfig.AddRegData(1));
        s.SysConfig.RegRead[1].Slave_Addr = 7;
        s.SysConfig.RegRead[1].RegData[0].Prefix[0] = (byte)'T';

        byte[] image = s.To_Bytes();
        Assert.Equal(104 + 2 * 48 + 4 * 92, image.Length);
        Assert.Equal(9600u, U32(image, 20));
        Assert.Equal(2u, U32(image, 96));
        Assert.Equal(104u, U32(image, 100));
        Assert.Equal(3u, U32(image, 104 + 40));
        // The first block's record offset 200 is 104 + 2 × 48; the second block's 476 adds 3 × 92,
        // and its first prefix byte sits 76 bytes into that record.
        Assert.Equal(200u, U32(image, 104 + 44));
        Assert.Equal(7u, U32(image, 152 + 20));
        Assert.Equal(476u, U32(image, 152 + 44));
        Assert.Equal((byte)'T', image[476 + 76]);

        for (int i = 2; i < 10; i++) Assert.Equal(0, s.SysConfig.AddRegData(1));
        // Ten blocks fill the table: the eleventh AddRegData call returns -1 and the count stays
        // at 10.
        Assert.Equal(-1, s.SysConfig.AddRegData(1));
        Assert.Equal(10u, s.SysConfig.RegRead_Count);

        var empty = new JM34x_Struct();
        empty.SysConfig.AddRegData(0);
        empty.SysConfig.AddRegData(2);
        image = empty.To_Bytes();
        Assert.Equal(104 + 2 * 48 + 2 * 92, image.Length);
        // A block with no registers adds no records, so the next block's offset stays at 200.
        Assert.Equal(200u, U32(image, 152 + 44));
    }
}
