/*
 * Builds a string preview of a JSON import. The path is validated and the whole file is parsed
 * first so broken JSON is reported before reading. A JsonFileReader then supplies the field names
 * and up to 50 rows of values. Values over 200 characters are shortened, and when rows remain past
 * the limit a final row of "..." marks the cut. Path and parse problems surface as
 * MessageException with a formatted message.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Newtonsoft.Json;


namespace Devart.SytaTor.DataImport
{
    class JsonPreviewLoader : PreviewLoader
    {
        private JsonImportOptions _options;

        public JsonPreviewLoader(IOptionGroup options)
        {
            _options = (JsonImportOptions)options;
        }

        public override object LoadPreviewData()
        {
            // CheckFile only returns true or throws, so its result is not needed here.
            CheckFile(_options.FileName);

            using (JsonFileReader reader = new JsonFileReader(_options))
            {
                DataTable table = new DataTable();
                int colCount = reader.FieldNames.Length;

                for (int i = 0; i < colCount; i++)
                {
                    table.Columns.Add(reader.FieldNames[i], typeof(string));
                }

                int linesToRead = 50;
                // One buffer is reused for every row; DataRowCollection.Add copies its items into
                // the new row, so later reads do not alter earlier rows.
                string[] values = new string[colCount];
                while (reader.CanReadNext)
                {
                    // The limit is tested only after CanReadNext, so the filler row appears only
                    // when a 51st row actually exists; a file with exactly 50 rows gets none.
                    if (linesToRead == 0)
                    {
                        for (int i = 0; i < values.Length; i++)
                            values[i] = "...";

                        table.Rows.Add(values);
                        break;
                    }

                    reader.Read(values);
                    CutLongStrings(values);
                    table.Rows.Add(values);

                    linesToRead--;
                }

                return table;
            }
        }

        internal static bool CheckFile(string fileName)
        {
            CheckValidatePathResult(ref fileName);
            return CheckFileInternal(fileName);
        }

        internal static void CheckValidatePathResult(ref string fileName)
        {
            // ValidatePath may rewrite fileName, hence the ref; any result other than the four
            // listed returns without an exception.
            switch (FileUtils.ValidatePath(ref fileName, null, ValidatePathOptions.CheckFilePath | ValidatePathOptions.CheckInvalidFileNameCharacters))
            {
                case Shell.Common.Utils.ValidatePathResult.FileNotFound:
                    throw new MessageException(string.Format(CultureInfo.CurrentCulture, ErrorsRes.FileNotExists, fileName));
                case Shell.Common.Utils.ValidatePathResult.FolderNotFound:
                    throw new MessageException(string.Format(CultureInfo.CurrentCulture, ErrorsRes.FolderNotExists, Path.GetDirectoryName(fileName)));
                case Shell.Common.Utils.ValidatePathResult.InvalidFileName:
                    throw new MessageException(string.Format(CultureInfo.CurrentCulture, ErrorsRes.FileNameHasInvalidCharacters, FileUtils.GetInvalidCharsString(false)));
                case Shell.Common.Utils.ValidatePathResult.InvalidFolderName:
                    throw new MessageException(string.Format(CultureInfo.CurrentCulture, ErrorsRes.InvalidFolderName, FileUtils.GetInvalidCharsString(true)));
            }
        }

        internal static bool CheckFileInternal(string fileName)
        {
            try
            {
                // Every token is read to the end only to prove the file parses; any exception, I/O
                // or JSON, is wrapped in a MessageException naming the file.
                using (StreamReader reader = new StreamReader(fileName))
                {
                    JsonTextReader jsonReader = new JsonTextReader(reader);
                    while (jsonReader.Read())
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                throw new MessageException(string.Format(Devart.SytaTor.DataExportImportSR.JsonImportFileBroken, fileName, ex.Message), ex);
            }

            return true;
        }

        /// <summary>
        /// Example: a 250-character value becomes its first 200 characters plus "...", 203
        /// characters in all; values of 200 or fewer are left as they are.
        /// </summary>
        private void CutLongStrings(string[] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i].Length > 200)
                    values[i] = values[i].Substring(0, 200) + "...";
            }
        }
    }
}
