/*
 * Connection settings and command text deserialized from the caller's input.
 */
namespace BridgeCustomPos
{
    public class CustomConnection
    {
            public string ipAddress { get; set; }
            public int port { get; set; }
            public string cmd { get; set; }
    }
}
