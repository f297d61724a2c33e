using Devart.Shell;

namespace Devart.SytaTor.DbObjects
{
  public abstract partial class DbObject
  {
    /// <summary>An option's value, or the default where the group has no such option (021's Generate Script).</summary>
    public static object GetOptionValue(IOptionGroup options, string optionName, object defaultValue)
    {
      return SytaTorUtils.GetOptionValue(options, optionName, defaultValue);
    }
  }
}
