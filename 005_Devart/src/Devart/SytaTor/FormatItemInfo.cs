/*
 * Describes one entry in a list of export file formats, with its display name, description and
 * images. An entry is either the Special item made by the parameterless constructor or one built
 * from a TemplateInfo. From a TemplateInfo, embedded templates take the localized label of their
 * format, while file templates show their file name and full path and are marked Custom. Images
 * are resolved lazily: unless the images field is already set, the Special item gets a folder
 * image and every other item gets the image pair for its format. Both kinds of image are cached
 * per instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;

using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;

namespace Devart.SytaTor
{
	/// <summary>
	/// File format item info.
	/// </summary>
	internal class FormatItemInfo : ItemInfo
	{
		#region Constructors

		/// <summary>
		/// Initializes new <see cref="FormatItemInfo"/> of special type.
		/// </summary>
		public FormatItemInfo()
		{
			// No format or resource name is set here, only the display strings and the Special
			// type, which makes Images return the folder image.
			this.DisplayName = DataExportImportSR.LoadTemplateDisplayText;
			this.itemType = FormatItemType.Special;
			this.Description = DataExportImportSR.LoadTemplateDescription;
		}

		/// <summary>
		/// Initializes new <see cref="FormatItemInfo"/> of custom type.
		/// </summary>
		/// <param name="info">Custom template info.</param>
		/// <param name="displayOrder">Display order index.</param>
		public FormatItemInfo(TemplateInfo info, int displayOrder)
		{
			// Format, resource name, file-name flag and title are copied the same way for embedded
			// and file templates.
			this.format = info.Format;
			this.resourceName = info.ResourceName;
			this.showFileName = info.ShowFileName;
			this.resourceTitle = info.ResourceTitle;
			this.DisplayOrder = displayOrder;

			// Embedded templates keep the default item type and the localized format label; for a
			// file template, a resource name of Templates\Sales.xml gives Name
			// Templates\Sales.xml, DisplayName Sales.xml and Description Templates\Sales.xml.
			if (info.Embedded)
			{
				this.DisplayName = GetNameByFormat();
				this.Description = info.Description;
			}
			else
			{
				this.Name = info.ResourceName;
				this.DisplayName = Path.GetFileName(this.ResourceName);
				this.Description = this.ResourceName;
				this.itemType = FormatItemType.Custom;
			}
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Get format item type.
		/// </summary>
		public FormatItemType ItemType
		{
			get { return this.itemType; }
		}

		/// <summary>
		/// Get format 
		/// </summary>
		public FileFormats Format
		{
			get { return this.format; }
		}

		/// <summary>
		/// Show file name selection dialog or not.
		/// </summary>
		public bool ShowFileName
		{
			get { return this.showFileName; }
		}

		/// <summary>
		/// Template resource name.
		/// </summary>
		public string ResourceName
		{
			get { return this.resourceName; }
		}

		/// <summary>
		/// Template title.
		/// </summary>
		public string ResourceTitle
		{
			get { return this.resourceTitle; }
		}

		/// <summary>
		/// Item images.
		/// </summary>
		public override ImagePair Images
		{
			get
            {
				// If the images field is set, the base property returns it; the computed images
				// are used only while that field is null.
				if (this.images == null)
				{
					// Special items are not looked up by format, so they get the shared folder
					// image.
					if (this.ItemType == FormatItemType.Special)
                        return this.SpecialTemplateImage;
					else
                        return this.CommonImages[this.Format];
                }
				return base.Images;
			}
		}

		#endregion Properties

		#region Helpers

	    /// <summary>
	    /// This skin color is passed to every image load and lookup in this class.
	    /// </summary>
	    private const SkinColors ImageSkinColor = (SkinColors)15;

	    /// <summary>
	    /// Per-instance caches, filled on first use by the two properties below.
	    /// </summary>
	    private Dictionary<FileFormats, ImagePair> commonImages = null;
	    private ImagePair specialTemplateImage = null;

        private Dictionary<FileFormats, ImagePair> CommonImages
	    {
	        get
	        {
                // Builds a pair for every FileFormats value at once, so each value needs a case in
                // both GetSmallImage and GetLargeImage; otherwise the first access throws
                // ArgumentException and nothing is cached.
                if (null == this.commonImages)
                {
                    this.commonImages = new Dictionary<FileFormats, ImagePair>();

                    var formats = Enum.GetValues(typeof(FileFormats));

                    foreach (FileFormats item in formats)
                    {
                        // The large image is loaded from the format's resource string at the size
                        // WinUtils.Scale gives for 32 and is tinted with the skin color; the small
                        // image comes from the image service.
                        this.commonImages.Add(item,
                            new ImagePair
                                {
                                    LargeImage = XamlImage.Load(GetLargeImage(item), WinUtils.Scale(32),
                                        WinUtils.Scale(32), ServiceManager.VisualStyle.GetColor(ImageSkinColor), true),
                                    SmallImage = GetSmallImage(item),
                                });
                    }
                }

	            return commonImages;
	        }
	    }

        private ImagePair SpecialTemplateImage
	    {
	        get
	        {
	            // Created on first access; later calls return the same pair.
	            if (this.specialTemplateImage == null)
	            {
	                this.specialTemplateImage = new ImagePair
	                {
	                    LargeImage = XamlImage.Load(Resources.FileTypesLarge.Folder_32x, WinUtils.Scale(32),
	                        WinUtils.Scale(32), ServiceManager.VisualStyle.GetColor(ImageSkinColor), true),
	                    SmallImage = ServiceManager.Images.GetImage(4003, ImageSkinColor),
	                };
	            }

	            return specialTemplateImage;
	        }
	    }

        /// <summary>
        /// Maps each format to a fixed image number in ServiceManager.Images; a format without a
        /// case throws ArgumentException.
        /// </summary>
        static Image GetSmallImage(FileFormats format)
        {
            switch (format)
            {
                case FileFormats.Csv:
                    return ServiceManager.Images.GetImage(4001, ImageSkinColor);
                case FileFormats.Dbf:
                    return ServiceManager.Images.GetImage(4002, ImageSkinColor);
                case FileFormats.Excel:
                    return ServiceManager.Images.GetImage(4010, ImageSkinColor);
                case FileFormats.GoogleSheets:
                    return ServiceManager.Images.GetImage(4020, ImageSkinColor);
                case FileFormats.Html:
                    return ServiceManager.Images.GetImage(4004, ImageSkinColor);
                case FileFormats.Excel2007:
                    return ServiceManager.Images.GetImage(4011, ImageSkinColor);
                case FileFormats.Json:
                    return ServiceManager.Images.GetImage(4019, ImageSkinColor);
                case FileFormats.Access:
                    return ServiceManager.Images.GetImage(4000, ImageSkinColor);
                case FileFormats.Text:
                    return ServiceManager.Images.GetImage(4009, ImageSkinColor);
                case FileFormats.Odbc:
                    return ServiceManager.Images.GetImage(4005, ImageSkinColor);
                case FileFormats.Rtf:
                    return ServiceManager.Images.GetImage(4007, ImageSkinColor);
                case FileFormats.Pdf:
                    return ServiceManager.Images.GetImage(4006, ImageSkinColor);
                case FileFormats.Xml:
                    return ServiceManager.Images.GetImage(4012, ImageSkinColor);
                case FileFormats.Sql:
                    return ServiceManager.Images.GetImage(4008, ImageSkinColor);
                default:
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                        "Invalid argument \"{0}\" in method \"{1}\".", "format", "GetSmallImage"));
            }
        }

        /// <summary>
        /// Returns the large-image resource for a format and throws ArgumentException for any
        /// format without a case, which also aborts filling CommonImages.
        /// </summary>
        static string GetLargeImage(FileFormats format)
        {
            switch (format)
            {
                case FileFormats.Csv:
                    return Resources.FileTypesLarge.Csv_32;
                case FileFormats.Dbf:
                    return Resources.FileTypesLarge.Dbf_32;
                case FileFormats.Excel:
                    return Resources.FileTypesLarge.Xls_32;
                case FileFormats.GoogleSheets:
                    return Resources.FileTypesLarge.GoogleSheets_32;
                case FileFormats.Html:
                    return Resources.FileTypesLarge.Html_32;
                case FileFormats.Excel2007:
                    return Resources.FileTypesLarge.Xlsx_32;
                case FileFormats.Json:
                    return Resources.FileTypesLarge.Json_32;
                case FileFormats.Access:
                    return Resources.FileTypesLarge.Access_32;
                case FileFormats.Text:
                    return Resources.FileTypesLarge.Txt_32;
                case FileFormats.Odbc:
                    return Resources.FileTypesLarge.Odbc_32;
                case FileFormats.Rtf:
                    return Resources.FileTypesLarge.Rtf_32;
                case FileFormats.Pdf:
                    return Resources.FileTypesLarge.Pdf_32;
                case FileFormats.Xml:
                    return Resources.FileTypesLarge.Xml_32;
                case FileFormats.Sql:
                    return Resources.FileTypesLarge.Sql_32;
                default:
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                        "Invalid argument \"{0}\" in method \"{1}\".", "format", "GetLargeImage"));
            }
        }

        /// <summary>
        /// Builds the display name for embedded templates: Excel2007 reuses the Excel label with "
        /// 2007" appended, and a format without a case falls back to its enum name.
        /// </summary>
        private string GetNameByFormat()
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
        #endregion Helpers

        #region Fields

        /// <summary>
        /// Set only by the constructors; the matching public properties are read-only, and itemType
        /// keeps its default value for embedded templates.
        /// </summary>
        private FormatItemType itemType;
        private FileFormats format;
        private bool showFileName;
        private string resourceName;
        private string resourceTitle;

        #endregion Fields
    }
}
