using System;
using System.Data;
using Devart.Shell;

namespace Devart.SytaTor.Data
{
  /// <summary>The place and text of a statement of a script, as the debugger's target session reads them (010).</summary>
  public partial interface ISqlStatement
  {
    int LineNumber { get; }

    int LinePosition { get; }

    int Offset { get; }

    int Length { get; }

    string Text { get; }
  }
}

namespace Devart.SytaTor
{
  /// <summary>The parameters of the SQL that the operation runs (010 copies values between them and its command).</summary>
  public partial interface IAsyncSqlOperation
  {
    IDataParameterCollection Parameters { get; }
  }

  /// <summary>The factory of a provider's documents: the editor that opens its objects (010).</summary>
  public interface IDataConnectionFactory
  {
    Guid ObjectEditorFactoryId { get; }

    Guid EditorFactoryId { get; }
  }

  public partial interface IDataConnectionSupport
  {
    IDataConnectionFactory Factory { get; }
  }

  public static class ProviderExtensions
  {
    /// <summary>The IoC container of the provider with this id.</summary>
    public static IIocContainer GetContainer(this Guid providerId)
    {
      return ServiceManager.GetContainer(providerId);
    }
  }
}

namespace Devart.SytaTor.DbObjects
{
  /// <summary>Describes (reads from the server) one object with the options the caller gives (010).</summary>
  public partial interface IDbObjectDescriber
  {
    bool ForceRefresh { get; set; }

    IOptionGroup Options { get; set; }

    void DescribeSingleObject(IDbObject dbObject);
  }
}
