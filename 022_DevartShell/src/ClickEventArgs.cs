/*
 * Carries the name of a clicked item to click handlers, along with a Close flag that starts true
 * and that handlers may change.
 */
using System;


namespace Devart.Shell
{
  public class ClickEventArgs : EventArgs
  {
    private string itemName;
    private bool close;
    
    public ClickEventArgs(string name)
    {
      ItemName = name;
      Close = true;
    }
    
    public string ItemName
    {
      get { return itemName; }
      private set { itemName = value; }
    }
    
    public bool Close
    {
      get { return close; }
      set { close = value; }
    }
  } 
}
