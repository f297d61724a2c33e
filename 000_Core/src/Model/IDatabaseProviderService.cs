using System;
using System.Collections.Generic;

namespace Devart.SytaTor
{
  /// <summary>
  /// The database providers the program knows (parts 003, 005, 006; fetched with ServiceManager.GetService): by position
  /// or by provider id, each able to create its provider-specific objects ("LanguageService", "Factory" ...).
  /// The program's own is DatabaseProviderService, which the program registers at start.
  /// </summary>
  [System.Runtime.InteropServices.Guid("dcc8290a-95d4-4113-80e7-e4a66c0219db")]
  public partial interface IDatabaseProviderService : IEnumerable<IDatabaseProvider>
  {
    int Count { get; }

    IDatabaseProvider this[int index] { get; }

    IDatabaseProvider this[Guid provider] { get; }
  }

  /// <summary>A database provider: its id and the objects it creates by name.</summary>
  public partial interface IDatabaseProvider
  {
    Guid Guid { get; }

    object CreateObject(string name);
  }
}
