/*
 * Converts strings to and from XML name encoding through XmlConvert, using quick pre-checks to
 * skip the conversion when it is not needed. ToXml encodes only text containing characters that
 * are not valid XML characters, and FromXml decodes only text that appears to hold an _x escape.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace Devart.SytaTor.DataExport.Xml
{
    /// <summary>
    /// Converts values to and from XML.
    /// </summary>
    public static class XmlConverter
    {
        #region Static

        /// <summary>
        /// Converts a string to a valid XML string.
        /// </summary>
        public static string ToXml(string value)
        {
            // Null and empty strings are returned unchanged.
            if (String.IsNullOrEmpty(value))
                return value;

            if (!FastCheckIsXmlName(value))
                return XmlConvert.EncodeName(value);
            return value;
        }

        /// <summary>
        /// Converts an XML string encoding to the appropriate .NET string. 
        /// </summary>
        public static string FromXml(string value)
        {
            if (String.IsNullOrEmpty(value))
                return value;

            if (!FastCheckIsEncodedXmlName(value))
                return value;
            return System.Xml.XmlConvert.DecodeName(value);
        }

        private static bool FastCheckIsEncodedXmlName(string value)
        {
            int i = 0;
            while (i < value.Length)
            {
                // Tracing "a_x0020_b" from i = 0: escape is 1, the first underscore from 0 is also
                // at 1, so the gap is 0 and the check returns true.
                int escape = value.IndexOf("_x", i);
                if (escape < 0)
                    return false;
                int endEscape = value.IndexOf("_", i);
                if (endEscape < 0)
                    return false;
                if (endEscape - escape <= 5)
                    return true;
                i = endEscape;
            }
            return false;
        }

        private static bool FastCheckIsXmlName(string value)
        {
            foreach (char ch in value)
            {
                // IsXmlChar checks for valid XML characters, not name characters, so text like "a
                // b" passes and ToXml returns it unchanged.
                if (!XmlConvert.IsXmlChar(ch))
                    return false;
            }

            return true;
        }
        #endregion Static
    }
}
