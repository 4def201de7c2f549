// Stand-in for the serial data logger (a device, not rebuilt), used on Linux+Mono where no real
// logger is attached; not part of the product. It is the far end of the serial line: socat's
// EXEC address connects its stdin/stdout to a pty (see ../logger.sh). It answers the requests of
// the logger protocol (shared/device-protocol.md) from its own state, which lives as long as the
// process. The model it reports carries the series name the program checks for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

static class Program
{
    static readonly byte[] Head = { 0x5A, 0xA5, 0x01 };
    static Stream output;
    static TimeSpan clockOffset = TimeSpan.Zero;   // device clock = PC clock + offset
    static DateTime formatUntil = DateTime.MinValue;
    static int imageSize;                          // total size of the stored config image
    static byte[] image = new byte[0];

    static void Main()
    {
        Stream input = Console.OpenStandardInput();
        output = Console.OpenStandardOutput();
        Console.Error.WriteLine("ready");
        var buf = new List<byte>();
        var chunk = new byte[4096];
        int n;
        while ((n = input.Read(chunk, 0, chunk.Length)) > 0)
        {
            for (int i = 0; i < n; i++) buf.Add(chunk[i]);
            while (true)
            {
                int start = Find(buf);                 // resynchronise on 5A A5 01
                if (start < 0) { buf.RemoveRange(0, Math.Max(0, buf.Count - 2)); break; }   // keep a partial header
                buf.RemoveRange(0, start);
                if (buf.Count < 6) break;
                int len = buf[4] << 8 | buf[5];
                if (len > 8 + 1024) { buf.RemoveAt(0); continue; }   // no request is that long
                if (buf.Count < 8 + len) break;        // wait for the whole frame
                byte[] frame = buf.GetRange(0, 8 + len).ToArray();
                if (Crc(frame, 6 + len) == (frame[6 + len] | frame[7 + len] << 8))
                {
                    buf.RemoveRange(0, 8 + len);
                    byte[] data = new byte[len];
                    Array.Copy(frame, 6, data, 0, len);
                    byte[] answer = Answer(frame[3], data);
                    if (answer != null) Send(frame[3], answer);
                }
                else buf.RemoveAt(0);                  // bad frame: look for the next header
            }
        }
    }

    static int Find(List<byte> b)
    {
        for (int i = 0; i + 2 < b.Count; i++)
            if (b[i] == Head[0] && b[i + 1] == Head[1] && b[i + 2] == Head[2]) return i;
        return -1;
    }

    static bool Formatting { get { return DateTime.Now < formatUntil; } }

    static byte[] Answer(byte cmd, byte[] d)
    {
        switch (cmd)
        {
            case 0x01:                                 // status: bytes 2, 3: SD state (03 formatting), system
                return new byte[] { 0, 0, (byte)(Formatting ? 3 : 0), 0 };
            case 0x04: return Ascii16("JM342");
            case 0x05: return Ascii16("V1.1.1");
            case 0x06:
                DateTime t = DateTime.Now + clockOffset;
                return new byte[] { (byte)(t.Year - 2000), (byte)t.Month, (byte)t.Day,
                                    (byte)t.Hour, (byte)t.Minute, (byte)t.Second };
            case 0x07:
                if (d.Length != 6) return null;
                try { clockOffset = new DateTime(2000 + d[0], d[1], d[2], d[3], d[4], d[5]) - DateTime.Now; }
                catch (ArgumentException) { return new byte[] { 0, 0 }; }
                return new byte[] { 0, 1 };
            case 0x08:
                var sd = new byte[9];
                sd[0] = (byte)(Formatting ? 3 : 0);
                Put(sd, 1, 7948206080L, 8);
                return sd;
            case 0x09:
                formatUntil = DateTime.Now.AddSeconds(3);
                return new byte[] { 0, 1 };
            case 0x02:
                if (d.Length != 4) return null;
                long offset = Get(d, 0, 4);
                int count = (int)Math.Max(0, Math.Min(1024, imageSize - offset));
                var r = new byte[8 + count];
                Put(r, 0, imageSize, 4);
                Put(r, 4, offset, 4);
                if (count > 0) Array.Copy(image, offset, r, 8, count);
                return r;
            case 0x03:
                if (d.Length < 8 || d.Length > 8 + 1024) return null;
                int size = (int)Get(d, 0, 4);
                long at = Get(d, 4, 4);
                if (at + d.Length - 8 > size) return new byte[] { 0, 0 };
                imageSize = size;
                Array.Resize(ref image, size);
                Array.Copy(d, 8, image, at, d.Length - 8);
                return new byte[] { 0, 1 };
            default: return null;                      // unknown command: ignore
        }
    }

    static void Send(byte cmd, byte[] data)
    {
        var f = new byte[8 + data.Length];
        f[0] = 0x5A; f[1] = 0xA5; f[2] = 0x01; f[3] = cmd;
        f[4] = (byte)(data.Length >> 8); f[5] = (byte)data.Length;
        Array.Copy(data, 0, f, 6, data.Length);
        int crc = Crc(f, 6 + data.Length);
        f[6 + data.Length] = (byte)crc; f[7 + data.Length] = (byte)(crc >> 8);
        output.Write(f, 0, f.Length);
        output.Flush();
    }

    static byte[] Ascii16(string s)
    {
        var b = new byte[16];
        Encoding.ASCII.GetBytes(s, 0, s.Length, b, 0);
        return b;
    }

    static long Get(byte[] b, int at, int n)
    {
        long v = 0;
        for (int i = 0; i < n; i++) v = v << 8 | b[at + i];
        return v;
    }

    static void Put(byte[] b, int at, long v, int n)
    {
        for (int i = n - 1; i >= 0; i--, v >>= 8) b[at + i] = (byte)v;
    }

    // Modbus CRC-16: init 0xFFFF, reflected polynomial 0xA001.
    static int Crc(byte[] b, int n)
    {
        int crc = 0xFFFF;
        for (int i = 0; i < n; i++)
        {
            crc ^= b[i];
            for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? crc >> 1 ^ 0xA001 : crc >> 1;
        }
        return crc;
    }
}
