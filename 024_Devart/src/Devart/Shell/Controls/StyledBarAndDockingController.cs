/*
 * Bar and docking controller that registers two extra tab paint styles and applies the same bar
 * defaults from both constructors: no icon scaling, no menu animation, no link lighting, and 16-
 * and 32-pixel glyphs.
 */
using System.ComponentModel;
using System.Drawing;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Styles;

namespace Devart.Shell.Controls {
  public sealed class StyledBarAndDockingController : BarAndDockingController {
    public StyledBarAndDockingController() {
      InitController();
    }

    public StyledBarAndDockingController(IContainer components)
      : base(components) {
      InitController();
    }

    public override string PaintStyleName {
      set {
        // #4799 Don't override CustomPaintStyles.
        // On the other hand, in skin-aware paint styles skins are applied anyway.
        if (CustomPaintStyles.IsCustomPaintStyle(PaintStyleName) && !CustomPaintStyles.IsCustomPaintStyle(value)) {
          return;
        }

        base.PaintStyleName = value;
      }
    }

    protected override void RegisterPaintStyles() {
      base.RegisterPaintStyles();

      // Each entry is registered under the custom style name, with a factory that builds a
      // SkinBarManagerPaintStyle for that same name.
      PaintStyles.Add(new FakeBarManagerPaintStyle(paintStyles => new SkinBarManagerPaintStyle(paintStyles, CustomPaintStyles.NoBordersTabPaintStyle), CustomPaintStyles.NoBordersTabPaintStyle));
      PaintStyles.Add(new FakeBarManagerPaintStyle(paintStyles => new SkinBarManagerPaintStyle(paintStyles, CustomPaintStyles.TopBorderTabPaintStyle), CustomPaintStyles.TopBorderTabPaintStyle));
    }

    private void InitController() {
      PropertiesBar.ScaleIcons = false;
      PropertiesBar.MenuAnimationType = AnimationType.None; // due to #1581
      PropertiesBar.AllowLinkLighting = false;
      PropertiesBar.DefaultGlyphSize = new Size(16, 16);
      PropertiesBar.DefaultLargeGlyphSize = new Size(32, 32);
    }
  }
}
