/*
 * Holds one placement row: the owning component, the placed component, occurrence limits and an
 * optional default. It turns those values into XSD attributes. WriteUseAttribute suits attribute
 * uses, and WriteOccurrence and WriteAttributes suit particles. Two placements are equal when
 * their limits and default match, even if their ids differ, so placements can be grouped by shape.
 */
using System.Data.Common;
using System.Runtime.CompilerServices;
using System.Xml;


namespace ParticleOccurrence
{
	internal sealed class ElementPlacement
	{
		private readonly int xmlComponentId;

		private readonly int placementId;

		private readonly int placedXmlComponentId;

		private readonly int minOccurs;

		private readonly int maxOccurs;

		private readonly string defaultValue;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ElementPlacement(DbDataReader reader)
		{
			xmlComponentId = (int)reader["xml_component_id"];
			placementId = (int)reader["placement_id"];
			placedXmlComponentId = (int)reader["placed_xml_component_id"];
			minOccurs = (int)reader["min_occurences"];
			maxOccurs = (int)reader["max_occurences"];
			// default_value may be null in the database. In that case the field stays null and
			// DefaultValue returns null.
			int ordinal = reader.GetOrdinal("default_value");
			if (!reader.IsDBNull(ordinal))
			{
				defaultValue = reader.GetString(ordinal);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Equals(object obj)
		{
			ElementPlacement other = obj as ElementPlacement;
			// Equality looks only at the limits and default, not the ids, and GetHashCode uses the
			// same fields.
			if (other != null && minOccurs == other.minOccurs && maxOccurs == other.maxOccurs)
			{
				return defaultValue == other.defaultValue;
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetHashCode()
		{
			unchecked
			{
				// Unchecked wraps on overflow rather than throwing. For example, min 1, max 1 and
				// no default give (1*31+1)*31 + 0 = 992.
				int hash = (minOccurs * 31 + maxOccurs) * 31;
				return hash + (defaultValue != null ? defaultValue.GetHashCode() : 0);
			}
		}

		public int XmlComponentId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return xmlComponentId;
			}
		}

		public int PlacementId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return placementId;
			}
		}

		public int PlacedXmlComponentId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return placedXmlComponentId;
			}
		}

		public string DefaultValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return defaultValue;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WriteUseAttribute(XmlWriter writer)
		{
			// Only the two exact pairs produce output. Any other limits, such as 0 and 1, write no
			// use attribute, which leaves the XSD default.
			if (minOccurs == 0 && maxOccurs == 0)
			{
				writer.WriteAttributeString("use", "prohibited");
			}
			else if (minOccurs == 1 && maxOccurs == 1)
			{
				writer.WriteAttributeString("use", "required");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WriteAttributes(XmlWriter writer)
		{
			// Writes both limits; this is the same as WriteOccurrence with omitMaxOccurs false.
			WriteOccurrence(writer, false);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WriteOccurrence(XmlWriter writer, bool omitMaxOccurs)
		{
			// A value of 1 is the XSD default for both limits, so it is left out.
			if (minOccurs != 1)
			{
				writer.WriteAttributeString("minOccurs", minOccurs.ToString());
			}
			if (!omitMaxOccurs && maxOccurs != 1)
			{
				// int.MaxValue is the marker for no upper limit. For example, min 0 and that max
				// give minOccurs="0" maxOccurs="unbounded".
				if (maxOccurs == int.MaxValue)
				{
					writer.WriteAttributeString("maxOccurs", "unbounded");
				}
				else
				{
					writer.WriteAttributeString("maxOccurs", maxOccurs.ToString());
				}
			}
		}
	}
}
