/*
 * Read-only wrapper that exposes the fields of a marshaled DebugSymbol as properties. It also
 * carries a size supplied by the caller; nothing here computes or checks that size. Properties
 * stays a raw uint rather than being converted to DebugSymbolProperties.
 */
using System;

namespace Devart.SytaTor.Debugger.SqlServer
{
	internal class SqlServerDebugSymbol
	{
		DebugSymbol symbol;
		int symbolSize;

		public SqlServerDebugSymbol(DebugSymbol symbol, int symbolSize)
		{
			this.symbol = symbol;
			this.symbolSize = symbolSize;
		}

		public string Name
		{
			get { return symbol.Name; }
		}
		public uint Properties
		{
			get { return symbol.Properties; }
		}

		public DebugSymbolType SymbolType
		{
			get { return symbol.SymbolType; }
		}

		public string TypeName
		{
			get { return symbol.TypeName; }
		}

		public IntPtr Value
		{
			get { return symbol.Value; }
		}

		public int SymbolSize
		{
			get { return symbolSize; }
		}
	}
}
