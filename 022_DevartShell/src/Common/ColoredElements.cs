namespace Devart.Shell.Common
{
	using System.Drawing;
	using Converters;
	using System.Globalization;

	/// <summary>
	/// Provides the base class for a colored elements
	/// </summary>
	public class ColoredElement
	{
		#region Properties

		/// <summary>
		/// Initializes a new instance of the <see cref="ColoredElement"/> class
		/// </summary>
		public ColoredElement()
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="ColoredElement"/> class
		/// </summary>
		/// <param name="backColor">Cell background color. This parameter is not defined by default</param>
		/// <param name="foreColor">Text color. This parameter is not defined by default</param>
		/// <param name="displayName">Item name</param>
		public ColoredElement(Color backColor, Color foreColor, string displayName)
		{
			this.BackColor = backColor;
			this.ForeColor = foreColor;
			this.DisplayName = displayName;
		}

		#endregion Properties

		#region Fields & Members

		/// <summary>
		/// Gets or sets the text color
		/// </summary>
		public Color ForeColor { get; set; }

		/// <summary>
		/// Gets or sets the cell background color
		/// </summary>
		public Color BackColor { get; set; }

		/// <summary>
		/// Gets the display name.
		/// </summary>
		/// <value>The display name.</value>
		public string DisplayName { get; private set; }

		public virtual string SerializationString
		{
			get
			{
				var converter = new ColorDataConverter();
				// Written as key=value pairs split by ';'. The setter trims spaces, so both "="
				// and " = " forms parse.
				return string.Format(CultureInfo.InvariantCulture, "{0}={1}; {2} = {3}", "ForeColor", converter.ConvertTo(this.ForeColor, typeof(string)),
															 "BackColor", converter.ConvertTo(this.BackColor, typeof(string)));
			}
			set
			{
				// Every segment must contain '='. A segment without one, including an empty one
				// after a trailing ';', gives tmpArray only one item. Unknown keys are ignored.
				var pair = value.Split(';');
				var converter = new ColorDataConverter();
				foreach (var itemparam in pair)
				{
					var tmpArray = itemparam.Split('=');
					tmpArray[0] = tmpArray[0].Trim();
					tmpArray[1] = tmpArray[1].Trim();
					if (string.CompareOrdinal(tmpArray[0], "DisplayName") == 0)
					{
						this.DisplayName = tmpArray[1];
					}
					else
						if (string.CompareOrdinal(tmpArray[0], "ForeColor") == 0)
						{
							this.ForeColor = (Color)converter.ConvertFrom(tmpArray[1]);
						}
						else
							if (string.CompareOrdinal(tmpArray[0], "BackColor") == 0)
							{
								this.BackColor = (Color)converter.ConvertFrom(tmpArray[1]);
							}
				}
			}
		}

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>
		public virtual ColoredElement Clone()
		{
			return new ColoredElement(this.BackColor, this.ForeColor, this.DisplayName);
		}

		#endregion Fields & Members
	}

	/// <summary>
	/// Defines an input element that has text font properties
	/// </summary>
	public class TextElement : ColoredElement
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="TextElement"/> class
		/// </summary>
		/// <param name="fontFamily">Font family</param>
		/// <param name="fontStyle">Font style</param>
		/// <param name="foreColor">Text color</param>
		/// <param name="backColor">Cell background color</param>
		/// <param name="displayName">Item name</param>
		public TextElement(string fontFamily, FontStyle fontStyle, Color foreColor, Color backColor, string displayName)
			: this(fontFamily, fontStyle, foreColor, backColor, displayName, TextElementControls.ForeColor | TextElementControls.FontStyles, false)
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="TextElement"/> class
		/// </summary>
		/// <param name="fontFamily">Font family</param>
		/// <param name="fontStyle">Font style</param>
		/// <param name="foreColor">Text color</param>
		/// <param name="backColor">Cell background color</param>
		/// <param name="displayName">Item name</param>
		/// <param name="enabledControls">Property mask</param>
		/// <param name="bordered">Indicates whether to highlight the background region</param>
		public TextElement(string fontFamily, FontStyle fontStyle, Color foreColor, Color backColor,
			string displayName, TextElementControls enabledControls, bool bordered)
			: base(backColor, foreColor, displayName)
		{
			this.EnabledControls = enabledControls;
			this.FontStyle = fontStyle;
			this.Bordered = bordered;
			this.FontName = fontFamily;
			this.FontSize = TextElement.DefaultFontSize;
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Gets whether to highlight the background region
		/// </summary>
		public bool Bordered { get; }

		/// <summary>
		/// Gets or sets a mask of properties that are used for the display
		/// </summary>
		public TextElementControls EnabledControls { get; set; }

		/// <summary>
		/// Gets or sets the font family
		/// </summary>
		public string FontName { get; set; }

		/// <summary>
		/// Gets or sets the font size
		/// </summary>
		public float FontSize { get; set; }

		/// <summary>
		/// Gets or sets the font style
		/// </summary>
		public FontStyle FontStyle { get; set; }

		public override string SerializationString
		{
			get
			{
				// The font part ends with "; " so the base colour pairs can follow in the same
				// string.
				var result = string.Format(CultureInfo.InvariantCulture, "{0} = {1}; {2} = {3}; {4} = {5}; ", "FontName", this.FontName,
																	"FontSize", this.FontSize,
																	"FontStyle", (int)this.FontStyle);
				result += base.SerializationString;
				return result;
			}
			set
			{
				// Only font keys are read here; the whole string is then passed to the base class
				// for the colours and the display name.
				var pair = value.Split(';');
				foreach (var itemparam in pair)
				{
					var tmpArray = itemparam.Split('=');
					tmpArray[0] = tmpArray[0].Trim();
					tmpArray[1] = tmpArray[1].Trim();
					if (string.CompareOrdinal(tmpArray[0], "FontName") == 0)
					{
						this.FontName = tmpArray[1];
					}
					else
						if (string.CompareOrdinal(tmpArray[0], "FontSize") == 0)
						{
							// The invariant culture matches the getter, so decimal points
							// round-trip the same whatever the system locale.
							this.FontSize = float.Parse(tmpArray[1], CultureInfo.InvariantCulture);
						}
						else
							if (string.CompareOrdinal(tmpArray[0], "FontStyle") == 0)
							{
								// FontStyle is stored as its integer flag value.
								this.FontStyle = (FontStyle)System.Convert.ToInt32(tmpArray[1], CultureInfo.InvariantCulture);
							}
				}
				base.SerializationString = value;
			}
		}
		#endregion Properties

		#region Other

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>
		public override ColoredElement Clone()
		{
			// FontSize is copied after construction, since the constructor always sets it to
			// DefaultFontSize.
			return new TextElement(this.FontName, this.FontStyle, this.ForeColor, this.BackColor, this.DisplayName,
				this.EnabledControls, this.Bordered)
			{FontSize = this.FontSize};
		}
		#endregion Other

		/// <summary>
		/// Default font size
		/// </summary>
		public static readonly float DefaultFontSize = ServiceManager.GetService<IShell>().InitParameters.Settings.DefaultFontSize;
	}

}
