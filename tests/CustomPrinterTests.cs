/*
 * Tests the Custom printer bridge against a PrinterStandIn on a free loopback port. Each test
 * drives CustomDllOperations or CustomDLL, then checks the lines the printer received, in order,
 * and the values returned or printed. The printer answers every command with status 0 and the
 * command's first four characters, so the expected returned values are those four-character
 * prefixes. ClosedPort provides a port with no listener for the failure cases, and ConsoleOutputOf
 * captures what SendClosure writes to the console.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using BridgeCustomPos;
using Devices;
using Fenmenia.BookingFor.CustomDLL;
using Newtonsoft.Json.Linq;
using Xunit;

// The IAE17 driver keeps its settings between calls and the closure test reads the console, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class CustomPrinterTests
    {
        /// <summary>
        /// A port of 127.0.0.1 where nothing listens.
        /// </summary>
        internal static int ClosedPort()
        {
            // Port 0 lets the system choose a free port. Stopping the listener right away leaves
            // that port with nothing listening, so a connection to it is refused.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static string ConsoleOutputOf(Action action)
        {
            // The finally block puts the original writer back even when action throws, so later
            // tests do not write into this discarded buffer.
            TextWriter original = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(original);
            }
            return output.ToString();
        }

        [Fact]
        public void SendClosure_SendsTheClosureAndPrintsItsStatus()
        {
            // Port 0 gives each test its own free port, which is read back through printer.Port.
            var printer = new PrinterStandIn(0);

            string output = ConsoleOutputOf(() => CustomDllOperations.SendClosure("127.0.0.1", printer.Port));

            // The closure is sent as the single command 2002.
            Assert.Equal(new[] { "2002" }, printer.Received);
            Assert.Contains("RESPONSE:0", output);
            // On a closed port, SendClosure must print nothing at all.
            Assert.Empty(ConsoleOutputOf(() => CustomDllOperations.SendClosure("127.0.0.1", ClosedPort())));
        }

        [Fact]
        public async Task GetCurrentTime_ReturnsTheTimeInItsFormat()
        {
            // The test passes null and checks only the format. The invariant culture keeps the
            // separators independent of the machine's culture.
            string time = await new CustomDLL().GetCurrentTime(null);

            Assert.True(DateTime.TryParseExact(time, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out _));
        }

        [Fact]
        public async Task SendCommand_SendsOneRawCommandAndReturnsTheReply()
        {
            var printer = new PrinterStandIn(0);

            // The command is sent with blanks around it, and the printer must receive 1062HELLO,
            // so the blanks are trimmed before sending. The reply "0 1062" gives returnValue 1062
            // and responseStatus 0.
            JObject result = JObject.FromObject(await new CustomDLL().SendCommandAsync(new { ipAddress = "127.0.0.1", port = printer.Port, cmd = " 1062HELLO " }));
            JObject twin = JObject.FromObject(await CustomDLL.SendCommandTest(new { ipAddress = "127.0.0.1", port = printer.Port, cmd = "1063" }));
            JObject closed = JObject.FromObject(await new CustomDLL().SendCommandAsync(new { ipAddress = "127.0.0.1", port = ClosedPort(), cmd = "1062" }));

            Assert.Equal(new[] { "1062HELLO", "1063" }, printer.Received);
            Assert.Equal("1062", (string)result["returnValue"]);
            Assert.Equal(0, (int)result["responseStatus"]);
            Assert.Equal("1063", (string)twin["returnValue"]);
            // On a closed port, returnValue is the string "true" and responseStatus is -1.
            Assert.Equal("true", (string)closed["returnValue"]);
            Assert.Equal(-1, (int)closed["responseStatus"]);
        }

        [Fact]
        public async Task SendCommand_SendsTheCommandsOfAnXmlReceiptOnOneConnection()
        {
            var printer = new PrinterStandIn(0);
            string xml = @"<?xml version=""1.0"" encoding=""utf-8""?>
<printerFiscalReceipt>
  <printRecItem description=""TICKET"" quantity=""2000"" unitPrice=""150.00"" department=""1"" />
  <printRecTotal description=""CASH"" payment=""300.00"" paymentType=""1"" />
  <endFiscalReceiptCut />
</printerFiscalReceipt>";

            JObject result = JObject.FromObject(await new CustomDLL().SendCommandAsync(new { ipAddress = "127.0.0.1", port = printer.Port, cmd = xml }));

            // Three elements yield four commands, with endFiscalReceiptCut accounting for both
            // 3011 and 3013. returnValues keeps one code per command, in the order sent.
            Assert.Equal(new[] { "3301100000200000106TICKET00000015000", "3007010004CASH000000300", "3011", "3013" }, printer.Received);
            Assert.Equal(new[] { "3301", "3007", "3011", "3013" }, result["returnValues"].ToObject<string[]>());
            Assert.Equal(0, (int)result["responseStatus"]);
        }

        [Fact]
        public async Task SendClosureAsync_ReturnsTheClosureStatus()
        {
            var printer = new PrinterStandIn(0);

            Assert.Equal(0, (int)await new CustomDLL().SendClosureAsync(new { ipAddress = "127.0.0.1", port = printer.Port }));
            Assert.Equal(new[] { "2002" }, printer.Received);
            Assert.Equal(-1, (int)await new CustomDLL().SendClosureAsync(new { ipAddress = "127.0.0.1", port = ClosedPort() }));
        }

        /// <summary>
        /// From the cases: the messageType 2 message is dropped; the two digits before a text equal
        /// its length (HELLO gives 05); for printNormal that length counts the leading space ("
        /// TEXT" gives 05); braces pass through literally; one annulment gives two commands; and in
        /// printerCommand only displayText is converted.
        /// </summary>
        [Theory]
        [InlineData("<printerFiscalReceipt><printRecMessage messageType='1' message='HELLO'/><printRecMessage messageType='3' font='2' message='BYE'/><printRecMessage messageType='2' message='SKIPPED'/></printerFiscalReceipt>", "3002105HELLO,3010203BYE")]
        [InlineData("<printerFiscalReceipt><printBarCodeTrailer codeType='5' hRIPosition='1' code='12345'/></printerFiscalReceipt>", "3025051300512345")]
        [InlineData("<printerFiscalReceipt><beginRtDocAnnulment docRefZ='0012' docRefNumber='0034' docDate='13122026'/></printerFiscalReceipt>", "7101A00120034131220268,7101A00120034131220261")]
        [InlineData("<printerNotFiscal><beginNotFiscal/><printNormal font='1' data='TEXT'/><endNotFiscal/></printerNotFiscal>", "400110000000000,4002,4003305 TEXT,4004,3013")]
        [InlineData("<printerFiscalReceipt><printRecMessage messageType='1' message='ROOM {12}'/></printerFiscalReceipt>", "3002109ROOM {12}")]
        [InlineData("<printerNotFiscal><printNormal font='1' data='ROOM {12}'/></printerNotFiscal>", "4003310 ROOM {12}")]
        [InlineData("<printerCommand><displayText data='1062HELLO'/><other data='1063'/></printerCommand>", "1062HELLO")]
        public void ConvertXmlCommands_FollowsThePrinterRules(string xml, string commands)
        {
            Assert.Equal(commands.Split(','), CustomDLL.ConvertXmlCommands(xml));
        }

        [Fact]
        public void ConvertXmlCommands_GivesNullForAnUnknownDocument()
        {
            // An unknown root element gives null rather than an empty list.
            Assert.Null(CustomDLL.ConvertXmlCommands("<printerSomethingElse/>"));
        }
    }
}
