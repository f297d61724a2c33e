using System;
using System.Collections.Generic;
using System.Threading;
using Devart.SytaTor.FindInvalidObjects.Models;
using Devart.SytaTor.FindInvalidObjects.Srategies.FastStrategy;
using Devart.SytaTor.FindInvalidObjects.SqlServer.Invalidators;

namespace Devart.SytaTor.FindInvalidObjects.SqlServer.Invalidators
{
  /// <summary>
  /// One pass of the search in a database (the primary, synonym, parameter and index searchers): its name for the
  /// progress, and the search that adds what it finds to the results and reports it.
  /// </summary>
  internal interface IInvalidObjectsInvalidator
  {
    string GetFriendlyName();

    void Search(CancellationToken cancellationToken, string database, FindInvalidObjectParameters parameters,
      IList<InvalidObjectModel> results, IProgress<InvalidObjectProgressEventArgs> progress);
  }
}

namespace Devart.SytaTor.FindInvalidObjects.SqlServer
{
  /// <summary>
  /// The searchers are the invalidators SqlInvalidObjectsSearcher runs: their name is the current progress name.
  /// </summary>
  internal abstract partial class InvalidObject : IInvalidObjectsInvalidator
  {
    string IInvalidObjectsInvalidator.GetFriendlyName()
    {
      return CurrentProgressName();
    }

    void IInvalidObjectsInvalidator.Search(CancellationToken cancellationToken, string database, FindInvalidObjectParameters parameters,
      IList<InvalidObjectModel> results, IProgress<InvalidObjectProgressEventArgs> progress)
    {
      Search(cancellationToken, database, parameters, results, progress);
    }
  }
}
