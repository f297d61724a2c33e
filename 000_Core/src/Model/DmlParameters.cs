using System;

namespace Devart.SytaTor
{
  /// <summary>
  /// How a DML statement is generated for one object (parts 005-008, 020): the object's full name, its server, the
  /// column count of the object (-1: unknown), custom WHERE and VALUES clauses and the generator's switches.
  /// </summary>
  public partial class DmlParameters : ICloneable
  {
    public DmlParameters(string objectFullName)
    {
      ObjectFullName = objectFullName;
    }

    public string ObjectFullName { get; set; }

    public IServerInformation ServerInformation { get; set; }

    public int ObjectColumnsCount { get; set; } = -1;

    public string CustomWhereClause { get; set; }

    public string CustomValuesClause { get; set; }

    public bool EnforceColumnList { get; set; }

    public bool EnforceDeleteStatement { get; set; }

    public bool UseSelectDistinct { get; set; }

    public bool UseFormatter { get; set; }

    public bool ForceRealCast { get; set; }

    public object Clone()
    {
      return MemberwiseClone();
    }
  }
}
