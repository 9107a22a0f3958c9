/*
 * Base class holding a single ticket length limit of 4096.
 */
namespace BridgeIngenicoPos
{
  public class IngenicoPosBase
  {
    public const int MAX_TICKET_LEN = 4096;
  }
}
