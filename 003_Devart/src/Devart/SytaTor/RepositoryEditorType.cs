using System;

namespace Devart.SytaTor
{
  /// <summary>The kinds of cell editor a table adapter makes for the columns of a table.</summary>
  public enum RepositoryEditorType
  {
    Text,
    Number,
    Float,
    Boolean,
    Date,
    DateTime,
    DateTimeWithMilliSeconds,
    DateTimeOffset,
    UniqueIdentifier,
    Blob,
    BlobEx,
    ClobWithViewer,
    ClobWithEditor,
    ClobWithBoth,
    ClobWithProvider,
    StringListWithProvider,
    Xml,
    Geometry,
    TableValued
  }

  /// <summary>Makes the cell editor of a column (a DevExpress repository item) for its kind and data type.</summary>
  public interface IRepositoryItemFactory
  {
    object CreateRepositoryEditor(RepositoryEditorType editorType, Type dataType);
  }
}
