/*
 * Holds the option groups that configure a data export: the output target and archive settings,
 * page layout with margins checked against the page size, paragraph and table styling, and
 * document metadata. It also holds the event arguments for row progress and export errors. Each
 * group derives from OptionGroup, sets the FirstLower naming convention in its constructor, and
 * marks its stored members with Persistent. Font and Color values are stored through string twin
 * properties that ExportHelpers converts both ways, while the object-typed originals carry
 * XmlIgnore. Validation goes through the virtual Check. PrintableFormatOptions passes Check on to
 * its table style, paragraph and page options, and the first failing rule throws.
 */
namespace Devart.SytaTor.DataExport
{
	using DataImportWizards;
	using Devart.Shell;
	using Devart.Shell.Common.ObjectSerializer;
	using Devart.Shell.Common.OptionGroup;
	using Ionic.Zip;
	using Ionic.Zlib;
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Xml.Serialization;

	/// <summary>
	/// Settings for where and how exported files are written: the target path or table, single-file
	/// output, timestamps, cleanup of old files, and compression, encryption, password and comment
	/// for the archive. The Ionic.Zip and Ionic.Zlib types are used for the compression level and
	/// the encryption algorithm.
	/// </summary>
	public class ExportOutputOptions: ExportOptionGroup, IExportOutputOptions
	{
		private CompressionLevel compressionLevel;
		private EncryptionAlgorithm encryptionAlgorithm;
		private bool exportDataIntoSingleFile;
		private string targetPath;
		private bool useCompression;
		private bool allowAppendTimestamp;
		private bool autoDeleteOldFiles;
		/// <summary>
		/// The age limit and count limit for old files are plain ints with no range check here,
		/// because this class does not override Check.
		/// </summary>
		private int oldFilesMaxDays;
		private int oldFilesMaxCount;
		private string archiveComment;
		private string targetTableName;
		private string password;
		
		[Persistent]
		public string TargetPath
		{
			get
			{
				return this.targetPath;
			}
			set
			{
				this.targetPath = value;
			}
		}
		
		[Persistent]
		public virtual string TargetTableName
		{
			get
			{
				return this.targetTableName;
			}
			set
			{
				this.targetTableName = value;
			}
		}
		
		[Persistent]
		public bool ExportDataIntoSingleFile
		{
			get
			{
				return this.exportDataIntoSingleFile;
			}
			set
			{
				this.exportDataIntoSingleFile = value;
			}
		}
		
		[Persistent]
		public bool AllowAppendTimestamp
		{
			get
			{
				return this.allowAppendTimestamp;
			}
			set
			{
				this.allowAppendTimestamp = value;
			}
		}
		
		[Persistent]
		public bool AutoDeleteOldFiles
		{
			get
			{
				return this.autoDeleteOldFiles;
			}
			set
			{
				this.autoDeleteOldFiles = value;
			}
		}
		
		[Persistent]
		public int OldFilesMaxDays
		{
			get
			{
				return this.oldFilesMaxDays;
			}
			set
			{
				this.oldFilesMaxDays = value;
			}
		}
		
		[Persistent]
		public int OldFilesMaxCount
		{
			get
			{
				return this.oldFilesMaxCount;
			}
			set
			{
				this.oldFilesMaxCount = value;
			}
		}
		
		[Persistent]
		public bool UseCompression
		{
			get
			{
				return this.useCompression;
			}
			set
			{
				this.useCompression = value;
			}
		}
		
		[Persistent]
		public CompressionLevel CompressionLevel
		{
			get
			{
				return this.compressionLevel;
			}
			set
			{
				this.compressionLevel = value;
			}
		}
		
		[Persistent]
		public string ArchiveComment
		{
			get
			{
				return this.archiveComment;
			}
			set
			{
				this.archiveComment = value;
			}
		}
		
		[Persistent]
		public EncryptionAlgorithm EncryptionAlgorithm
		{
			get
			{
				return this.encryptionAlgorithm;
			}
			set
			{
				this.encryptionAlgorithm = value;
			}
		}

		/// <summary>
		/// Password carries Encrypted in addition to Persistent. It has no default, so it stays
		/// null until it is assigned.
		/// </summary>
		[Encrypted, Persistent]
		public string Password
		{
			get
			{
				return this.password;
			}
			set
			{
				this.password = value;
			}
		}
		
		/// <summary>
		/// The defaults are compression Level6, one file per exported object, and the directory
		/// that ExportUtils.GetDirectory returns. The other fields keep the CLR defaults: false,
		/// zero, or null.
		/// </summary>
		public ExportOutputOptions()
		{
			this.NamingConvention = XmlStorageNamingConvention.FirstLower;
			this.CompressionLevel = CompressionLevel.Level6;
			this.ExportDataIntoSingleFile = false;
			this.TargetPath = ExportUtils.GetDirectory();
		}
	}

	/// <summary>
	/// The common base for export groups. It gives Check as a hook that derived groups override to
	/// throw on invalid settings.
	/// </summary>
	public class ExportOptionGroup: OptionGroup
	{
		/// <summary>
		/// Does nothing by default, so a group with no rules passes validation.
		/// </summary>
		protected internal virtual void Check()
		{
		}
		
		public ExportOptionGroup()
		{
		}
	}
	
	/// <summary>
	/// A minimal group for exports into a database table. It holds only the target table name,
	/// which stays null until it is set.
	/// </summary>
	public class DbExportOptionGroup: ExportOptionGroup
	{
		[Persistent]
		public string TargetTableName
		{
			get;
			set;
		}
		
		public DbExportOptionGroup()
		{
			this.NamingConvention = XmlStorageNamingConvention.FirstLower;
		}
	}

	/// <summary>
	/// A page-layout base that has generic header and footer types, a size unit and a storage type
	/// for dimensions. Subclasses supply Width, Height, the margins and the minimum printable span.
	/// Width, height and the margins are kept in the protected TDataUnit fields, and the abstract
	/// float properties expose them.
	/// </summary>
	public abstract class PageOptions<TPageHeader, TSizeUnit, TDataUnit>: ExportOptionGroup where TPageHeader: IOptionGroup, new()
	{
		private PageOrientation orientation;
		private bool repeatTableHeader;
		private TPageHeader pageHeader;
		private TPageHeader pageFooter;
		private TSizeUnit sizeUnit;
		/// <summary>
		/// New page options start as A4 with the default orientation value.
		/// </summary>
		private PageFormat format = PageFormat.A4;
		/// <summary>
		/// The smallest width or height that must remain between opposite margins. It is 1 until
		/// SizeUnit is assigned, and after that it comes from GetMarginDifference.
		/// </summary>
		private float marginDifference = 1f;
		protected TDataUnit widthValue;
		protected TDataUnit heightValue;
		protected TDataUnit marginLeftValue;
		protected TDataUnit marginRightValue;
		protected TDataUnit marginTopValue;
		protected TDataUnit marginBottomValue;
		
		public abstract float Width
		{
			get;
		}
		
		public abstract float Height
		{
			get;
		}
		
		[Persistent]
		public TSizeUnit SizeUnit
		{
			get
			{
				return this.sizeUnit;
			}
			// Assigning a unit recomputes the minimum span, so the rules in Check follow the unit
			// that is currently selected.
			set
			{
				this.sizeUnit = value;
				this.marginDifference = this.GetMarginDifference();
			}
		}
		
		[Persistent, TypeConverter(typeof(ExpandableObjectConverter)), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TPageHeader PageHeader
		{
			get
			{
				return this.pageHeader;
			}
			set
			{
				this.pageHeader = value;
			}
		}
		
		[TypeConverter(typeof(ExpandableObjectConverter)), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Persistent]
		public TPageHeader PageFooter
		{
			get
			{
				return this.pageFooter;
			}
			set
			{
				this.pageFooter = value;
			}
		}
		
		[Persistent]
		public abstract float MarginLeft
		{
			get;
			set;
		}
		
		[Persistent]
		public abstract float MarginRight
		{
			get;
			set;
		}
		
		[Persistent]
		public abstract float MarginTop
		{
			get;
			set;
		}
		
		[Persistent]
		public abstract float MarginBottom
		{
			get;
			set;
		}
		
		[Persistent]
		public bool RepeatTableHeader
		{
			get
			{
				return this.repeatTableHeader;
			}
			set
			{
				this.repeatTableHeader = value;
			}
		}
		
		[Persistent]
		public virtual PageFormat Format
		{
			get
			{
				return this.format;
			}
			// Only the field changes here. Any resizing for the new format is left to an override.
			set
			{
				this.format = value;
			}
		}
		
		[Persistent]
		public virtual PageOrientation Orientation
		{
			get
			{
				return this.orientation;
			}
			// Swaps the stored width and height only when the value really changes. Setting the
			// same orientation again does not undo a swap. For example, stored width 210 and
			// height 297 become 297 and 210 when the orientation changes. The margins are left as
			// they are.
			set
			{
				if (this.orientation != value)
				{
					this.orientation = value;
					this.SwapDimensions();
				}
			}
		}
		
		/// <summary>
		/// Exchanges the width and height backing values and nothing else, so every margin stays
		/// tied to its own side.
		/// </summary>
		private void SwapDimensions()
		{
			TDataUnit a = this.heightValue;
			this.heightValue = this.widthValue;
			this.widthValue = a;
		}
		
		/// <summary>
		/// Applies four rules in order. No margin may be negative. No margin may exceed its own
		/// page dimension on its own. Width minus left and right margins must be at least
		/// marginDifference. Height minus top and bottom margins must be at least marginDifference.
		/// For example, with width 210, left and right margins of 100, and a marginDifference of
		/// 20, 210 − 200 = 10 is less than 20, so the method throws ArgumentOutOfRangeException
		/// naming "MarginLeft, MarginRight". The header and footer are not checked here.
		/// </summary>
		protected internal override void Check()
		{
			if (this.MarginLeft < 0f || this.MarginRight < 0f || this.MarginTop < 0f || this.MarginBottom < 0f)
			{
				throw new ArgumentOutOfRangeException("Margins");
			}
			if (this.MarginLeft > this.Width || this.MarginRight > this.Width || this.MarginTop > this.Height || this.MarginBottom > this.Height)
			{
				throw new ArgumentOutOfRangeException("Margins");
			}
			if (this.Width - (this.MarginLeft + this.MarginRight) < this.marginDifference)
			{
				throw new ArgumentOutOfRangeException("MarginLeft, MarginRight");
			}
			if (this.Height - (this.MarginTop + this.MarginBottom) < this.marginDifference)
			{
				throw new ArgumentOutOfRangeException("MarginTop, MarginBottom");
			}
		}
		
		/// <summary>
		/// Format and Orientation are assigned to themselves so their setters run. Format is
		/// virtual, so an override in a subclass runs here, before that subclass's own constructor
		/// body. The Orientation value does not change, so no swap happens. The header and footer
		/// are created through the new() constraint on TPageHeader.
		/// </summary>
		protected PageOptions()
		{
			this.Format = this.format;
			this.Orientation = this.orientation;
			this.pageHeader = Activator.CreateInstance<TPageHeader>();
			this.pageFooter = Activator.CreateInstance<TPageHeader>();
			this.repeatTableHeader = false;
			this.NamingConvention = XmlStorageNamingConvention.FirstLower;
		}
		
		/// <summary>
		/// Each subclass gives the minimum printable span for its current SizeUnit. It is called
		/// from the SizeUnit setter.
		/// </summary>
		internal abstract float GetMarginDifference();
	}
	
	/// <summary>
	/// Style of the paragraph text, as a font and a color. The font defaults to the UI font and the
	/// color to black.
	/// </summary>
	public class ParagraphOptions: ExportOptionGroup
	{
		private Font font;
		private Color color;
		
		/// <summary>
		/// The stored form of Font. The getter converts the current font to a string, and the
		/// setter parses a string back into a Font and assigns it.
		/// </summary>
		[Persistent, Browsable(false), XmlElement("Font"), DisplayName("Font"), EditorBrowsable(EditorBrowsableState.Never)]
		public string XmlFont
		{
			get
			{
				return ExportHelpers.ConvertToString(this.Font);
			}
			set
			{
				this.Font = (Font)ExportHelpers.ConvertFromString(value, typeof(Font));
			}
		}
		
		[XmlIgnore]
		public Font Font
		{
			get
			{
				return this.font;
			}
			set
			{
				this.font = value;
			}
		}
		
		/// <summary>
		/// The stored form of Color, converted both ways through ExportHelpers just as XmlFont is.
		/// </summary>
		[Persistent, XmlElement("Color"), EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DisplayName("Color")]
		public string XmlColor
		{
			get
			{
				return ExportHelpers.ConvertToString(this.Color);
			}
			set
			{
				this.Color = (Color)ExportHelpers.ConvertFromString(value, typeof(Color));
			}
		}
		
		[XmlIgnore]
		public Color Color
		{
			get
			{
				return this.color;
			}
			set
			{
				this.color = value;
			}
		}
		
		public ParagraphOptions()
		{
			this.font = VisualStyleConstants.FontUI;
			this.color = Color.Black;
			this.NamingConvention = XmlStorageNamingConvention.FirstLower;
		}
		
		/// <summary>
		/// The only rule is that the font is not null. The color is a value type and is not
		/// checked.
		/// </summary>
		protected internal override void Check()
		{
			ExportHelpers.ValidateNotNull(this.font, "ParagraphOptions.Font");
		}
	}
	
	public class BasePageHeader: OptionGroup
	{
		/// <summary>
		/// The text starts as empty rather than null, so the null check in PageHeader passes unless
		/// null is assigned.
		/// </summary>
		private string text = string.Empty;
		
		[Persistent]
		public string Text
		{
			get
			{
				return this.text;
			}
			set
			{
				this.text = value;
			}
		}
		
		public BasePageHeader()
		{
			this.NamingConvention = XmlStorageNamingConvention.FirstLower;
		}
	}
	
	/// <summary>
	/// A page header or footer that adds a separator line, page numbers, a font and a color to the
	/// inherited text. By default the color is black, the font is the UI font, and there is no line
	/// and no page numbers.
	/// </summary>
	public class PageHeader: BasePageHeader
	{
		private bool pageNumbers;
		private Font font;
		private bool drawLine;
		private Color color = Color.Black;
		
		[Persistent,]
		public bool DrawLine
		{
			get
			{
				return this.drawLine;
			}
			set
			{
				this.drawLine = value;
			}
		}
		
		[Persistent, EditorBrowsable(EditorBrowsableState.Never), Browsable(false), XmlElement("Color"), DisplayName("Color")]
		public string XmlColor
		{
			get
			{
				return ExportHelpers.ConvertToString(this.Color);
			}
			set
			{
				this.Color = (Color)ExportHelpers.ConvertFromString(value, typeof(Color));
			}
		}
		
		[XmlIgnore]
		public Color Color
		{
			get
			{
				return this.color;
			}
			set
			{
				this.color = value;
			}
		}
		
		[Persistent]
		public bool PageNumbers
		{
			get
			{
				return this.pageNumbers;
			}
			set
			{
				this.pageNumbers = value;
			}
		}
		
		[XmlElement("Font"), DisplayName("Font"), EditorBrowsable(EditorBrowsableState.Never), Persistent, Browsable(false)]
		public string XmlFont
		{
			get
			{
				return ExportHelpers.ConvertToString(this.Font);
			}
			set
			{
				this.Font = (Font)ExportHelpers.ConvertFromString(value, typeof(Font));
			}
		}
		
		[XmlIgnore]
		public Font Font
		{
			get
			{
				return this.font;
			}
			set
			{
				this.font = value;
			}
		}
		
		public PageHeader(): base()
		{
			this.font = VisualStyleConstants.FontUI;
		}
		
		/// <summary>
		/// This method does not override Check, so PageOptions.Check does not reach it. A caller
		/// has to run it on each header or footer directly. It fails when the text or the font is
		/// null.
		/// </summary>
		public void CheckArgumentNull()
		{
			ExportHelpers.ValidateNotNull(this.Text, "PageHeader.Text");
			ExportHelpers.ValidateNotNull(this.font, "PageHeader.Font");
		}
	}
	
	/// <summary>
	/// Table styling for the header row, the body and alternating rows, the borders and the
	/// alignment. Every color is stored through its own string twin, like the two fonts. TLineWidth
	/// lets each format choose its own type for line width.
	/// </summary>
	public class TableStyle<TLineWidth>: ExportOptionGroup
	{
		private bool printHeader;
		private Font headerFont;
		private Color headerForeColor;
		private Color headerBackColor;
		private Font font;
		private Color foreColor;
		private Color backColor;
		private Color alternatingForeColor;
		private Color alternatingBackColor;
		private HorizontalAlignment horizontalAlignment;
		private VerticalAlignment verticalAlignment;
		private Color borderColor;
		private TLineWidth lineWidth;
		
		/// <summary>
		/// PrintHeader is Persistent and maps to an XmlElement named PrintHeader even though it is
		/// a bool. Browsable(false) hides it from property grids.
		/// </summary>
		[Persistent, Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DisplayName("PrintHeader"), XmlElement("PrintHeader")]
		public bool PrintHeader
		{
			get
			{
				return this.printHeader;
			}
			set
			{
				this.printHeader = value;
			}
		}

		[XmlIgnore]
		public Font HeaderFont
		{
			get
			{
				return this.headerFont;
			}
			set
			{
				this.headerFont = value;
			}
		}
		
		[XmlElement("HeaderFont"), Browsable(false), DisplayName("HeaderFont"), Persistent, EditorBrowsable(EditorBrowsableState.Never)]
		public string XmlHeaderFont
		{
			get
			{
				return ExportHelpers.ConvertToString(this.HeaderFont);
			}
			set
			{
				this.HeaderFont = (Font)ExportHelpers.ConvertFromString(value, typeof(Font));
			}
		}
		
		[XmlIgnore]
		public Color HeaderForeColor
		{
			get
			{
				return this.headerForeColor;
			}
			set
			{
				this.headerForeColor = value;
			}
		}
		
		[XmlElement("HeaderForeColor"), DisplayName("HeaderForeColor"), Browsable(false), EditorBrowsable(EditorBrowsableState.Never), Persistent]
		public string XmlHeaderForeColor
		{
			get
			{
				return ExportHelpers.ConvertToString(this.HeaderForeColor);
			}
			set
			{
				this.HeaderForeColor = (Color)ExportHelpers.ConvertFromString(value, typeof(Color));
			}
		}
		
		[XmlIgnore]
		public Color HeaderBackColor
		{
			get
			{
				return this.headerBackColor;
			}
			set
			{
				this.headerBackColor = value;
			}
		}
		
		[XmlElement("HeaderBackColor"), DisplayName("HeaderBackColor"), Persistent, EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public string XmlHeaderBackColor
		{
			get
			{
				return ExportHelpers.ConvertToString(this.HeaderBackColor);
			}
			set
			{
				this.HeaderBackColor = (Color)ExportHelpers.ConvertFromString(value, typeof(Color));
			}
		}
		
		[XmlIgnore]
		public Font Font
		{
			get
			{
				return this.font;
			}
			set
			{
				this.font = value;
			}
		}
		
		[EditorBrowsable(EditorBrowsableState.Never), Persistent, DisplayName("Font"), XmlElement("Font"), Browsable(false)]
		public string XmlFont
		{
			get
			{
				return ExportHelpers.ConvertToString(this.Font);
			}
			set
			{
				this.Font = (Font)ExportHelpers.ConvertFromString(value, typeof(Font));
			}
		}
		
		[XmlIgnore]
		public Color ForeColor
		{
			get
			{
				return this.foreColor;
			}
			set
			{
				this.foreColor = value;
			}
		}
		
		[XmlElement("ForeColor"), Persistent, Browsable(false), DisplayName("ForeColor"), EditorBrowsable(EditorBrowsableState.Never)]
		public string XmlForeColor
		{
			get
			{
				return ExportHelpers.ConvertToString(this.ForeColor);
			}
			set
			{
				this.ForeColor = (Color)ExportHelpers.ConvertFromString(value, typeof(Color));
			}
		}
		
		[XmlIgnore]
		public Color BackColor
		{
			get
			{
				return this.backColor;
			}
			set
			{
				this.backColor = value;
			}
		}
		
		[XmlElement("BackColor"), EditorBrowsable(EditorBrowsableState.Never), DisplayName("BackColor"), Browsable(false), Persistent]
		public string XmlBackColor
		{
			get
			{
				return ExportHelpers.ConvertToString(this.BackColor);
			}
			set
			{
				this.BackColor = (Color)ExportHelpers.ConvertFromString(value, typeof(Color));
			}
		}
		
		[XmlIgnore]
		public Color AlternatingForeColor
		{
			get
			{
				return this.alternatingForeColor;
			}
			set
			{
				this.alternatingForeColor = value;
			}
		}
		
		[XmlElement("AlternatingForeColor"), EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DisplayName("AlternatingForeColor"), Persistent]
		public string XmlAlternatingForeColor
		{
			get
			{
				return ExportHelpers.ConvertToString(this.AlternatingForeColor);
			}
			set
			{
				this.AlternatingForeColor = (Color)ExportHelpers.ConvertFromString(value, typeof(Color));
			}
		}
		
		[XmlIgnore]
		public Color AlternatingBackColor
		{
			get
			{
				return this.alternatingBackColor;
			}
			set
			{
				this.alternatingBackColor = value;
			}
		}
		
		[EditorBrowsable(EditorBrowsableState.Never), XmlElement("AlternatingBackColor"), DisplayName("AlternatingBackColor"), Browsable(false), Persistent]
		public string XmlAlternatingBackColor
		{
			get
			{
				return ExportHelpers.ConvertToString(this.AlternatingBackColor);
			}
			set
			{
				this.AlternatingBackColor = (Color)ExportHelpers.ConvertFromString(value, typeof(Color));
			}
		}
		
		[Persistent]
		public virtual HorizontalAlignment HorizontalAlignment
		{
			get
			{
				return this.horizontalAlignment;
			}
			set
			{
				this.horizontalAlignment = value;
			}
		}
		
		[Persistent]
		public virtual VerticalAlignment VerticalAlignment
		{
			get
			{
				return this.verticalAlignment;
			}
			set
			{
				this.verticalAlignment = value;
			}
		}
		
		[XmlIgnore]
		public Color BorderColor
		{
			get
			{
				return this.borderColor;
			}
			set
			{
				this.borderColor = value;
			}
		}
		
		[DisplayName("BorderColor"), XmlElement("BorderColor"), Browsable(false), Persistent, EditorBrowsable(EditorBrowsableState.Never)]
		public string XmlBorderColor
		{
			get
			{
				return ExportHelpers.ConvertToString(this.BorderColor);
			}
			set
			{
				this.BorderColor = (Color)ExportHelpers.ConvertFromString(value, typeof(Color));
			}
		}
		
		[Persistent]
		public TLineWidth LineWidth
		{
			get
			{
				return this.lineWidth;
			}
			set
			{
				this.lineWidth = value;
			}
		}
		
		/// <summary>
		/// Only the two fonts are checked for null. The colors are value types, and the line width
		/// is not checked.
		/// </summary>
		protected internal override void Check()
		{
			ExportHelpers.ValidateNotNull(this.headerFont, "TableStyle.HeaderFont");
			ExportHelpers.ValidateNotNull(this.font, "TableStyle.Font");
		}
		
		/// <summary>
		/// The defaults are black text on white for the header, body and alternating rows, silver
		/// borders and top vertical alignment, with the header printed. HorizontalAlignment and
		/// LineWidth keep their type defaults.
		/// </summary>
		public TableStyle()
		{
			this.printHeader = true;
			this.headerFont = VisualStyleConstants.FontUI;
			this.headerForeColor = Color.Black;
			this.headerBackColor = Color.White;
			this.font = VisualStyleConstants.FontUI;
			this.foreColor = Color.Black;
			this.backColor = Color.White;
			this.alternatingForeColor = Color.Black;
			this.alternatingBackColor = Color.White;
			this.verticalAlignment = VerticalAlignment.Top;
			this.borderColor = Color.Silver;
			this.NamingConvention = XmlStorageNamingConvention.FirstLower;
		}
	}

	/// <summary>
	/// Options for printable formats. They group a header and footer text, a paragraph style, a
	/// table style, page options and document metadata. Both generic parameters are export groups
	/// with a parameterless constructor. That lets the constructor build them and lets Check
	/// validate them.
	/// </summary>
	public class PrintableFormatOptions<TTableStyle, TPageOptions>: ExportOptionGroup where TTableStyle: ExportOptionGroup, new() where TPageOptions: ExportOptionGroup, new()
	{
		private string headerText;
		private string footerText;
		private ParagraphOptions paragraph;
		private TTableStyle tableStyle;
		protected TPageOptions pageOptionsValue;
		private DocumentInfo documentInfo;
		
		[Persistent]
		public string HeaderText
		{
			get
			{
				return this.headerText;
			}
			set
			{
				this.headerText = value;
			}
		}
		
		[Persistent]
		public string FooterText
		{
			get
			{
				return this.footerText;
			}
			set
			{
				this.footerText = value;
			}
		}
		
		/// <summary>
		/// This property is get-only. The instance is created in the constructor, so callers change
		/// its fields instead of replacing it.
		/// </summary>
		[Description("Represents document description options."), TypeConverter(typeof(ExpandableObjectConverter)), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DocumentInfo DocumentInfo
		{
			get
			{
				return this.documentInfo;
			}
		}
		
		[TypeConverter(typeof(ExpandableObjectConverter)), Description("Represents export paragraph options. Header will be inserted in the begining of exported data."), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Persistent]
		public ParagraphOptions Paragraph
		{
			get
			{
				return this.paragraph;
			}
			set
			{
				this.paragraph = value;
			}
		}
		
		[Description("Represents export data table options."), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Persistent, TypeConverter(typeof(ExpandableObjectConverter))]
		public TTableStyle TableStyle
		{
			get
			{
				return this.tableStyle;
			}
			set
			{
				this.tableStyle = value;
			}
		}
		
		[Persistent, TypeConverter(typeof(ExpandableObjectConverter)), Description("Represents page options."), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public virtual TPageOptions PageOptions
		{
			get
			{
				return this.pageOptionsValue;
			}
			// This setter accepts any value, but Check calls pageOptionsValue.Check() directly, so
			// the value must not be null when validation runs. The same applies to Paragraph and
			// TableStyle.
			set
			{
				this.pageOptionsValue = value;
			}
		}
		
		/// <summary>
		/// Checks the header and footer texts for null first, then checks the table style, the
		/// paragraph and the page options in that order. The first exception stops validation, so a
		/// later group is not checked once an earlier one fails.
		/// </summary>
		protected internal override void Check()
		{
			ExportHelpers.ValidateNotNull(this.headerText, "Options.HeaderText");
			ExportHelpers.ValidateNotNull(this.footerText, "Options.FooterText");
			this.tableStyle.Check();
			this.paragraph.Check();
			this.pageOptionsValue.Check();
		}
		
		/// <summary>
		/// The header and footer texts start empty so they pass the null checks in Check. Every
		/// nested group is created here, so a freshly built instance can be validated straight
		/// away.
		/// </summary>
		public PrintableFormatOptions()
		{
			this.headerText = string.Empty;
			this.footerText = string.Empty;
			this.paragraph = new ParagraphOptions();
			this.tableStyle = Activator.CreateInstance<TTableStyle>();
			this.pageOptionsValue = Activator.CreateInstance<TPageOptions>();
			this.documentInfo = new DocumentInfo();
			this.NamingConvention = XmlStorageNamingConvention.FirstLower;
		}
	}

	/// <summary>
	/// Document metadata fields: title, subject, author, creator and producer. None has a default,
	/// so each stays null until it is set.
	/// </summary>
	public class DocumentInfo: OptionGroup
	{
		private string title;
		private string author;
		private string subject;
		private string creator;
		private string producer;
		
		[Persistent]
		public string Title
		{
			get
			{
				return this.title;
			}
			set
			{
				this.title = value;
			}
		}
		
		[Persistent]
		public string Subject
		{
			get
			{
				return this.subject;
			}
			set
			{
				this.subject = value;
			}
		}
		
		[Persistent]
		public string Author
		{
			get
			{
				return this.author;
			}
			set
			{
				this.author = value;
			}
		}
		
		[Persistent]
		public string Creator
		{
			get
			{
				return this.creator;
			}
			set
			{
				this.creator = value;
			}
		}
		
		[Persistent]
		public string Producer
		{
			get
			{
				return this.producer;
			}
			set
			{
				this.producer = value;
			}
		}
		
		public DocumentInfo()
		{
			this.NamingConvention = XmlStorageNamingConvention.FirstLower;
		}
	}
	
	/// <summary>
	/// Carries progress for a single row during export. The object number and the total row count
	/// are nullable, so a handler must allow for either one being absent. The setters are private,
	/// so the values are fixed once the object is constructed.
	/// </summary>
	public class DataRowExportingEventArgs: EventArgs
	{
		private string objectNameValue;
		private int? objectNumberValue;
		private long? totalRowsCountValue;
		private int rowNumberValue;
		
		public string ObjectName
		{
			get
			{
				return this.objectNameValue;
			}
			private set
			{
				this.objectNameValue = value;
			}
		}
		
		public int? ObjectNumber
		{
			get
			{
				return this.objectNumberValue;
			}
			private set
			{
				this.objectNumberValue = value;
			}
		}
		
		public long? TotalRowsCount
		{
			get
			{
				return this.totalRowsCountValue;
			}
			private set
			{
				this.totalRowsCountValue = value;
			}
		}
		
		public int RowNumber
		{
			get
			{
				return this.rowNumberValue;
			}
			private set
			{
				this.rowNumberValue = value;
			}
		}
		
		/// <summary>
		/// The rowsCount argument becomes TotalRowsCount. The row number is the only required
		/// numeric value.
		/// </summary>
		public DataRowExportingEventArgs(string objectName, int? objectNumber, long? rowsCount, int rowNumber)
		{
			this.ObjectName = objectName;
			this.ObjectNumber = objectNumber;
			this.TotalRowsCount = rowsCount;
			this.RowNumber = rowNumber;
		}
	}
}

namespace DataImportWizards
{
	using Devart.SytaTor.DataExport;
	using System;
	
	/// <summary>
	/// Reports an export failure through the row-error event arguments. It passes null as the first
	/// base argument and forwards the exception together with the canContinue flag.
	/// </summary>
	internal class ExportErrorEventArgs: RowErrorEventArgs
	{
		internal ExportErrorEventArgs(Exception exception, bool canContinue): base(null, exception, canContinue)
		{
		}
	}
}
