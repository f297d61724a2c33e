/*
 * Holds one cell's value, XF style index and type, and serializes it to and from the sheet's row
 * cache. The cache stores the type and XF index as 32-bit integers, then a double for Numeric
 * cells or an int for SST cells, and nothing for any other type, so Read leaves the value null for
 * those. WriteCell and Read must stay in step, since Sheet.Write reads the cache back through
 * Read.
 */
using System;
using System.Globalization;
using System.IO;
namespace Devart.SytaTor.DataExport.Excel
{
    public class XlsCell
    {
        private object _val;

        private int _xfStyle;

        private CellTypes _cellType;

        public XlsCell(object val, int xfStyle, CellTypes type)
        {
            _val = val;
            _xfStyle = xfStyle;
            _cellType = type;
        }

        public object Value
        {
            get { return _val; }
        }

        public int XfStyle
        {
            get { return _xfStyle; }
        }

        internal CellTypes GetCellType()
        {
            return _cellType;
        }

        internal void WriteCell(BinaryWriter writer)
        {
            writer.Write((int)_cellType);
            writer.Write(_xfStyle);
            if (_cellType == CellTypes.Numeric)
            {
                // Invariant culture makes a string value such as "1.5" convert the same on every
                // system locale.
                writer.Write(Convert.ToDouble(_val, CultureInfo.InvariantCulture));
            }
            else if (_cellType == CellTypes.SST)
            {
                writer.Write((int)_val);
            }
        }

        internal void Read(BinaryReader reader)
        {
            _cellType = (CellTypes)reader.ReadInt32();
            _xfStyle = reader.ReadInt32();

            _val = null;
            if (_cellType == CellTypes.Numeric)
            {
                _val = reader.ReadDouble();
            }
            else if (_cellType == CellTypes.SST)
            {
                _val = reader.ReadInt32();
            }
        }
    }
}
