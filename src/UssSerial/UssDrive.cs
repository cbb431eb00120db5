using System;
using System.Globalization;
using System.IO.Ports;
using System.Threading;

namespace UssSerial
{
    /// <summary>
    /// A failure of a USS request. ErrorNumber is the error number of the drive's error answer
    /// (AK 7; 0 = no such parameter), or -1 when the port did not open, the drive did not answer
    /// in time, the answer was garbled, or the drive refused for want of control rights (AK 8).
    /// </summary>
    public class UssException : Exception
    {
        public int ErrorNumber;

        public UssException(string message, int errorNumber) : base(message)
        {
            ErrorNumber = errorNumber;
        }
    }

    /// <summary>
    /// USS master for one drive (SINAMICS G120X/G120XA, V20) on a serial port, 8E1.
    /// Telegram: STX (02), LGE (bytes after LGE), ADR, PKW 4 words, PZD 2 words, BCC (XOR of all
    /// bytes before it); words high byte first. PKW: PKE (AK in bits 15-12, PNU bits 10-0), IND
    /// (page of the parameter number in the high byte, subindex in the low byte), PWE1 (high word),
    /// PWE2 (low word; word values). The PZD words sent are 0 (control word bit 10 off, so the
    /// drive ignores them). The drive must be set to this address and baud rate, PKW length 4 and
    /// PZD length 2. A name without [index] uses the plain tasks (1/2/3), one with an index the
    /// array tasks (6/7/8). Every failure throws UssException.
    /// </summary>
    public class UssDrive : IDisposable
    {
        public const int DefaultBaudRate = 9600;
        private readonly SerialPort port;
        private readonly int address;

        public UssDrive(string portName, int address = 0, int baudRate = DefaultBaudRate)
        {
            port = new SerialPort(portName, baudRate, Parity.Even, 8, StopBits.One);
            port.ReadTimeout = 1000;
            port.WriteTimeout = 1000;
            this.address = address;
        }

        /// <summary>Milliseconds to wait for each part of the drive's answer.</summary>
        public int Timeout
        {
            get { return port.ReadTimeout; }
            set { port.ReadTimeout = value; }
        }

        public void Open()
        {
            try
            {
                port.Open();
                port.DiscardInBuffer();
            }
            catch (Exception ex)
            {
                throw new UssException("无法打开串口 " + port.PortName + "：" + ex.Message, -1);
            }
        }

        public void Dispose()
        {
            if (port.IsOpen)
                port.Close();
            port.Dispose();
        }

        #region 报文
        /// <summary>STX, LGE, ADR, the words, BCC.</summary>
        public static byte[] BuildFrame(int address, ushort[] words)
        {
            byte[] frame = new byte[words.Length * 2 + 4];
            frame[0] = 0x02;
            frame[1] = (byte)(words.Length * 2 + 2);
            frame[2] = (byte)(address & 0x1F);
            for (int i = 0; i < words.Length; i++)
            {
                frame[3 + 2 * i] = (byte)(words[i] >> 8);
                frame[4 + 2 * i] = (byte)words[i];
            }
            frame[frame.Length - 1] = Bcc(frame, frame.Length - 1);
            return frame;
        }

        public static byte Bcc(byte[] frame, int count)
        {
            byte bcc = 0;
            for (int i = 0; i < count; i++)
                bcc ^= frame[i];
            return bcc;
        }

        /// <summary>
        /// PKW and PZD words of a request. Parameter numbers of 2000 and more go in pages of 2000:
        /// page bit 0 is IND bit 15, page bits 1-3 are IND bits 12-14 (p3900: PNU 1900, IND 0x80xx).
        /// </summary>
        public static ushort[] RequestWords(int ak, int pnu, int subindex, uint value)
        {
            int page = pnu / 2000;
            int pageByte = ((page & 1) << 7) | ((page >> 1) << 4);
            return new ushort[] { (ushort)((ak << 12) | (pnu % 2000)), (ushort)((pageByte << 8) | (subindex & 0xFF)),
                                  (ushort)(value >> 16), (ushort)value, 0, 0 };
        }

        public static int ParameterNumber(ushort pke, ushort ind)
        {
            int page = ind >> 8;
            return (pke & 0x7FF) + 2000 * (((page >> 7) & 1) | (((page >> 4) & 7) << 1));
        }

        private static string ErrorText(int number)
        {
            switch (number)
            {
                case 0: return "参数号不存在";
                case 1: return "参数不可修改";
                case 2: return "超出上下限";
                case 3: return "下标错误";
                case 4: return "参数不是数组";
                case 5: return "数据类型错误";
                case 17: return "当前状态下不能执行";
                default: return "错误号 " + number;
            }
        }

        /// <summary>Sends one request and returns the PKW words of the answer.</summary>
        private ushort[] Request(int ak, int pnu, int subindex, uint value)
        {
            string name = "p" + pnu;
            byte[] frame = BuildFrame(address, RequestWords(ak, pnu, subindex, value));
            byte[] answer = new byte[frame.Length];
            try
            {
                port.DiscardInBuffer();
                port.Write(frame, 0, frame.Length);
                do
                    ReadBytes(answer, 0, 1);
                while (answer[0] != 0x02);
                ReadBytes(answer, 1, answer.Length - 1);
            }
            catch (TimeoutException)
            {
                throw new UssException("变频器无应答（串口 " + port.PortName + "，参数 " + name + "）", -1);
            }
            catch (Exception ex) when (ex is InvalidOperationException || ex is System.IO.IOException)
            {
                throw new UssException("串口 " + port.PortName + " 通讯失败：" + ex.Message, -1);
            }
            if (answer[1] != frame[1] || (answer[2] & 0x1F) != address || Bcc(answer, answer.Length - 1) != answer[answer.Length - 1])
                throw new UssException("变频器应答报文错误（参数 " + name + "）", -1);

            ushort[] pkw = new ushort[4];
            for (int i = 0; i < 4; i++)
                pkw[i] = (ushort)((answer[3 + 2 * i] << 8) | answer[4 + 2 * i]);
            int responseId = pkw[0] >> 12;
            if (responseId == 7)
                throw new UssException("变频器拒绝了参数 " + name + " 的请求（" + ErrorText(pkw[3]) + "）", pkw[3]);
            if (responseId == 8)
                throw new UssException("变频器拒绝了参数 " + name + " 的请求（没有修改权限）", -1);
            if (ParameterNumber(pkw[0], pkw[1]) != pnu)
                throw new UssException("变频器应答的参数号不符（参数 " + name + "）", -1);
            return pkw;
        }

        private void ReadBytes(byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                int n = port.Read(buffer, offset, count);
                offset += n;
                count -= n;
            }
        }
        #endregion

        #region 参数读写
        /// <summary>
        /// Data type from the parameter's identifier (descriptive element 1, task 4, answer 3):
        /// 2, 3, 5, 6 one word (I8, I16, U8, U16), 4, 7 double word (I32, U32), 8 float.
        /// </summary>
        public int ReadType(int pnu)
        {
            return Request(4, pnu, 1, 0)[3] & 0xFF;
        }

        /// <summary>The raw value; index -1 reads a parameter without index.</summary>
        public uint ReadRaw(int pnu, int index)
        {
            ushort[] pkw = Request(index < 0 ? 1 : 6, pnu, Math.Max(index, 0), 0);
            int responseId = pkw[0] >> 12;
            return (responseId == 1 || responseId == 4) ? pkw[3] : ((uint)pkw[2] << 16) | pkw[3];
        }

        public void WriteWord(int pnu, int index, ushort value)
        {
            Request(index < 0 ? 2 : 7, pnu, Math.Max(index, 0), value);
        }

        public void WriteDoubleWord(int pnu, int index, uint value)
        {
            Request(index < 0 ? 3 : 8, pnu, Math.Max(index, 0), value);
        }

        /// <summary>The value as text in the parameter's own type (floats with a dot).</summary>
        public string ReadText(int pnu, int index)
        {
            int type = ReadType(pnu);
            uint raw = ReadRaw(pnu, index);
            switch (type)
            {
                case 2: return ((sbyte)raw).ToString();
                case 3: return ((short)raw).ToString();
                case 4: return ((int)raw).ToString();
                case 8: return BitConverter.ToSingle(BitConverter.GetBytes(raw), 0).ToString(CultureInfo.InvariantCulture);
                default: return raw.ToString();
            }
        }

        /// <summary>
        /// Writes text in the parameter's own type. Floats take a dot or a comma. A double word
        /// written as "r722.3" or "722.3" is a signal source: parameter 722, bit 3.
        /// </summary>
        public void WriteText(int pnu, int index, string text)
        {
            int type = ReadType(pnu);
            string value = text.Trim().Replace(',', '.');
            try
            {
                if (type == 8)
                {
                    float f = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
                    WriteDoubleWord(pnu, index, BitConverter.ToUInt32(BitConverter.GetBytes(f), 0));
                }
                else if (type == 4 || type == 7)
                {
                    int source, bit;
                    string[] parts = value.Split('.');
                    if (parts.Length == 2 && ParseName(parts[0], out source, out bit) && bit < 0)
                        WriteDoubleWord(pnu, index, ((uint)source << 16) | uint.Parse(parts[1]));
                    else
                        WriteDoubleWord(pnu, index, (uint)long.Parse(value, CultureInfo.InvariantCulture));
                }
                else
                    WriteWord(pnu, index, (ushort)int.Parse(value, CultureInfo.InvariantCulture));
            }
            catch (FormatException)
            {
                throw new UssException("参数 p" + pnu + " 的数值 \"" + text + "\" 无效", -1);
            }
            catch (OverflowException)
            {
                throw new UssException("参数 p" + pnu + " 的数值 \"" + text + "\" 无效", -1);
            }
        }

        /// <summary>Reads the parameter until it is 0 (p3900, p971 when done); false after timeoutMs.</summary>
        public bool WaitUntilZero(int pnu, int timeoutMs)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (ReadRaw(pnu, -1) != 0)
            {
                if (DateTime.Now > end)
                    return false;
                Thread.Sleep(200);
            }
            return true;
        }

        /// <summary>
        /// "p1082", "P0304", "r2", "1300[0]" → number and index (-1 when there is no [index]).
        /// </summary>
        public static bool ParseName(string name, out int pnu, out int index)
        {
            pnu = 0;
            index = -1;
            string s = (name ?? "").Trim();
            if (s.Length > 0 && "pPrR".IndexOf(s[0]) >= 0)
                s = s.Substring(1);
            int open = s.IndexOf('[');
            if (open >= 0)
            {
                if (!s.EndsWith("]") || !int.TryParse(s.Substring(open + 1, s.Length - open - 2), NumberStyles.None, CultureInfo.InvariantCulture, out index) || index > 255)
                    return false;
                s = s.Substring(0, open);
            }
            return int.TryParse(s, NumberStyles.None, CultureInfo.InvariantCulture, out pnu) && pnu < 32000;
        }
        #endregion
    }
}
