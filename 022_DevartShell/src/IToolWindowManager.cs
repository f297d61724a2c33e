using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Devart.SytaTor.Integration.Interfaces
{
  /// <summary>
  /// Creates a tool window that hosts a control of the given type, apart from any package or user
  /// control; the host implements it (017's PackageToolWindowManager).
  /// </summary>
  // Services are keyed by their interface GUID; Mono gives interfaces without [Guid] an empty one.
  [Guid("CE170DE6-DEFA-43A4-9F83-8252263904C4")]
  public interface IToolWindowManager
  {
    ISsmsToolWindow Create(Type type, string guid, string title, Bitmap image);
  }

  /// <summary>
  /// A tool window of the host with the pane it shows.
  /// </summary>
  public interface ISsmsToolWindow
  {
    void Activate();

    IAddinView GetView();
  }

  /// <summary>
  /// The pane shown in an <see cref="ISsmsToolWindow"/>.
  /// </summary>
  public interface IAddinView
  {
  }
}
