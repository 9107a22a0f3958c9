/*
 * Names single-character terminal state codes as char constants, using the digits '0' to '8' for
 * the listed states and '9' for a terminal that is not initialized.
 */
namespace BridgeIngenicoPos
{
    public static class TerminalStatus
    {
        public const char IAE_POS_NOT_INITIALIZED = '9';
        public const char IAE_POS_INITIALIZED = '0';
        public const char IAE_POS_CONFIGURED_NO_DLL = '1';
        public const char IAE_POS_OPERATING_AFTER_DLL = '2';
        public const char IAE_POS_NOT_ALIGNED = '3';
        public const char IAE_POS_KEYS_TO_BE_RELOADED = '4';
        public const char IAE_POS_DLL_REQUIRED_BY_HOST = '5';
        public const char IAE_POS_TMS_REQUIRED_BY_HOST = '6';
        public const char IAE_POS_REQUIRED_TRANSACTION_LOG_UPLOAD = '7';
    }
}
