using System.Collections.Generic;
using System.Globalization;
using DataImportWizards;

namespace Devart.SytaTor.DataExport.Excel
{
	/// <summary>
	/// Collection of all custom number formats.
	/// </summary>
	public class ExcelFormats
	{
		private CultureInfo formatsCulture;
		private Dictionary<string, FormatRecord> formats = new Dictionary<string, FormatRecord>();
		/// <summary>
		/// Custom formats are numbered from 1000 so they stay clear of the built-in indices 5-8 and
		/// 41-44 registered in Initialize.
		/// </summary>
		private ushort CurrentFormatIndex = 1000;

		/// <summary>
		/// Initializes a new instance of the ExcelFormats.
		/// </summary>
		/// <param name="formatsCulture">format culture.</param>
		public ExcelFormats(CultureInfo formatsCulture)
		{
			this.formatsCulture = formatsCulture;
			Initialize(formatsCulture);
		}

		/// <summary>
		/// Gets the FormatRecord object by name.
		/// </summary>
		/// <param name="name">format name.</param>
		/// <returns>FormatRecord object.</returns>
		internal FormatRecord this[string name]
		{
			get { return formats[name]; }
		}

		/// <summary>
		/// Gets all formats.
		/// </summary>
		internal IEnumerable<FormatRecord> Formats
		{
			get { return formats.Values; }
		}

		/// <summary>
		/// Add the format to format dictionary.
		/// </summary>
		/// <param name="format">number format.</param>
		internal void AddFormat(string format)
		{
			// Null, empty and already registered formats are ignored, and the counter advances
			// only when a format is actually added.
			if (!string.IsNullOrEmpty(format) && !this.formats.ContainsKey(format))
			{
				// The first argument is the insertion position, so the first custom format after
				// the eight built-ins gets position 8 and index 1000.
				formats.Add(format, new FormatRecord(formats.Count, CurrentFormatIndex, format));
				CurrentFormatIndex++;
			}
		}

		/// <summary>
		/// Gets the index of number format from format dictionary.
		/// </summary>
		/// <param name="format">number format.</param>
		/// <returns>format index.</returns>
		internal ushort GetFormatIndex(string format)
		{
			FormatRecord builtInFormat;

			if (!string.IsNullOrEmpty(format)
				&& this.formats.TryGetValue(format, out builtInFormat))
			{
				return builtInFormat.Index;
			}

			// Unknown, null or empty formats fall back to index 0.
			return 0;
		}

		/// <summary>
		/// Clear format dictionary.
		/// </summary>
		internal void ClearFormats()
		{
			// This also removes the built-in currency entries, and CurrentFormatIndex is not
			// reset, so formats added afterwards keep counting up from where they were.
			this.formats.Clear();
		}

		private void Initialize(CultureInfo culture)
		{
			// Entries are keyed by name ("Currency" to "Currency7"), while AddFormat keys its
			// entries by the format string itself.
			formats.Clear();
			string formatValue;

			formatValue = "($#,##0_);($#,##0)";
			formats.Add("Currency", new FormatRecord(formats.Count, 5, formatValue));

			formatValue = "($#,##0_);[Red]($#,##0)";
			formats.Add("Currency1", new FormatRecord(formats.Count, 6, formatValue));

			formatValue = "($#,##0.00_);($#,##0.00)";
			formats.Add("Currency2", new FormatRecord(formats.Count, 7, formatValue));

			formatValue = "($#,##0.00_);[Red]($#,##0.00)";
			formats.Add("Currency3", new FormatRecord(formats.Count, 8, formatValue));

			formatValue = "_(* #,##0_);_(* (#,##0);_(* \" - \"_);_(@_)";
			formats.Add("Currency4", new FormatRecord(formats.Count, 41, formatValue));

			formatValue = "_($* #,##0_);_($* (#,##0);_($* \" - \"_);_(@_)";
			formats.Add("Currency5", new FormatRecord(formats.Count, 42, formatValue));

			formatValue = "_(* #,##0.00_);_(* (#,##0.00);_(* \" - \"??_);_(@_)";
			formats.Add("Currency6", new FormatRecord(formats.Count, 43, formatValue));

			formatValue = "_($* #,##0.00_);_($* (#,##0.00);_($* \" - \"??_);_(@_)";
			formats.Add("Currency7", new FormatRecord(formats.Count, 44, formatValue));
		}
	}
}
