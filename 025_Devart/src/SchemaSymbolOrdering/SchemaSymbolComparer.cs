/*
 * Orders schema tree nodes so that output groups them by kind and then sorts by name. A node with
 * the same component id as another compares equal to it. Otherwise the rank comes from the
 * symbolOrder table. Ties are broken in turn by a namespace flag for elements, by an ordinal name
 * comparison and finally by component id, so distinct components never compare as equal.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using CodePoints;
using ElementDeclarations;
using SchemaCore;
using SchemaTree;
using XmlSchemaModel;

namespace SchemaSymbolOrdering
{
	internal sealed class SchemaSymbolComparer : IComparer<SchemaNode>
	{
		/// <summary>
		/// The rank of a kind is its index here; for example, "E" ranks 2 and "N" ranks 9.
		/// </summary>
		private static List<string> symbolOrder = new List<string>
		{
			"A",
			"TC",
			"E",
			"G",
			"TK",
			"M",
			"TL",
			"T",
			"TU",
			"N"
		};

		[MethodImpl(MethodImplOptions.NoInlining)]
		private int GetOrder(SchemaComponent component)
		{
			if (component is SchemaTypeComponent)
			{
				// Type components first try "T" plus their kind; for example, kind "C" finds "TC"
				// at index 1. If that fails, they fall back to the symbol space.
				int num = symbolOrder.IndexOf("T" + ((SchemaTypeComponent)component).GetKind());
				if (num >= 0)
				{
					return num;
				}
			}
			int result = symbolOrder.IndexOf(component.GetSymbolSpace().ToString());
			if (result >= 0)
			{
				return result;
			}
			// Kinds not in the table get 10, the count, so they sort after all the known ones.
			return symbolOrder.Count;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Compare(SchemaNode x, SchemaNode y)
		{
			if (x.GetComponent().GetComponentId() == y.GetComponent().GetComponentId())
			{
				return 0;
			}
			int num = GetOrder(x.GetComponent()) - GetOrder(y.GetComponent());
			if (num != 0)
			{
				return num;
			}
			if (x.GetComponent().GetType() == typeof(ElementSchema))
			{
				ElementSchema element = (ElementSchema)x.GetComponent();
				ElementSchema otherElement = (ElementSchema)y.GetComponent();
				if (element.Declaration != null && element.Declaration.GetName() != null && otherElement.Declaration != null && otherElement.Declaration.GetName() != null)
				{
					CodePointPair namespaceKey = element.GetNamespaceKey();
					bool val = namespaceKey.EndIsSupplementary;
					// Applies only when both declarations have names. false sorts before true, so
					// an element whose namespace key End is at most 65535 comes before one whose
					// End is above it.
					num = val.CompareTo(otherElement.GetNamespaceKey().EndIsSupplementary);
					if (num != 0)
					{
						return num;
					}
				}
			}
			// An ordinal comparison orders by character code, so "B" sorts before "a", and the
			// result does not depend on the current culture.
			num = CultureInfo.InvariantCulture.CompareInfo.Compare(x.GetComponent().GetName(), y.GetComponent().GetName(), CompareOptions.Ordinal);
			if (num != 0)
			{
				return num;
			}
			return x.GetComponent().GetComponentId() - y.GetComponent().GetComponentId();
		}
	}
}
