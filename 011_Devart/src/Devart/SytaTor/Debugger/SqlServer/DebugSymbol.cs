using System;
using System.Runtime.InteropServices;

namespace Devart.SytaTor.Debugger.SqlServer
{
	public enum DebugSymbolType
	{
		Text,
		Compound,
		Binary
	}

	[Flags]
	public enum DebugSymbolProperties
	{
		Global = 1,// Global symbol
		Local = 2,// Local symbol
		Param = 4,// Parameter symbol
		VarNa1 = 8,	// Object variable
		VarNa2 = 16,// Object variable data members
		ReadOnly = 32,// Read-only symbol
		Null = 64,	// Value is NULL
		Xml = 128,	// Value is of type XML
		Text = 256	// Value is of type text, ntext, varchar(max), nvarchar(max) or varbinary(max)
	}

	/// <summary>
	/// Sequential layout that matches the native symbol struct. Strings are marshalled as wide char
	/// pointers.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct DebugSymbol
	{
		[MarshalAs(UnmanagedType.LPWStr)]
		public string Name;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string TypeName;
		public uint Properties;
		public DebugSymbolType SymbolType;
		/// <summary>
		/// Value is a native pointer that has to be read according to SymbolType.
		/// </summary>
		public System.IntPtr Value;
	}
}
