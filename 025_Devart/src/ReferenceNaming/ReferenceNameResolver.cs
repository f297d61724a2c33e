/*
 * Works out the name by which a schema component is referenced in output from a
 * DatabaseSchemaWriter. It registers the component's namespace with the writer as soon as it is
 * constructed.
 */
using System.Runtime.CompilerServices;
using SchemaCore;
using SchemaWriting;

namespace ReferenceNaming
{
	internal sealed class ReferenceNameResolver
	{
		private readonly SchemaComponent component;

		private readonly DatabaseSchemaWriter writer;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ReferenceNameResolver(SchemaComponent component, DatabaseSchemaWriter writer)
		{
			this.component = component;
			this.writer = writer;
			this.writer.AddNamespace(component.GetNamespaceKey(), false);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string ResolveName()
		{
			if (!component.IsExtendedId())
			{
				// For an ordinary id the writer qualifies the name, using the End of the namespace
				// key.
				return writer.QualifyName(component.GetNamespaceKey().End, component.GetName());
			}
			if (component.IsQualified() && writer.IsNamespaceDeclared(component.GetName()))
			{
				string text = writer.GetNamespacePrefix(component.GetNamespaceKey());
				if (!string.IsNullOrEmpty(text))
				{
					// Keeps the text after the first colon as the prefix. For example, "xmlns:p"
					// with name "T" gives "p:T". With no colon, or an empty prefix, the bare name
					// is returned.
					int num = text.IndexOf(':');
					if (num >= 0)
					{
						return text.Substring(num + 1) + ":" + component.GetName();
					}
				}
			}
			return component.GetName();
		}
	}
}
