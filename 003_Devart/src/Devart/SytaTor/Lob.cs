using System;

using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using Devart.Shell;
using Devart.SytaTor.Utils;
using Devart.Shell.Common.Utils;

using System.ComponentModel;
using System.Globalization;
using System.Collections;
using System.Runtime;
using System.Runtime.InteropServices;

namespace Devart.SytaTor
{
	/// <summary> 
	/// Read-write lob implementation in the form of text or binary
	/// </summary>
	public class Lob: ILobData, IDisposable
	{
		#region Fields

		/// <summary>
		/// Previous charset
		/// </summary>
		protected Encoding currentEncoding = Encoding.Default;

		/// <summary>
		/// Determines whether the data type is value row
		/// </summary>
		protected bool binary;

		/// <summary>
		/// Determines whether the lob was modified 
		/// </summary>
		protected bool			isModified;

		/// <summary>
		/// Source lob content
		/// </summary>
		protected object		content;

		/// <summary>
		/// In memory stream containing image data
		/// </summary>
		protected MemoryStream	imageStream = new MemoryStream();

		/// <summary>
		/// Lob data type
		/// </summary>
		protected Type			initialValueType;
				
		/// <summary>
		/// Set before Clear runs so that Clear drops the content instead of resetting it through
		/// SetValue, and so that later OnValueChanged calls return early.
		/// </summary>
		bool disposed;

		private bool _isTextStream = false;

		private EventHandler		fLoaded;
		private EventHandler		fSaved;
		private EventHandler		fValueChanged;

		#endregion

		#region Events

		/// <summary>
		/// Fires when an lob is loaded
		/// </summary>
		public event EventHandler Loaded
		{
			add { fLoaded = (EventHandler)Delegate.Combine(fLoaded, value); }
			remove { fLoaded = (EventHandler)Delegate.Remove(fLoaded, value); }
		}

		/// <summary>
		/// Fires when an lob is saved
		/// </summary>
		public event EventHandler Saved
		{
			add { fSaved = (EventHandler)Delegate.Combine(fSaved, value); }
			remove { fSaved = (EventHandler)Delegate.Remove(fSaved, value); }
		}

		/// <summary>
		/// Fires when an lob value changed
		/// </summary>
		public event EventHandler ValueChanged
		{
			add { fValueChanged = (EventHandler)Delegate.Combine(fValueChanged, value); }
			remove { fValueChanged = (EventHandler)Delegate.Remove(fValueChanged, value); }
		}

		#endregion

		#region Infrastructure

		/// <summary>
		/// Creates a new instance of the Lob
		/// </summary>
		public Lob(bool binary) : base()
		{
			this.binary = binary;
			if (binary)
				DetectedFormat = LobFormat.Binary;
			else
				DetectedFormat = LobFormat.Text;
		}

		#endregion

		#region Finalizable members

		/// <summary>
		/// Releases the resources.
		/// </summary>
		~Lob()
		{
			// The finalizer path also runs Clear, which closes the image stream and any content
			// stream.
			Dispose(false);
		}


		/// <summary>
		/// Releases the resources.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Marks the lob as disposed and clears its contents.
		/// </summary>
		/// <param name="disposing"></param>
		protected void Dispose(bool disposing)
		{
			// Must come before Clear: with the flag set, Clear nulls the content and skips
			// SetValue, so no ValueChanged event fires while disposing.
			disposed = true;	

			this.Clear();
		}		

		#endregion

		#region ILobData implementation

		#region Contsants

		/// <summary>
		/// Shared by all lobs: maps a value type to string or byte[] once a converter for it is
		/// found, and is used to turn other values into one of those two.
		/// </summary>
		private static Hashtable replacementTable = new Hashtable();

		#endregion

		/// <summary>
		/// Gets the provider identifier
		/// </summary>
		public virtual Guid Provider
		{
			get { return Guid.Empty; }
		}

		/// <summary>
		/// Denotes whether data is binary type or text? 
		/// </summary>
		public virtual bool Binary
		{
			get { return binary; }
		}

		/// <summary>
		/// Determines the format detected in value
		/// </summary>
		public virtual LobFormat DetectedFormat
		{
			get { return detectedFormat; }
			protected set { detectedFormat = value; }
		}

		LobFormat detectedFormat;

		/// <summary>
		/// Charset used to parse strings
		/// </summary>
		public Encoding Encoding
		{
			get
			{
				return currentEncoding;
			}
			set
			{
				currentEncoding = value;
			}
		}

		/// <summary>
		/// Denotes whether lob is allowed to be edited
		/// </summary>
		public virtual bool Editable
		{
			get { return true; }
		}

		/// <summary>
		/// Denotes whether lob was modified
		/// </summary>
		public virtual bool Modified
		{
			get { return isModified; }
		}

		// determines whether the lob contains invalid data - string data that could not be loaded from another charset
		public bool ContainsInvalidData
		{
			get { return containsInvalidData; }
			protected set { containsInvalidData = value; }
		}

		bool containsInvalidData;

		/// <summary>
		/// Determines whether the size of this field is known
		/// </summary>
		public bool IsKnownSize
		{
			get { return isKnownSize; }
			set { isKnownSize = value; }
		}

		bool isKnownSize = true;

		/// <summary>
		/// Determines whether the field value can be represented as string
		/// </summary>
		public bool IsTextStream
		{
			get { return _isTextStream; }
			set { _isTextStream = value; }
		}

		/// <summary>
		/// Size of value
		/// </summary>
		public virtual long Size
		{
			get { return size; }
			protected set { size = value; }
		}

		long size;

		/// <summary>
		/// Gets or sets the source lob content, converting it to the initial value type if possible
		/// </summary>
		protected virtual object Content
		{
			get { return content; }
			set
			{
				object val = value;
				// Values of a different type than the one first given to Initialize are converted
				// back to that type, so Value keeps returning the database type.
				if (val != null && initialValueType != null && val.GetType() != initialValueType)
				{
					TypeConverter conv = TypeConvertersTable.GetConverter(initialValueType, val.GetType());
					if (conv != null)
					{
						try
						{
							val = conv.ConvertFrom(val);
						}
						catch
						{
							throw new MessageException(DbErrorsRes.InvalidValue);
						}
					}
					else if (initialValueType == typeof(string) && val.GetType() == typeof(byte[]))
						val = currentEncoding.GetString((byte[])val);
				}

				content = val;
				Stream stream = content as Stream;
				// Size is taken before a stream is read, so it is the full stream length even when
				// reading stops at a limit.
				Size = GetValueSize(content);
				if (stream != null)
				{
					if (IsTextStream)
					{
						content = AsString();
						return;
					}
					// A stream is read into memory right away; the read limit is 10 MB for an
					// image format and 100 KB otherwise.
					content = AsBinary(IsImageFormat(DetectedFormat));
				}
			}
		}

		/// <summary>
		/// Gets or sets the lob as value
		/// </summary>
		public virtual object Value
		{
			get { return GetValue(); }
			set
			{
				// Reference comparison: setting the same instance does nothing, but an equal copy
				// such as another string with the same text still marks the lob modified.
				if (Content != value)
				{
					SetValue(value);
					isModified = true;
				}
			}
		}

		private static bool RegTypeConverter(Type type)
		{
			if (type == typeof(string) || type == typeof(byte[]))
				return false;

			// A type is registered only once; string and byte[] need no replacement, and a null
			// type (null or DBNull content) is skipped.
			if (type == null || replacementTable.ContainsKey(type))
				return false;

			// A string converter is preferred, and byte[] is used only when no string converter
			// exists.
			if (TypeConvertersTable.GetConverter(type, typeof(string)) != null)
				replacementTable.Add(type, typeof(string));
			else if (TypeConvertersTable.GetConverter(type, typeof(byte[])) != null)
				replacementTable.Add(type, typeof(byte[]));
			else
				return false;

			return true;
		}

		/// <summary>
		/// Sets the lob as internal value
		/// </summary>
		public void Initialize(object content)
		{
			// DBNull counts as no type, so a lob started from a null value takes later values
			// without converting them.
			initialValueType = (content != null && content != DBNull.Value) ? content.GetType() : null;
			RegTypeConverter(initialValueType);

			// Reset before SetValue, because a fresh value from the database is not a user change.
			isModified = false;
			SetValue(content);
		}

		/// <summary>
		/// Gets the value in the specified format
		/// </summary>
		public virtual object GetFormattedValue(LobFormat format)
		{
			if (format == LobFormat.Unknown)
				format = DetectedFormat;
			object val;
			if (format == LobFormat.Binary)
				val = AsBinary();
			else if (format == LobFormat.Null)
				val = null;
			else if (format == LobFormat.RichText)
				val = AsRichText();
			else if (LobFormatDetector.IsImage(format))
				val = AsImage();
			else if (LobFormatDetector.IsText(format))
				val = AsString();
			else
				throw new ArgumentException("Lob: unknown format specified");
			return val;
		}

		/// <summary>
		/// Loads lob from file
		/// </summary>
		public virtual void Load(string fileName, Encoding fileEncoding, LobFormat format)
		{
			StreamReader reader = null;
			try
			{
				// A reader is opened even for binary data, but only its base stream is used then,
				// so the encoding matters only for text.
				reader = (fileEncoding != null) ? new StreamReader(fileName, fileEncoding) : new StreamReader(fileName);

				if (Binary)
					Load(reader.BaseStream, format);
				else
				{
					SetValue(reader.ReadToEnd());

					isModified = true;
					OnLoaded();
				}

			}
			catch (IOException ex)
			{
				throw new MessageException(ex.Message, ex);
			}
			catch (OutOfMemoryException)
			{
				string message = string.Format(CultureInfo.InvariantCulture, ErrorsRes.FileSizeTooLarge, fileName);
				throw new MessageException(message);
			}
			catch (OverflowException)
			{
				string message = string.Format(CultureInfo.InvariantCulture, ErrorsRes.FileSizeTooLarge, fileName);
				throw new MessageException(message);
			}
			finally
			{
				if (reader != null)
					reader.Close();
			}
		}


		/// <summary>
		/// Loads lob from stream
		/// </summary>
		public virtual void Load(Stream stream, LobFormat format)
		{
			// The whole stream is read into one array, so the stream must be seekable and report
			// its length.
			byte[] buf = new byte[stream.Length];
			stream.Seek(0, SeekOrigin.Begin);
			stream.Read(buf, 0, buf.Length);
			// Auto runs format detection through SetValue; an explicit format is assigned after
			// Content so that it wins.
			if (format == LobFormat.Unknown)
				SetValue(buf);
			else
			{
				Content = buf;
				DetectedFormat = format;
			}
			
			isModified = true;
			OnLoaded();
		}

		/// <summary>
		/// Saves lob to file
		/// </summary>
		public virtual void Save(string fileName, Encoding fileEncoding, LobFormat format)
		{
			// The file is written through a plain stream: a writer of its own would add the encoding's
			// preamble when it is closed, after the value.
			FileStream stream = null;
			try
			{
				stream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
				SaveCore(stream, format, fileEncoding);
			}
			finally
			{
				if (stream != null)
					stream.Close();
			}
		}

		/// <summary>
		/// Saves lob to stream
		/// </summary>
		public virtual void Save(Stream stream, LobFormat format)
		{
			SaveCore(stream, format, currentEncoding);
		}

		private void SaveCore(Stream stream, LobFormat format, Encoding encoding)
		{
			object val = GetFormattedValue(format);

			if (val is string)
			{
				StreamWriter writer = new StreamWriter(stream, encoding);
				writer.Write((string)val);
				writer.Flush();
			}
			else if (val is Image)
			{
				// A format with no match here falls back to the image's own raw format.
				ImageFormat imgFormat = null;
				if (format == LobFormat.Bmp)
					imgFormat = ImageFormat.Bmp;
				else if (format == LobFormat.Gif)
					imgFormat = ImageFormat.Gif;
				else if (format == LobFormat.Jpeg)
					imgFormat = ImageFormat.Jpeg;
				else if (format == LobFormat.Png)
					imgFormat = ImageFormat.Png;
				else if (format == LobFormat.Tif)
					imgFormat = ImageFormat.Tiff;

				Image img = val as Image;
				if (imgFormat == null)
					imgFormat = img.RawFormat;

				try
				{
					img.Save(stream, imgFormat);
				}
				catch (ExternalException)
				{
					// workaround for png files saving
					// GDI+ writes wrong extended attributes for image chanks
					// loading a copy of image helps to avoid this bug
					using (Image imgCopy = new Bitmap(img)) 
						imgCopy.Save(stream, imgFormat);
				}
			}
			else if (val is byte[])
			{
				byte[] bytes = (byte[])val;
				stream.Write(bytes, 0, bytes.Length);
			}
		}
		#endregion

		#region Event raising

		/// <summary>
		/// Fires Loaded event
		/// </summary>
		protected virtual void OnLoaded()
		{
			if (fLoaded != null)
				fLoaded(this, EventArgs.Empty);
		}

		/// <summary>
		/// Fires Saved event
		/// </summary>
		protected virtual void OnSaved()
		{
			if (fSaved != null)
				fSaved(this, EventArgs.Empty);
		}

		/// <summary>
		/// Fires ValueChanged event
		/// </summary>
		protected void OnValueChanged()
		{
			// After disposal no size or format updates and no ValueChanged events happen.
			if (disposed)
				return;

			object val = GetValue();    

			string str = val as string;
			if (str != null)
				Size = str.Length;
			else
			{
				byte[] bytes = val as byte[];

				if (bytes != null)
				{
					Size = bytes.Length;
					DetectedFormat = LobFormatDetector.Detect(bytes, bytes.Length);
				}
				else
					Size = 0;
			}

			if (fValueChanged != null)
				fValueChanged(this, EventArgs.Empty);
		}
		#endregion

		#region Utilities

		private object GetValue()
		{
			// A null or DBNull content returns DBNull, never null or an empty string.
			if (MiscUtils.IsNull(Content))
				return DBNull.Value;

			object val;
			if (!binary)
				val = AsString();
			else
				val = AsBinary();

			// A conversion that gives null is also reported as DBNull.
			return val != null ? val : DBNull.Value;
		}

		private object GetPossibleReadValueData()
		{
			object val = Content;

			// Convert if possible
			if (val == null || val is string || val is byte[])
				return val;

			TypeConverter conv = TypeConvertersTable.GetConverter(val.GetType(), (Type)replacementTable[val.GetType()]);
			if (conv != null)
				return conv.ConvertTo(val, (Type)replacementTable[val.GetType()]);

			return val;
		}
		
		/// <summary>
		/// Converts lob as byte[]
		/// </summary>
		protected byte[] AsBinary()
		{
			return AsBinary(false);
		}

		/// <summary>
		/// Converts lob as byte[]
		/// </summary>
		/// <param name="asImage"></param>
		protected byte[] AsBinary(bool asImage)
		{
			object val = GetPossibleReadValueData();
			
			return AsBinary(asImage, val);
		}

		/// <summary>
		/// Get lob as byte[]
		/// </summary>
		/// <param name="asImage"></param>
		protected byte[] AsBinary(bool asImage, object val)
		{
			byte[] bytes = val as byte[];
			if (bytes != null)
				return bytes;
			string str = val as string;
			if (str != null)
			{
				// The encoding chosen for the bytes depends on the text and may differ from the
				// lob's current encoding.
				Encoding fileEncoding = GetCorrectEnoding(str, currentEncoding);
				return fileEncoding.GetBytes(str);
			}

			Stream stream = val as Stream;
			if (stream != null)
				bytes = ReadBytes(stream, asImage);

			return bytes;
		}

		static Encoding GetCorrectEnoding(string source, Encoding sourceEncoding)
		{
			if (source == null)
				throw new ArgumentNullException("text");

			// A single-byte encoding is kept only if the text survives a round trip through it
			// without change.
			if (sourceEncoding != null)
				if (sourceEncoding.IsSingleByte)
				{
					byte[] enc = sourceEncoding.GetBytes(source);
					string res = sourceEncoding.GetString(enc);
					if (string.CompareOrdinal(source, res) == 0)
						return sourceEncoding;
				}

			int ansiSymbols = 0;
			for (int i = 0; i < source.Length; i++)
			{
				if (source[i] < 128)
					ansiSymbols++;
			}
			// Majority rule: in "abcé" 3 of 4 characters are below 128, which is more than half,
			// so UTF-8 is used. In "éé" no character is below 128, so UTF-16 is used.
			if (ansiSymbols > source.Length/2) // Ansi symbols
				return Encoding.UTF8;

			return Encoding.Unicode;
		}

		/// <summary>
		/// Converts lob as string
		/// </summary>
		protected string AsString()
		{
			if (MiscUtils.IsNull(Content))
				return String.Empty;

			object val = GetPossibleReadValueData();

			byte[] bytes = val as byte[];

			if (bytes != null)
				return currentEncoding.GetString(bytes);

			Stream stream = val as Stream;
			if (stream != null)
			{
				bytes = ReadBytes(stream, false);
				return currentEncoding.GetString(bytes);
			}

			return val as string;
		}

		/// <summary>
		/// Converts lob as image
		/// </summary>
		protected Image AsImage()
		{
			if (disposed)
				throw new ObjectDisposedException("Lob");
			try
			{
				// Clear nulls this stream, so it is created again here after the lob is cleared.
				if (imageStream == null) {
					imageStream = new MemoryStream();
				}

				byte[] bytes = AsBinary(true);				

				if (bytes == null)
					return null;

				// The buffer is reused; truncating it first keeps bytes from a longer earlier
				// image out of the data.
				imageStream.SetLength(0);
				imageStream.Write(bytes, 0, bytes.Length);
				imageStream.Position = 0;

				// The Image is built on imageStream, which stays open while the lob lives; Clear
				// closes it.
				return Image.FromStream(imageStream);
			}
			catch (ArgumentException)
			{
				return null;
			}
		}
		/// <summary>
		/// Converts lob as rtf-text
		/// </summary>
		protected string AsRichText()
		{
			return AsString();
		}
		
		private byte[] ReadBytes(Stream stream, bool asImage)
		{
			// Caps the read: 10 MB (10485760 bytes) for images and 100 KB (102400 bytes)
			// otherwise. A longer stream is cut off, and a negative length after the int cast also
			// falls back to the cap.
			int maxSize = asImage ? 10*1024*1024 : 100*1024;
			int maxIntSize = (int)stream.Length;

			if (maxIntSize < 0 || maxIntSize > maxSize)
				maxIntSize = maxSize;

			// For buffers over 1 MB, asks ahead for the needed megabytes, e.g. 10 MB becomes 10,
			// so low memory throws InsufficientMemoryException before the allocation.
			if (maxIntSize > 1*1024*1024)
				new MemoryFailPoint(maxIntSize/(1*1024*1024));

			byte[] bytes = new byte[maxIntSize];

			stream.Position = 0;
			// The return value of Read is not checked, so a short read leaves the end of the array
			// as zeros.
			stream.Read(bytes, 0, bytes.Length);

			return bytes;
		}

		private static bool IsImageFormat(LobFormat format)
		{
			switch (format)
			{
				case LobFormat.Bmp:
				case LobFormat.Ico:
				case LobFormat.Gif:
				case LobFormat.Jpeg:
				case LobFormat.Png:
				case LobFormat.Tif:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Clears contents but saves the stream. Disposes if disposed is true
		/// </summary>
		public void Clear()
		{
			if (imageStream != null)
			{
				imageStream.Close();
				imageStream = null;
			}

			try
			{
				Stream stream = content as Stream;
				if (stream != null)
					stream.Close();
			}
			catch
			{
			}

			initialValueType = null;
			isModified = false;

			if (disposed)
			{
				content = null;
				return;
			}
					
			// When not disposed, clearing goes through SetValue, which resets the format and fires
			// ValueChanged.
			SetValue(DBNull.Value);
		}

		internal bool SilentSetValue(object val)
		{
			// val must not be null.
			Type type = val.GetType();

			// Only values of the initial type or of the current content type are taken; others are
			// refused with false and no conversion is attempted.
			if (type == this.initialValueType || (this.content != null && this.content.GetType() == type))
			{
				Value = val;
				return true;
			}

			return false;
		}
		#endregion

		#region Framework-dependent methods


		/// <summary>
		/// Calculates size value
		/// </summary>
		protected virtual long GetValueSize(object value)
		{
			if (MiscUtils.IsNull(value))
				return 0;

			if (value is byte[])
				return ((byte[])value).Length;
			if (value is string)
				return ((string)value).Length;
			if (value is Stream)
				return ((Stream)value).Length;


			// don't know why Marshal.SizeOf isn't allowed to pass value types...
			if (value is bool || value is byte || value is sbyte)
				return 1;
			if (value is short || value is ushort)
				return 2;
			if (value is int || value is uint || value is float)
					return 4;
			if (value is long || value is ulong || value is double)
						return 8;
			if (value is decimal)
				return 16;

			if (value is DateTime)
				return 8;

			try
			{
				// try with runtime type matching value type
				Type type = value.GetType();
				// Marshal.SizeOf is tried on other value types, and if it throws, the length of
				// ToString() is used.
				if (!type.IsClass)
					return Marshal.SizeOf(type);
			}
			catch
			{
			}

			return value.ToString().Length;
		}

		/// <summary>
		/// Detects format of the value
		/// </summary>
		protected virtual LobFormat DetectFormat(object val)
		{
			if (val is byte[])
				return LobFormatDetector.Detect(val);
			else if (val is string)
				return LobFormatDetector.Detect(val);
			else if (val is Stream)
			{
				if (IsTextStream)
					return LobFormat.Text;
				else
				{
					// Gif, Bmp, Ico, Tif, Jpeg, Png, Ps
					byte[] bytes = new byte[20];
					
					Stream stream = (Stream)val;
					stream.Position = 0;
					stream.Read(bytes, 0, bytes.Length);
					stream.Position = 0;
					
					return LobFormatDetector.Detect(bytes, stream.Length);
				}				
			}
			else return DetectedFormat;
		}

		/// <summary>
		/// Sets the value
		/// </summary>
		protected virtual void SetValue(object val)
		{
			if (MiscUtils.IsNull(val))
			{
				DetectedFormat = binary ? LobFormat.Binary : LobFormat.Text;
				Content = DBNull.Value;
			}
			else
			{
				// A value of the initial type is stored as it is, with no conversion and no new
				// format detection.
				if (initialValueType != null && initialValueType == val.GetType())
				{
					Content = val;
					OnValueChanged();
					return;
				}

				// Convert types if possible
				TypeConverter conv = TypeConvertersTable.GetConverter(val.GetType(), (Type)replacementTable[val.GetType()]);
				if (conv != null)
					val = conv.ConvertTo(val, (Type)replacementTable[val.GetType()]);

				DetectedFormat = DetectFormat(val);
				Content = val;
			}
			OnValueChanged();
		}

		#endregion
	}
}
