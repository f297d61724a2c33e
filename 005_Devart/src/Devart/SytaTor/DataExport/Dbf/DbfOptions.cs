/*
 * Holds the DBF export settings: a byte Scale that starts at 2 and an Encoding that the
 * constructor sets to Encoding.Default, both persistent and stored under their property names.
 */
using System.Text;
using Devart.Shell;
using Devart.Shell.Common.ObjectSerializer;

namespace Devart.SytaTor.DataExport.Dbf
{
	public class DbfOptions : ExportOptionGroup
	{
		#region Fields

		private Encoding _encoding;
		private byte _scale = 2;

		#endregion Fields

		#region Constructors

		public DbfOptions()
		{
			NamingConvention = XmlStorageNamingConvention.PropertyName;
			Encoding = Encoding.Default;
		}

		#endregion Constructors

		#region Properties

		[Persistent]
		public byte Scale
		{
			get
			{
				return _scale;
			}
			set
			{
				_scale = value;
			}
		}

		[Persistent]
		public Encoding Encoding
		{
			get { return _encoding; }
			set { _encoding = value; }
		}

		#endregion Properties
	}
}
