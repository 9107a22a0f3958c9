/*
 * Tests the IngenicoPos bridge against a TerminalStandIn on a free loopback port. Send builds the
 * same payload for every request and chooses the method by name, so any name other than payment or
 * status goes to the balance request. Each test checks TransactionResult and the JSON in Result,
 * read into TPOSData or TPOSEvolutoData.
 */
using System.Threading.Tasks;
using BridgeIngenicoPos;
using Devices;
using Newtonsoft.Json;
using Xunit;

namespace Tests
{
    public class IngenicoPosTests
    {
        private static async Task<TransactionResponse> Send(string method, int port, string cmd)
        {
            object payload = new { ipAddress = "127.0.0.1", port, cmd };
            var pos = new IngenicoPos();
            return (TransactionResponse)await (method switch
            {
                "payment" => pos.SendCommandPayment(payload),
                "status" => pos.SendCommandStatus(payload),
                _ => pos.SendCommandTerminalBalance(payload),
            });
        }

        [Fact]
        public async Task Payment_IsApprovedForTheAmount()
        {
            var terminal = new TerminalStandIn(0);

            // The terminal approves every payment with code 00 and echoes the amount, which must
            // come back as AmountAuth.
            TransactionResponse response = await Send("payment", terminal.Port, "1250");
            TPOSData pos = JsonConvert.DeserializeObject<TPOSData>(response.Result);

            Assert.Equal(TransactionResult.IAE_OK, response.TransactionResult);
            Assert.Equal("00", pos.TransactionResult);
            Assert.Equal("1250", pos.AmountAuth);
            Assert.Equal(TerminalStandIn.TerminalId, pos.TerminalId);
            // A port with no listener must give IAE_COM_ERROR rather than an exception.
            Assert.Equal(TransactionResult.IAE_COM_ERROR, (await Send("payment", CustomPrinterTests.ClosedPort(), "1250")).TransactionResult);
        }

        [Fact]
        public async Task Status_GivesTheTerminalAndItsState()
        {
            var terminal = new TerminalStandIn(0);

            TransactionResponse response = await Send("status", terminal.Port, "");
            TPOSEvolutoData pos = JsonConvert.DeserializeObject<TPOSEvolutoData>(response.Result);

            Assert.Equal(TransactionResult.IAE_OK, response.TransactionResult);
            Assert.Equal(TerminalStandIn.TerminalId, pos.TerminalId);
            // The terminal answers "10000001 0", and state 0 must come back as the name
            // IAE_POS_INITIALIZED.
            Assert.Equal(TerminalStatus.IAE_POS_INITIALIZED.ToString(), pos.StatoPos);
        }

        [Fact]
        public async Task TerminalBalance_GivesTheSumOfThePayments()
        {
            // A fresh terminal starts with a zero balance, so the two payments give 1000 + 2500 =
            // 3500.
            var terminal = new TerminalStandIn(0);
            await Send("payment", terminal.Port, "1000");
            await Send("payment", terminal.Port, "2500");

            TransactionResponse response = await Send("balance", terminal.Port, "");
            TPOSEvolutoData pos = JsonConvert.DeserializeObject<TPOSEvolutoData>(response.Result);

            Assert.Equal(TransactionResult.IAE_OK, response.TransactionResult);
            Assert.Equal("3500", pos.POSBalance);
        }
    }
}
