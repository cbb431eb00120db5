// Stand-in for the Sharp7 S7 client library: only the members InverterEdge calls
// (S7Client, S7MultiVar, S7 byte helpers, S7Consts). It talks to the S7 drive stand-in
// (stubs/S7Drive), not to a real S7 device.
//
// Framing shared with stubs/S7Drive (TCP port 102, all integers big-endian, one request then one reply):
//   request: op byte ('W' = write, 'R' = read), DB number int32, start int32, length int32, then for 'W' length data bytes
//   reply:   status byte (0 = OK, anything else = refused), then for an OK 'R' length data bytes
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Sharp7
{
    public static class S7Consts
    {
        public const int errOK = 0;
        public const int S7AreaDB = 0x84;
        public const int S7WLByte = 0x02;
    }

    /// <summary>Big-endian conversions, the byte order S7 uses.</summary>
    public static class S7
    {
        public static void SetIntAt(byte[] buffer, int pos, short value)
        {
            buffer[pos] = (byte)(value >> 8);
            buffer[pos + 1] = (byte)value;
        }

        public static void SetDWordAt(byte[] buffer, int pos, uint value)
        {
            buffer[pos] = (byte)(value >> 24);
            buffer[pos + 1] = (byte)(value >> 16);
            buffer[pos + 2] = (byte)(value >> 8);
            buffer[pos + 3] = (byte)value;
        }

        public static void SetRealAt(byte[] buffer, int pos, float value)
        {
            SetDWordAt(buffer, pos, BitConverter.ToUInt32(BitConverter.GetBytes(value), 0));
        }

        public static int GetDIntAt(byte[] buffer, int pos)
        {
            return (buffer[pos] << 24) | (buffer[pos + 1] << 16) | (buffer[pos + 2] << 8) | buffer[pos + 3];
        }
    }

    public class S7Client
    {
        internal const int errConnect = 1;
        internal const int errNotConnected = 2;
        internal const int errTransport = 3;
        internal const int errRefused = 4;
        internal const int errBadItem = 5;

        const int Port = 102;
        const int TimeoutMs = 3000;

        TcpClient tcp;
        NetworkStream stream;

        /// <summary>Connects by TCP to address:102; rack and slot are not used. 0 = connected.</summary>
        public int ConnectTo(string address, int rack, int slot)
        {
            Disconnect();
            IPAddress ip;
            if (address == null || !IPAddress.TryParse(address.Trim(), out ip))
                return errConnect;
            var client = new TcpClient(ip.AddressFamily);
            try
            {
                if (!client.ConnectAsync(ip, Port).Wait(TimeoutMs))
                {
                    client.Close();
                    return errConnect;
                }
                client.NoDelay = true;
                client.ReceiveTimeout = TimeoutMs;
                client.SendTimeout = TimeoutMs;
                tcp = client;
                stream = client.GetStream();
                return S7Consts.errOK;
            }
            catch (Exception)
            {
                client.Close();
                return errConnect;
            }
        }

        public int Disconnect()
        {
            if (tcp != null)
                tcp.Close();
            tcp = null;
            stream = null;
            return S7Consts.errOK;
        }

        public string ErrorText(int error)
        {
            switch (error)
            {
                case S7Consts.errOK: return "OK";
                case errConnect: return "TCP connection failed";
                case errNotConnected: return "Not connected";
                case errTransport: return "TCP send/receive failed";
                case errRefused: return "Drive refused the request";
                case errBadItem: return "Invalid item (only DB byte items with a large enough buffer)";
                default: return "Unknown error " + error;
            }
        }

        /// <summary>Sends one request and reads the reply; returns the item result.</summary>
        internal int Exchange(char op, int db, int start, byte[] data, int length)
        {
            if (stream == null)
                return errNotConnected;
            try
            {
                var request = new byte[13 + (op == 'W' ? length : 0)];
                request[0] = (byte)op;
                PutInt(request, 1, db);
                PutInt(request, 5, start);
                PutInt(request, 9, length);
                if (op == 'W')
                    Array.Copy(data, 0, request, 13, length);
                stream.Write(request, 0, request.Length);

                var status = new byte[1];
                ReadExactly(status, 1);
                if (status[0] != 0)
                    return errRefused;
                if (op == 'R')
                {
                    var reply = new byte[length];
                    ReadExactly(reply, length);
                    Array.Copy(reply, 0, data, 0, length);
                }
                return S7Consts.errOK;
            }
            catch (Exception)
            {
                Disconnect();
                return errTransport;
            }
        }

        void ReadExactly(byte[] buffer, int count)
        {
            int done = 0;
            while (done < count)
            {
                int n = stream.Read(buffer, done, count - done);
                if (n <= 0)
                    throw new IOException("connection closed");
                done += n;
            }
        }

        static void PutInt(byte[] buffer, int pos, int value)
        {
            S7.SetDWordAt(buffer, pos, (uint)value);
        }
    }

    /// <summary>A list of data-block items written or read in one go; Results[i] is item i's result.</summary>
    public class S7MultiVar
    {
        class Item
        {
            public int Area, WordLen, DB, Start, Amount;
            public byte[] Buffer;
        }

        readonly S7Client client;
        readonly List<Item> items = new List<Item>();
        public int[] Results = new int[0];

        public S7MultiVar(S7Client client)
        {
            this.client = client;
        }

        /// <summary>
        /// Always returns true and grows Results with each item, while Sharp7 keeps a fixed-size
        /// Results array and returns false once its maximum number of items is reached.
        /// </summary>
        public bool Add(int area, int wordLen, int dbNumber, int start, int amount, ref byte[] buffer)
        {
            items.Add(new Item { Area = area, WordLen = wordLen, DB = dbNumber, Start = start, Amount = amount, Buffer = buffer });
            Results = new int[items.Count];
            return true;
        }

        public int Write()
        {
            return Run('W');
        }

        public int Read()
        {
            return Run('R');
        }

        int Run(char op)
        {
            int first = S7Consts.errOK;
            for (int i = 0; i < items.Count; i++)
            {
                var it = items[i];
                // Only byte items in data blocks are accepted, and anything else gets
                // `errBadItem`, while Sharp7 also handles other areas such as merkers, inputs and
                // outputs.
                bool valid = it.Area == S7Consts.S7AreaDB && it.WordLen == S7Consts.S7WLByte && it.DB >= 0 && it.Start >= 0
                    && it.Amount >= 0 && it.Buffer != null && it.Buffer.Length >= it.Amount;
                Results[i] = valid ? client.Exchange(op, it.DB, it.Start, it.Buffer, it.Amount) : S7Client.errBadItem;
                if (first == S7Consts.errOK)
                    first = Results[i];
            }
            return first;
        }
    }
}
