// Stand-in for the QWhale syntax editor (not served): Common, written from the project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QWhale.Common
{
  public interface IRange { }
  public interface INotifier { }
  public interface IStringList { }
  public interface IControl { }
  public interface INavigate { }
  public enum EditBorderStyle { }
  public class KeyList  { }
}
