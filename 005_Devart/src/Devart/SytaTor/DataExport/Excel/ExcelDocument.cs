/*
 * Builds an Excel compound document from a Workbook and its summary and document summary property
 * sets, and writes it to a file or stream. The calls must follow an order: Create makes the
 * workbook, InitCacheFiles sets the temporary file paths from the target name, and Save then opens
 * the target and runs WriteDocument. WriteDocument writes the workbook to a hidden temporary file
 * and copies it into the Workbook stream. It then deletes the temporary file, adds both summary
 * streams and writes out the compound file. Clear empties the workbook's collections so it can be
 * reused.
 */
using IO = System.IO;
using DataImportWizards;
using Devart.SytaTor.CompoundFile;

namespace Devart.SytaTor.DataExport.Excel
{

    public class ExcelDocument
    {
        private Workbook workbook;

        /// <summary>
        /// m_TempFile is null until InitCacheFiles runs; WriteDocument creates it, reads it and
        /// deletes it.
        /// </summary>
        private string m_TempFile;

        private SummaryInformation summaryInformation = new SummaryInformation();
        private DocumentSummaryInformation documentSummaryInformation = new DocumentSummaryInformation();

        private CompoundDocument compoundDocument;


        public ExcelDocument()
        {
            summaryInformation.PopulateProperties();
            documentSummaryInformation.WriteCodepage();
        }

        public Workbook Workbook
        {
            get { return workbook; }
        }


        public void Create()
        {
            workbook = new Workbook();
        }

        internal void WriteDocument(IO::Stream stream)
        {
            compoundDocument = new CompoundDocument();

            compoundDocument.CreateDocfile(stream);

            IO::FileStream fs;

            fs = IO::File.Create(m_TempFile);

            IO::File.SetAttributes(m_TempFile, System.IO.FileAttributes.Hidden);

            try
            {
                workbook.WriteWorkbook(fs);
            }
            finally
            {
                fs.Close();
            }

            IO::BinaryReader brReader = new IO::BinaryReader(IO::File.OpenRead(m_TempFile));

            OleStream mmap = compoundDocument.CreateStream(ExcelStrings.WorkbookStreamName);

            try
            {
                long lTotal;

                do
                {
                    // With 2500 bytes left the loop copies 1024, 1024 and 452 bytes, then gets an
                    // empty buffer that is skipped, and stops once nothing remains.
                    lTotal = brReader.BaseStream.Length - brReader.BaseStream.Position;

                    // A full 1024-byte block is read while at least that much remains; otherwise
                    // the size is the remainder.
                    byte[] buffer = new byte[lTotal >= 1024 ? 1024 : lTotal];

                    brReader.Read(buffer, 0, buffer.Length);
                    if (buffer.Length > 0)
                        mmap.Write(buffer);
                }
                while (lTotal > 0);

            }
            finally
            {
                brReader.Close();
                // The delete is in the finally block, so the temporary file is removed even when
                // copying fails.
                IO::File.Delete(m_TempFile);
            }

            mmap = compoundDocument.CreateStream(ExcelStrings.SummaryInformationStreamName);

            IO::MemoryStream tempStream = new System.IO.MemoryStream();

            summaryInformation.Save(tempStream);

            mmap.Write(tempStream.GetBuffer());

            tempStream.Dispose();

            mmap = compoundDocument.CreateStream(ExcelStrings.DocumentSummaryStreamName);
            tempStream = new System.IO.MemoryStream();

            documentSummaryInformation.Save(tempStream);

            mmap.Write(tempStream.GetBuffer());

            tempStream.Dispose();

            compoundDocument.WriteDocFile();
        }

        public void Save(string fileName)
        {
            ExportHelpers.ValidateNotNull(fileName, "fileName");

            // Create truncates an existing file, so no bytes of a longer older file stay in place.
            System.IO.FileStream fs = new System.IO.FileStream(fileName, System.IO.FileMode.Create);

            try
            {
                WriteDocument(fs);
            }
            finally
            {
                fs.Close();
            }
        }

        public void Clear()
        {
            // Clear needs Create to have run, since it dereferences workbook; after the lists are
            // emptied it forces a garbage collection.
            workbook.Sheets.Clear();
            workbook.GetSharedStrings().GetStringIndexes().Clear();
            workbook.XfList.Clear();
            workbook.Fonts.Clear();
            workbook.ExcelFormats.ClearFormats();

            System.GC.Collect();
        }

        public void InitCacheFiles(string fileName)
        {

            string excelFile = System.IO.Path.GetFileNameWithoutExtension(fileName);
            string excelDir = System.IO.Path.GetDirectoryName(fileName);

            // The workbook's temporary file is placed beside the target file, so the target
            // directory must be writable.
            m_TempFile = System.IO.Path.Combine(excelDir, ExcelBinaryHelpers.GetTempFileBaseName());

            workbook.InitFilePath(fileName);

            // For a target named report.xls, the shared strings go to "report" plus
            // ExcelExport.TempFileExtension in the same directory.
            workbook.GetSharedStrings().SetTempFile(System.IO.Path.Combine(excelDir, excelFile + ExcelExport.TempFileExtension));
        }
    }
}
