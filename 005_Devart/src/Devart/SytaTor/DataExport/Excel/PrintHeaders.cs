/*
 * Holds a single boolean BIFF value tagged PRINTHEADERS that says whether row and column headers
 * are printed. New instances start with false, and ToString appends a readable line for the flag
 * to the base description.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.DataExport.Excel
{
    #region PRINTHEADERS implementation

    internal class PrintHeaders : BiffValue
    {
        /// <summary>
        /// Standart Constructor
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PrintHeaders() : base(ValueTypes.Bool)
        {
            this.Type = RecordTypes.PRINTHEADERS;
            this.ValueBool = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal PrintHeaders(BiffRecord record) : base(record)
		{
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            StringBuilder strbuild = new StringBuilder();

            strbuild.AppendLine("[PrintHeaders]");

            // Picks the text by ValueBool alone, so the output names the flag as 0 or 1.
            if (!this.ValueBool) strbuild.AppendLine("0 = Do not print row/column headers");
            else strbuild.AppendLine("1 = Print row/column headers");

            return base.ToString() + strbuild.ToString(); ;
        }
    }

    #endregion
}
