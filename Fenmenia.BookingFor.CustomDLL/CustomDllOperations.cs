/*
 * Opens an Ethernet session to a device through CeFCom, writes one command code, prints the read
 * call's return value to the console and then closes the session.
 */
using Custom.CeFCom;
using Custom.CeFCom.Enums;
using Custom.CeFCom.PrinterCodePages;
using System;


namespace Fenmenia.BookingFor.CustomDLL
{
    public static class CustomDllOperations
    {
        public static void SendClosure(string ipAddress, int port)
        {
            CeFCom ce = new CeFCom();
            ce.CurrentProtocol = ProtocolTypeEnum.ETHERNET;
            ce.LogLevel = LogLevelEnum.None;
            ce.EncodingType = EncodingTypeEnum.CP858;

            string CodeCommand = "2002";

            // A nonzero result skips everything else, so a failed connection returns silently,
            // with no exception and no close call.
            int ris = ce.CEFOpenEth(ipAddress, port);
            // If successful, performs a closure
            if (ris == 0)
            {
                try
                {
                    // Starts the closure operation
                    ce.CEFWrite(CodeCommand);

                    // Reads the closure response
                    Console.WriteLine("RESPONSE:" + ce.CEFRead(CodeCommand, out string responseStr, 300000).ToString());


                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    // Runs both on success and when the exception is rethrown, so an opened
                    // session is always closed.
                    ce.CEFClose();
                }
            }
        }
    }
}
