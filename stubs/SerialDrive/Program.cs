// Stands in for the drive on the serial line: one SINAMICS G120X/G120XA or V20 answering USS as
// slave address 0 at 9600 baud 8E1, PKW 4 words and PZD 2 words, on one end of a socat pty pair.
//   mono SerialDrive.exe PORT [G120XA|V20]        (started by start.sh, with ptyshim.so preloaded)
// It holds the series' parameters in memory (a short list with their data types), answers read,
// write and data-type (descriptive element 1) requests, and refuses with USS's error answer (AK 7):
// an unknown parameter (error 0), a read-only one (1), a bad subindex (3), a word/double word
// mismatch (5), motor data or p3900 outside quick commissioning p10 = 1 (17). Quick commissioning
// (p3900) and the save to ROM (p971) finish at once: they fall back to 0, p3900 also sets p10 = 0.
// Each accepted write prints one line "p1082[0] = 1500" (V20: "P1082[0] = 50"), flushed. Frames
// with a wrong BCC, length or address get no answer, as on the bus.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;

class Parameter
{
    public int Type;        // PROFIdrive type: 3 I16, 6 U16, 7 U32, 8 float
    public uint[] Values;
    public bool ReadOnly, MotorData;
    public bool DoubleWord { get { return Type == 4 || Type == 7 || Type == 8; } }
}

static class Program
{
    static readonly Dictionary<int, Parameter> pars = new Dictionary<int, Parameter>();
    static string series = "G120XA";

    static void Add(int pnu, int type, int count, double value, bool readOnly = false, bool motorData = false)
    {
        uint raw = type == 8 ? BitConverter.ToUInt32(BitConverter.GetBytes((float)value), 0) : (uint)(long)value;
        uint[] values = new uint[count];
        for (int i = 0; i < count; i++)
            values[i] = raw;
        pars[pnu] = new Parameter { Type = type, Values = values, ReadOnly = readOnly, MotorData = motorData };
    }

    static void Fill()
    {
        Add(2, 6, 1, 31, true);      // r2 / r0002 drive state
        Add(10, 6, 1, 0);
        Add(971, 6, 1, 0);
        Add(3900, 6, 1, 0, false, true);
        if (series == "V20")
        {
            Add(3, 6, 1, 1);
            Add(304, 6, 1, 400, false, true);
            Add(305, 8, 1, 1.86, false, true);
            Add(307, 8, 1, 0.75, false, true);
            Add(308, 8, 1, 0, false, true);
            Add(310, 8, 1, 50, false, true);
            Add(311, 6, 1, 1395, false, true);
            Add(700, 6, 3, 1);
            Add(1000, 6, 3, 1);
            Add(1080, 8, 3, 0);
            Add(1082, 8, 3, 50);
            Add(1120, 8, 3, 10);
            Add(1121, 8, 3, 10);
            Add(1300, 6, 3, 0);
            Add(840, 7, 3, 722 << 16);
        }
        else
        {
            Add(304, 8, 4, 400, false, true);
            Add(305, 8, 4, 1.8, false, true);
            Add(307, 8, 4, 0.75, false, true);
            Add(308, 8, 4, 0.8, false, true);
            Add(310, 8, 4, 50, false, true);
            Add(311, 8, 4, 1400, false, true);
            Add(1080, 8, 4, 0);
            Add(1082, 8, 4, 1500);
            Add(1120, 8, 4, 10);
            Add(1121, 8, 4, 10);
            Add(1300, 3, 4, 0);
            Add(840, 7, 4, 2090u << 16);
            Add(2030, 6, 1, 1);
        }
    }

    static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.Error.WriteLine("usage: SerialDrive.exe PORT [G120XA|V20]");
            return 2;
        }
        if (args.Length > 1)
            series = args[1].ToUpperInvariant();
        Fill();
        SerialPort port = new SerialPort(args[0], 9600, Parity.Even, 8, StopBits.One);
        port.ReadTimeout = SerialPort.InfiniteTimeout;
        port.Open();
        Console.WriteLine("SerialDrive " + series + " on " + args[0]);
        Console.Out.Flush();
        byte[] frame = new byte[16];
        while (true)
        {
            Read(port, frame, 0, 1);
            if (frame[0] != 0x02)
                continue;
            Read(port, frame, 1, 1);
            if (frame[1] != 14)
                continue;
            Read(port, frame, 2, 14);
            byte bcc = 0;
            for (int i = 0; i < 15; i++)
                bcc ^= frame[i];
            if (bcc != frame[15] || (frame[2] & 0x1F) != 0)
                continue;
            byte[] answer = Answer(Word(frame, 3), Word(frame, 5), ((uint)Word(frame, 7) << 16) | Word(frame, 9));
            port.Write(answer, 0, answer.Length);
        }
    }

    static void Read(SerialPort port, byte[] buffer, int offset, int count)
    {
        while (count > 0)
        {
            int n = port.Read(buffer, offset, count);
            offset += n;
            count -= n;
        }
    }

    static ushort Word(byte[] b, int at) { return (ushort)((b[at] << 8) | b[at + 1]); }

    static byte[] Answer(ushort pke, ushort ind, uint pwe)
    {
        int ak = pke >> 12;
        int page = ind >> 8;
        int pnu = (pke & 0x7FF) + 2000 * (((page >> 7) & 1) | (((page >> 4) & 7) << 1));
        int sub = ind & 0xFF;
        int responseId;
        uint value;
        int error = Handle(ak, pnu, sub, pwe, out responseId, out value);
        if (error >= 0)
        {
            responseId = 7;
            value = (uint)error;
        }
        ushort[] words = { (ushort)((responseId << 12) | (pke & 0x7FF)), ind, (ushort)(value >> 16), (ushort)value, 0, 0 };
        byte[] f = new byte[16];
        f[0] = 0x02;
        f[1] = 14;
        f[2] = 0;
        for (int i = 0; i < 6; i++)
        {
            f[3 + 2 * i] = (byte)(words[i] >> 8);
            f[4 + 2 * i] = (byte)words[i];
        }
        for (int i = 0; i < 15; i++)
            f[15] ^= f[i];
        return f;
    }

    // Returns -1 and the answer, or the USS error number.
    static int Handle(int ak, int pnu, int sub, uint pwe, out int responseId, out uint value)
    {
        responseId = 0;
        value = 0;
        if (ak == 0)
            return -1;
        Parameter p;
        if (!pars.TryGetValue(pnu, out p))
            return 0;
        if (ak == 4)
        {
            if (sub != 1)
                return 3;
            responseId = 3;
            value = (uint)(p.Type | (p.Values.Length > 1 ? 0x4000 : 0) | (p.ReadOnly ? 0x200 : 0));
            return -1;
        }
        bool array = ak >= 6;
        if (sub >= p.Values.Length)
            return 3;
        if (ak == 2 || ak == 3 || ak == 7 || ak == 8)
        {
            if (p.ReadOnly)
                return 1;
            if ((ak == 3 || ak == 8) != p.DoubleWord)
                return 5;
            if (p.MotorData && pars[10].Values[0] != 1)
                return 17;
            if (!p.DoubleWord)
                pwe &= 0xFFFF;
            p.Values[sub] = pwe;
            Console.WriteLine(string.Format(series == "V20" ? "P{0:0000}[{1}] = {2}" : "p{0}[{1}] = {2}", pnu, sub, Show(p, pwe)));
            Console.Out.Flush();
            if ((pnu == 3900 || pnu == 971) && pwe != 0)
            {
                p.Values[0] = 0;
                if (pnu == 3900)
                    pars[10].Values[0] = 0;
                Console.WriteLine(pnu == 3900 ? "quick commissioning finished" : "parameters saved to ROM");
                Console.Out.Flush();
            }
        }
        else if (ak != 1 && ak != 6)
            return 101;
        value = p.Values[sub];
        responseId = p.DoubleWord ? (array ? 5 : 2) : (array ? 4 : 1);
        return -1;
    }

    static string Show(Parameter p, uint raw)
    {
        switch (p.Type)
        {
            case 3: return ((short)raw).ToString();
            case 8: return BitConverter.ToSingle(BitConverter.GetBytes(raw), 0).ToString(CultureInfo.InvariantCulture);
            case 7: return raw > 0xFFFF ? (raw >> 16) + "." + (raw & 0xFFFF) : raw.ToString();
            default: return raw.ToString();
        }
    }
}
