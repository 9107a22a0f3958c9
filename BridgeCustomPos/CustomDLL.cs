/*
 * Bridges loosely typed caller input to a printer reached over Ethernet through the CeFCom
 * library. The async entry points turn the input into a CustomConnection by serializing it to JSON
 * and deserializing it back. They then send either one raw command or, when the command text is an
 * XML document, the list of protocol strings that ConvertXmlCommands builds from it, in order over
 * one connection. Each send opens its own CeFCom connection, writes and reads each command, and
 * closes it in a finally block, so no connection state is shared between calls. Status -1 stays
 * when no read completes, for example when the open fails; -2 marks an exception during the
 * exchange; otherwise the status is whatever CEFRead returned.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml.Linq;
using Custom.CeFCom;
using Custom.CeFCom.Enums;
using Custom.CeFCom.PrinterCodePages;
using Newtonsoft.Json;

namespace BridgeCustomPos
{
    public class CustomDLL
    {
        /// <summary>
        /// Returns the local time as text in year-month-day 24-hour form; the input is ignored.
        /// </summary>
        public async Task<dynamic> GetCurrentTime(dynamic input)
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); // Return the current time as a string
        }
        /// <summary>
        /// Takes any object carrying ipAddress, port and cmd, and returns an anonymous object whose
        /// shape depends on the branch: returnValues (string array) for XML input, returnValue
        /// (single string) otherwise, both with responseStatus.
        /// </summary>
        public async Task<dynamic> SendCommandAsync(dynamic data)
        {

            try
            {

                string cmds = null;

                // The JSON round trip maps whatever object the caller passed onto CustomConnection
                // by property name; members that are missing keep their defaults (null or 0).
                CustomConnection conn = JsonConvert.DeserializeObject<CustomConnection>(JsonConvert.SerializeObject(data));

                int responseStatus = 0;

                // A null or whitespace-only cmd becomes an empty string, so cmds is never null
                // after this line and an empty command is sent rather than failing.
                cmds = !string.IsNullOrWhiteSpace(conn.cmd) ? conn.cmd.Trim() : "";

                // Only text that begins exactly with the XML declaration after trimming takes the
                // batch path; XML without a declaration is sent as one raw command.
                if (cmds != null && cmds.StartsWith("<?xml"))
                {
                    return new { returnValues = SendMultiCommand(conn.ipAddress, conn.port, ConvertXmlCommands(cmds), out responseStatus), responseStatus };
                }
                else
                {
                    return new { returnValue = SendCommand(conn.ipAddress, conn.port, cmds, out responseStatus), responseStatus };
                }
            }
            catch (Exception)
            {
                // Rethrowing passes XML parse errors, missing attributes and failed number parsing
                // from ConvertXmlCommands back to the caller unchanged.
                throw;
            }
        }

        /// <summary>
        /// Sends the fixed closure command and returns its int status directly, not wrapped in an
        /// object like SendCommandAsync.
        /// </summary>
        public async Task<dynamic> SendClosureAsync(dynamic data)
        {

            try
            {

                CustomConnection conn = JsonConvert.DeserializeObject<CustomConnection>(JsonConvert.SerializeObject(data));

                return SendSimpleClosure(conn.ipAddress, conn.port);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Translates one XML document into printer command strings, keeping element order. The
        /// root name picks the dialect, and unrecognised child elements are skipped. A required
        /// attribute that is missing makes .Value throw a NullReferenceException, and a non-numeric
        /// quantity makes int.Parse throw.
        /// </summary>
        public static string[] ConvertXmlCommands(string data)
        {
            data = data.Trim();
            XElement rootElement = XDocument.Parse(data).Root;
            var commands = new List<string>();
            switch (rootElement.Name.LocalName)
            {
                case "printerFiscalReceipt":
                    foreach (var element in rootElement.Elements())
                    {
                        switch (element.Name.LocalName)
                        {
                            // Messages are cut to 32 characters, and the two-digit length field
                            // counts the cut text, so "Hello" yields length "05".
                            case "printRecMessage":


                                string command = "";
                                var cleanedValue = element.Attribute("message").Value.Substring(0, Math.Min(element.Attribute("message").Value.Length, 32));
                                // Only messageType "1" and "3" produce a command; type "3" also
                                // needs a font attribute. Any other type leaves command empty, and
                                // the continue moves on to the next element.
                                switch (element.Attribute("messageType").Value)
                                {
                                    case "1":
                                        command = string.Format("3002{0}{1}{2}", "1", cleanedValue.Length.ToString().PadLeft(2, '0'), cleanedValue);
                                        break;
                                    case "3":
                                        command = string.Format("3010{0}{1}{2}", element.Attribute("font").Value, cleanedValue.Length.ToString().PadLeft(2, '0'), cleanedValue);
                                        break;
                                }
                                if (string.IsNullOrWhiteSpace(command))
                                    continue;
                                commands.Add(command);
                                break;

                            case "printRecItem":
                                // Example: quantity "2000", department "1", description "Pen",
                                // unitPrice "150.00" gives "3301" "1" "000002" "000" "001" "03"
                                // "Pen" "000000150" "00". The quantity is integer-divided by 1000,
                                // and only the exact ".00" text is removed from the price before
                                // zero-padding to nine digits.
                                string itemCommand = string.Format("3301{0}{1}000{2}{3}{4}{5}{6}", "1", (int.Parse(element.Attribute("quantity").Value) / 1000).ToString().PadLeft(6, '0'), element.Attribute("department").Value.PadLeft(3, '0'), element.Attribute("description").Value.Length.ToString().PadLeft(2, '0'), element.Attribute("description").Value, element.Attribute("unitPrice").Value.Replace(".00", "").PadLeft(9, '0'), "00");
                                commands.Add(itemCommand);
                                break;
                            case "printRecTotal":
                                // The payment type is padded to two digits and the amount is
                                // padded to nine the same way as the item price; "3011" is always
                                // queued right after each payment.
                                string paymentCommand = string.Format("3007{0}{1}{2}{3}{4}",
                                    element.Attribute("paymentType").Value.PadLeft(2, '0'),
                                    "00",
                                    element.Attribute("description").Value.Length.ToString().PadLeft(2, '0'),
                                    element.Attribute("description").Value,
                                    element.Attribute("payment").Value.Replace(".00", "").PadLeft(9, '0')
                                    );
                                commands.Add(paymentCommand);
                                commands.Add("3011");
                                break;
                            case "endFiscalReceiptCut":
                                commands.Add("3013");
                                break;
                            case "printBarCodeTrailer":
                                // The code type is padded to two digits, hRIPosition is inserted
                                // as given, a constant "3" follows, and then the code's length
                                // padded to three digits and the code itself.
                                string barcodeCMD = string.Format("3025{0}{1}{2}{3}{4}",
                                    element.Attribute("codeType").Value.PadLeft(2, '0'),
                                    element.Attribute("hRIPosition").Value,
                                    "3",
                                    element.Attribute("code").Value.Length.ToString().PadLeft(3, '0'),
                                    element.Attribute("code").Value
                                    );
                                commands.Add(barcodeCMD);
                                break;

                            case "beginRtDocAnnulment":
                                // Two commands are queued with the same document references,
                                // differing only in the final digit ("8" first, then "1"); the
                                // order they reach the printer follows this order.
                                string annulmentCommand = string.Format("7101A{0}{1}{2}8",
                                    element.Attribute("docRefZ").Value,
                                    element.Attribute("docRefNumber").Value,
                                    element.Attribute("docDate").Value
                                    );

                                commands.Add(annulmentCommand);

                                annulmentCommand = string.Format("7101A{0}{1}{2}1",
                                                                   element.Attribute("docRefZ").Value,
                                                                   element.Attribute("docRefNumber").Value,
                                                                   element.Attribute("docDate").Value
                                                                   );
                                commands.Add(annulmentCommand);
                                break;

                        }
                    }
                    return commands.ToArray();
                case "printerNotFiscal":
                    foreach (var element in rootElement.Elements())
                    {
                        switch (element.Name.LocalName)
                        {

                            case "beginNotFiscal":
                                // Opening a non-fiscal document always queues these two commands
                                // back to back.
                                commands.Add("400110000000000");
                                commands.Add("4002");
                                break;
                            case "printNormal":
                                // Up to 42 characters of data are kept after a leading space, so
                                // the length field ranges from 01 to 43.
                                var cleanedData = " " + element.Attribute("data").Value.Substring(0, Math.Min(element.Attribute("data").Value.Length, 42));
                                // The constant 3 is written before the length, e.g. data "Hi"
                                // becomes " Hi" and the command "4003303 Hi".
                                string normalCommand = string.Format("4003{0}{1}{2}", 3, cleanedData.Length.ToString().PadLeft(2, '0'), cleanedData);
                                if (string.IsNullOrWhiteSpace(normalCommand))
                                    continue;
                                commands.Add(normalCommand);
                                break;

                            case "endNotFiscal":
                                // Closing queues "4004" and then "3013", the same command the
                                // fiscal cut element sends.
                                commands.Add("4004");
                                commands.Add("3013");
                                break;
                        }
                    }
                    return commands.ToArray();
                case "printerCommand":
                    foreach (var element in rootElement.Elements())
                    {
                        if (element.Name.LocalName == "displayText")
                        {
                            // displayText data is forwarded verbatim as a raw command, without
                            // padding or length fields; other child elements are ignored.
                            commands.Add(element.Attribute("data").Value);
                        }
                    }
                    return commands.ToArray();
            }
            // An unknown root yields null. SendMultiCommand then throws inside its try when it
            // loops over null after a successful open, and it reports status -2 with no return
            // values.
            return null;

        }

        /// <summary>
        /// Static copy of SendCommandAsync's logic, with the same parsing, branching and return
        /// shapes.
        /// </summary>
        public static async Task<dynamic> SendCommandTest(dynamic data)
        {
            try
            {
                string cmds = null;

                CustomConnection conn = JsonConvert.DeserializeObject<CustomConnection>(JsonConvert.SerializeObject(data));

                int responseStatus = 0;

                cmds = !string.IsNullOrWhiteSpace(conn.cmd) ? conn.cmd.Trim() : "";

                if (cmds != null && cmds.StartsWith("<?xml"))
                {
                    return new { returnValues = SendMultiCommand(conn.ipAddress, conn.port, ConvertXmlCommands(cmds), out responseStatus), responseStatus };
                }
                else
                {
                    return new { returnValue = SendCommand(conn.ipAddress, conn.port, cmds, out responseStatus), responseStatus };
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sends all commands over one connection, storing each reply in order. responseStatus ends
        /// as the status of the last completed read, so an earlier failing status is overwritten by
        /// later ones.
        /// </summary>
        public static string[] SendMultiCommand(string ipAddress, int port, string[] cmds, out int responseStatus)
        {
            List<string> retVals = new List<string>();
            // Stays -1 if the open fails or the array is empty, and then an empty array is
            // returned.
            responseStatus = -1;

            CeFCom cefComm = new CeFCom();
            cefComm.CurrentProtocol = ProtocolTypeEnum.eP_Ethernet;
            cefComm.LogLevel = LogLevelEnum.eL_Off;
            cefComm.EncodingType = EncodingTypeEnum.eET_UTF8;
            int openResult = cefComm.CEFOpenEth(ipAddress, port);
            if (openResult == 0)
            {
                try
                {

                    foreach (string cmd in cmds)
                    {
                        cefComm.CEFWrite(cmd);
                        // The read waits up to the given timeout value of 300000 for the reply to
                        // this command.
                        responseStatus = cefComm.CEFRead(cmd, out string pszArgOut, 300000);
                        retVals.Add(pszArgOut);
                    }

                }
                catch (Exception)
                {
                    // Replies collected before the exception are still returned, so a partial
                    // array with -2 means the batch stopped midway.
                    responseStatus = -2;
                }
                finally
                {
                    // Closing in finally frees the connection whether the loop finished or threw.
                    cefComm.CEFClose();
                }

            }
            return retVals.ToArray();
        }

        /// <summary>
        /// Sends one command and returns the printer's reply text. An empty reply, and also a
        /// failed open where no reply was read, both come back as "true", so responseStatus must be
        /// checked to tell these cases apart.
        /// </summary>
        public static string SendCommand(string ipAddress, int port, string cmd, out int responseStatus)
        {
            responseStatus = -1;

            string cefRetVal = string.Empty;

            CeFCom cefComm = new CeFCom();

            cefComm.CurrentProtocol = ProtocolTypeEnum.eP_Ethernet;
            cefComm.LogLevel = LogLevelEnum.eL_Off;
            cefComm.EncodingType = EncodingTypeEnum.eET_UTF8;

            int openResult = cefComm.CEFOpenEth(ipAddress, port);
            if (openResult == 0)
            {
                try
                {
                    cefComm.CEFWrite(cmd.Trim());
                    responseStatus = cefComm.CEFRead(cmd, out cefRetVal, 300000);
                }
                catch (Exception exp)
                {
                    // On an exception its message becomes the returned text, with status -2.
                    cefRetVal = exp.Message;
                    responseStatus = -2;
                }
                finally
                {
                    cefComm.CEFClose();
                }

            }

            if (string.IsNullOrWhiteSpace(cefRetVal))
            {
                cefRetVal = "true";
            }
            return cefRetVal;
        }

        /// <summary>
        /// Sends the fixed command "2002" and returns only the status from CEFRead, -1 if the open
        /// failed or -2 if the exchange threw; the reply text is not returned.
        /// </summary>
        public static int SendSimpleClosure(string ipAddress, int port)
        {
            int cefRetVal = -1;

            string glbRetVal = string.Empty;

            CeFCom cefComm = new CeFCom();

            cefComm.CurrentProtocol = ProtocolTypeEnum.eP_Ethernet;
            cefComm.LogLevel = LogLevelEnum.eL_Off;
            cefComm.EncodingType = EncodingTypeEnum.eET_UTF8;

            string cmd = "2002";
            int openResult = cefComm.CEFOpenEth(ipAddress, port);
            if (openResult == 0)
            {
                try
                {
                    cefComm.CEFWrite(cmd);
                    cefRetVal = cefComm.CEFRead(cmd, out glbRetVal, 300000);
                }
                catch (Exception exp)
                {
                    glbRetVal = exp.Message;
                    cefRetVal = -2;
                }
                finally
                {
                    cefComm.CEFClose();
                }

            }


            if (string.IsNullOrWhiteSpace(glbRetVal))
            {
                glbRetVal = "true";
            }
            // The value is the integer status, not the reply text held in glbRetVal.
            return cefRetVal;
        }
    }
}
