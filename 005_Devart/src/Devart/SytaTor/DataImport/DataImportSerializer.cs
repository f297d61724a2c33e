/*
 * Saves an Import as an import template XML and loads one back into it. Serialize writes the root
 * with FormatVersion 4, then Format, FileSupport and PasswordSupport, followed by target info,
 * Options, ImportMode and the column mappings. DeSerialize walks the same order on one
 * forward-only reader: it takes the header from DataImportInfoHelper.GetInfo, then hands the
 * reader to each loader in turn, so every step must leave it where the next one expects. The
 * version read from the file decides whether target info is present and how the import mode is
 * spelled.
 */
using System;
using System.Xml;
using Devart.Shell;
using R = Devart.SytaTor.DataExportImportSR;

namespace Devart.SytaTor.DataImport
{
	internal class DataImportSerializer
	{
		internal const string FormatVersionAttribute = "FormatVersion";
		internal const string TagOptions = "Options";
		internal const int XmlVersion = 4;

		private Import _import;
		/// <summary>
		/// Takes effect only when the Autotest feature is also available; otherwise the saved
		/// options lose their connection string or password.
		/// </summary>
		private bool _leaveConnectionString = false;

		public DataImportSerializer(Import import)
		{
			_import = import;
		}

		internal bool LeaveConnectionString
		{
			get { return _leaveConnectionString; }
			set { _leaveConnectionString = value; }
		}

		public void DeSerialize(XmlTextReader reader)
		{
			int version;
			TemplateInfo info = DataImportInfoHelper.GetInfo(reader, out version);
			_import.Format = info.Format;
			_import.ShowFile = info.ShowFileName;
			_import.ShowPassword = info.ShowPassword;

			// Templates of version 0 or 1, including those without a FormatVersion attribute,
			// carry no target info section.
			if (version > 1)
				_import.TargetInfo.Load(reader);

			//move to options
			reader.Read();
			_import.Options.Load(reader);
			// DeserializeWriteMethod expects the reader on an ImportMode element here and does
			// nothing when it sees another name.
			reader.Read();
			DeserializeWriteMethod(reader, version);
			DeserializeMaps(reader, version);
		}

		public void Serialize(XmlTextWriter writer)
		{
			writer.WriteStartDocument();
			writer.WriteComment(" Devart (www.devart.example), import template file");
			writer.WriteComment(" Modifying this generated file will probably render it invalid ");
			writer.WriteStartElement("ImportTemplate");

			writer.WriteAttributeString(FormatVersionAttribute, XmlVersion.ToString(System.Globalization.CultureInfo.InvariantCulture));

			// The element order below must match the fixed Read sequence in
			// DataImportInfoHelper.GetInfo and the steps of DeSerialize.
			writer.WriteStartElement("Format");
			writer.WriteString(_import.Format.ToString());
			writer.WriteEndElement();

			writer.WriteStartElement ("FileSupport");
			// The text is "True" or "False", which bool.Parse accepts on load.
			writer.WriteString(_import.ShowFile.ToString (System.Globalization.CultureInfo.InvariantCulture));
			writer.WriteEndElement ();

			writer.WriteStartElement ("PasswordSupport");
			writer.WriteString (_import.ShowPassword.ToString (System.Globalization.CultureInfo.InvariantCulture));
			writer.WriteEndElement ();

			_import.TargetInfo.Save(writer);

			SerializeImportOptions(writer);

			SerializeImportWriteMethod(writer);

			_import.ColumnMap.Save(writer);

			writer.WriteEndElement();
			writer.WriteEndDocument();
		}

		private void SerializeImportWriteMethod(XmlTextWriter writer)
		{
			writer.WriteStartElement("ImportMode");
			writer.WriteValue(_import.Mode.ToString());
			writer.WriteEndElement();
		}

		private void DeserializeWriteMethod(XmlTextReader reader, int version)
		{
			// Older templates have no ImportMode element; Mode then keeps its current value and
			// the reader stays where it is.
			if (reader.Name != "ImportMode") return; ;//in old version we do not have write method, no necessary to read

			reader.Read();

			DmlType tempType;
			// Version 2 and lower store the old mode names; later versions store DmlType names,
			// matched case-insensitively.
			if (version <= 2)
			{
				tempType = OldDesirializeWriteMethod(reader.Value);
			}
			else
			{
				tempType = (DmlType)Enum.Parse(typeof(DmlType), reader.Value, true);
			}
			_import.Mode = tempType;
			// Steps over the end tag onto the next element, where DeserializeMaps looks for
			// ColumnMappings.
			reader.Read();
			reader.Read();
		}

		private static DmlType OldDesirializeWriteMethod(string value)
		{
			// Matching ignores case, so "Replace" gives InsertOrUpdate; any name not listed throws
			// XmlException.
			switch (value.ToUpperInvariant())
			{
				case "APPEND":
					return DmlType.Insert;
				case "UPDATE":
					return DmlType.Update;
				case "REPLACE":
					return DmlType.InsertOrUpdate;
				case "DELETE":
					return DmlType.Delete;
				case "REPOPULATE":
					return DmlType.RecreateAndInsert;
				default:
					throw new XmlException("ImportMode");
			}
		}

		private void DeserializeMaps(XmlTextReader reader, int version)
		{
			// Cleared first, so a template without ColumnMappings leaves no mappings from an
			// earlier load.
			_import.ColumnMap.Clear();
			if (reader.Name == "ColumnMappings")
				_import.ColumnMap.Load(reader, version);
		}

		private void SerializeImportOptions(XmlTextWriter writer)
		{
			writer.WriteStartElement(TagOptions);
			// Works on a clone, so clearing the connection string or password changes only what is
			// written, not the live Import options.
			DataImportOptions optionsClone = (DataImportOptions)((ICloneable)_import.Options).Clone();
			var accessOptions = optionsClone as AccessImportOptions;
			//this little hook for leaving connection string and password for autotest purpose only
			bool leaveCS = Shell.ServiceManager.Features.IsAvailable("Autotest") && LeaveConnectionString;
			if (!leaveCS)
			{
				// Access options lose the whole connection string; other options that support a
				// Password option get an empty password instead.
				if (accessOptions != null)
					accessOptions.ConnectionString = null;
				else if (optionsClone.IsOptionSupported("Password"))
					optionsClone.SetValue("Password", string.Empty);
			}
			optionsClone.Save(writer);
			writer.WriteEndElement();
		}
	}
}
