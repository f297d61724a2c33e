/*
 * Wraps a UInt16 value record as a calculation mode, exposing it through the CalcModes enum; a new
 * instance starts in Auto mode.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;

namespace Devart.SytaTor.DataExport.Excel
{
	internal class CalcMode : BiffValue
	{
		/// <summary>
		/// Casts between ValueInt and CalcModes, and the setter narrows the value to ushort to
		/// match the UInt16 value type that is passed to the base.
		/// </summary>
		public CalcModes Mode
		{
			[MethodImpl]
			get
			{
				return (CalcModes)ValueInt;
			}
			[MethodImpl]
			set
			{
				ValueInt = (ushort)value;
			}
		}

		[MethodImpl]
		public CalcMode()
			: base(ValueTypes.UInt16)
		{
			Type = RecordTypes.CALCMODE;
			Mode = CalcModes.Auto;
		}

		[MethodImpl]
		public CalcMode(BiffRecord record)
			: base(record)
		{
		}

		[MethodImpl]
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("[CalcMode]");
			stringBuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Value = {0}", Mode));
			return base.ToString() + stringBuilder.ToString();
		}
	}
}
