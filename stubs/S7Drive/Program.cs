// Stand-in for the S7 drives (devices) InverterEdge writes parameters to through Sharp7.
// Usage: mono S7Drive.exe 127.0.0.11 127.0.0.12 ...
// Listens on TCP port 102 at each address, keeps data-block bytes in memory per address
// (never-written bytes read as 0) and prints each write on stdout as one line. The drive finishes
// what it is asked at once: a write to p1910, p1960, p3900 or p971 (identification, quick
// commissioning, ROM save) is printed and the value falls back to 0.
//   127.0.0.11 write DB10 start 0 bytes 00 01
//
// Framing shared with stubs/Sharp7 (all integers big-endian, one request then one reply):
//   request: op byte ('W' = write, 'R' = read), DB number int32, start int32, length int32, then for 'W' length data bytes
//   reply:   status byte (0 = OK, anything else = refused), then for an OK 'R' length data bytes
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace S7Drive
{
    static class Program
    {
        const int Port = 102;
        const int MaxEnd = 16 * 1024 * 1024;   // highest byte a request may reach in a DB
        static readonly object gate = new object();
        static readonly int[] FinishedAtOnce = { 1910, 1960, 3900, 971 };

        static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: mono S7Drive.exe <ip> [<ip> ...]");
                return 2;
            }
            foreach (var arg in args)
            {
                TcpListener listener;
                try
                {
                    listener = new TcpListener(IPAddress.Parse(arg), Port);
                    listener.Start();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("S7Drive: cannot listen on " + arg + ":" + Port + ": " + e.Message);
                    return 1;
                }
                var blocks = new Dictionary<int, byte[]>();
                string name = arg;
                new Thread(() => AcceptLoop(listener, name, blocks)) { IsBackground = true }.Start();
                Console.Error.WriteLine("S7Drive: listening on " + arg + ":" + Port);
            }
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        static void AcceptLoop(TcpListener listener, string name, Dictionary<int, byte[]> blocks)
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client, name, blocks)) { IsBackground = true }.Start();
            }
        }

        static void Serve(TcpClient client, string name, Dictionary<int, byte[]> blocks)
        {
            try
            {
                using (client)
                {
                    var stream = client.GetStream();
                    var header = new byte[13];
                    while (ReadExactly(stream, header, 13))
                    {
                        char op = (char)header[0];
                        int db = GetInt(header, 1), start = GetInt(header, 5), length = GetInt(header, 9);
                        if ((op != 'W' && op != 'R') || db < 0 || start < 0 || length < 0 || (long)start + length > MaxEnd)
                        {
                            stream.WriteByte(1);   // framing can no longer be trusted: refuse and close
                            return;
                        }
                        if (op == 'W')
                        {
                            var data = new byte[length];
                            if (!ReadExactly(stream, data, length))
                                return;
                            lock (gate)
                            {
                                var block = Block(blocks, db, start + length);
                                if (Array.IndexOf(FinishedAtOnce, db) < 0)
                                    Array.Copy(data, 0, block, start, length);
                                var line = new StringBuilder(name + " write DB" + db + " start " + start + " bytes");
                                foreach (var b in data)
                                    line.Append(' ').Append(b.ToString("X2"));
                                Console.Out.WriteLine(line.ToString());
                                Console.Out.Flush();
                            }
                            stream.WriteByte(0);
                        }
                        else
                        {
                            var reply = new byte[1 + length];
                            lock (gate)
                            {
                                byte[] block;
                                if (blocks.TryGetValue(db, out block) && start < block.Length)
                                    Array.Copy(block, start, reply, 1, Math.Min(length, block.Length - start));
                            }
                            stream.Write(reply, 0, reply.Length);
                        }
                    }
                }
            }
            catch (IOException) { }
            catch (SocketException) { }
        }

        /// <summary>The bytes of a DB, grown with zeros to at least size bytes.</summary>
        static byte[] Block(Dictionary<int, byte[]> blocks, int db, int size)
        {
            byte[] block;
            if (!blocks.TryGetValue(db, out block))
                block = new byte[0];
            if (block.Length < size)
                Array.Resize(ref block, size);
            blocks[db] = block;
            return block;
        }

        /// <summary>False when the peer closed the connection before count bytes came.</summary>
        static bool ReadExactly(Stream stream, byte[] buffer, int count)
        {
            int done = 0;
            while (done < count)
            {
                int n = stream.Read(buffer, done, count - done);
                if (n <= 0)
                    return false;
                done += n;
            }
            return true;
        }

        static int GetInt(byte[] b, int pos)
        {
            return (b[pos] << 24) | (b[pos + 1] << 16) | (b[pos + 2] << 8) | b[pos + 3];
        }
    }
}
