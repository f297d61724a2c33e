/*
 * Draws a skinned calculator-style button that paints no button background while idle, shows the
 * glyph chosen by Kind, and adds a Pushed change notification. CreateViewInfo plugs in a nested
 * view info. On each paint, that view info picks either the normal skin painter or a painter whose
 * DrawButton is empty, and it copies Kind onto the painted button. Pushed changes are raised
 * through the control's Events list under a static key, so PushedChanged needs no delegate field
 * of its own.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;

namespace Devart.Shell.Controls
{
    /// <summary>
    /// Represents push button control that can be customized to be transparent.
    /// </summary>
    public class TransparentButton : CalculatorButton
    {
        private class TransparentButtonViewInfo : DevExpress.XtraEditors.ViewInfo.CalculatorButtonViewInfo
        {
            public TransparentButtonViewInfo(CalculatorButton ownerEdit) : base(ownerEdit)
            {
            }

            protected override EditorButtonPainter GetButtonPainter()
            {
                // The empty painter is used only when every condition holds: the pointer is
                // outside the bounds, Transparent is set, the state is Normal or Disabled, and the
                // button is not pushed, mouse-pressed or key-pressed. Hovering or pressing falls
                // back to the skin painter, so feedback still shows.
                bool mouseOver = this.Bounds.Contains(this.MousePosition);
                if (!mouseOver && ((TransparentButton)OwnerControl).Transparent)
                {
                    if ((this.State == ObjectState.Normal || this.State == ObjectState.Disabled) && !OwnerControl.Pushed && !this.IsPressed && !this.IsKeyPressed)
                        return new TransparentEditorButtonPainter(this.LookAndFeel);
                }
                return base.GetButtonPainter();
            }

            protected override void UpdateButton(EditorButtonObjectInfoArgs args)
            {
                base.UpdateButton(args);
                // Runs after the base update has filled in the other settings, so the painted
                // button's kind follows the owner's Kind property.
                args.Button.Kind = ((TransparentButton)OwnerControl).Kind;
            }
        }
        private class TransparentEditorButtonPainter : SkinEditorButtonPainter
        {
            public TransparentEditorButtonPainter(ISkinProvider provider) : base(provider)
            {
            }
            /// <summary>
            /// Left empty so that nothing of the skin button is drawn through this painter.
            /// </summary>
            protected override void DrawButton(ObjectInfoArgs e)
            {
            }
        }
        /// <summary>
        /// Called when Pushed becomes changed.
        /// </summary>
        public event EventHandler PushedChanged
        {
            add { Events.AddHandler(pushedChanged, value); }
            remove { Events.RemoveHandler(pushedChanged, value); }
        }
        /// <summary>
        /// A single key is shared by all instances, while each button stores its handlers in its
        /// own Events list under that key.
        /// </summary>
        private static object pushedChanged = new object();

        private ButtonPredefines kind;
        private bool transparent;
        /// <summary>
        /// Default constructor
        /// </summary>
        public TransparentButton()
        {
            this.Appearance.BackColor = Color.Transparent;
            this.Appearance.Options.UseBackColor = true;
            Transparent = true;
            Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph;
        }
        /// <summary>
        /// Gets or sets a value obtaining whether the button is pushed.
        /// </summary>
        public override bool Pushed
        {
            get { return base.Pushed; }
            set
            {
                // PushedChanged is raised only when the value actually changes.
                if (base.Pushed != value)
                {
                    base.Pushed = value;
                    OnPushedChanged();
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the button is transparent when not pushed.
        /// </summary>
        public bool Transparent
        {
            get { return transparent; }
            set { transparent = value; }
        }

        /// <summary>
        /// Gets or sets button kind.
        /// </summary>
        public ButtonPredefines Kind
        {
            get { return kind; }
            set
            {
                kind = value;
                // Animation is stopped before OnPropertiesChanged and restarted after it, so the
                // property change is applied while no animation runs.
                this.StopAnimation();
                kind = value;
                OnPropertiesChanged();
                this.StartAnimation();
            }
        }
        /// <summary>
        /// Toggles Pushed property.
        /// </summary>
        public void Toggle()
        {
            Pushed = !Pushed;
        }
        protected override DevExpress.XtraEditors.ViewInfo.BaseStyleControlViewInfo CreateViewInfo()
        {
            return new TransparentButtonViewInfo(this);
        }
        private void OnPushedChanged()
        {
            EventHandler handler = ((EventHandler)base.Events[pushedChanged]);
            if (handler != null)
                handler(this, new EventArgs());
        }
    }
}
