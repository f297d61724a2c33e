/*
 * Represents a BIFF record that carries only its type: new instances are tagged INTERFACEEND, and
 * one built from an existing record re-reads its data through Read.
 */
using System;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.DataExport.Excel
{
    #region INTERFACEEND implementation

    internal class InterfaceEnd : BiffRecord
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InterfaceEnd()
        {
            Type = RecordTypes.INTERFACEEND;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal InterfaceEnd(BiffRecord record) : base(record)
		{
            this.Read();
		}
    }

    #endregion
}
