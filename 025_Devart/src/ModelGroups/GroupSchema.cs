/*
 * Models an xsd:group or a bare compositor (all, choice, sequence). Write opens a named xsd:group
 * when a name exists. A reference stops there after its owner's attributes. Otherwise Write opens
 * the compositor element mapped from the compositor code and lets the owner write occurrence
 * attributes. CreateSequence makes unnamed sequences with negative ids drawn from a static
 * counter.
 */
using System;
using System.Data.Common;
using System.Runtime.CompilerServices;
using MetadataReading;
using SchemaCore;

namespace ModelGroups
{
	internal sealed class GroupSchema : SchemaComponent
	{
		/// <summary>
		/// Compositor code: 'A' all, 'C' choice, 'S' sequence; any other value, including the
		/// default '\0', writes no compositor element.
		/// </summary>
		private char cCompositor;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal GroupSchema(GroupSchema obj) : base(obj)
		{
			cCompositor = obj.cCompositor;
		}

		/// <summary>
		/// Leaves the compositor at '\0' until Kind assigns one.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GroupSchema(DbDataReader r, MetadataReaderBase schema) : base(r, schema)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static SchemaComponent CreateSequence(MetadataReaderBase schema)
		{
			// Each call takes the next synthetic id, so the first call uses -1 and the second -2;
			// the counter is shared by all instances.
			return new GroupSchema(nextSyntheticId--, 'S', schema);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private GroupSchema(int sdNum, char compositor, MetadataReaderBase schema) : base(sdNum, schema)
		{
			cCompositor = compositor;
		}

		public char Kind
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return cCompositor;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				cCompositor = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Write(System.Xml.XmlWriter writer)
		{
			if (!String.IsNullOrEmpty(this.GetName()))
			{
				writer.WriteStartElement("xsd:group");
				writer.WriteAttributeString(GetNameAttributeName(), GetQualifiedName(!this.IsReference(), GetContext()));
				// A reference writes only xsd:group with its owner's attributes and returns before
				// any compositor.
				if (this.IsReference())
				{
					if (this.GetOwner() != null)
					{
						this.GetOwner().WriteAttributes(writer);
					}
					return;
				}
			}
			bool bAllowGrpChilds = false;
			string szCompositor = null;
			switch (cCompositor)
			{
				case 'A':
					szCompositor = "xsd:all";
					// Only xsd:all passes true to WriteOccurrence.
					bAllowGrpChilds = true;
					break;
				case 'C':
					szCompositor = "xsd:choice";
					break;
				case 'S':
					szCompositor = "xsd:sequence";
					break;
			}
			if (szCompositor != null)
			{
				// The compositor is written inside a named xsd:group; the caller closes both
				// after the particles.
				writer.WriteStartElement(szCompositor);
				if (this.GetOwner() != null)
				{
					this.GetOwner().WriteOccurrence(writer, bAllowGrpChilds);
				}
			}
		}
		private static int nextSyntheticId = -1;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override object Clone()
		{
			return new GroupSchema(this);
		}
	}
}
