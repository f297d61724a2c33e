/*
 * Writes the root xsd:schema start tag. It first writes one attribute for each namespace entry not
 * marked skipped. Then it writes attributeFormDefault and elementFormDefault from the context's
 * any-content and any-attribute settings. Last, it writes an xsd:import child for each import
 * entry, and leaves xsd:schema open.
 */
using System.Runtime.CompilerServices;
using System.Xml.Schema;
using System.Data.Common;
using System.Collections;
using System.Collections.Generic;
using SchemaCore;
using SchemaModel;
using SchemaWriting;

namespace SchemaWriters
{
	/// <summary>Represents the root 'xsd:schema' element</summary>
	internal sealed class SchemaRoot : SchemaComponent
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SchemaRoot(DatabaseSchemaWriter schema) : base(int.MaxValue, schema)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Write(System.Xml.XmlWriter writer)
		{
			writer.WriteStartElement("xsd:schema");
			// The sequence is enumerated twice, so it must yield the same entries on each pass.
			IEnumerable<NamespaceEntry> xmlNsEnumerable = ((DatabaseSchemaWriter)GetContext()).GetNamespaceInfos();
			foreach (NamespaceEntry def in xmlNsEnumerable)
			{
				if (!def.IsSkipped)
				{
					writer.WriteAttributeString(def.AttributeName, def.Namespace);
				}
			}
			if (GetContext().GetAllowsAnyContent())
			{
				writer.WriteAttributeString("attributeFormDefault", "qualified");
			}
			if (GetContext().GetAllowsAnyAttribute())
			{
				writer.WriteAttributeString("elementFormDefault", "qualified");
			}
			// Imports are written for every entry with IsImport, skipped or not.
			foreach (NamespaceEntry abt in xmlNsEnumerable)
			{
				if (abt.IsImport)
				{
					writer.WriteStartElement("xsd:import");
					writer.WriteAttributeString("namespace", abt.Namespace);
					writer.WriteEndElement();
				}
			}
		}
	}
}
