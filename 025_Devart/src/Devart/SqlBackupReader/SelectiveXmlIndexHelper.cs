/*
 * Rebuilds the rows of OPEN_ROW_SET_SELECTIVE_XML_INDEX_PATHS from backup metadata. PumpData first
 * calls GetIndexes, which reads one binary blob per selective XML index from sys.sysidxstats
 * joined with sys.sysobjvalues. Each blob goes to ConvertBlobData, which decodes it into path
 * records. Every decoded record is then inserted through its own parameterized command on the
 * connection passed to the constructor. The decoder uses the flag-byte table HasXQueryStorageType
 * to find where a record starts and which of two byte layouts follows the flag.
 */
namespace Devart.SqlBackupReader
{
    using System;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Text;

    using Devart.Data.SQLite;

    public class SelectiveXmlIndexHelper
    {
        /// <summary>
        /// This metadata connection serves both the index query and every insert; this class never
        /// opens or disposes it.
        /// </summary>
        private BackupMetadataConnection connection;

        #pragma warning disable SA1310
        private byte ElementPromotedToXml = 0x90;

        /// <summary>
        /// Mask with bits 0x80 and 0x20; ConvertBlobData sets PathType to 1 only when a flag byte
        /// carries both bits.
        /// </summary>
        private byte AttributePromotedToXml = 0xA0;
        #pragma warning restore SA1310

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SelectiveXmlIndexHelper(BackupMetadataConnection metadataConnection)
        {
            this.connection = metadataConnection;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Used by system when must handle any errors")]
        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times", Justification = "Correct implementation")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PumpData()
        {
            // GetIndexes returns a fully built list, so every index row is read before any insert
            // runs on the same connection.
            foreach (var index in this.GetIndexes())
            {
                foreach (var path in this.ConvertBlobData(index.ImageValue))
                {
                    // A fresh command per path keeps parameters from piling up across rows.
                    using (var cmd = new BackupMetadataCommand(this.connection))
                    {
                        // The order of these AddWithValue calls becomes the order of the VALUES
                        // list built below. The INSERT names no columns, so this order must match
                        // the table's column order.
                        cmd.Parameters.AddWithValue("object_id", index.ObjectId);
                        cmd.Parameters.AddWithValue("index_id", index.IndexId);
                        cmd.Parameters.AddWithValue("path_id", path.PathId);
                        cmd.Parameters.AddWithValue("name", path.Name);
                        cmd.Parameters.AddWithValue("path_type", path.PathType);
                        cmd.Parameters.AddWithValue("xml_component_id", path.XmlComponentId);
                        cmd.Parameters.AddWithValue("is_xquery_type_inferred", path.IsXQueryTypeInferred);
                        cmd.Parameters.AddWithValue("xquery_max_length", path.XqueryMaxLength);
                        cmd.Parameters.AddWithValue("is_xquery_max_length_inferred", path.IsXqueryMaxLengthInferred);
                        cmd.Parameters.AddWithValue("is_node", path.IsNode);
                        cmd.Parameters.AddWithValue("system_type_id", path.SystemTypeId);
                        cmd.Parameters.AddWithValue("user_type_id", path.UserTypeId);
                        cmd.Parameters.AddWithValue("max_length", path.MaxLength);
                        cmd.Parameters.AddWithValue("precision", path.Precision);
                        cmd.Parameters.AddWithValue("scale", path.Scale);
                        cmd.Parameters.AddWithValue("collationid", path.CollationId);
                        cmd.Parameters.AddWithValue("is_singleton", path.IsSingleton);

                        // Builds "INSERT ... values(@object_id,@index_id,...,@is_singleton)" from
                        // the parameter collection, in the order the parameters were added.
                        StringBuilder result = new StringBuilder();
                        result.Append("INSERT INTO OPEN_ROW_SET_SELECTIVE_XML_INDEX_PATHS values(");
                        foreach (DbParameter parameter in cmd.Parameters)
                        {
                            result.Append('@');
                            result.Append(parameter.ParameterName);
                            result.Append(',');
                        }

                        // Replaces the trailing comma left by the loop with the closing
                        // parenthesis; this depends on at least one parameter, and the seventeen
                        // above provide that.
                        result[result.Length - 1] = ')';
                        cmd.CommandText = result.ToString();

                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Auto-generated code requires an exception to policy")]
        [SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue", Justification = "Auto-generated code requires an exception to policy")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<XmlIndexRow> GetIndexes()
        {
            List<XmlIndexRow> resultValue = new List<XmlIndexRow>();
            // The query keeps only index ids from 256000 to 256999 with tinyprop 76, and only
            // objects for which has_access('CO', id) returns 1; the value-class filters are the
            // ones named in the query's own comments.
            using (var cmd = new BackupMetadataCommand(@"SELECT
            i.id AS object_id,
            i.indid AS index_id,
            s.imageval AS imageval --selective xml index paths table
          FROM sys.sysidxstats i
          LEFT JOIN sys.sysobjvalues s ON s.valclass = 108 and s.objid = i.id and s.subobjid = i.indid and s.valnum = 0-- SVC_SELECTIVE_DG
          WHERE(i.indid >= 256000 and i.indid < 257000) AND i.tinyprop = 76-- is this selective XML index
          AND has_access('CO', i.id) = 1", this.connection))
            {
                var reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    // Object and index ids are read as 64-bit values, and imageval is cast
                    // straight to byte[], which is the blob ConvertBlobData decodes.
                    resultValue.Add(
                        new XmlIndexRow
                        {
                            ObjectId = reader.GetInt64(reader.GetOrdinal("object_id")),
                            IndexId = reader.GetInt64(reader.GetOrdinal("index_id")),
                            ImageValue = (byte[])reader.GetValue(reader.GetOrdinal("imageval"))
                        });
                }
            }

            return resultValue;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Auto-generated code requires an exception to policy")]
        [SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue", Justification = "Auto-generated code requires an exception to policy")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<XmlIndexPathRow> ConvertBlobData(byte[] data)
        {
            // This is a two-state scanner. While sentinel is true it skips bytes until one is a
            // key of HasXQueryStorageType; the next pass then decodes a record starting at that
            // flag byte and switches back to scanning. An empty blob gives an empty list.
            int i = 0;
            bool sentinel = true;
            var result = new List<XmlIndexPathRow>();
            while (i < data.Length)
            {
                if (sentinel)
                {
                    if (HasXQueryStorageType.ContainsKey(data[i]))
                    {
                        sentinel = false;
                    }
                    else
                    {
                        ++i;
                    }
                }
                else
                {
                    // Flag byte bits work as follows: both 0xA0 bits give PathType 1, bit 4 marks
                    // a singleton, and bit 2 marks a node. For example, 0x96 gives PathType 0 with
                    // singleton and node set, while 0xA4 gives PathType 1 with singleton set.
                    XmlIndexPathRow item = new XmlIndexPathRow();
                    item.PathType = (data[i] & this.AttributePromotedToXml) == this.AttributePromotedToXml ? 1 : 0;
                    // Only PathType 1 records get Scale 0; every other record leaves Scale null.
                    if (item.PathType == 1)
                    {
                        item.Scale = 0;
                    }

                    item.IsSingleton = (data[i] & 4) == 4; /* IS_SINGLETON */
                    item.IsNode = (data[i] & 2) == 2;      /* IS_NODE */
                    // This is true for 0x90 and 0x94, which select the longer layout that carries
                    // XQuery length and component fields.
                    bool hasXQueryStorageType = HasXQueryStorageType[data[i]];

                    // With the flag at offset p, PathId is the four bytes at p+1 through p+4. From
                    // here i moves forward by each branch's offsets, and a record cut short by the
                    // end of the blob makes BitConverter or GetSubArray throw.
                    item.PathId = BitConverter.ToInt32(data, ++i); /* PATH_ID */
                    if (hasXQueryStorageType)
                    {
                        // In the XQuery layout with the flag at p, the max length is an int16 at
                        // p+14, the component id an int16 at p+32, the name byte count an int32 at
                        // p+40, and the name bytes start at p+44.
                        item.XqueryMaxLength = BitConverter.ToInt16(data, i += 13); /* XQUERY_COLUMN_MAX_LENGTH */
                        item.XmlComponentId = BitConverter.ToInt16(data, i += 18);  /* XML_COMPONENT_ID */
                        // Component id 15 marks the max length as not inferred; for any other id,
                        // a stored length of -1 becomes null.
                        if (item.XmlComponentId.HasValue)
                        {
                            item.IsXQueryTypeInferred = false;
                            if (item.XmlComponentId == 15)
                            {
                                item.IsXqueryMaxLengthInferred = false;
                            }
                            else if (item.XqueryMaxLength == -1)
                            {
                                /* NULLView for max LOB is always blank or empty,
                                 * so set to NULL for consistency
                                 */
                                item.XqueryMaxLength = null;
                            }
                        }

                        int nameBytesCount = BitConverter.ToInt32(data, i += 8);
                        item.Name = BytesToString(GetSubArray(data, i += 4, nameBytesCount)); /* NAME_COLUMN */
                    }
                    else
                    {
                        // In the short layout with the flag at p, the name byte count is an int32
                        // at p+5 and the name bytes start at p+9; a 4-character name has count 8
                        // and fills p+9 through p+16.
                        int nameBytesCount = BitConverter.ToInt32(data, (i += 4));
                        item.Name = BytesToString(GetSubArray(data, (i += 4), nameBytesCount)); /* NAME_COLUMN */

                        // Non-node paths carry type fields after the name. With name length n, the
                        // system type is at p+14+n, the user type at p+15+n, precision at p+20+n,
                        // max length (int16) at p+21+n and collation (int32) at p+23+n.
                        if (!item.IsNode)
                        {
                            item.SystemTypeId = data[i += 5 + nameBytesCount]; /* XQUERY_TYPE_COLUMN */
                            item.UserTypeId = data[++i]; /* XQUERY_UTYPE_COLUMN */
                            item.Precision = data[i += 5]; /* TYPE_COLUMN */
                            item.MaxLength = BitConverter.ToInt16(data, ++i); /* LEN_COLUMN */
                            item.CollationId = BitConverter.ToInt32(data, i += 2); /* LCID_COLUMN */
                        }
                    }

                    result.Add(item);

                    // Scanning resumes from wherever i was last set, not past the end of the
                    // fields read, so the search for the next flag byte starts inside the record
                    // just decoded.
                    sentinel = true;
                }
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        #pragma warning disable S4144
        private static string BytesToString(byte[] input)
        {
            // Decodes the name bytes as UTF-16 little-endian, two bytes per character.
            return Encoding.Unicode.GetString(input);
        }
        #pragma warning restore S4144

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] GetSubArray(byte[] input, int start, int count)
        {
            // Copies count bytes starting at start; Array.Copy throws if that range runs past the
            // end of input, and a count of zero gives an empty array and so an empty name.
            byte[] result = new byte[count];
            Array.Copy(input, start, result, 0, count);
            return result;
        }

        /// <summary>
        /// Keys are the flag bytes that begin a path record in the blob. The value says whether the
        /// record uses the longer layout with XQuery storage fields (0x90, 0x94) or the short
        /// layout.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "May not be changed from readonly")]
        [SuppressMessage("Microsoft.Usage", "CA2207:InitializeValueTypeStaticFieldsInline", Justification = "Auto-generated code requires an exception to policy")]
        #pragma warning disable SA1310
        private static Dictionary<byte, bool> HasXQueryStorageType =
            new Dictionary<byte, bool>()
            {
                { 0x90, true },
                { 0x94, true },
                { 0x92, false },
                { 0x96, false },
                { 0xA4, false },
                { 0xA0, false }
            };
        #pragma warning restore SA1310

        #pragma warning disable S2198
        /// <summary>
        /// One decoded path, copied field by field into the insert parameters; nullable members
        /// stay null when the record's layout does not carry them.
        /// </summary>
        private struct XmlIndexPathRow
        {
            public int PathId;
            public string Name;
            public int PathType;
            public int? XmlComponentId;
            public int? XqueryMaxLength;
            public bool? IsXQueryTypeInferred;
            public bool? IsXqueryMaxLengthInferred;
            public bool IsSingleton;
            public bool IsNode;
            public int? SystemTypeId;
            public int? UserTypeId;
            public int? MaxLength;
            public int? Precision;
            public int? CollationId;
            public int? Scale;
        }
        #pragma warning restore S2198

        /// <summary>
        /// One selective XML index: the owning object id, the index id and the encoded blob of its
        /// paths.
        /// </summary>
        private struct XmlIndexRow
        {
            public long ObjectId;
            public long IndexId;
            public byte[] ImageValue;
        }
    }
}
