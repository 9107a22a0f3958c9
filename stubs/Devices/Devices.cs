// Plain stand-ins for the two devices the parts drive, the fiscal printer and the payment terminal:
// small TCP servers on 127.0.0.1 that write every line they receive to the output and answer it
// with one line. They hold no fiscal or payment logic.
// Start: dotnet run --project stubs/Devices -- printer PORT   (or: -- terminal PORT)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace Devices
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = int.Parse(args[1]);
            LineServer server = args[0] == "terminal" ? new TerminalStandIn(port) : new PrinterStandIn(port);
            Console.WriteLine(args[0] + " stand-in listening on 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    /// <summary>
    /// Listens on 127.0.0.1 (port 0 takes a free one) and answers each line on its own.
    /// </summary>
    public abstract class LineServer
    {
        private readonly TcpListener listener;

        /// <summary>
        /// Every line received, in order.
        /// </summary>
        public List<string> Received { get; } = new List<string>();

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        protected LineServer(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            _ = AcceptLoop();
        }

        protected abstract string Answer(string line);

        public void Stop()
        {
            listener.Stop();
        }

        private async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Serve(client);
            }
        }

        private async Task Serve(TcpClient client)
        {
            using (client)
            {
                var reader = new StreamReader(client.GetStream());
                var writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
                string line;
                while ((line = await reader.ReadLineAsync()) != null)
                {
                    Console.WriteLine(line);
                    string answer;
                    lock (Received)
                    {
                        Received.Add(line);
                        answer = Answer(line);
                    }
                    await writer.WriteLineAsync(answer);
                }
            }
        }
    }

    /// <summary>
    /// The fiscal printer: status 0 and the command's four-digit code for every command.
    /// </summary>
    public class PrinterStandIn : LineServer
    {
        public PrinterStandIn(int port) : base(port)
        {
        }

        protected override string Answer(string line)
        {
            return "0 " + line.Substring(0, Math.Min(4, line.Length));
        }
    }

    /// <summary>
    /// The payment terminal, answering the IAE17 replacement's requests:
    /// "PAY amount type" gives "00 amount terminalId stan" (every payment is approved),
    /// "STATUS" gives "terminalId 0" (initialized), and "BALANCE" gives "terminalId total" with the
    /// total of the payments since the last balance, which then starts again from zero.
    /// </summary>
    public class TerminalStandIn : LineServer
    {
        public const string TerminalId = "10000001";

        private int stan;
        private long balance;

        public TerminalStandIn(int port) : base(port)
        {
        }

        protected override string Answer(string line)
        {
            string[] words = line.Split(' ');
            switch (words[0])
            {
                case "PAY":
                    balance += long.Parse(words[1]);
                    stan++;
                    return "00 " + words[1] + " " + TerminalId + " " + stan.ToString("D6");
                case "STATUS":
                    return TerminalId + " 0";
                case "BALANCE":
                    long total = balance;
                    balance = 0;
                    return TerminalId + " " + total;
            }
            return string.Empty;
        }
    }
}
