/*
 * Lists categories in a DevExpress image combo box, each shown with its name and a small image.
 * Fill clears the items and the image collection together and rebuilds both from a category
 * provider or a given sequence. At runtime the item subscribes to the category service, so later
 * additions and removals update the list. Registration with the DevExpress editor registry runs
 * from the static constructors of both RepositoryItemCategory and CategoryEdit, so using either
 * type first sets it up. Dispose detaches the images and the event handlers.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using DevExpress.Data;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Text;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace Devart.Shell.Controls {
    [UserRepositoryItem("Register")]
    public class RepositoryItemCategory : RepositoryItemImageComboBox {
        /// <summary>
        /// Set only at runtime; in design mode it stays null, so Fill(Guid) and the Visual Studio
        /// branch of CreateImage need runtime mode.
        /// </summary>
        private ICategoryService categoryService;

        /// <summary>
        /// Runs once per type before first use, so the editor is registered before any instance is
        /// created.
        /// </summary>
        static RepositoryItemCategory() {
            Register();
        }

        /// <summary>
        /// Owned and disposed by this item; images are keyed by the category Id string, and each
        /// combo item stores its position in this collection.
        /// </summary>
        private ImageCollection categoryImages = new ImageCollection();

        public RepositoryItemCategory() {
            this.SmallImages = this.categoryImages;

            // The designer creates instances in Designtime mode, where the service lookup and
            // subscriptions are skipped.
            if (LicenseManager.UsageMode == LicenseUsageMode.Runtime) {
                this.categoryService = ServiceManager.GetService<ICategoryService>();
                // Throws when no category service is registered, so a runtime instance never runs
                // without one.
                Guard.ArgumentNotNull(this.categoryService, nameof(this.categoryService));
                this.categoryService.CategoryAdded += this.OnCategoryAdded;
                this.categoryService.CategoryRemoved += this.OnCategoryRemoved;
            }
        }

        /// <summary>
        /// SmallImages is cleared before the collection is disposed, so the item never points at a
        /// disposed collection. Unsubscribing stops the service from calling back into a disposed
        /// item.
        /// </summary>
        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);

            if (!disposing)
                return;

            this.SmallImages = null;
            this.categoryImages?.Dispose();
            this.categoryImages = null;

            if (this.categoryService != null) {
                this.categoryService.CategoryAdded -= this.OnCategoryAdded;
                this.categoryService.CategoryRemoved -= this.OnCategoryRemoved;
            }
            this.categoryService = null;
        }

        /// <summary>
        /// Requires a registered provider for the given Guid; Guard throws otherwise, before any
        /// items are cleared.
        /// </summary>
        public void Fill(Guid provider) {
            var categoryProvider = this.categoryService.GetCategoryProvider(provider);
            Guard.ArgumentNotNull(categoryProvider, nameof(categoryProvider));
            this.Fill(categoryProvider.GetCategories());
        }

        /// <summary>
        /// Items and images are cleared together so image indexes start from zero again. EndUpdate
        /// runs in finally, so an exception from the sequence or from Add still ends the batch
        /// update.
        /// </summary>
        public void Fill(IEnumerable<ICategory> categories) {
            this.Items.BeginUpdate();
            try {
                this.Items.Clear();
                this.categoryImages.Clear();

                foreach (var category in categories)
                    this.Add(category);

            }
            finally {
                this.Items.EndUpdate();
            }
        }

        internal static void Register() {
            EditorRegistrationInfo.Default.Editors.Add(new EditorClassInfo(nameof(CategoryEdit), typeof(CategoryEdit), typeof(RepositoryItemCategory), typeof(ImageComboBoxEditViewInfo), new ImageComboBoxEditPainter(), true));
        }

        /// <summary>
        /// The image index is looked up by its key after adding, so it matches the collection
        /// position. For example, the third category added gets index 2.
        /// </summary>
        private void Add(ICategory category) {
            var imageName = category.Id.ToString();
            var image = this.CreateImage(category);
            this.categoryImages.AddImage(image, imageName);
            this.Items.Add(new ImageComboBoxItem { Description = category.Name, Value = category, ImageIndex = this.categoryImages.Images.Keys.IndexOf(imageName) });
        }

        /// <summary>
        /// Inside Visual Studio the image comes from the category's image provider, or is null when
        /// none is found. Elsewhere, the empty Guid gets no image. Other categories get a bitmap of
        /// the collection's ImageSize with a swatch inset 3 px on each side; a 16x16 size gives a
        /// 10x10 square at (3,3), filled with the category colour and outlined in black.
        /// </summary>
        private Image CreateImage(ICategory category) {
            if (ServiceManager.Shell.IdeType == IdeType.VisualStudio) {
                return this.categoryService.GetCategoryImageProviderByCategory(category.Id)?.GetImage(category.Id);
            }
            if (category.Id != Guid.Empty) {

                var bmp = new Bitmap(this.categoryImages.ImageSize.Width, this.categoryImages.ImageSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                using (var g = System.Drawing.Graphics.FromImage(bmp)) {
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    var rect = new Rectangle(3, 3, bmp.Width - 6, bmp.Height - 6);

                    using (var sb = new SolidBrush(category.Color)) {
                        g.FillRectangle(sb, rect);
                        g.DrawRectangle(Pens.Black, rect);
                    }
                    return bmp;
                }
            }
            return null;
        }

        /// <summary>
        /// Matching uses == on object, so it is a reference comparison: the removed category must
        /// be the same instance that was added. The image stays in the collection.
        /// </summary>
        private void Remove(ICategory category) {
            var item = this.Items.FirstOrDefault(imageComboboxItem => imageComboboxItem.Value == category);

            if (item == null)
                return;

            this.Items.Remove(item);
        }

        /// <summary>
        /// Raised by the category service after construction at runtime; the new category goes to
        /// the end of the list.
        /// </summary>
        private void OnCategoryAdded(object sender, EventArgs<ICategory> args) {
            this.Add(args.Value);
        }

        private void OnCategoryRemoved(object sender, EventArgs<ICategory> args) {
            this.Remove(args.Value);
        }
    }

    /// <summary>
    /// Its static constructor also registers the editor, so creating the edit first works too.
    /// Properties casts the base repository item to RepositoryItemCategory.
    /// </summary>
    public class CategoryEdit : ImageComboBoxEdit {
        static CategoryEdit() {
            RepositoryItemCategory.Register();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemCategory Properties {
            get {
                return (RepositoryItemCategory)base.Properties;
            }
        }
    }
}
