/*
 * Value type pairing a help keyword string with its usage kind; equality compares both fields, and
 * the == and != operators go through Equals.
 */
using System;


namespace Devart.Shell
{
  public struct HelpKeyword
  {
    #region Constructor
    /// <summary>
    /// When only a value is given, the usage defaults to LookupF1.
    /// </summary>
    public HelpKeyword(string value)
    {
      this.value = value;
      this.usage = HelpKeywordUsage.LookupF1;
    }

    public HelpKeyword(string value, HelpKeywordUsage usage)
    {
      this.value = value;
      this.usage = usage;
    }
    #endregion

    #region Properties
    public HelpKeywordUsage Usage
    {
      get { return usage; }
    }
    
    public string Value
    {
      get { return value; }
    }
    #endregion

    #region Operators
    public static bool operator ==(HelpKeyword left, HelpKeyword right)
    {
      return left.Equals(right);
    }
    
    public static bool operator !=(HelpKeyword left, HelpKeyword right)
    {
      return !left.Equals(right);
    }
    #endregion
    
    #region Object Overrides
    public override bool Equals(object obj)
    {
      // Null and boxed values of any other type are never equal to a keyword.
      if (!(obj is HelpKeyword))
        return false;
      HelpKeyword keyword = (HelpKeyword)obj;
      // The string comparison is ordinal and case-sensitive, so "Abc" and "abc" with the same
      // usage are not equal.
      return value == keyword.value && usage == keyword.usage;
    }
    
    public override int GetHashCode()
    {
      return base.GetHashCode();
    }
    #endregion

    #region Fields
    private string value;
    private HelpKeywordUsage usage;
    #endregion
  } 
}
