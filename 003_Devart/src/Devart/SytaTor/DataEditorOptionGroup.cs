/*
 * Holds the persisted data editor settings: font, printing, date and number formats, paging,
 * initial mode and row appearance. It also keeps two colour style tables, one for light and one
 * for dark visual styles. The public fields are marked Persistent with defaults, while the style
 * tables are handled by an EditorStylesAggregate constructed with this instance. Every Load, Save
 * and CopyTo runs both a base step and an aggregate step. Lookups of the styles option return
 * whichever table matches the current visual style.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Xml;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.OptionGroup;
using Devart.Shell.Common.Utils;
using Microsoft.Win32;

namespace Devart.SytaTor
{
	[OptionGroup(Name = "DataEditor", Feature = "DataEditorModule")]
	internal sealed class DataEditorOptionGroup : OptionGroup, IEditorStylesOptionGroup
	{
		/// <summary>
		/// Constructed once, in the constructor, with this instance through
		/// IEditorStylesOptionGroup.
		/// </summary>
		EditorStylesAggregate aggregate;
		/// <summary>
		/// Light-theme table; SetDefaults fills it, and ActiveStyles returns it when the visual
		/// style is not dark.
		/// </summary>
		SortedList<string, ColoredElement> styles = new SortedList<string, ColoredElement>( 10 );
		SortedList<string, ColoredElement> stylesDark = new SortedList<string, ColoredElement>(10);

		[DefaultValue("Tahoma"), Persistent]
		public string FontFamily = "Tahoma";

		[Persistent, DefaultValue(8.5f)]
		public float FontSize = 8.5f;

		[Persistent, DefaultValue(true)]
		public bool PrintVerticalLines = true;

		[Persistent, DefaultValue(true)]
		public bool PrintHorizontalLines = true;

		[Persistent, DefaultValue(true)]
		public bool PrintCardCaptions = true;

		[Persistent, DefaultValue(true)]
		public bool PrintEmptyFields = true;

		[Persistent, DefaultValue(false)]
		public bool PrintSelectedCards;

		[Persistent, DefaultValue(PaperKind.Letter)]
		public PaperKind PrintPaperSize = PaperKind.Letter;

		[Persistent, DefaultValue(false)]
		public bool PrintLandscape;

		[Persistent, DefaultValue(true)]
		public bool AutoWidth = true;

		/// <summary>
		/// These are standard .NET format strings. "d" is the short date and "G" is the general
		/// date and time (general numeric for FloatFormat). TimeStampFormat keeps six
		/// fractional-second digits, and TimeFormat "c" is the TimeSpan constant format.
		/// </summary>
		[Persistent, DefaultValue( "d" )]
		public string DateEditFormat = "d";

		[Persistent, DefaultValue( "G" )]
		public string DateTimeEditFormat = "G";

		[Persistent, DefaultValue( "yyyy-MM-dd HH:mm:ss.ffffff" )]
		public string TimeStampFormat = "yyyy-MM-dd HH:mm:ss.ffffff";

		[Persistent, DefaultValue( "c" )]
		public string TimeFormat = "c";

		[Persistent, DefaultValue( "G" )]
		public string FloatFormat = "G";

		[Persistent, DefaultValue(true)]
		public bool BestFitColumns = true;

		[Persistent, DefaultValue(true)]
		public bool PaginalMode = true;

		[Persistent, DefaultValue(1000)]
		public int PageLength = 1000;

		[Persistent, DefaultValue(DataEditorInitialMode.EditAll)]
		public DataEditorInitialMode InitialEditorMode = DataEditorInitialMode.EditAll;

		[Persistent, DefaultValue(false)]
		public bool AutoSearchMode;

		[DefaultValue(false), Persistent]
		public bool CardViewMode;

		[Persistent, DefaultValue(true)]
		public bool AutoShowHints = true;

		[DefaultValue(false), Persistent]
		public bool ShowNumbersInIndicator;

		[Persistent, DefaultValue(false)]
		public bool EnableAppearanceEvenRows;

		[DefaultValue(false), Persistent]
		public bool EnableAppearanceOddRows;

		public DataEditorOptionGroup()
		{
			aggregate = new EditorStylesAggregate(this);
		}
		
		/// <summary>
		/// SortedList's indexer replaces existing keys, so repeated calls reset the five entries
		/// instead of duplicating them, and keys added elsewhere stay in the tables.
		/// </summary>
		public override void SetDefaults()
		{
			base.SetDefaults();
			FillByDefault(styles);
			FillByDefaultDark(stylesDark);
		}

		public override object GetValue( string optionName )
		{
			// The styles option never reaches the base lookup; it returns the stored table for the
			// current theme itself, not a copy. DataEditorUseDefaultStyles always reports true,
			// whatever is stored.
			if( optionName == this.StylesOptionName )
				return ActiveStyles;
			else if( optionName == "DataEditorUseDefaultStyles" )
				return true;
			return base.GetValue( optionName );
		}

		#region IEditorStylesOptionGroup Members

		public string StylesOptionName => "DataEditorStyles";

		float IEditorStylesOptionGroup.FontSize
		{
			get { return this.FontSize; }
			set { this.FontSize = value; }
		}

		string IEditorStylesOptionGroup.FontName
		{
			get { return FontFamily; }
			set { this.FontFamily = value; }
		}

		/// <summary>
		/// Re-evaluated on each read, so a change of visual style changes which table callers get
		/// without any reload.
		/// </summary>
		public IDictionary<string, ColoredElement> ActiveStyles => ServiceManager.VisualStyle.IsDark ? stylesDark : styles;

		/// <summary>
		/// Builds a fresh table for the current theme, so edits to the result leave the stored
		/// tables untouched. The font values match the fields' DefaultValue attributes.
		/// </summary>
		public IDictionary GetDefaults( out string fontName, out float fontSize )
		{
			SortedList<string, ColoredElement> styles = new SortedList<string, ColoredElement>(50);
			if (ServiceManager.VisualStyle.IsDark)
				FillByDefaultDark(styles);
			else
				FillByDefault(styles);
			fontName = "Tahoma";
			fontSize = 8.5f;
			return styles;
		}

		/// <summary>
		/// Unlike ActiveStyles, this picks the table by the caller's flag rather than the current
		/// theme.
		/// </summary>
		public IDictionary<string, ColoredElement> GetStyles( bool dark ) => dark ? stylesDark : styles;

		#endregion

		#region IOptionGroup Members

		/// <summary>
		/// The aggregate copies before the base here, while Load and Save below run the base step
		/// first.
		/// </summary>
		public override void CopyTo( IOptionGroup optionGroup )
		{
			aggregate.CopyTo(optionGroup);
			base.CopyTo(optionGroup);
		}

		public override void Load( RegistryKey key )
		{
			base.Load( key );
			aggregate.Load(key);
		}

		public override void Load( IObjectStorage storage )
		{
			base.Load(storage);
			aggregate.Load(storage);
		}

		public override void Save( RegistryKey key )
		{
			base.Save( key );
			aggregate.Save(key);
		}

		public override void Save( XmlWriter xmlOut )
		{
			base.Save( xmlOut );
			aggregate.Save(xmlOut);
		}

		#endregion

		/// <summary>
		/// Both fill methods set the same five keys, each to a ColoredElement with two empty
		/// colours and a localized caption.
		/// </summary>
		private void FillByDefault(SortedList<string, ColoredElement> target)
		{
			target["OddRow"] = new ColoredElement(Color.Empty, Color.Empty, DataEditorSR.DataEditorColorsOptions_OddRows);
			target["EvenRow"] = new ColoredElement(Color.Empty, Color.Empty, DataEditorSR.DataEditorColorsOptions_EvenRows);
			target["SelectedCell"] = new ColoredElement(Color.Empty, Color.Empty, DataEditorSR.DataEditorColorsOptions_SelectedCell);
			target["InactiveCell"] = new ColoredElement(Color.Empty, Color.Empty, DataEditorSR.DataEditorColorsOptions_InactiveSelectedCell);
			target["FocusedRow"] = new ColoredElement(Color.Empty, Color.Empty, DataEditorSR.DataEditorColorsOptions_FocusedRow);
		}

		private void FillByDefaultDark(SortedList<string, ColoredElement> target)
		{
			target["OddRow"] = new ColoredElement(Color.Empty, Color.Empty, DataEditorSR.DataEditorColorsOptions_OddRows);
			target["EvenRow"] = new ColoredElement(Color.Empty, Color.Empty, DataEditorSR.DataEditorColorsOptions_EvenRows);
			target["SelectedCell"] = new ColoredElement(Color.Empty, Color.Empty, DataEditorSR.DataEditorColorsOptions_SelectedCell);
			target["InactiveCell"] = new ColoredElement(Color.Empty, Color.Empty, DataEditorSR.DataEditorColorsOptions_InactiveSelectedCell);
			target["FocusedRow"] = new ColoredElement(Color.Empty, Color.Empty, DataEditorSR.DataEditorColorsOptions_FocusedRow);
		}
	}
}
