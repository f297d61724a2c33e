using System.Data.Common;
using System.Xml;
using SchemaCore;
using MetadataReading;

namespace WildcardNodes {
	internal sealed partial class WildcardElement　:　SchemaComponent{public WildcardElement(WildcardElement　other)　:　base(other){kind=other.kind;processMode=other.processMode;}public WildcardElement(DbDataReader　reader,　MetadataReaderBase　metadata)　:　base(reader,　metadata){kind=((string)reader["kind"])[0];processMode=((string)reader["enum"])[0];if((GetFlags()&WildcardFlags.Other)!=0){metadata.AddNamespace(GetNamespaceKey(),　kind=='V');}}public override void Write(XmlWriter writer){bool isElement=false;switch(kind){case　'V':writer.WriteStartElement("xsd:anyAttribute");break;case　'W':writer.WriteStartElement("xsd:any");isElement=true;break;default:return;}string　namespaces=GetContext().ResolveNamespace(GetComponentId());if(namespaces!=null){if((GetFlags()&WildcardFlags.Other)!=0){namespaces="##other";}writer.WriteAttributeString("namespace",　namespaces);}if(processMode=='P'){writer.WriteAttributeString("processContents",　"skip");}else	if(processMode=='L'){writer.WriteAttributeString("processContents",　"lax");}if(GetOwner()!=null　&　isElement){GetOwner().WriteAttributes(writer);}}private WildcardFlags GetFlags(){return	(WildcardFlags)flags;}public override object Clone(){return	new　WildcardElement(this);}private readonly　char kind,　processMode;}}
