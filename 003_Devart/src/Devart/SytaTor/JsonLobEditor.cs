/*
 * Presents the text of a JSON value re-indented: the base text is read token by token and written
 * back with indented formatting.
 */
namespace Devart.SytaTor
{
    using Devart.SytaTor;
    using Devart.Shell;
    using Newtonsoft.Json;
    using System;
    using System.IO;

    internal class JsonLobEditor : TextLobEditor
    {
        public JsonLobEditor() : base(TextEditorType.JSON)
        {
        }
        protected override Object GetFormattedValue()
        {
            try
            {
                using (StringReader stringReader = new StringReader((String)base.GetFormattedValue()))
                {
                    using (TextWriter textWriter = new StringWriter())
                    {
                        JsonReader jsonReader = new JsonTextReader(stringReader);
                        JsonWriter jsonWriter = new JsonTextWriter(textWriter) { Formatting = Formatting.Indented };
                        jsonWriter.WriteToken(jsonReader);
                        return textWriter.ToString();
                    }
                }
            }
            catch (Exception)
            {
                // Any failure here, such as a non-string base value or malformed JSON, is reported
                // as LobFormatException instead.
                throw new LobFormatException();
            }
        }
    }
}
