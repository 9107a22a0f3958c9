/*
 * Exposes entry points of the native IAE17.dll to managed code as static P/Invoke declarations,
 * with no managed logic of its own. Most calls take a request struct and a result struct by ref:
 * the library reads the first, writes its outcome into the second and returns an int result code.
 * A family prefixed XML_ exchanges raw byte buffers with explicit sizes instead of structs. Other
 * calls take IntPtr or StringBuilder arguments, which leave buffer allocation and sizing to the
 * caller.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace BridgeIngenicoPos
{
    /// <summary>
    /// Every import uses StdCall, which must match the convention the library exports with; on
    /// 32-bit Windows a mismatch leaves the stack unbalanced after each call. The file name is
    /// written both as IAE17.dll and IAE17.DLL, and Windows resolves file names without regard to
    /// case, so both load the same module.
    /// </summary>
    public class IngenicoPosBaseHelpers
    {
        /// <summary>
        /// TETHParametersAX goes by ref, so the library reads the 15-character IP buffer and the
        /// Port int directly from the caller's struct layout.
        /// </summary>
        [DllImport("IAE17.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_InitEth(ref TETHParametersAX ETHParameters);

        [DllImport("IAE17.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_StatoPos(ref TECRData ECRData, ref TPOSData POSData);

        /// <summary>
        /// The status and balance variants return results in TPOSEvolutoData rather than TPOSData,
        /// while the request is still the fixed-layout TECRData.
        /// </summary>
        [DllImport("IAE17.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_StatoPosEvolutoA(ref TECRData ECRData, ref TPOSEvolutoData POSData);

        [DllImport("IAE17.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_TerminalBalance(ref TECRData ECRData, ref TPOSEvolutoData POSData);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_SetTimeout(int timeout);

        [DllImport("IAE17.DLL", CallingConvention=CallingConvention.StdCall)]
        public static extern void IAE17_Free();

        /// <summary>
        /// No CharSet is set on this import, so the path string is marshaled as a null-terminated
        /// Ansi string by default.
        /// </summary>
        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern void IAE17_SetDebugPath(string path);

        /// <summary>
        /// The library writes into the StringBuilder's buffer, whose size comes from its capacity,
        /// and no size is passed. The caller must therefore create the builder with room for the
        /// whole version text before the call.
        /// </summary>
        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern void IAE17_GetVersion(StringBuilder version);

        /// <summary>
        /// POSData comes back filled by the library only because it is passed by ref; the int
        /// return is the call's result code, separate from the fields written into POSData.
        /// </summary>
        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_Payment(ref TECRData ECRData, ref TPOSData POSData);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_Refund(ref TECRData ECRData, ref TPOSData POSData);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_RefundExt(ref TECRData ECRData, ref TPOSData POSData);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_VerificaCarta(ref TECRData ECRData, ref TPOSData POSData);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_Reprint(ref TECRData ECRData, ref TPOSData POSData);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_Closure(ref TECRData ECRData, ref TPOSData POSData);

        /// <summary>
        /// This and the imports below take the structs by ref, as the ones above do, so the results
        /// the library writes into POSData reach the caller. Only the by-value overloads of
        /// IAE17_StatoPos and IAE17_StatoPosEvolutoA marshal the structs in only.
        /// </summary>
        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_Void(ref TECRData ECRData, ref TPOSData POSData);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_Preauthorization(ref TECRData ECRData, ref TPOSData POSData);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_PreauthorizationInt(ref TECRData ECRData, ref TPOSData POSData);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_PreauthorizationClose(ref TECRData ECRData, ref TPOSData POSData);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_PaymentExt(ref TECRData ECRData, ref TPOSData POSData);

        /// <summary>
        /// XMLTicketMetadataMaxSize tells the library how much it may write into XMLTicketMetadata,
        /// so it must not exceed the builder's capacity; for example, a builder created with
        /// capacity 4096 is paired with 4096. The two short flags are passed as 16-bit integers.
        /// </summary>
        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_PaymentExtMetadata(ref TECRData ECRData, ref TPOSData POSData, short DirectPrintTicketOK, short DirectPrintTicketKO, StringBuilder XMLTicketMetadata, uint XMLTicketMetadataMaxSize);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_Status(ref TECRData ECRData, ref TPOSData POSData);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_Dll(ref TECRData ECRData, ref TPOSData POSData);

        /// <summary>
        /// Which StatoPos overload runs depends on whether the caller writes ref at the call site.
        /// Without ref, whatever the library writes into POSData stays in the native copy, and the
        /// caller's struct is unchanged.
        /// </summary>
        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_StatoPos(TECRData ECRData, TPOSData POSData);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_LastResult(ref TECRData ECRData, ref TPOSData POSData);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_VoidR(ref TECRData ECRData, ref TPOSData POSData);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_LetturaCarta(ref TECRData ECRData, ref TPOSData POSData);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_StatoPosEvolutoA(TECRData ECRData, TPOSEvolutoData POSData);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_StatoPosEvolutoB(ref TECRData ECRData, ref TPOSEvolutoData POSData);

        /// <summary>
        /// Unlike the other status calls, the request here is TECREvolutoData, which also carries
        /// CodiceAzienda and whose strings travel as pointers.
        /// </summary>
        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_SelectTID(ref TECREvolutoData ECRData, ref TPOSEvolutoData POSData);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_TerminalBalanceEvoluto(ref TECRData ECRData, ref TPOSEvolutoData POSData);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_PaymentContractData(ref TECRData ECRData, ref TPOSData POSData);

        /// <summary>
        /// PDFTicket has no ref, so by default it is marshaled into the call only, and nothing
        /// written to it comes back.
        /// </summary>
        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_PaymentExtendedPDF(ref TECRData ECRData, ref TPOSData POSData, TPdfTicket PDFTicket);

        /// <summary>
        /// Name, BirthDate and CF are output buffers: byte arrays are pinned and passed as
        /// pointers, so what the library writes appears in the caller's arrays. Each size argument
        /// must not exceed its array's length, for example new byte[64] with NameSize 64. ECRData
        /// goes by value, so it serves only as input.
        /// </summary>
        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_Lettura_CF_CNS_Ex(TECRData ECRData, byte[] Name, UInt32 NameSize, byte[] BirthDate, UInt32 BirthDateSize, byte[] CF, UInt32 CFSize);

        /// <summary>
        /// No output size is passed, so bufplain must already have enough capacity for the decoded
        /// text. Base64 decoding yields 3 bytes for every 4 characters, so 8 characters decode to
        /// at most 6 bytes.
        /// </summary>
        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_Base64decode(StringBuilder bufplain, string bufcoded);

        /// <summary>
        /// Standard Base64 emits 4 characters for every 3 input bytes, rounded up, so len 10 needs
        /// 16 characters plus a terminator in the capacity of encoded.
        /// </summary>
        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_Base64encode(StringBuilder encoded, string str, int len);

        /// <summary>
        /// The request is TECRPRNData, whose TerminalId and Ticket travel as string pointers rather
        /// than inline buffers.
        /// </summary>
        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_PrintTicket(ref TECRPRNData ECRData, ref TPOSData POSData);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_PagobancomatRead(ref TECRData ECRData, ref TPOSData POSData);

        /// <summary>
        /// Each XML_ call takes an input byte buffer and an output byte buffer, each followed by
        /// its size. The output array is pinned, so the library's reply lands in the caller's
        /// array, and each size must be no larger than its array's length.
        /// </summary>
        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int XML_IAE17_PaymentExt(byte[] ECRDataAX, uint ECRDataAXSize, byte[] POSDataAX, uint POSDataAXSize);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int XML_IAE17_PaymentEnhanced(byte[] ECRDataAX, uint ECRDataAXSize, byte[] POSDataAX, uint POSDataAXSize);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int XML_IAE17_RefundEnhanced(byte[] ECRDataAX, uint ECRDataAXSize, byte[] POSDataAX, uint POSDataAXSize);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int XML_IAE17_LetturaCarta_CF_CNS(byte[] ECRDataAX, uint ECRDataAXSize, byte[] POSDataAX, uint POSDataAXSize);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int XML_IAE17_Config_CB2(byte[] ECRDataAX, uint ECRDataAXSize, byte[] POSDataAX, uint POSDataAXSize);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int XML_IAE17_LetturaCarta_SLE4442(byte[] ECRDataAX, uint ECRDataAXSize, byte[] POSDataAX, uint POSDataAXSize);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int XML_IAE17_TMSCall(byte[] ECRDataAX, uint ECRDataAXSize, byte[] POSDataAX, uint POSDataAXSize);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int XML_IAE17_RSAKeyInjection(byte[] ECRDataAX, uint ECRDataAXSize, byte[] POSDataAX, uint POSDataAXSize);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int XML_IAE17_SecuredInputField(byte[] ECRDataAX, uint ECRDataAXSize, byte[] POSDataAX, uint POSDataAXSize);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int XML_IAE17_ExtractCardRequest(byte[] ECRDataAX, uint ECRDataAXSize, byte[] POSDataAX, uint POSDataAXSize);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int XML_IAE17_AcquirerInfoRequest(byte[] ECRDataAX, uint ECRDataAXSize, byte[] POSDataAX, uint POSDataAXSize);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int XML_IAE17_EthernetConfigRequest(byte[] ECRDataAX, uint ECRDataAXSize, byte[] POSDataAX, uint POSDataAXSize);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int XML_IAE17_OptionConfigRequest(byte[] ECRDataAX, uint ECRDataAXSize, byte[] POSDataAX, uint POSDataAXSize);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int XML_IAE17_CardVerificationRequest(byte[] ECRDataAX, uint ECRDataAXSize, byte[] POSDataAX, uint POSDataAXSize);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int XML_IAE17_GetTicketRequest(byte[] ECRDataAX, uint ECRDataAXSize, byte[] POSDataAX, uint POSDataAXSize);

        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int XML_IAE17_ReprintTicketRequest(byte[] ECRDataAX, uint ECRDataAXSize, byte[] POSDataAX, uint POSDataAXSize);

        /// <summary>
        /// Follows the same two-buffer pattern as the XML_ calls above; the int return is the only
        /// status apart from what is written into POSDataAX.
        /// </summary>
        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int XML_IAE17_MessageRouting(byte[] ECRDataAX, uint ECRDataAXSize, byte[] POSDataAX, uint POSDataAXSize);

        /// <summary>
        /// ECRData is a raw pointer here, so the caller allocates unmanaged memory, copies a
        /// TECRData into it (for example with Marshal.StructureToPtr) and frees it after the call.
        /// The name comes back split into FirstName and LastName buffers, each with its own size.
        /// </summary>
        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_Lettura_CF_CNS_Evo(System.IntPtr ECRData, byte[] FirstName, UInt32 FirstNameSize,
            byte[] LastName, UInt32 LastNameSize, byte[] BirthDate, UInt32 BirthDateSize, byte[] CF, UInt32 CFSize);

        /// <summary>
        /// Same parameters as IAE17_Lettura_CF_CNS_Evo, so the same pointer and buffer-size rules
        /// hold; only the exported entry point differs.
        /// </summary>
        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17AX_Lettura_CF_CNS_Evo(System.IntPtr ECRData, byte[] FirstName, UInt32 FirstNameSize,
            byte[] LastName, UInt32 LastNameSize, byte[] BirthDate, UInt32 BirthDateSize, byte[] CF, UInt32 CFSize);

        /// <summary>
        /// Both arguments are raw pointers, so the caller must supply unmanaged memory for each and
        /// free it afterwards. Results written through the second pointer are read back with
        /// Marshal.PtrToStructure before that memory is released.
        /// </summary>
        [DllImport("IAE17.DLL", CallingConvention = CallingConvention.StdCall)]
        public static extern int IAE17_ReadGiftCard(IntPtr ECRInputData, IntPtr POSClessData);
    }
}
