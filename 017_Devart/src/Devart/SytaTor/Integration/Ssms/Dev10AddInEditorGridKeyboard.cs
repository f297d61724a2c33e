/*
 * Relays the native grid's StandardKeyProcessing event, which carries untyped EventArgs, as a
 * typed StandardKeyProcessingEventArgs. Key and modifiers are copied from the native args by
 * reflection. ShouldHandle reads and writes straight through to the native args. A subscriber that
 * sets it therefore changes what the native grid sees.
 */
using System;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.Integration.Interfaces;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.Integration.Ssms
{
  internal class Dev10AddInEditorGridKeyboard : IGridKeyboard, IDisposable
  {
    private object nativeControl;

    public Dev10AddInEditorGridKeyboard(object control)
    {
      this.nativeControl = control;
      ReflectionUtils.AddEventHandler(control, "StandardKeyProcessing", new EventHandler(SQLGridControl_StandardKeyProcessing));
    }

    public void Dispose()
    {
      if (nativeControl != null)
      {
        ReflectionUtils.RemoveEventHandler(nativeControl, "StandardKeyProcessing", new EventHandler(SQLGridControl_StandardKeyProcessing));
        nativeControl = null;
      }
    }

    public event EventHandler<StandardKeyProcessingEventArgs> StandardKeyProcessing;

    private void SQLGridControl_StandardKeyProcessing(object sender, EventArgs e)
    {
      // The native sender is passed on, not this wrapper.
      StandardKeyProcessing?.Invoke(sender, new KeyEventArgs(e));
    }

    private sealed class KeyEventArgs : StandardKeyProcessingEventArgs
    {
      private readonly EventArgs args;

      public KeyEventArgs(Keys key, Keys modifiers)
        : base(key, modifiers)
      {
      }

      public KeyEventArgs(EventArgs e)
        : this(Accessor.Get<Keys>(e, "Key"), Accessor.Get<Keys>(e, "Modifiers"))
      {
        // The native args are kept so that ShouldHandle can reach them later.
        this.args = e;
      }

      public override bool ShouldHandle
      {
        get { return Accessor.Get<bool>(args, "ShouldHandle"); }
        set { Accessor.Set(args, "ShouldHandle", value); }
      }
    }
  }
}
