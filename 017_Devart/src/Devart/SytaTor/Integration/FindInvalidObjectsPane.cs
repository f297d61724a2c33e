/*
 * Tool window pane identified by a fixed COM GUID; all behavior comes from its base.
 */
using System;
using System.Runtime.InteropServices;

namespace Devart.SytaTor.Integration
{
  [Guid("613C2FBF-E7E2-4D3D-92FF-EB3A403AFF41")]
  public class FindInvalidObjectsPane : VsToolWindowPaneBase
  {
    public FindInvalidObjectsPane()
    { }
  }
}
