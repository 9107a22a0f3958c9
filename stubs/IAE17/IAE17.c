/*
 * Replacement for the payment terminal maker's native driver IAE17, which no registry serves.
 * It holds only the functions that BridgeIngenicoPos calls and talks to the terminal over TCP:
 * one request line out, one answer line back, on a new connection for each request.
 *   "PAY amount paymentType"  ->  "transactionResult amountAuth terminalId stan"
 *   "STATUS"                  ->  "terminalId statoPos"
 *   "BALANCE"                 ->  "terminalId posBalance"
 * Build: gcc -shared -fPIC -o IAE17.dll IAE17.c (the bridge's project does this).
 */
#include <arpa/inet.h>
#include <stdarg.h>
#include <stdio.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/time.h>
#include <unistd.h>

/* Return codes, as in TransactionResult.cs. */
enum { IAE_OK = 0, IAE_COM_ERROR = 1, IAE_PROTOCOL_ERROR = 2, IAE_TIMEOUT = 3 };

/* The records mirror the C# structs; each size counts the terminating NUL. */
typedef struct
{
    char IPAddress[16];
    int Port;
} TETHParametersAX;

/* The start of TECRData; the rest of the record follows and is not read here. */
typedef struct
{
    char Amount[9];
    char ECRId[9];
    char PaymentType[2];
} TECRData;

/* The fields that TPOSData and TPOSEvolutoData share, in the same order. */
#define TPOS_COMMON_FIELDS \
    char TerminalId[9]; char AcquirerId[12]; char TransactionType[4]; char TransactionResult[3]; \
    char KODescription[25]; char CardType[2]; char STAN[7]; char POSBalance[17]; char BankBalance[17]; \
    char PAN[20]; char AuthorizationCode[7]; char OperationNumber[7]; char AmountAuth[9]; \
    char PreauthorizationCode[10]; char ActionCode[4]; char DataTrs[8]; char AmountEcho[9]; \
    char Ticket[4097]; char EsitoLetturaTrk2[4]; char Trk2[41]; char EsitoLetturaTrk1[4]; char Trk1[255]; \
    char StatoPos[2]; char InfoRelease[65]; char DatiAggiuntiviTagDaGt[256];

typedef struct
{
    TPOS_COMMON_FIELDS
    char CRO[13];
} TPOSData;

/* The start of TPOSEvolutoData; its extended terminal data follows and is not filled here. */
typedef struct
{
    TPOS_COMMON_FIELDS
} TPOSEvolutoData;

static int timeoutSeconds;
static char address[16];
static int port;

int IAE17_SetTimeout(int seconds)
{
    timeoutSeconds = seconds;
    return IAE_OK;
}

int IAE17_InitEth(TETHParametersAX *parameters)
{
    memcpy(address, parameters->IPAddress, sizeof address);
    address[sizeof address - 1] = '\0';
    port = parameters->Port;
    return IAE_OK;
}

void IAE17_Free(void)
{
    memset(address, 0, sizeof address);
    port = 0;
    timeoutSeconds = 0;
}

/* Sends one request line and reads one answer line, without its line end, into answer. */
static int Exchange(const char *request, char *answer, size_t size)
{
    struct sockaddr_in terminal = { 0 };
    terminal.sin_family = AF_INET;
    terminal.sin_port = htons(port);
    if (inet_pton(AF_INET, address, &terminal.sin_addr) != 1)
        return IAE_COM_ERROR;
    int fd = socket(AF_INET, SOCK_STREAM, 0);
    if (fd < 0)
        return IAE_COM_ERROR;
    struct timeval timeout = { timeoutSeconds, 0 };
    setsockopt(fd, SOL_SOCKET, SO_RCVTIMEO, &timeout, sizeof timeout);
    if (connect(fd, (struct sockaddr *)&terminal, sizeof terminal) != 0 || send(fd, request, strlen(request), 0) < 0)
    {
        close(fd);
        return IAE_COM_ERROR;
    }
    int result = IAE_PROTOCOL_ERROR;
    size_t length = 0;
    while (length < size - 1)
    {
        ssize_t n = recv(fd, answer + length, 1, 0);
        if (n != 1)
        {
            result = n == 0 ? IAE_COM_ERROR : IAE_TIMEOUT;
            break;
        }
        if (answer[length] == '\n')
        {
            result = IAE_OK;
            break;
        }
        length++;
    }
    answer[length] = '\0';
    close(fd);
    return result;
}

/* Sends one request and reads the answer's fields into the record's fields, as format says. */
static int Request(const char *request, int fields, const char *format, ...)
{
    char answer[64];
    int result = Exchange(request, answer, sizeof answer);
    va_list values;
    va_start(values, format);
    if (result == IAE_OK && vsscanf(answer, format, values) != fields)
        result = IAE_PROTOCOL_ERROR;
    va_end(values);
    return result;
}

int IAE17_Payment(TECRData *ecrData, TPOSData *posData)
{
    char request[32];
    snprintf(request, sizeof request, "PAY %s %s\n", ecrData->Amount, ecrData->PaymentType);
    return Request(request, 4, "%2s %8s %8s %6s", posData->TransactionResult, posData->AmountAuth, posData->TerminalId,
                   posData->STAN);
}

int IAE17_StatoPosEvolutoA(TECRData *ecrData, TPOSEvolutoData *posData)
{
    return Request("STATUS\n", 2, "%8s %1s", posData->TerminalId, posData->StatoPos);
}

int IAE17_TerminalBalance(TECRData *ecrData, TPOSEvolutoData *posData)
{
    return Request("BALANCE\n", 2, "%8s %16s", posData->TerminalId, posData->POSBalance);
}
