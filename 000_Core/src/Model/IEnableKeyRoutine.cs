using System.Collections.Generic;
using Devart.Shell;
using Devart.SytaTor.Data;

namespace Devart.SytaTor
{
  /// <summary>
  /// Writes the statements that disable (drop) or enable (create) the foreign keys and the keys of tables, per table
  /// (Generate Script wraps its data inserts in them); resolved from the provider's container.
  /// </summary>
  public interface IEnableKeyRoutine
  {
    IDictionary<IDbTable, IList<string>> EnableForeignKeys(IDbCommandExtension command, IList<IDbTable> tables, bool enable,
      IOptionGroup options, IAsyncOperation operation, out string comment);

    IDictionary<IDbTable, IList<string>> EnableKeys(IDictionary<IDbTable, IList<IDbColumn>> tables, bool enable, IOptionGroup options);
  }
}
