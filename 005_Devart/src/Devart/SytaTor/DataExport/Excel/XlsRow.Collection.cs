using System.Collections.Generic;
using System.IO;

namespace Devart.SytaTor.DataExport.Excel
{
    /// <summary>
    /// The row collection.
    /// </summary>
    public class XlsRowCollection
    {
        private List<XlsCell> items = new List<XlsCell>();

        /// <summary>
        /// Get the cell by index.
        /// </summary>
        /// <param name="index">cell index.</param>
        /// <returns>XlsCell object.</returns>
        public XlsCell this[int index]
        {
            get { return items[index]; }
        }

        /// <summary>
        /// Get the number of children cells.
        /// </summary>
        public int Count
        {
            get { return items.Count; }
        }

        /// <summary>   
        /// Add cell to the collection.
        /// </summary>
        /// <param name="cell">The cell.</param>
        public void Add(XlsCell cell)
        {
            items.Add(cell);
        }

        /// <summary>
        /// Writes the specified row collection to a writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        internal void WriteCells(BinaryWriter writer)
        {
            // The cell count is written as a 4-byte Int32 ahead of the cells, and Read relies on
            // that prefix.
            writer.Write(items.Count);
            for (int i = 0; i < items.Count; i++)
            {
                items[i].WriteCell(writer);
            }
        }

        /// <summary>
        /// Read the row collection from the stream.
        /// </summary>
        /// <param name="reader">source stream.</param>
        internal void Read(BinaryReader reader)
        {
            // Read appends to the existing items without clearing them first.
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                // Each cell is created with placeholder values that cell.Read then fills from the
                // stream.
                XlsCell cell = new XlsCell(null, 0, CellTypes.SST);
                cell.Read(reader);
                items.Add(cell);
            }
        }
    }
}
