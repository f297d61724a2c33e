using System.Collections.Generic;
using Devart.Shell.Common.OptionGroup;

namespace Devart.SytaTor.DbObjects
{
  /// <summary>Options given by name and value where they are needed (a describer's, a name format's).</summary>
  public class GenericOptions : SimpleOptionGroup
  {
    public GenericOptions(params KeyValuePair<string, object>[] options)
    {
      foreach (KeyValuePair<string, object> option in options)
        AddOption(option.Key, option.Value);
    }
  }
}
