/*
 * Reads XML stored in a BinaryValues.BinaryValue as characters by driving internal System.Data
 * types through reflection. The static constructor looks up the non-public SqlStreamingXml type,
 * its reader and writer fields, its GetChars and Close methods, and XmlReader.CreateSqlReader. On
 * the first GetChars call it builds one SqlStreamingXml instance and fills its fields with an
 * XmlReader over a StreamWrapper of the blob and an XmlWriter over a StringWriter. Later calls
 * reuse that instance until Dispose closes it. Value and Length work directly on the blob and
 * never touch it.
 */
using System;
using System.Text;
using System.IO;

using BlobAccess;
using Buffers;

using System.Reflection;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Xml;
using System.Runtime.CompilerServices;

namespace XmlAccess {
    class SqlXmlWrapper : IBuffer, IDisposable {
        static readonly Type streamingXmlType;
        static readonly FieldInfo xmlReaderField;
        static readonly FieldInfo stringWriterField;
        static readonly FieldInfo xmlWriterField;
        static readonly MethodInfo createSqlReaderMethod;
        static readonly MethodInfo getCharsMethod;
        static readonly MethodInfo closeMethod;
        readonly BinaryValues.BinaryValue binaryValue;
        /// <summary>
        /// Created lazily by GetChars and reset to null by Dispose, so a GetChars call after
        /// Dispose builds a fresh instance.
        /// </summary>
        object streamingXml;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static SqlXmlWrapper() {
            streamingXmlType = typeof(SqlDataReader).Assembly.GetType("System.Data.SqlClient.SqlStreamingXml");
            xmlReaderField = streamingXmlType.GetField("_xmlReader", BindingFlags.Instance | BindingFlags.NonPublic);
            stringWriterField = streamingXmlType.GetField("_strWriter", BindingFlags.Instance | BindingFlags.NonPublic);
            xmlWriterField = streamingXmlType.GetField("_xmlWriter", BindingFlags.Instance | BindingFlags.NonPublic);
            createSqlReaderMethod = typeof(XmlReader).GetMethod("CreateSqlReader", BindingFlags.Static | BindingFlags.NonPublic);
            getCharsMethod = streamingXmlType.GetMethod("GetChars", BindingFlags.Instance | BindingFlags.Public);
            closeMethod = streamingXmlType.GetMethod("Close", BindingFlags.Instance | BindingFlags.Public);
        }
        #region .ctor
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        ~SqlXmlWrapper() {
            Dispose(false);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public SqlXmlWrapper(BinaryValues.BinaryValue value) {
            binaryValue = value;
        }
        #endregion

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public long GetChars(long offset, char[] buffer, int bufferOffset, int length) {
            if (streamingXml == null) {
                // Constructed with the arguments 0 and null; its reader and writer fields are then
                // overwritten below.
                streamingXml = Activator.CreateInstance(streamingXmlType, 0, null);

                // Fragment conformance lets the reader accept content without a single root
                // element, and CloseInput means closing the reader also closes the StreamWrapper.
                var reader = (XmlReader)createSqlReaderMethod.Invoke(null, new object[] { new StreamWrapper(binaryValue), new XmlReaderSettings() { ConformanceLevel = ConformanceLevel.Fragment, CloseInput = true }, null });
                var stringWriter = new StringWriter((IFormatProvider)null);
                var writer = XmlWriter.Create(stringWriter, new XmlWriterSettings() { CloseOutput = true, ConformanceLevel = ConformanceLevel.Fragment });

                xmlReaderField.SetValue(streamingXml, reader);
                stringWriterField.SetValue(streamingXml, stringWriter);
                xmlWriterField.SetValue(streamingXml, writer);
            }

            // The boxed long result is unboxed here; exceptions thrown inside the target method
            // arrive wrapped in TargetInvocationException.
            return (long)getCharsMethod.Invoke(streamingXml, new object[] { offset, buffer, bufferOffset, length });
        }

        #region IDisposable Members
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Dispose() {
            Dispose(true);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        void Dispose(bool disposing) {
            if (disposing)
                GC.SuppressFinalize(this);

            if (streamingXml != null) {
                try {
                    closeMethod.Invoke(streamingXml, null);
                }
                finally {
                    streamingXml = null;
                }
            }
        }
        #endregion

        public object Value {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return new SqlXml(new StreamWrapper(binaryValue)).Value; }
        }

        public long Length {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get {
                // Byte count of the stored data, taken from GetBytes with a null buffer, not a
                // count of characters.
                return binaryValue.GetBytes(0, null, 0, 0);
            }
        }
    }
}
