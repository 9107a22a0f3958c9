/*
 * Declares a sequential native record holding a char, six int fields, a receipt byte array, an
 * error text of at most 50 characters and a closing char.
 */
using System.Runtime.InteropServices;

namespace BridgeIngenicoPos
{
    [StructLayout(LayoutKind.Sequential)]
    public struct TPdfTicket
    {
        public char NeedSign;
        public int Left;
        public int Right;
        public int Bottom;
        public int Top;
        public int MaxPdfReceipt;
        public int TypeMultiplier;
        public byte[] PdfReceipt;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 51)]
        public string DescriptionError;
        public char PdfEncoding;
    }
}
