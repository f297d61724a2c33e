/*
 * Models one entry in the file format list: the special load-template entry, an embedded template
 * for a format, or a custom template file. The constructor used sets the item kind, display text
 * and description, and the Images getter chooses icons by that kind. The special entry gets a
 * folder icon and every other kind gets the icon of its FileFormats value. Icons are built lazily
 * and cached per instance, so the first Images call does the loading and later calls return the
 * cached pairs.
 */
namespace DataImportWizards
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using Devart.SytaTor;
    using Devart.Shell;
    using Devart.Shell.Common;
    using Devart.Shell.Common.Utils;
    using Devart.Shell.Controls;

    /// <summary>
    /// Represents the information about template format.
    /// </summary>
    internal class FileFormatItem : ItemInfo
    {
        /// <summary>
        /// Cached icon pair for the load-template entry; null until GetLoadTemplateImage first
        /// runs.
        /// </summary>
        private ImagePair loadTemplateImages;
        /// <summary>
        /// Icon pairs for every FileFormats value, keyed by format and built all at once on the
        /// first ExportFormatImages access.
        /// </summary>
        private Dictionary<FileFormats, ImagePair> exportFormatImages;
        /// <summary>
        /// Kind reported by GetKind; being readonly it is fixed by the constructor, and it keeps
        /// the enum default on the path that never assigns it.
        /// </summary>
        private readonly FormatItemType controlType;
        private readonly FileFormats format;
        private readonly bool showFileName;
        private readonly string resourceName;
        private readonly string resourceTitle;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileFormatItem"/> class.
        /// </summary>
        public FileFormatItem()
        {
            // The entry has no template, so Format returns the default FileFormats value and the
            // resource getters return null; only its Special kind decides its image.
            DisplayName = DataExportImportSR.LoadTemplateDisplayText;
            controlType = FormatItemType.Special;
            Description = DataExportImportSR.LoadTemplateDescription;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileFormatItem"/> class.
        /// </summary>
        /// <param name="templateInfo">The template info.</param>
        public FileFormatItem(TemplateInfo templateInfo, int index)
        {
            // These values are copied for both the embedded and the custom path below.
            format = templateInfo.Format;
            resourceName = templateInfo.ResourceName;
            showFileName = templateInfo.ShowFileName;
            resourceTitle = templateInfo.ResourceTitle;
            // The caller's index sets the item's position in the list.
            DisplayOrder = index;

            // Embedded templates take their label from GetDisplayName and keep the template's own
            // description; they return early, so their kind is not set to Custom.
            if (templateInfo.Embedded)
            {
                DisplayName = this.GetDisplayName();
                Description = templateInfo.Description;
                return;
            }

            // Custom templates show only the file name, e.g. a resource name of
            // C:\Templates\orders.xml shows as orders.xml, while the full path becomes the
            // description.
            Name = templateInfo.ResourceName;
            DisplayName = Path.GetFileName(this.GetResourceName());
            Description = this.GetResourceName();
            // Only this path marks the item Custom; Images still gives it the icon of its format.
            controlType = FormatItemType.Custom;
        }

        /// <summary>
        /// Gets a value of <see cref="FormatItemType"/> .
        /// </summary>
        /// <returns>A value of <see cref="FormatItemType"/>.</returns>
        public FormatItemType GetKind()
        {
            // Returns Special for the load-template entry, Custom for template files, and the
            // unassigned default for embedded templates.
            return controlType;
        }

        /// <summary>
        /// Gets the format.
        /// </summary>
        /// <value>The format.</value>
        public FileFormats Format
        {
            get { return format; }
        }

        /// <summary>
        /// Determines whether file name is shown.
        /// </summary>
        /// <returns><c>True</c> if file name is shown, otherwise <c>false</c>.</returns>
        public bool GetShowFileName()
        {
            return showFileName;
        }

        /// <summary>
        /// Gets the name of the resource.
        /// </summary>
        /// <returns>The name of the resource.</returns>
        public string GetResourceName()
        {
            return this.resourceName;
        }

        /// <summary>
        /// Gets the title of the resource.
        /// </summary>
        /// <returns>The title of the resource.</returns>
        public string GetResourceTitle()
        {
            return this.resourceTitle;
        }


        /// <summary>
        /// An image set on the base item takes precedence; otherwise the Special entry gets the
        /// folder icon and every other kind, custom or embedded, gets the icon stored for its
        /// Format.
        /// </summary>
        public override ImagePair Images
        {
            get
            {
                if (this.images != null) return base.Images;
                return GetKind() == FormatItemType.Special 
                    ? GetLoadTemplateImage() 
                    : ExportFormatImages[this.Format];
            }
        }

        private ImagePair GetLoadTemplateImage()
        {
            // Built once per instance; the large icon is sized by WinUtils.Scale(32) in both
            // dimensions and drawn in the skin foreground color, the same way as the format icons.
            if (this.loadTemplateImages == null)
            {
                this.loadTemplateImages = new ImagePair { LargeImage = XamlImage.Load(FileTypesLarge.Folder_32x, WinUtils.Scale(32), WinUtils.Scale(32), Devart.Shell.ServiceManager.VisualStyle.GetColor(SkinColors.ForeColor), true), SmallImage = Devart.Shell.ServiceManager.Images.GetImage(4003, SkinColors.ForeColor) };
            }
            return this.loadTemplateImages;
        }

        private Dictionary<FileFormats, ImagePair> ExportFormatImages
        {
            get
            {
                if (this.exportFormatImages == null)
                {
                    this.exportFormatImages = new Dictionary<FileFormats, ImagePair>();
                    // Loops over every FileFormats value, so a value added to that enum without a
                    // case in both GetLargeImage and GetSmallImage makes this first access throw
                    // ArgumentException for every item, not only for items of the new format.
                    foreach (FileFormats fileFormat in Enum.GetValues(typeof(FileFormats)))
                    {
                        this.exportFormatImages.Add(
                            fileFormat,
                            new ImagePair { LargeImage = XamlImage.Load(GetLargeImage(fileFormat), WinUtils.Scale(32), WinUtils.Scale(32), Devart.Shell.ServiceManager.VisualStyle.GetColor(SkinColors.ForeColor), true), SmallImage = GetSmallImage(fileFormat) });
                    }
                }
                return this.exportFormatImages;
            }
        }

        /// <summary>
        /// Maps each format to a small icon fetched by id from the shell image service in the skin
        /// foreground color.
        /// </summary>
        private static Image GetSmallImage(FileFormats format)
        {
            switch (format)
            {
                case FileFormats.Text:
                    return Devart.Shell.ServiceManager.Images.GetImage(4009, SkinColors.ForeColor);

                case FileFormats.Csv:
                    return Devart.Shell.ServiceManager.Images.GetImage(4001, SkinColors.ForeColor);

                case FileFormats.Xml:
                    return Devart.Shell.ServiceManager.Images.GetImage(4012, SkinColors.ForeColor);

                case FileFormats.Json:
                    return Devart.Shell.ServiceManager.Images.GetImage(4019, SkinColors.ForeColor);

                case FileFormats.Excel:
                    return Devart.Shell.ServiceManager.Images.GetImage(4010, SkinColors.ForeColor);

                case FileFormats.Excel2007:
                    return Devart.Shell.ServiceManager.Images.GetImage(4011, SkinColors.ForeColor);

                case FileFormats.GoogleSheets:
                    return Devart.Shell.ServiceManager.Images.GetImage(4020, SkinColors.ForeColor);

                case FileFormats.Dbf:
                    return Devart.Shell.ServiceManager.Images.GetImage(4002, SkinColors.ForeColor);

                case FileFormats.Access:
                    return Devart.Shell.ServiceManager.Images.GetImage(4000, SkinColors.ForeColor);

                case FileFormats.Odbc:
                    return Devart.Shell.ServiceManager.Images.GetImage(4005, SkinColors.ForeColor);

                case FileFormats.Html:
                    return Devart.Shell.ServiceManager.Images.GetImage(4004, SkinColors.ForeColor);

                case FileFormats.Pdf:
                    return Devart.Shell.ServiceManager.Images.GetImage(4006, SkinColors.ForeColor);

                case FileFormats.Rtf:
                    return Devart.Shell.ServiceManager.Images.GetImage(4007, SkinColors.ForeColor);

                case FileFormats.Sql:
                    return Devart.Shell.ServiceManager.Images.GetImage(4008, SkinColors.ForeColor);

                // Any format without a case here fails the whole icon table build in
                // ExportFormatImages.
                default:
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "Invalid argument \"{0}\" in method \"{1}\".", "format", "GetSmallImage"));
            }
        }

        /// <summary>
        /// Returns the XAML resource that ExportFormatImages loads as the large icon; its cases
        /// must cover the same formats as GetSmallImage.
        /// </summary>
        private static string GetLargeImage(FileFormats format)
        {
            switch (format)
            {
                case FileFormats.Text:
                    return FileTypesLarge.Txt_32;

                case FileFormats.Csv:
                    return FileTypesLarge.Csv_32;

                case FileFormats.Xml:
                    return FileTypesLarge.Xml_32;

                case FileFormats.Json:
                    return FileTypesLarge.Json_32;

                case FileFormats.Excel:
                    return FileTypesLarge.Xls_32;

                case FileFormats.Excel2007:
                    return FileTypesLarge.Xlsx_32;

                case FileFormats.GoogleSheets:
                    return FileTypesLarge.GoogleSheets_32;

                case FileFormats.Dbf:
                    return FileTypesLarge.Dbf_32;

                case FileFormats.Access:
                    return FileTypesLarge.Access_32;

                case FileFormats.Odbc:
                    return FileTypesLarge.Odbc_32;

                case FileFormats.Html:
                    return FileTypesLarge.Html_32;

                case FileFormats.Pdf:
                    return FileTypesLarge.Pdf_32;

                case FileFormats.Rtf:
                    return FileTypesLarge.Rtf_32;

                case FileFormats.Sql:
                    return FileTypesLarge.Sql_32;

                default:
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "Invalid argument \"{0}\" in method \"{1}\".", "format", "GetLargeImage"));
            }
        }

        /// <summary>
        /// Only embedded templates use this; a format with no case falls back to its enum name, so
        /// a new format still gets a label instead of the exception the image helpers throw.
        /// </summary>
        private string GetDisplayName()
        {
            switch (this.Format)
            {
                case FileFormats.Csv:
                    return DataExportImportSR.FileFormatPage_rbCsv_Text;

                case FileFormats.Xml:
                    return DataExportImportSR.FileFormatPage_rbXml_Text;

                case FileFormats.Json:
                    return DataExportImportSR.FileFormatPage_rbJson_Text;

                case FileFormats.Dbf:
                    return DataExportImportSR.FileFormatPage_rbDbf_Text;

                case FileFormats.Odbc:
                    return DataExportImportSR.FileFormatPage_rbOdbc_Text;

                case FileFormats.Html:
                    return DataExportImportSR.FileFormatPage_rbHtml_Text;

                case FileFormats.Rtf:
                    return DataExportImportSR.FileFormatPage_rbRtf_Text;

                case FileFormats.Pdf:
                    return DataExportImportSR.FileFormatPage_rbPdf_Text;

                case FileFormats.Text:
                    return DataExportImportSR.FileFormatPage_rbText_Text;

                case FileFormats.Access:
                    return DataExportImportSR.FileFormatPage_rbAccess_Text;

                case FileFormats.Excel:
                    return DataExportImportSR.FileFormatPage_rbExcel_Text;

                // Excel2007 reuses the Excel label with " 2007" appended rather than having a
                // label of its own.
                case FileFormats.Excel2007:
                    return DataExportImportSR.FileFormatPage_rbExcel_Text + " 2007";

                case FileFormats.Sql:
                    return DataExportImportSR.FileFormatPage_rbSql_Text;

                case FileFormats.GoogleSheets:
                    return DataExportImportSR.FileFormatPage_rbGoogleSheets_Text;

                default:
                    return this.Format.ToString();
            }
        }
    }
}
