// Replacement for the printer maker's .NET library Custom.CeFCom, which no registry serves.
// It holds only the members that the parts call, and talks to the printer over TCP: each command
// goes out as one line of text, and the printer answers each with one line, "<status> <reply>".
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using Custom.CeFCom.Enums;
using Custom.CeFCom.PrinterCodePages;

namespace Custom.CeFCom.Enums
{
    public enum ProtocolTypeEnum { ETHERNET, eP_Ethernet = ETHERNET }

    public enum LogLevelEnum { None, eL_Off = None }
}

namespace Custom.CeFCom.PrinterCodePages
{
    public enum EncodingTypeEnum { CP858, eET_UTF8 }
}

namespace Custom.CeFCom
{
    public class CeFCom
    {
        // Returned by CEFRead when the printer does not answer in time.
        private const int NoAnswer = -100;

        private TcpClient client;
        private Encoding encoding;
        private StreamReader reader;

        public ProtocolTypeEnum CurrentProtocol { get; set; }

        public LogLevelEnum LogLevel { get; set; }

        public EncodingTypeEnum EncodingType { get; set; }

        /// <summary>
        /// Connects to the printer; 0 when connected, 1 when not.
        /// </summary>
        public int CEFOpenEth(string ipAddress, int port)
        {
            try
            {
                client = new TcpClient(ipAddress, port);
                encoding = TextEncoding();
                reader = new StreamReader(client.GetStream(), encoding);
                return 0;
            }
            catch (SocketException)
            {
                return 1;
            }
        }

        public int CEFWrite(string cmd)
        {
            byte[] bytes = encoding.GetBytes(cmd + "\n");
            client.GetStream().Write(bytes, 0, bytes.Length);
            return 0;
        }

        /// <summary>
        /// Waits at most timeoutMs for the printer's answer and returns its status.
        /// </summary>
        public int CEFRead(string cmd, out string reply, int timeoutMs)
        {
            reply = string.Empty;
            client.ReceiveTimeout = timeoutMs;
            string line;
            try
            {
                line = reader.ReadLine();
            }
            catch (IOException)
            {
                return NoAnswer;
            }
            if (line == null)
                return NoAnswer;
            string[] parts = line.Split(' ', 2);
            reply = parts.Length > 1 ? parts[1] : string.Empty;
            return int.Parse(parts[0]);
        }

        public void CEFClose()
        {
            client.Close();
        }

        private Encoding TextEncoding()
        {
            if (EncodingType == EncodingTypeEnum.eET_UTF8)
                return new UTF8Encoding(false);
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            return Encoding.GetEncoding(858);
        }
    }
}
