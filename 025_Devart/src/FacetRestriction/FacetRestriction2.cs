/*
 * Reads one facet row from a database reader and writes it as an XSD facet element. A two-letter
 * kind code is translated through a fixed table into the facet's element name.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Runtime.CompilerServices;
using System.Xml;


namespace FacetRestriction
{
	internal sealed class FacetRestriction2
	{
		/// <summary>
		/// Maps the stored kind codes to XSD facet names; a code missing from this table leaves
		/// facetName null.
		/// </summary>
		private static readonly Dictionary<string, string> FacetNames = new Dictionary<string, string>
		{
			{
				"DF",
				"fractionDigits"
			},
			{
				"DT",
				"totalDigits"
			},
			{
				"EN",
				"minExclusive"
			},
			{
				"EU",
				"enumeration"
			},
			{
				"EX",
				"maxExclusive"
			},
			{
				"IN",
				"minInclusive"
			},
			{
				"IX",
				"maxInclusive"
			},
			{
				"LG",
				"length"
			},
			{
				"LN",
				"minLength"
			},
			{
				"LX",
				"maxLength"
			},
			{
				"PT",
				"pattern"
			},
			{
				"WS",
				"whiteSpace"
			}
		};

		private readonly int xmlComponentId;

		private readonly string facetName;

		private readonly string value;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FacetRestriction2(DbDataReader reader)
		{
			xmlComponentId = (int)reader["xml_component_id"];
			string key = (string)reader["kind"];
			FacetNames.TryGetValue(key, out facetName);
			// A direct cast, so the value column must hold a string; DBNull would fail the cast.
			value = (string)reader["value"];
		}

		public int XmlComponentId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return xmlComponentId;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WriteFacet(XmlWriter writer)
		{
			// Rows with an unknown kind write nothing. Otherwise the output takes the form
			// xsd:maxLength value="50" as an empty element.
			if (!string.IsNullOrEmpty(facetName))
			{
				writer.WriteStartElement($"xsd:{facetName}");
				writer.WriteAttributeString("value", value);
				writer.WriteEndElement();
			}
		}
	}
}
