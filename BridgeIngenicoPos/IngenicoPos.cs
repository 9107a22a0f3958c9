/*
 * Bridges a host that passes dynamic, JSON-shaped objects to a native payment-terminal driver.
 * Each SendCommand* method turns its input into a CustomConnection and calls the matching
 * synchronous Send* method. That method loads the driver, sets a timeout, opens an Ethernet
 * connection and calls one driver function with by-ref structures. It then frees the driver and
 * returns the result code with the output structure serialized as JSON. The class has no fields,
 * so every request repeats the whole load, connect, call and free sequence.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;

namespace BridgeIngenicoPos
{
  public class IngenicoPos: IngenicoPosBase
  {
    /// <summary>
    /// Every Send* method calls this first, so the driver load runs once per request.
    /// </summary>
    public static void Importdll()
    {
      var path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
      // Loads the driver from the directory of this assembly rather than the working directory, so
      // the host's current directory does not matter.
      NativeLibrary.Load(Path.Combine(path!, "IAE17.dll"));
    }

		/// <summary>
		/// Returns the parent of the working directory, not the directory itself: a working
		/// directory of C:\app\bin yields C:\app. Input is ignored, and with no await these methods
		/// complete synchronously.
		/// </summary>
		public async Task<object> getCurrentDir(dynamic input)
		{
			return Path.GetDirectoryName(Environment.CurrentDirectory);		
		}
		/// <summary>
		/// Returns the assembly's own folder, the same folder Importdll loads the driver from.
		/// </summary>
		public async Task<object> getCurrentDirAssembly(dynamic input)
		{
			return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);		
		}
		public async Task<object> getStartupPath(dynamic input)
		{
			// MainModule can be null, and GetDirectoryName then returns null.
			return Path.GetDirectoryName(Process.GetCurrentProcess().MainModule?.FileName);		
		}

    public TransactionResponse SendPayment(string IPAddress, int Port, string Amount)
    {
      Importdll();

      // The timeout and the connection are set up before the driver call, and IAE17_Free runs only
      // after the output structure has been filled.
      IngenicoPosBaseHelpers.IAE17_SetTimeout(120);

      InitConnection(IPAddress, Port);

      var TECRData = new TECRData();
      var TPOSData = new TPOSData();

      TECRData.Amount = Amount;
      // PaymentType is fixed to "0", and Amount is passed through as the caller's string with no
      // parsing here.
      TECRData.PaymentType = "0";

      // The driver fills TPOSData through the ref parameter, and its return code is passed back
      // unchanged.
      var iResult = IngenicoPosBaseHelpers.IAE17_Payment(ref TECRData, ref TPOSData);

      IngenicoPosBaseHelpers.IAE17_Free();

      // Serialization runs after IAE17_Free and reads only the managed TPOSData.
      var resultJson = JsonConvert.SerializeObject(TPOSData);

      return new TransactionResponse(iResult, resultJson);
    }

    /// <summary>
    /// TerminalId is not used, so the driver receives a freshly constructed TECRData.
    /// </summary>
    public TransactionResponse SendStatus(string IPAddress, int Port, string TerminalId)
    {
      Importdll();

      IngenicoPosBaseHelpers.IAE17_SetTimeout(120);

      InitConnection(IPAddress, Port);

      var TECRData = new TECRData();
      var TPOSEvoluto = new TPOSEvolutoData();

      var iResult = IngenicoPosBaseHelpers.IAE17_StatoPosEvolutoA(ref TECRData, ref TPOSEvoluto);

      IngenicoPosBaseHelpers.IAE17_Free();

      var resultJson = JsonConvert.SerializeObject(TPOSEvoluto);

      return new TransactionResponse(iResult, resultJson);
    }

    /// <summary>
    /// As with SendStatus, TerminalId is not used.
    /// </summary>
    public TransactionResponse SendTerminalBalance(string IPAddress, int Port, string TerminalId)
    {
      Importdll();

      IngenicoPosBaseHelpers.IAE17_SetTimeout(120);

      InitConnection(IPAddress, Port);

      var TECRData = new TECRData();
      var TPOSEvoluto = new TPOSEvolutoData();

      var iResult = IngenicoPosBaseHelpers.IAE17_TerminalBalance(ref TECRData, ref TPOSEvoluto);

      IngenicoPosBaseHelpers.IAE17_Free();

      var resultJson = JsonConvert.SerializeObject(TPOSEvoluto);

      return new TransactionResponse(iResult, resultJson);
    }

    public async Task<object> SendCommandPayment(dynamic data)
    {
      // Serializing the dynamic input and deserializing it copies the host object's ipAddress,
      // port and cmd onto CustomConnection. Missing properties stay null or 0.
      CustomConnection conn = JsonConvert.DeserializeObject<CustomConnection>(JsonConvert.SerializeObject(data));
      // For payments, cmd carries the amount.
      return SendPayment(conn.ipAddress, conn.port, conn.cmd);
    }

    public async Task<object> SendCommandStatus(dynamic data)
    {
      CustomConnection conn = JsonConvert.DeserializeObject<CustomConnection>(JsonConvert.SerializeObject(data));
      return SendStatus(conn.ipAddress, conn.port, conn.cmd);
    }

    public async Task<object> SendCommandTerminalBalance(dynamic data)
    {
      CustomConnection conn = JsonConvert.DeserializeObject<CustomConnection>(JsonConvert.SerializeObject(data));
      return SendTerminalBalance(conn.ipAddress, conn.port, conn.cmd);
    }

    /// <summary>
    /// The driver's return value from IAE17_InitEth is not checked.
    /// </summary>
    private static void InitConnection(string IPAddress, int Port)
    {
      var TETHParameters = new TETHParametersAX();

      TETHParameters.IPAddress = IPAddress;
      TETHParameters.Port = Port;

      IngenicoPosBaseHelpers.IAE17_InitEth(ref TETHParameters);
    }
  }

  /// <summary>
  /// Shape of the object the SendCommand* methods accept.
  /// </summary>
  public class CustomConnection
  {
    public string ipAddress { get; set; }

    public int port { get; set; }

    public string cmd { get; set; }
  }

  /// <summary>
  /// Pairs the driver return code with the JSON of its output structure and compares both by value.
  /// </summary>
  public class TransactionResponse
  {
    public int TransactionResult { get; }

    public string Result { get; }

    public TransactionResponse(int transactionResult, string result)
    {
      TransactionResult = transactionResult;
      Result = result;
    }
    
    public override bool Equals(object obj)
    {
      return obj is TransactionResponse transactionResponse
              && this.TransactionResult == transactionResponse.TransactionResult
              && this.Result == transactionResponse.Result;
    }

    public override int GetHashCode()
    {
      // Hashes the same two properties that Equals compares, so equal responses hash alike.
      return HashCode.Combine(this.TransactionResult, this.Result);
    }
  }
}
