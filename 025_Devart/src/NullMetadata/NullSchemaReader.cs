/*
 * Metadata reader that answers each namespace and wildcard query with a fixed false or empty
 * result and ignores each setter and add call. Its only real work is building query commands, all
 * taken unfiltered from the schema cache reader.
 */
using System.Data.Common;
using MetadataReading;
using Xml.SchemaCache;
using CodePoints;

namespace NullMetadata {
	/// <summary>
	/// Each command factory asks the cache reader for an all-rows query: elements map to all
	/// components, components to facets and compositors to model groups.
	/// </summary>
	internal sealed class NullSchemaReader　:　MetadataReading.MetadataReaderBase{public NullSchemaReader(SchemaCacheReader　reader)　:　base(reader){}public override bool GetAllowsAnyContent(){return	false;}public override void SetAllowsAnyContent(bool value){}public override bool GetAllowsAnyAttribute(){return	false;}public override void SetAllowsAnyAttribute(bool value){}public override void AddDeclaredNamespace(string　namespaceName){}public override void AddNamespace(CodePointPair　schemaId,　bool　forAttribute){}public override string GetNamespacePrefix(CodePointPair　schemaId){return	"";}public override bool IsNamespaceDeclared(string　namespaceName){return	false;}protected override DbCommand	CreateElementsCommand(){return	GetCacheReader().BuildAllComponentsCommand();}protected override DbCommand	CreateComponentPlacementsCommand(){return	GetCacheReader().BuildAllPlacementsCommand();}protected override DbCommand	CreateComponentsCommand(){return	GetCacheReader().BuildAllFacetsCommand();}protected override DbCommand	CreateCompositorsCommand(){return	GetCacheReader().BuildAllModelGroupsCommand();}}}
