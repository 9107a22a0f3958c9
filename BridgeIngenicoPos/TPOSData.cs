/*
 * Mirrors, field for field, a fixed-size native record of POS terminal and transaction data passed
 * across a platform-invoke boundary. Every member is an inline character buffer, so the record is
 * one contiguous block with no pointers. Field order and each SizeConst together fix every byte
 * offset, so changing either shifts all later fields.
 */
using System.Runtime.InteropServices;

namespace BridgeIngenicoPos
{
    /// <summary>
    /// With the default Ansi character set, each character takes one byte and no padding falls
    /// between these buffers, so the marshaled size is the sum of the SizeConst values: 4907 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct TPOSData
    {
        /// <summary>
        /// SizeConst counts the terminating null, so this holds at most 8 characters; on return the
        /// text ends at the first null.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
        public string TerminalId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)]
        public string AcquirerId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
        public string TransactionType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
        public string TransactionResult;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 25)]
        public string KODescription;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2)]
        public string CardType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string STAN;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
        public string POSBalance;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
        public string BankBalance;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string PAN;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string AuthorizationCode;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string OperationNumber;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
        public string AmountAuth;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
        public string PreauthorizationCode;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
        public string ActionCode;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
        public string DataTrs;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
        public string AmountEcho;
        /// <summary>
        /// 4097 bytes give 4096 characters plus the terminator, most of the 4907-byte total.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4097)]
        public string Ticket;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
        public string EsitoLetturaTrk2;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 41)]
        public string Trk2;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
        public string EsitoLetturaTrk1;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
        public string Trk1;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2)]
        public string StatoPos;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 65)]
        public string InfoRelease;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string DatiAggiuntiviTagDaGt;
        /// <summary>
        /// CRO follows DatiAggiuntiviTagDaGt directly at offset 4894; TPOSEvolutoData puts other
        /// fields between them, so the two layouts are not interchangeable.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)]
        public string CRO;
    }
}
