/*
 * Carries a 16-bit BIFF value tagged PROT4REV about shared workbook protection, starting at zero,
 * and ToString describes it as protected or not after the base record text.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.DataExport.Excel
{
    #region PROT4REV implementation

    internal class Prot4Rev : BiffValue
    {
        /// <summary>
        /// Standart Constructor
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Prot4Rev() : base(ValueTypes.UInt16)
        {
            this.Type = RecordTypes.PROT4REV;
            // A freshly built record stores zero until a caller sets another value.
            this.ValueInt = 0x0000;
        }

        /// <summary>
        /// Taking an existing record leaves parsing to the BiffValue base constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Prot4Rev(BiffRecord record) : base(record)
		{
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            StringBuilder strbuild = new StringBuilder();

            strbuild.AppendLine("[Prot4Rev]");

            if (!this.ValueBool) strbuild.AppendLine("Shared workbook: 0 = not protected");
            else strbuild.AppendLine("Shared workbook: 1 = protected");

            return base.ToString() + strbuild.ToString(); ;
        }
    }

    #endregion
}
