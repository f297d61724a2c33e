using Devart.SytaTor.Data;

namespace Devart.SytaTor.Utils
{
  public static partial class QueryHelper
  {
    /// <summary>
    /// Runs a script (statements split the provider's way) on a connection already locked by the caller.
    /// </summary>
    public static void ExecuteScript(IDataConnectionSupport connectionSupport, string text, IDbConnectionExtension connection)
    {
      IDbScript script = connectionSupport.CreateScript(text);
      script.Connection = connection;
      script.Execute();
    }
  }
}
