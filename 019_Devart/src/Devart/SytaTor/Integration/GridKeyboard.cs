/*
 * Relays a native grid's StandardKeyProcessing event to subscribers as typed key arguments. The
 * handler wraps each native argument object in a private subclass that copies Key and Modifiers at
 * construction. ShouldHandle, however, is read and written straight through to the native
 * arguments, so a subscriber that sets it changes what the native grid sees.
 */
using System;
using System.Windows.Forms;

namespace Devart.SytaTor.Integration
{
    internal class GridKeyboard : Interfaces.IGridKeyboard, IDisposable
    {
        private object target;

        public GridKeyboard(object target)
        {
            this.target = target;
            ReflectionUtils.AddEventHandler(target, "StandardKeyProcessing", new EventHandler(DoStandardKeyProcessing));
        }

        public void Dispose()
        {
            if (this.target != null)
            {
                // Removing the handler and clearing target makes a second Dispose call do nothing.
                ReflectionUtils.RemoveEventHandler(this.target, "StandardKeyProcessing", new EventHandler(DoStandardKeyProcessing));
                this.target = null;
            }
        }

        public event EventHandler<Interfaces.StandardKeyProcessingEventArgs> StandardKeyProcessing;

        private void DoStandardKeyProcessing(object sender, EventArgs arg)
        {
            if (StandardKeyProcessing != null)
                StandardKeyProcessing(sender, new StandardKeyProcessingEventArgs(arg));
        }

        #region Classes

        private class StandardKeyProcessingEventArgs : Interfaces.StandardKeyProcessingEventArgs
        {
            private EventArgs arg;

            public StandardKeyProcessingEventArgs(Keys key, Keys modifiers)
                : base(key, modifiers)
            {
            }

            public StandardKeyProcessingEventArgs(EventArgs arg)
                : this(Devart.Shell.Common.Utils.Accessor.Get<Keys>(arg, "Key"), Devart.Shell.Common.Utils.Accessor.Get<Keys>(arg, "Modifiers"))
            {
                this.arg = arg;
            }

            public override bool ShouldHandle
            {
                get { return Devart.Shell.Common.Utils.Accessor.Get<bool>(this.arg, "ShouldHandle"); }
                // Writes go to the native argument object, so the grid's own processing sees the
                // value the subscriber chose.
                set { Devart.Shell.Common.Utils.Accessor.Set(this.arg, "ShouldHandle", value); }
            }
        }

        #endregion
    }
}
