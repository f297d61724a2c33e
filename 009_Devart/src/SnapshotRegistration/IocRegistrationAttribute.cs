/*
 * Supplies the SQL Server snapshot serializer, whose constructor registers XML writers for crypto
 * specifications, promoted node paths and full-text stopwords. Each writer casts the boxed value
 * to its item type and emits one element whose attributes carry the item's properties. Only the
 * crypto writer nests a child element, handing the encryptor reference back to the serialization
 * context to write.
 */
namespace SnapshotRegistration
{
    using Devart.Shell;
    using Devart.SytaTor.DbObjectModels.SqlServer;
    using Devart.SytaTor.Snapshot;
    using CryptoSpecSerializers;
    using PromotedNodePathSerializers;
    using StopwordSerializers;
    
    
    internal class SqlSnapshotSerializer : SnapshotObjectSerializer
    {
        
        public SqlSnapshotSerializer(IIocContainer container) : 
                base(container)
        {
            this.Register<CryptoSpecItem>(new CryptoSpecItemSerializer());
            this.Register<PromotedNodePathItem>(new PromotedNodePathItemSerializer());
            this.Register<SqlFullTextStopword>(new SqlFullTextStopwordSerializer());
        }
    }
}
namespace CryptoSpecSerializers
{
    using Devart.SytaTor.DbObjectModels.SqlServer;
    using Devart.SytaTor.Snapshot;
    using System.Xml;
    using Devart.SytaTor;
    
    
    internal class CryptoSpecItemSerializer : ITypeSerializer
    {
        
        public void Write(XmlWriter writer, ISerializationContext context, object value)
        {
            // A value of any other type makes this cast throw InvalidCastException.
            CryptoSpecItem item = ((CryptoSpecItem)(value));
            writer.WriteStartElement("CryptoSpecItem");
            writer.WriteAttributeString("Specification", item.Specification.ToString());
            // The Password attribute is left out entirely when the password is null or empty.
            if ((string.IsNullOrEmpty(item.Password) == false))
            {
                writer.WriteAttributeString("Password", item.Password);
            }
            // All attributes of CryptoSpecItem must be written before this child starts, because
            // any later attribute would land on Encryptor instead.
            writer.WriteStartElement("Encryptor");
            context.Write<IDbObjectReference>(writer, item.Encryptor);
            writer.WriteEndElement();
            // The first WriteEndElement closes Encryptor and the second closes CryptoSpecItem.
            writer.WriteEndElement();
        }
    }
}
namespace PromotedNodePathSerializers
{
    using Devart.SytaTor.DbObjectModels.SqlServer;
    using Devart.SytaTor.Snapshot;
    using System.Xml;
    
    
    internal class PromotedNodePathItemSerializer : ITypeSerializer
    {
        
        public void Write(XmlWriter writer, ISerializationContext context, object value)
        {
            PromotedNodePathItem item = ((PromotedNodePathItem)(value));
            writer.WriteStartElement("PromotedNodePathItem");
            // bool.ToString writes "True" or "False".
            writer.WriteAttributeString("IsSingleton", item.IsSingleton.ToString());
            writer.WriteAttributeString("PathType", item.Type.ToString());
            writer.WriteAttributeString("PathName", item.PathName);
            writer.WriteAttributeString("NodePath", item.NodePath);
            writer.WriteAttributeString("XsdType", item.XsdType);
            // Written under the attribute name MaxLength, taken from the Maxlenght property.
            writer.WriteAttributeString("MaxLength", item.Maxlenght.ToString());
            writer.WriteEndElement();
        }
    }
}
namespace StopwordSerializers
{
    using Devart.SytaTor.DbObjectModels.SqlServer;
    using Devart.SytaTor.Snapshot;
    using System.Xml;
    
    
    internal class SqlFullTextStopwordSerializer : ITypeSerializer
    {
        
        public void Write(XmlWriter writer, ISerializationContext context, object value)
        {
            SqlFullTextStopword item = ((SqlFullTextStopword)(value));
            // The element is named Stopword, unlike the other two writers, which name their
            // element after the item class.
            writer.WriteStartElement("Stopword");
            writer.WriteAttributeString("Language", item.Language.ToString());
            writer.WriteAttributeString("Word", item.Word);
            writer.WriteEndElement();
        }
    }
}
