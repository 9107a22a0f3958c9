/*
 * Describes a larger native record that repeats the first 25 fields of TPOSData with identical
 * order and sizes, so those fields keep the same offsets and end at byte 4894. After them it
 * appends further fixed-size text fields, two nested records, and finally CRO. Because CRO comes
 * last here but directly after DatiAggiuntiviTagDaGt in TPOSData, a buffer filled in one layout
 * cannot be read with the other.
 */
using System.Runtime.InteropServices;

namespace BridgeIngenicoPos
{
    [StructLayout(LayoutKind.Sequential)]
    public struct TPOSEvolutoData
    {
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
        /// The added fields begin here at offset 4894; this buffer holds at most 10 characters
        /// before its terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 11)]
        public string DataOraPOS;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 34)]
        public string ProductNumber;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 19)]
        public string SerialNumber;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 81)]
        public string InfoReleaseEvoluto;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)]
        public string IpTerminale;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)]
        public string GwTerminale;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
        public string NTerminali;
        /// <summary>
        /// With no access modifier this field is private and cannot be read or set from outside the
        /// struct, yet the marshaler still copies it in place; its marshaled size decides where
        /// EsitoSelectTID and every later field land.
        /// </summary>
        TDatiStatoPOS DatiStatoPOS;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
        public string EsitoSelectTID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 6)]
        public string CodiceAzienda;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
        public string EsitoTerminalBalanceEvoluto;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
        public string NAcquirer;
        /// <summary>
        /// Also private and marshaled in place; with the field above, its size fixes the offset of
        /// CRO, which cannot be worked out from the string fields alone.
        /// </summary>
        TDatiAquirerTB DatiAquirerTB;
        /// <summary>
        /// Same 13-byte buffer as in TPOSData, 12 characters plus terminator, but at a later
        /// offset.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)]
        public string CRO;
    }
}
