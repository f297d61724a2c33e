/*
 * A flyout panel whose beak can point at a position the caller chooses. The panel stores a hot
 * position and passes it into each beak form it creates. That form's layout strategy uses the
 * value in place of the base position unless it is negative. The beak form can also show without
 * an owner form: CanDisplayFlyout allows a null form, and parent-event wiring and parent-form
 * setup are skipped when GetOwnerForm returns null.
 */
using System.Drawing;
using System.Reflection.Emit;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Win;

namespace SytaTor.FindInvalidObjects.UI.Controls
{
    class FlyoutPanelEx : FlyoutPanel
    {
        /// <summary>
        /// The panel reads this only when it creates a beak form, so a new value affects forms
        /// created afterwards and not one already showing.
        /// </summary>
        int hotPosition;


        public FlyoutPanelEx()
        {
        }

        public int GetHotPosition()
        {
            return hotPosition;
        }

        public void SetHotPosition(int value)
        {
            hotPosition = value;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                // Escape hides the popup, and the key is still passed on to the base.
                this.HidePopup();
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }


        protected override FlyoutPanelToolForm CreateFlyoutPanelBeakFormInstance(Control owner, FlyoutPanel flyoutPanel, BeakFlyoutPanelOptions options)
        {
            // The current hot position is copied into the new form here.
            return new FlyoutPanelBeakFormEx(owner, flyoutPanel, options, this.GetHotPosition());
        }
    }

    class FlyoutPanelBeakFormEx : FlyoutPanelBeakForm
    {
        int hotPosition;

        public FlyoutPanelBeakFormEx(Control owner, FlyoutPanel flyoutPanel, FlyoutPanelOptions options, int position) : base(owner, flyoutPanel, options)
        {
            SetHotPosition(position);
            // The border is removed from the flyout panel itself, not from this form.
            flyoutPanel.BorderStyle = BorderStyle.None;
        }

        public int GetHotPosition()
        {
            return hotPosition;
        }

        void SetHotPosition(int value)
        {
            hotPosition = value;
        }

        protected override bool CanDisplayFlyout(Form form)
        {
            if (form == null)
            {
                // With no form to check against, display is allowed instead of deferring to the
                // base rule.
                return true;
            }
            else
            {
                return base.CanDisplayFlyout(form);
            }
        }

        protected override void SubscribeOnParentEvents()
        {
            // Without an owner form there are no parent events to hook, so the base call is
            // skipped.
            if (this.GetOwnerForm() == null)
            {
                return;
            }

            base.SubscribeOnParentEvents();
        }

        protected override void UnSubscribeOnParentEvents()
        {
            if (this.GetOwnerForm() == null)
            {
                // Matches the guard in SubscribeOnParentEvents, so unsubscribing is skipped in the
                // same case as subscribing.
                return;
            }

            base.UnSubscribeOnParentEvents();
        }

        protected override void EnsureParentForm()
        {
            if (this.GetOwnerForm() == null)
            {
                // Parent-form setup is skipped when there is no owner form.
                return;
            }

            base.EnsureParentForm();
        }

        protected override BeakFormViewInfo CreateViewInfo()
        {
            return new BeakFormViewInfoEx(this);
        }
    }

    class BeakFormViewInfoEx : BeakFormViewInfo
    {
        public BeakFormViewInfoEx(FlyoutPanelBeakFormEx form) : base(form)
        {
        }

        public override BeakFormLayoutStrategyBase GetLayoutStrategy()
        {
            // A new left-side strategy is built on each call and carries the beak form, so it can
            // read that form's hot position.
            return new BeakFormLeftLayoutStrategyEx(this.BeakSize, this.BeakForm);
        }

    }

    class BeakFormLeftLayoutStrategyEx : BeakFormLeftLayoutStrategy
    {
        public BeakFormLeftLayoutStrategyEx(Size beakSize, FlyoutPanelBeakForm form) : base(beakSize, form)
        {
        }

        protected override int GetHotPos()
        {
            // The form is the FlyoutPanelBeakFormEx that created this view info, which lets the
            // strategy read the copied hot position.
            var position = (this.BeakForm as FlyoutPanelBeakFormEx).GetHotPosition();

            // A negative value falls back to the base position; for example, -1 uses the base
            // result, while 40 returns 40.
            if (position < 0)
            {
                return base.GetHotPos();
            }

            return position;
        }
    }
}
