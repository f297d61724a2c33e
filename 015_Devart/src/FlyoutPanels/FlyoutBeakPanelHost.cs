/*
 * Hosts a flyout panel in a beak-shaped DevExpress form that keeps working when there is no owner
 * form. When GetOwnerForm returns null, the overrides skip subscribing to parent events,
 * unsubscribing from them and setting up the parent form. CanDisplayFlyout allows display for a
 * null owner instead of asking the base class. The constructor removes the panel's border and
 * stores the initRightMargin argument as the value GetPanelIndex returns. Drawing geometry comes
 * from a FlyoutBeakViewInfo built for this form.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using BTUCfNf12fwd6m2M4G;
using DevExpress.Data;
using DevExpress.Utils;

namespace FlyoutPanels
{
    internal class FlyoutBeakPanelHost : FlyoutPanelBeakForm
    {
        private int panelIndex;

        [method: MethodImpl(MethodImplOptions.NoInlining)]
        public FlyoutBeakPanelHost(Control owner, FlyoutPanel panel, FlyoutPanelOptions options, int initRightMargin)
            : base(owner, panel, options)
        {
            // The integer passed as initRightMargin is kept unchanged as panelIndex, and
            // GetPanelIndex returns it.
            SetPanelIndex(initRightMargin);
            panel.BorderStyle = BorderStyle.None;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool CanDisplayFlyout(Form ownerCore)
        {
            // A missing owner counts as displayable, so only a real owner form goes through the
            // base checks.
            if (ownerCore == null)
                return true;
            return base.CanDisplayFlyout(ownerCore);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SubscribeOnParentEvents()
        {
            // With no owner form there are no parent events to attach to, so subscribing is
            // skipped. The unsubscribe and EnsureParentForm overrides use the same guard.
            if (GetOwnerForm() == null)
                return;
            base.SubscribeOnParentEvents();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void UnSubscribeOnParentEvents()
        {
            if (GetOwnerForm() == null)
                return;
            base.UnSubscribeOnParentEvents();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void EnsureParentForm()
        {
            if (GetOwnerForm() == null)
                return;
            base.EnsureParentForm();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override BeakFormViewInfo CreateViewInfo()
        {
            return new FlyoutBeakViewInfo(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetPanelIndex()
        {
            return panelIndex;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetPanelIndex(int value)
        {
            panelIndex = value;
        }
    }
}
