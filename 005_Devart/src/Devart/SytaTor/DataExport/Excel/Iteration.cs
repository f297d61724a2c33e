/*
 * Wraps a boolean BIFF value tagged ITERATION that defaults to false, and ToString prints it as
 * iterations on or off after the base record's own description.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.DataExport.Excel
{
	#region ITERATION implementation

	internal class Iteration : BiffValue
	{
        /// <summary>
        /// Standart Constructor
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Iteration() : base(ValueTypes.Bool)
		{
            this.Type = RecordTypes.ITERATION;
            this.ValueBool = false;
		}

		/// <summary>
		/// Leaves all parsing to the BiffValue base constructor and sets nothing here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Iteration(BiffRecord record) : base(record)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
            StringBuilder strbuild = new StringBuilder();

            strbuild.AppendLine("[Iteration]");

            if (!this.ValueBool) strbuild.AppendLine("0 = Iterations off");
            else strbuild.AppendLine("1 = Iterations on");

			return base.ToString() + strbuild.ToString(); ;
		}
	}
	
	#endregion
}
