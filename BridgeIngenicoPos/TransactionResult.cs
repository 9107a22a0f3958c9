/*
 * Names consecutive integer result codes 0 through 11, with IAE_OK as 0; they are ints, distinct
 * from the string field of the same name in the POS records.
 */
namespace BridgeIngenicoPos
{
    public static class TransactionResult
    {
        public const int IAE_OK = 0;
        public const int IAE_COM_ERROR = 1;
        public const int IAE_PROTOCOL_ERROR = 2;
        public const int IAE_TIMEOUT = 3;
        public const int IAE_NOT_SUPPORTED = 4;
        public const int IAE_TIMEOUT_ACK = 5;
        public const int IAE_NAK = 6;
        public const int IAE_TICKET_ERROR = 7;
        public const int IAE_EXTRATAGS_ERROR = 8;
        public const int IAE_ABORT = 9;
        public const int IAE_EXT_PRINTER_ERROR = 10;
        public const int IAE_INSUFFICIENT_MEMORY = 11;
    }
}
