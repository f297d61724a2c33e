namespace Devart.SytaTor.DbObjects
{
  public abstract partial class DbColumn
  {
    /// <summary>
    /// An insert must give the column a value: it takes no null and the server fills it neither by a default, nor as
    /// computed or auto-increment (the data import, 005, lists such target columns that no source column fills).
    /// </summary>
    public bool DataRequired => !Nullable && string.IsNullOrEmpty(DefaultValue) && !IsComputed && !IsAutoIncrement;
  }
}
