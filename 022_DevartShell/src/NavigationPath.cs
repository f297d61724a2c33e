/*
 * One node of a navigation path. It holds a value, an optional type string and a regex flag, and
 * links to the following nodes through a list, so a path can branch or chain as a single line.
 */
using System.Collections.Generic;


namespace Devart.Shell
{
  public class NavigationPath
  {
    public NavigationPath(object pathValue)
    {
      PathValue = pathValue;
      IsRegexp = false;
    }
    
    #region Properties
    public bool IsRegexp
    {
      get { return this.isRegexp; }
      set { this.isRegexp = value; }
    }

    public List<NavigationPath> NextPathes 
    {
      get { return this.nextPathes; }
    }
    
    /// <summary>
    /// Treats the first entry of NextPathes as the main continuation; an empty list gives null.
    /// </summary>
    public NavigationPath NextPath
    {
      get
      {
        if (nextPathes.Count > 0)
          return nextPathes[0];
        else
          return null;
      }
      
      // Replaces the first entry if there is one and appends otherwise, so a set adds at most one
      // entry; assigning null stores a null entry.
      set
      {
        if (nextPathes.Count > 0)
          nextPathes[0] = value;
        else
          nextPathes.Add(value);
      }
    }

    public object PathValue
    {
      get { return this.pathValue; }
      set { this.pathValue = value; }
    }
    
    public string PathType
    {
      get { return this.pathType; }
      set { this.pathType = value; }
    }
    #endregion

    #region Object Overrides
    /// <summary>
    /// Shows the path value, falling back to the type name when the value is null.
    /// </summary>
    public override string ToString()
    {
      if (pathValue != null)
        return pathValue.ToString();
      else
        return base.ToString();
    }
    #endregion
    

    #region Fields
    private object pathValue;
    private string pathType;
    private List<NavigationPath> nextPathes = new List<NavigationPath>();
    private bool isRegexp;
    #endregion
  }
}
