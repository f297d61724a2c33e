using System;
using Devart.Shell;

namespace Devart.SytaTor.DbObjects
{
  /// <summary>Members of the object describer (it loads the details of database objects) that the data export calls.</summary>
  public partial interface IDbObjectDescriber
  {
    /// <summary>Raised when describing fails as a whole.</summary>
    event EventHandler<AsyncExceptionEventArgs> Failed;

    /// <summary>Describes the objects of Criteria.</summary>
    void Invoke();

    void Cancel();

    /// <summary>Whether describing ran to its end.</summary>
    bool HasCompleted { get; }
  }
}
