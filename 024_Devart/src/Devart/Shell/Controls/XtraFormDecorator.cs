/*
 * Customizes how an XtraForm's frame is painted. CreateFormBorderPainter builds a nested
 * FormPainter subclass for the form and keeps it, so GetCaptionButtonsWidth can later read its
 * buttons width. It also passes on a non-empty IconSize, which makes the icon be drawn scaled from
 * a bitmap of the form's icon. When the active skin name contains "Visual Studio", that painter
 * also fills the caption with the skin's Control color, moves the caption buttons and widens the
 * default icon margin. InitFormShadow separately enables resizing through the shadow for sizable
 * forms.
 */
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Skins.XtraForm;
using DevExpress.Utils.Drawing;
using Devart.Shell.Common.Utils;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.Shell.Controls;
/// <summary>
/// Defines the decorator for the XtraForm.
/// </summary>
public class XtraFormDecorator
{
    private DevExpress.XtraEditors.XtraForm form;
    private DecoratorFormPainter formPainter;
    private Size iconSize;

    /// <summary>
	/// Initializes new instance of <see cref="T:XtraFormDecorator"/>.
	/// </summary>
    /// <param name="form">The forms.</param>
    public XtraFormDecorator(DevExpress.XtraEditors.XtraForm form)
    {
        this.form = form;
    }

    /// <summary>Gets or sets the icon size.</summary>
    public Size IconSize
    {
        get
        {
            return iconSize;
        }
        set
        {
            iconSize = value;
        }
    }
    /// <summary>Initializes the shadow of a form.</summary>
    /// <param name="formShadow">The form shadow.</param>
    public void InitFormShadow(DevExpress.Utils.FormShadow.FormShadow formShadow)
    {
        // Only sizable border styles get resize-through-shadow; for any other style the shadow is
        // left as it is.
        if (form.FormBorderStyle == FormBorderStyle.Sizable || form.FormBorderStyle == FormBorderStyle.SizableToolWindow)
        {
            // BeginUpdate and EndUpdate are invoked by name through Accessor, bracketing the
            // single property change.
            Accessor.InvokeVoid(formShadow, "BeginUpdate", Array.Empty<object>());
            formShadow.AllowResizeViaShadows = true;
            Accessor.InvokeVoid(formShadow, "EndUpdate", Array.Empty<object>());


        }
    }

    /// <summary>
    /// Creates a custom border.
    /// </summary>
    /// <returns>Returns the border given.</returns>
    public DevExpress.Skins.XtraForm.FormPainter CreateFormBorderPainter()
    {
        // Each call replaces the stored painter; GetCaptionButtonsWidth reads whichever one was
        // created last.
        formPainter = new DecoratorFormPainter(form, form.LookAndFeel);
        if (IconSize != System.Drawing.Size.Empty)
        {
            formPainter.CustomIconSize = IconSize;
        }
        return formPainter;
    }

    /// <summary>Gets the caption buttons width.</summary>
    /// <returns>Returns the caption buttons width.</returns>
    public int GetCaptionButtonsWidth()
    {
        // Before CreateFormBorderPainter has been called there is no painter, so the width is 0.
        if (formPainter != null)
        {
            return formPainter.GetButtonsWidth();
        }
        return 0;
    }

    private class DecoratorFormPainter : DevExpress.Skins.XtraForm.FormPainter
    {
        private Size customIconSize;
        private Bitmap iconBitmap;

        public DecoratorFormPainter(Control owner, ISkinProvider provider): base(owner, provider)
        {
        }

        public Size CustomIconSize
        {
            get
            {
                return customIconSize;
            }
            set
            {
                customIconSize = value;
            }
        }

        internal int GetButtonsWidth()
        {
            return base.Buttons.ButtonsBounds.Width;
        }

        protected override void DrawBackground(GraphicsCache cache)
        {
            base.DrawBackground(cache);
            if (!IsVisualStudioSkin())
            {
                return;
            }

            var skin = DevExpress.Skins.CommonSkins.GetSkin(DevExpress.LookAndFeel.UserLookAndFeel.Default);
            var captionInfo = GetCaptionInfo();
            captionInfo.ImageIndex = (IsWindowActive ? 0 : 1);
            var captionBounds = captionInfo.Bounds;
            // A 200x30 caption at (0, 0) becomes (1, 1, 198, 28) after the inflate and then 29
            // high, leaving a 1-pixel margin on the left, right and top while the fill still
            // reaches the original bottom edge.
            captionBounds.Inflate(-1, -1);
            captionBounds.Height++;
            cache.FillRectangle(cache.GetSolidBrush(skin.Colors[CommonColors.Control]), captionBounds);
        }

        public override void ResetDefaultAppearance()
        {
            base.ResetDefaultAppearance();
            // The margin is written against the FormPainter type rather than this instance: 12
            // under a Visual Studio skin, 2 otherwise.
            Accessor.Set(typeof(FormPainter), "DefaultIconLeftMargin", IsVisualStudioSkin() ? 12: 2);
        }

        protected override Rectangle CalcButtonsBounds(Rectangle bounds)
        {
            // Only a non-maximized form under a Visual Studio skin gets the custom placement
            // below; every other case uses the base calculation unchanged.
            if (!IsVisualStudioSkin())
            {
                return base.CalcButtonsBounds(bounds);
            }

            if (IsXtraFormMaximized)
            {
                return base.CalcButtonsBounds(bounds);
            }

            int top = bounds.Top;
            int left = bounds.Left;
            // For bounds (10, 5, 100, 30) the base calculation gets (10, 1, 109, 30), and its
            // resulting width and height are returned placed at (10, 5), so the base result's own
            // position is discarded.
            Rectangle buttonsArea = new Rectangle(left, 1, bounds.Width + left - 1, bounds.Height);
            Rectangle buttonsBounds = base.CalcButtonsBounds(buttonsArea);
            return new Rectangle(left, top, buttonsBounds.Width, buttonsBounds.Height);
        }

        protected override Size GetIconSize()
        {
            if (CustomIconSize != Size.Empty)
            {
                return CustomIconSize;
            }
            return base.GetIconSize();
        }

        protected override Icon GetIcon()
        {
            if (CustomIconSize == Size.Empty)
            {
                return base.GetIcon();
            }
            // The bitmap is made from the owner form's icon on the first call and reused
            // afterwards; the icon itself is still what is returned.
            if (iconBitmap == null)
            {
                iconBitmap = ((Form)base.Owner).Icon.ToBitmap();
            }
            return ((Form)base.Owner).Icon;
        }

        public override void DrawIcon(GraphicsCache cache)
        {
            if (CustomIconSize == Size.Empty)
            {
                base.DrawIcon(cache);
                return;
            }
            // Called here only for its side effect of creating iconBitmap; the custom-size path
            // then draws that bitmap stretched to IconBounds instead of the icon.
            GetIcon();

            if (!base.IconBounds.IsEmpty && iconBitmap != null)
            {
                cache.Graphics.DrawImage(iconBitmap, base.IconBounds);
            }
        }

        private bool IsVisualStudioSkin()
        {
            return DevExpress.LookAndFeel.UserLookAndFeel.Default.ActiveSkinName.Contains("Visual Studio");
        }
    }
}
