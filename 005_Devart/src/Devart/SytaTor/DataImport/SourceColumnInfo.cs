using System;
using System.Globalization;
using Devart.Shell;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.DataImport
{
    /// <summary>
    /// Provides properties that specify options of source columns in both column-based and row-based import files.
    /// </summary>
    public sealed class SourceColumnInfo : System.ICloneable
    {
        CultureInfo cultureInfo;

        string leftQuoteString;

        string rightQuoteString;

        string dateTimeFormat;

        /// <summary>
        /// A cache for GetValidatedDateTimeFormat. null means not yet computed, and the
        /// DateTimeFormat setter resets it.
        /// </summary>
        string validatedDateTimeFormat;

        string nullValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="SourceColumnInfo"/>.
        /// </summary>
        public SourceColumnInfo()
        {
            // String settings start empty, and empty means "not set" in the converter. The boolean
            // words start null, which also turns boolean matching off.
            leftQuoteString = String.Empty;
            rightQuoteString = String.Empty;
            dateTimeFormat = String.Empty;
            nullValue = String.Empty;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="SourceColumnInfo"/> class with a specified locale.
        /// </summary>
        /// <param name="cultureInfo">A value of the <see cref="System.Globalization.CultureInfo"/> type, the locale of which is used for data conversion.</param>
        public SourceColumnInfo(CultureInfo cultureInfo)
            : this()
        {
            // The culture is used as given, so separator setters change this instance.
            this.cultureInfo = cultureInfo;
        }

        #region Properties

        string caption;

        string name;

        string booleanTrue;

        string booleanFalse;

        /// <summary>
        /// Gets or sets the caption of a source column.
        /// </summary>
        /// <value>The string containing the column caption.</value>
        public string Caption
        {
            get
            {
                return caption;
            }
            set
            {
                caption = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of a source column.
        /// </summary>
        /// <value>The string containing the column name.</value>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Gets or sets the value of a source column that will be treated as null.
        /// </summary>
        /// <value>The string containing a string that represents a null value in the source column.</value>
        /// <remarks>Data from a column in a source file that matches the specified null value will be inserted in the target table as the default NULL for the specified target database type. If the target column has a default value, it will be inserted instead.</remarks>
        /// <include file='Help.XML' path='Help/Example[@name="HelpExampleMappingSourceColumn"]/*' />
        public string NullValue
        {
            get
            {
                return nullValue;
            }
            set
            {
                nullValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the string that are used to bound the left side of strings when strings are quoted.
        /// </summary>
        /// <value>The string containing the left quote.</value>
        /// <remarks>The specified left quote will be ignored for all source strings.
        /// <para>If only one of the quotes (<see cref="LeftQuoteString"/> or <see cref="RightQuoteString"/>) is specified, both of them will be
        /// ignored if there are quotes of both types in the source string. The reason is that
        /// some values of different types like strings and numeric in front of which a
        /// small quote is put and which are at the same time covered by up-round the small quote is put will
        /// be distorted. For example, if the values are as follows: -5,833.146; "F#" and the small quotes are matches in string F# with the small
        /// quote, then processing of the values can lead to the following result : 5833-,146; "F.
        /// </para>
        /// </remarks>
        public string LeftQuoteString
        {
            get
            {
                return leftQuoteString;
            }
            set
            {
                leftQuoteString = value;
            }
        }

        /// <summary>
        /// Gets or sets the string that are used to bound the right side of strings when strings are quoted.
        /// </summary>
        /// <value>The string containing the right quote.</value>
        /// <remarks>The specified right quote will be ignored for all source strings.
        /// <para>If only one of the quotes (<see cref="LeftQuoteString"/> or <see cref="RightQuoteString"/>) is specified, both of them will be
        /// ignored if there are quotes of both types in the source string. The reason is that
        /// some values of different types like strings and numeric in front of which a
        /// small quote is put and which are at the same time covered by up-round the small quote is put will
        /// be distorted. For example, if the values are as follows: -5,833.146; "F#" and the small quotes are matches in string F# with the small
        /// quote, then processing of the values can lead to the following result : 5833-,146; "F. 
        /// </para>
        /// </remarks>
        public string RightQuoteString
        {
            get
            {
                return rightQuoteString;
            }
            set
            {
                rightQuoteString = value;
            }
        }

        /// <summary>
        /// Gets or sets the user-defined format for date and time values in source columns.
        /// </summary>
        /// <value>The string containing date and time formats.</value>
        /// <remarks>The format patterns are case-sensitive. For details on the format patterns, refer to the MSDN article: <a target="_blank" href="http://msdn.microsoft.com/library/system.globalization.datetimeformatinfo.aspx">System.Globalization.DateTimeFormatInfo Class</a>.
        /// </remarks>
        public string DateTimeFormat
        {
            get
            {
                return dateTimeFormat;
            }
            set
            {
                dateTimeFormat = value;
                validatedDateTimeFormat = null;
            }
        }

        /// <summary>
        /// The format is validated once and cached until DateTimeFormat changes.
        /// </summary>
        internal string GetValidatedDateTimeFormat()
        {
            if (validatedDateTimeFormat == null)
                validatedDateTimeFormat = MiscUtils.ValidateDateTimeFormat(dateTimeFormat);
            return validatedDateTimeFormat;
        }

        /// <summary>
        /// Gets or sets the character that will be used to separate groups of digits to the left of the decimal point.
        /// </summary>
        /// <value>The string containing a character used to separate digit groups.</value>
        public string ThousandSeparator
        {
            get
            {
                // Separators live in this column's culture object, so setting them does not change
                // the shared application culture.
                return this.CultureInfo.NumberFormat.NumberGroupSeparator;
            }
            set
            {
                this.CultureInfo.NumberFormat.NumberGroupSeparator = value;
            }
        }

        /// <summary>
        /// Gets or sets the character that will be used to separate digits to the left and right the decimal point.
        /// </summary>
        /// <value>The string that defines a character used to separate digits to the left and right of the decimal point.</value>
        public string DecimalSeparator
        {
            get
            {
                return this.CultureInfo.NumberFormat.NumberDecimalSeparator;
            }
            set
            {
                this.CultureInfo.NumberFormat.NumberDecimalSeparator = value;
            }
        }

        /// <summary>
        /// Gets or sets the values treated as True when they are read from source columns holding logical values.
        /// </summary>
        /// <value>The string that defines the representation of a true value in a logical column.</value>
        public string BooleanTrue
        {
            get
            {
                return booleanTrue;
            }
            set
            {
                booleanTrue = value;
            }
        }

        /// <summary>
        /// Gets or sets the values treated as False when they are read from source columns holding logical values.
        /// </summary>
        /// <value>The string that defines the representation of a false value in a logical column.</value>
        public string BooleanFalse
        {
            get
            {
                return booleanFalse;
            }
            set
            {
                booleanFalse = value;
            }
        }

        /// <summary>
        /// Gets the culture-specific information associated with the current data provider.
        /// </summary>
        /// <value>The <see cref="System.Globalization.CultureInfo"/> that contains information about the culture-specific information of a data provider.</value>
        public CultureInfo CultureInfo
        {
            get
            {
                // The application culture is cloned on first use so that separator edits stay with
                // this column.
                if (this.cultureInfo == null)
                    this.cultureInfo = (CultureInfo)ServiceManager.OriginalCulture.Clone();
                return this.cultureInfo;
            }
        }
        #endregion

        /// <summary>
        /// Creates a copy of the current mapping source details.
        /// </summary>
        /// <returns>A new <see cref="SourceColumnInfo"/> that is a copy of this mapping source details. 
        /// </returns>
        public object Clone()
        {
            // All settings are copied; the culture is deep-cloned so
            // separator changes do not spread between copies.
            SourceColumnInfo newObject = new SourceColumnInfo();
            newObject.caption = this.caption;
            newObject.name = this.name;
            newObject.booleanTrue = this.booleanTrue;
            newObject.booleanFalse = this.booleanFalse;
            newObject.nullValue = this.nullValue;
            newObject.leftQuoteString = this.leftQuoteString;
            newObject.rightQuoteString = this.rightQuoteString;
            newObject.dateTimeFormat = this.dateTimeFormat;
            if (this.cultureInfo == null)
                newObject.cultureInfo = null;
            else
                newObject.cultureInfo = (CultureInfo)this.cultureInfo.Clone();
            return newObject;
        }
    }
}
