/*
 * Declares the data shapes exchanged with the native IAE17 library and the integer codes used for
 * its line settings and printer results. Structs whose fields carry ByValTStr attributes are laid
 * out sequentially, with each string held inline in a fixed buffer, so their byte layout is set by
 * field order and sizes. Structs with bare string fields instead carry one string pointer per
 * field. The static classes hold plain integer constants and have no behaviour.
 */
using System.Runtime.InteropServices;

namespace BridgeIngenicoPos
{
    /// <summary>
    /// Each field is an inline buffer of SizeConst characters, one byte each under the default Ansi
    /// character set. The last character is kept for the null terminator, so a field holds at most
    /// SizeConst minus one characters and longer values are cut: Amount (9) holds at most 8
    /// characters. The native side reads fields at fixed offsets, so adding, removing, reordering
    /// or resizing any field shifts every later field.
    /// </summary>
    public struct TECRData
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
        public string Amount;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
        public string ECRId;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2)]
        public string PaymentType;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
        public string TerminalId;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 129)]
        public string Contract;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
        public string PreauthorizationCode;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string STAN;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2)]
        public string Ticket2Ecr;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2)]
        public string DatiAgg;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2)]
        public string TypeReprint;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2)]
        public string TipoStornoR;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 6)]
        public string PANABI;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)]
        public string IdAcquirer;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 11)]
        public string DataStornoR;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string AuthorizationCode;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2)]
        public string DllType;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
        public string DatiAggiuntiviIsoRisposta;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
        public string DatiAggiuntiviTagRisposta;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 5)]
        public string DatiAggiuntiviNumeroTag;

        /// <summary>
        /// Each of the four tag buffers holds up to 100 characters, the largest fields after
        /// Contract (128).
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 101)]
        public string DatiAggiuntiviTag1;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 101)]
        public string DatiAggiuntiviTag2;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 101)]
        public string DatiAggiuntiviTag3;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 101)]
        public string DatiAggiuntiviTag4;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2)]
        public string ExtendedPaymentType;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)]
        public string CRO;
    }

    /// <summary>
    /// Bare string fields with no MarshalAs are marshaled as pointers to separate null-terminated
    /// strings, not inline buffers. IAE17_ReadGiftCard takes raw pointers whose parameters are
    /// named after this struct and TPOSClessData, so the caller copies these structs to and from
    /// unmanaged memory itself.
    /// </summary>
    public struct TECRInputData
    {
        public string TerminalId;

        public string CardType;

        public string TimeOut;

        public string LineMessage1;

        public string LineMessage2;

        public string Data;
    }

    /// <summary>
    /// UID_Len and CardData_Len are plain ints beside the strings they are named after. The
    /// marshaler does not link them to those strings' lengths, so each holds only what is written
    /// into it.
    /// </summary>
    public struct TPOSClessData
    {
        public string TransactionResult;

        public string CardType;

        public int UID_Len;

        public string UID;

        public int CardData_Len;

        public string CardData;
    }

    /// <summary>
    /// Declared without fixed-size marshalling attributes, unlike TECRData, yet passed by ref to
    /// IAE17_SelectTID.
    /// </summary>
    public struct TECREvolutoData
    {
        /// <summary>
        /// Field order differs from TECRData: TerminalId comes first here and CodiceAzienda sits
        /// before CRO. The two structs therefore cannot be copied field by position or
        /// reinterpreted as one another.
        /// </summary>
        public string TerminalId;

        public string Amount;

        public string ECRId;

        public string PaymentType;

        public string Contract;

        public string PreauthorizationCode;

        public string STAN;

        public string Ticket2Ecr;

        public string DatiAgg;

        public string TypeReprint;

        public string TipoStornoR;

        public string PANABI;

        public string IdAcquirer;

        public string DataStornoR;

        public string AuthorizationCode;

        public string DllType;

        public string DatiAggiuntiviIsoRisposta;

        public string DatiAggiuntiviTagRisposta;

        public string DatiAggiuntiviNumeroTag;

        public string DatiAggiuntiviTag1;

        public string DatiAggiuntiviTag2;

        public string DatiAggiuntiviTag3;

        public string DatiAggiuntiviTag4;

        public string ExtendedPaymentType;

        public string CodiceAzienda;

        public string CRO;
    }

    /// <summary>
    /// IPAddress holds at most 15 characters, which is exactly the length of the longest dotted
    /// IPv4 form, such as 255.255.255.255. Port follows the inline buffer as a 4-byte int.
    /// </summary>
    public struct TETHParametersAX
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string IPAddress;

        public int Port;
    }

    /// <summary>
    /// Same inline-buffer rule as TECRData: TerminalId holds 8 characters, the same limit as
    /// TECRData.TerminalId, and StatoPos holds a single character.
    /// </summary>
    public struct TDatiStatoPOS
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
        public string TerminalId;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 6)]
        public string CodiceAzienda;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 25)]
        public string PrimaRigaScontrino;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2)]
        public string StatoPos;
    }

    /// <summary>
    /// Counts sit in 7-char buffers (6 characters) and amounts in 17-char buffers (16 characters).
    /// The values therefore arrive as text and need parsing before any arithmetic.
    /// </summary>
    public struct TDatiAquirerTB
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
        public string AquirerlId;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string NumeroTotalePagamenti;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
        public string ImportoTotalePagamenti;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string NumeroTotaleStorni;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
        public string ImportoTotaleStorni;
    }

    /// <summary>
    /// The values are ordinal codes, not rates: 9600 baud is selected with IAE_br9600, whose value
    /// is 4. The codes run from 0 to 8 in rising speed.
    /// </summary>
    public static class BaudRate
    {
        public const int IAE_br300 = 0;

        public const int IAE_br1200 = 1;

        public const int IAE_br2400 = 2;

        public const int IAE_br4800 = 3;

        public const int IAE_br9600 = 4;

        public const int IAE_br19200 = 5;

        public const int IAE_br38400 = 6;

        public const int IAE_br57600 = 7;

        public const int IAE_br115200 = 8;
    }

    /// <summary>
    /// Like BaudRate, DataBits, Parity and StopBits hold small ordinal codes starting at 0, so
    /// IAE_db8BITS = 1 selects eight data bits, not one.
    /// </summary>
    public static class DataBits
    {
        public const int IAE_db7BITS = 0;

        public const int IAE_db8BITS = 1;
    }

    public static class Parity
    {
        public const int IAE_ptNONE = 0;

        public const int IAE_ptODD = 1;

        public const int IAE_ptEVEN = 2;
    }

    public static class StopBits
    {
        public const int IAE_sb1BITS = 0;

        public const int IAE_sb2BITS = 1;
    }

    /// <summary>
    /// IAE_EXT_ERR_PRN_BASE is 100, and every other code here is the base plus 1 to 25. A result in
    /// 101..125 can thus be matched against these names, and subtracting 100 gives its offset from
    /// the base.
    /// </summary>
    public static class ExternalPrinterError
    {
        public const int IAE_EXT_ERR_PRN_BASE = 100;

        public const int IAE_EXT_PRN_ERROR_INTERNAL = 101;

        public const int IAE_EXT_PRN_ERROR_OPENING_PORT = 102;

        public const int IAE_EXT_PRN_ERROR_NOT_INITIALIZED = 103;

        public const int IAE_EXT_PRN_ERROR_DOOR_OPEN = 104;

        public const int IAE_EXT_PRN_ERROR_PAPER_EMPTY = 105;

        public const int IAE_EXT_PRN_ERROR_PAPER_LOW = 106;

        public const int IAE_EXT_PRN_ERROR_PAPER_JAM = 107;

        public const int IAE_EXT_PRN_ERROR_OFF_LINE = 108;

        public const int IAE_EXT_PRN_ERROR_OFF = 109;

        public const int IAE_EXT_PRN_ERROR_CUTTER_ERROR = 110;

        public const int IAE_EXT_PRN_ERROR_MECHANIC_ERROR = 111;

        public const int IAE_EXT_PRN_ERROR_QUEUE_OK = 112;

        public const int IAE_EXT_PRN_ERROR_PAPER_PROBLEM = 113;

        public const int IAE_EXT_PRN_ERROR_OUT_TONER = 114;

        public const int IAE_EXT_PRN_ERROR_ERROR_HEAD = 115;

        public const int IAE_EXT_PRN_ERROR_NOT_AVAILABLE = 116;

        public const int IAE_EXT_PRN_ERROR_OUT_MEMORY = 117;

        public const int IAE_EXT_PRN_ERROR_OUT_PAPER = 118;

        public const int IAE_EXT_PRN_ERROR_FULL_OUTPUT_BIN = 119;

        public const int IAE_EXT_PRN_ERROR_PAUSED = 120;

        public const int IAE_EXT_PRN_ERROR_THERMAL_HEAD = 121;

        public const int IAE_EXT_PRN_ERROR_USER_INTERVENTION = 122;

        public const int IAE_EXT_PRN_ERROR_FILE_NOTFOUND = 123;

        public const int IAE_EXT_PRN_ERROR_PRINTING_OK = 124;

        public const int IAE_EXT_PRN_ERROR_PRINTER_NOTPRESENT = 125;
    }

    /// <summary>
    /// These status values, -1 and 0, lie outside the 101..125 error range, so a status and an
    /// error code cannot be confused.
    /// </summary>
    public static class ExternalPrinterStatus
    {
        public const int IAE_EXT_PRN_NOT_INSTALLED = -1;

        public const int IAE_EXT_PRN_READY = 0;
    }

    /// <summary>
    /// Both fields are bare strings marshaled as pointers; this struct is the request passed to
    /// IAE17_PrintTicket.
    /// </summary>
    public struct TECRPRNData
    {
        public string TerminalId;

        public string Ticket;
    }
}
