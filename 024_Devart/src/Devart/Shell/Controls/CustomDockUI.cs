/*
 * Replaces the tabbed dock view's layout objects with custom ones. The registrator's
 * CreateViewInfo builds a CustomTabbedViewInfo for its view, and that view info builds a
 * CustomNativeDocumentGroupInfo for each document group. Register hands the docking framework a
 * factory that makes the same registrator type for any view it is given.
 */
using DevExpress.XtraBars.Docking2010.Views.Tabbed;
using DevExpress.XtraBars.Docking2010.Views;
using DevExpress.XtraBars.Docking2010.Views.NativeMdi;

namespace Devart.Shell.Controls
{
    internal class CustomTabbedViewRegistrator : TabbedViewRegistrator
    {
        public CustomTabbedViewRegistrator()
            : base()
        {

        }

        public CustomTabbedViewRegistrator(TabbedView tabbedView)
            : base(tabbedView)
        {

        }

        public override BaseViewInfo CreateViewInfo()
        {
            // If View is not a TabbedView, the as cast passes null to the view info.
            return new CustomTabbedViewInfo(View as TabbedView);
        }

        protected override Create Register()
        {
            // The delegate is the factory the framework calls per view, so every view made through
            // it gets this custom registrator and view info.
            return new Create(delegate(BaseView view) { return new CustomTabbedViewRegistrator(view as TabbedView); });
        }
    }

    internal class CustomTabbedViewInfo : TabbedViewInfo
    {
        public CustomTabbedViewInfo(TabbedView tabbedView)
            : base(tabbedView)
        { }

        protected override IDocumentGroupInfo CreateDocumentGroupInfo(DocumentGroup group)
        {
            return new CustomNativeDocumentGroupInfo(TabbedView, group);
        }
    }
}
