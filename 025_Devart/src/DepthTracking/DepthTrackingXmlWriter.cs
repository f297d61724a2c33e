/*
 * Writes XML into a caller's StringBuilder through a StringWriter and keeps a count of elements
 * that are open. XmlWriter routes its shorter WriteStartElement overloads through the
 * three-argument one, so every start adds one and every WriteEndElement subtracts one.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;


namespace DepthTracking
{
	internal class DepthTrackingXmlWriter : XmlTextWriter
	{
		private int depth;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DepthTrackingXmlWriter(StringBuilder output)
			: base(new StringWriter(output))
		{
		}

		public int Depth
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return depth;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				depth = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void WriteStartElement(string prefix, string localName, string ns)
		{
			// The count changes only after the base write returns, so a write that throws leaves
			// Depth as it was.
			base.WriteStartElement(prefix, localName, ns);
			int num = Depth;
			Depth = num + 1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void WriteEndElement()
		{
			base.WriteEndElement();
			int current = Depth;
			Depth = current - 1;
		}
	}
}
