/*
 * Joins the XML from a list of builders for one schema and object name into a single string. The
 * string is built once and cached. Each builder is given the level that the builder before it
 * reports, and the first one starts at level 1.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using StringPairs;
using Xml.SchemaCache;
using XmlSchemaTree;


namespace TokenAssembly
{
	internal class TokenAssembler
	{
		private readonly NamePair name;

		private readonly SchemaCacheReader cacheReader;

		private readonly List<SchemaXmlBuilder> builders;

		private string result;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TokenAssembler(SchemaCacheReader cacheReader, string schema, string objectName)
		{
			this.cacheReader = cacheReader;
			name = new NamePair(schema, objectName);
			builders = new List<SchemaXmlBuilder>();
		}

		public NamePair Name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return name;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string Build()
		{
			if (result == null)
			{
				StringBuilder stringBuilder = new StringBuilder();
				int level = 1;
				foreach (SchemaXmlBuilder item in builders)
				{
					stringBuilder.Append(item.BuildSchemaXml(level));
					// The next builder starts at this builder's reported level count rather than
					// at a running total.
					level = item.CountLevels();
				}
				result = stringBuilder.ToString();
				// The list is cleared after the first Build, and later calls return the cached
				// string. Builders added after that point never appear in the result.
				builders.Clear();
			}
			return result;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Add(SchemaXmlBuilder builder)
		{
			builders.Add(builder);
		}
	}

}
