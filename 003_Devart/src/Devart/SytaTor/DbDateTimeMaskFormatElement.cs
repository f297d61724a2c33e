/*
 * Generic mask elements for a struct date/time type. Each element carries a DateTimePart, a
 * DateTimeFormatInfo and a required editor, and formats values through that editor. The
 * non-editable level stores a fixed mask. The editable level keeps that formatting and adds the
 * contract to open an element editor and write an integer result back into the value.
 */
using DevExpress.Data.Mask;
using System.Globalization;
using Devart;

namespace Devart.SytaTor
{
	public abstract class DbDateTimeMaskFormatElement<DbDateTime>
		where DbDateTime: struct
	{
		readonly DbDateTimeElementEditor<DbDateTime> _editor;
		readonly DateTimePart _dateTimePart;
		protected readonly DateTimeFormatInfo DateTimeFormatInfo;

		public abstract bool Editable { get; }

		public abstract string Format(DbDateTime formattedDateTime);
		
		protected DbDateTimeMaskFormatElement(DateTimeFormatInfo dateTimeFormatInfo, DateTimePart dateTimePart, DbDateTimeElementEditor<DbDateTime> editor)
		{
			// Only the editor goes through Guard.ArgumentNotNull; the format info and the part are
			// stored as given.
			_editor = Guard.ArgumentNotNull(editor, "editor");
			DateTimeFormatInfo = dateTimeFormatInfo;
			_dateTimePart = dateTimePart;
		}

		public DbDateTimeElementEditor<DbDateTime> Editor
		{
			get { return _editor; }
		}

		public DateTimePart DateTimePart
		{
			get { return _dateTimePart; }
		}
	}

	public class DbDateTimeMaskFormatElementNonEditable<DbDateTime> : DbDateTimeMaskFormatElement<DbDateTime>
		where DbDateTime: struct
	{
		string _mask;

		public DbDateTimeMaskFormatElementNonEditable(string mask, DateTimeFormatInfo dateTimeFormatInfo, DateTimePart dateTimePart, DbDateTimeElementEditor<DbDateTime> editor)
			: base(dateTimeFormatInfo, dateTimePart, editor)
		{
			// The mask is set once here, and its setter is private, so it stays fixed for the
			// element's life.
			Mask = mask;
		}

		public override bool Editable
		{
			get { return false; }
		}

		public string Mask
		{
			get { return _mask; }
			private set { _mask = value; }
		}

		public override string Format(DbDateTime formattedDateTime)
		{
			// A one-character mask such as "d" is sent as "%d", the .NET format-string way to read
			// a lone character as a custom specifier rather than a standard format; longer masks
			// pass unchanged.
			return Editor.Format(formattedDateTime, Mask.Length == 1 ? "%" + Mask : Mask, DateTimeFormatInfo);
		}

	}

	public abstract class DbDateTimeMaskFormatElementEditable<DbDateTime> : DbDateTimeMaskFormatElementNonEditable<DbDateTime>
		where DbDateTime: struct
	{
		public abstract DateTimeElementEditor CreateElementEditor(DbDateTime editedDateTime);

		public abstract DbDateTime ApplyElement(int result, DbDateTime editedDateTime);

		/// <summary>
		/// Editable elements inherit Mask and Format from the non-editable class and only flip this
		/// flag.
		/// </summary>
		public override bool Editable
		{
			get { return true; }
		}
	
		protected DbDateTimeMaskFormatElementEditable(string mask, DateTimeFormatInfo dateTimeFormatInfo, DateTimePart dateTimePart, DbDateTimeElementEditor<DbDateTime> editor)
			: base(mask, dateTimeFormatInfo, dateTimePart, editor)
		{
		}
	}

	public abstract class DbDateTimeNumericRangeFormatElementEditable<DbDateTime> : DbDateTimeMaskFormatElementEditable<DbDateTime>
		where DbDateTime: struct
	{
		protected DbDateTimeNumericRangeFormatElementEditable(string mask, DateTimeFormatInfo dateTimeFormatInfo, DateTimePart dateTimePart, DbDateTimeElementEditor<DbDateTime> editor)
			: base(mask, dateTimeFormatInfo, dateTimePart, editor)
		{
		}
	}
}
