namespace Devart.SytaTor
{
  public partial interface IDbColumn
  {
    /// <summary>The column's name, which the data import (005) sets on the columns of a table it creates.</summary>
    new string Name { get; set; }
  }
}
