/*
 * Turns the text of a LOB value into indented JSON for the JSON editor.
 */
using System.IO;
using System;
using Newtonsoft.Json;

namespace Devart.SytaTor
{

    class JsonLobViewModel : TextLobViewModel
    {
        private string _errorValue = string.Empty;

        #region Constructors

        public JsonLobViewModel() : base(Devart.Shell.TextEditorType.Json)
        {
        }

        #endregion

        #region Methods

        protected override object GetFormattedValue()
        {
            try
            {
                // The reader parses the base text and the writer copies the token it reads, with
                // its nested content, so {"a":1} comes back spread over indented lines.
                using (StringReader sr = new StringReader((string)base.GetFormattedValue()))
                using (StringWriter sw = new StringWriter())
                using (var reader = new JsonTextReader(sr))
                using (var writer = new JsonTextWriter(sw) { Formatting = Newtonsoft.Json.Formatting.Indented })
                {
                    writer.WriteToken(reader);
                    return sw.ToString();
                }
            }
            catch (Exception)
            {
                // Any failure, such as malformed JSON, a null text or a non-string value, surfaces
                // as LobFormatException.
                throw new LobFormatException();
            }
        }

        #endregion
    }

}
