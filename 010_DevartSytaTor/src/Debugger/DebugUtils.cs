/*
 * Helpers for a SQL routine debugger. PrepareCommand converts line endings to LF, then either
 * drops a command's parameters when its text changed or resets them to per-type placeholder
 * values. ProcessNull swaps null or DBNull parameter values for the same placeholders. Other
 * helpers map unit-type names to enums and namespaces, build a document moniker for a stack frame,
 * turn values into text, and find the connection support and code editor for a document.
 * DocumentContext holds a document moniker, an editor factory id, and source and statement
 * rectangles that start empty.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq.Expressions;
using System.Drawing;
using Devart.SytaTor;
using Devart.Shell;
using Devart.Shell.Debugger;
using System.Windows.Forms;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.Debugger
{
	public class DebugUtils
	{
		#region Commands
		/// <summary>
		/// Stored-procedure commands are switched to plain text. The text is compared only after
		/// CRLF becomes LF, so text that differs from CommandText only in line endings keeps its
		/// parameters, each reset to a GetDefaultValue placeholder; any other change clears them. A
		/// parameter whose DbType has no case in GetDefaultValue makes this throw.
		/// </summary>
		public void PrepareCommand(IDbCommand command, string sql)
		{
			if (command.CommandType == CommandType.StoredProcedure)
				command.CommandType = CommandType.Text;

			sql = ExtractUnixString(sql);

			IDataParameterCollection parameters = command.Parameters;
			if (!command.CommandText.Equals(sql))
			{
				//clear parameters if query text changed
				parameters.Clear();
			}
			else
			{
				// The foreach casts each item to DbParameter, so any other parameter type throws
				// InvalidCastException. Bound values are overwritten here.
				foreach (DbParameter parameter in parameters)
					parameter.Value = GetDefaultValue(parameter.DbType);
			}

			// Assigned last so that the comparison above still sees the previous text.
			command.CommandText = sql;
		}

		/// <summary>
		/// Null and DBNull are both treated as missing. For example, a DBNull Int32 parameter
		/// yields int 0, and a DBNull Object parameter yields null.
		/// </summary>
		public object ProcessNull(DbParameter parameter)
		{
			if (IsNullParameter(parameter))
				return GetDefaultValue(parameter.DbType);
			else
				return parameter.Value;
		}

		/// <summary>
		/// Gives the same result as the one-argument overload and ignores support here; because it
		/// is virtual, an override can take the connection into account.
		/// </summary>
		public virtual object ProcessNull(DbParameter parameter, IDataConnectionSupport support)
		{
			if (IsNullParameter(parameter))
				return GetDefaultValue(parameter.DbType);
			else
				return parameter.Value;
		}

		protected bool IsNullParameter(DbParameter parameter)
		{
			return (parameter.Value == null || Convert.IsDBNull(parameter.Value));
		}

		/// <summary>
		/// Returns a non-null placeholder per DbType, except Object, which yields null. Unsigned
		/// types all return a ushort zero and signed ones an int zero, whatever the width. Any
		/// DbType not listed, for example VarNumeric, throws.
		/// </summary>
		protected object GetDefaultValue(DbType type)
		{
			switch (type) {
				case DbType.String:
				case DbType.StringFixedLength:
				case DbType.AnsiString:
				case DbType.AnsiStringFixedLength:
					return string.Empty;
				case DbType.Int16:
				case DbType.Int32:
				case DbType.Int64:
				case DbType.SByte:
					return 0;
				case DbType.UInt16:
				case DbType.UInt32:
				case DbType.UInt64:
					return (ushort)0;
				case DbType.Binary:
				case DbType.Byte:
					return new byte[0];
				case DbType.Boolean:
					return false;
				case DbType.Currency:
				case DbType.Decimal:
					return decimal.Zero;
				case DbType.Double:
					return 0.0;
				case DbType.Guid:
					return Guid.Empty;
				case DbType.Object:
					return null;
				case DbType.Single:
					return 0.0f;
				case DbType.Time:
				case DbType.DateTimeOffset:
					return TimeSpan.Zero;
				case DbType.Xml:
					return new string(new char[0]);
				case DbType.Date:
				case DbType.DateTime:
				case DbType.DateTime2:
					return (new DateTime());
				default:
					throw new Exception("Type " + type.ToString() + " isn't handled yet");
			}
		}
		#endregion

		#region Strings
		/// <summary>
		/// Turns each LF into CRLF. Text that already holds CRLF gets an extra CR, so "a\r\nb"
		/// becomes "a\r\r\nb".
		/// </summary>
		public static string ExtractWindowsString(string str)
		{
			return str.Replace("\n", "\r\n");
		}

		/// <summary>
		/// Collapses CRLF to LF; a lone CR is left as it is.
		/// </summary>
		public static string ExtractUnixString(string str)
		{
			return str.Replace("\r\n", "\n");
		}
		#endregion

		/// <summary>
		/// Inverse of GetUnitType for the six listed kinds. Any other unit type gives an empty
		/// string, which then appears before the colon in a moniker.
		/// </summary>
		public static string GetDocumentTypeString(UnitType type)
		{
			switch (type) {
				case UnitType.Function:
					return "Function";
				case UnitType.Procedure:
					return "Procedure";
				case UnitType.Trigger:
					return "Trigger";
				case UnitType.PackageBody:
					return "PackageBody";
				case UnitType.Package:
					return "Package";
				case UnitType.TypeBody:
					return "TypeBody";
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Exact, case-sensitive match on the names GetDocumentTypeString produces. Anything else,
		/// such as "function" or null, maps to UnitType.None.
		/// </summary>
		public static UnitType GetUnitType(string objectType)
		{
			switch (objectType) {
				case "Function":
					return UnitType.Function;
				case "Procedure":
					return UnitType.Procedure;
				case "Trigger":
					return UnitType.Trigger;
				case "PackageBody":
					return UnitType.PackageBody;
				case "Package":
					return UnitType.Package;
				case "TypeBody":
					return UnitType.TypeBody;
				default:
					return UnitType.None;
			}
		}

		/// <summary>
		/// "Package" falls to Unknown here, whereas "PackageBody" and "TypeBody" map to
		/// NameSpace.Package.
		/// </summary>
		public static NameSpace GetNamespace(string objectType)
		{
			switch (objectType) {
				case "Function":
				case "Procedure":
					return NameSpace.Application;
				case "PackageBody":
				case "TypeBody":
					return NameSpace.Package;
				case "Trigger":
					return NameSpace.Trigger;
				default:
					return NameSpace.Unknown;
			}
		}

		/// <summary>
		/// The cast means any context other than DebugContext throws. A frame in the Other
		/// namespace with no module name and no owner stands for the debug target itself; any other
		/// frame is named from its own module.
		/// </summary>
		public static string GenerateMoniker(FrameInfo frameInfo, IDebugContext context)
		{
			DebugContext sqlRoutineDebugContext = (DebugContext)context;
			string result = string.Empty;
			if (frameInfo.NameSpace == NameSpace.Other && string.IsNullOrEmpty(frameInfo.ModuleName) &&
				(frameInfo.ModuleOwner == null || frameInfo.ModuleOwner.Length == 0))
			{
				// Target types other than these two leave the result empty.
				if (sqlRoutineDebugContext.TargetType == DebugTargetType.DatabaseObject)
				{
					result = DocumentUtils.GenerateObjectMoniker(sqlRoutineDebugContext.DbObject);
				}
				else if (sqlRoutineDebugContext.TargetType == DebugTargetType.UnknownSource)
				{
					result = sqlRoutineDebugContext.Document.Moniker;
				}
			}
			else
			{
				ISchemaObjectNameConverter nameConverter = Shell.IocContainerExtentions.Resolve<ISchemaObjectNameConverter>(sqlRoutineDebugContext.Container);
				// Validates each owner part in place, so the frame's ModuleOwner array stays
				// changed after the call. ModuleOwner must be non-null on this path.
				for (int i = 0; i < frameInfo.ModuleOwner.Length; i++)
				{
					frameInfo.ModuleOwner[i] = nameConverter.Validate(frameInfo.ModuleOwner[i],
						ValidateOptions.HandleWhitespaces | ValidateOptions.RestrictedKeywords);
				}
				string owner = nameConverter.Build(frameInfo.ModuleOwner);
				string name = nameConverter.Validate(frameInfo.ModuleName,
					ValidateOptions.HandleWhitespaces | ValidateOptions.RestrictedKeywords);
				// Produces TYPE:owner.name(connection), for example Procedure:owner.P(Conn1). When
				// there is no data connection, the default name fills the parentheses.
				result = string.Format("{0}:{1}.{2}({3})", GetDocumentTypeString(frameInfo.UnitType), owner,
					name, sqlRoutineDebugContext.ConnectionSupport.DataConnection?.Name
						?? sqlRoutineDebugContext.ConnectionSupport.GetDefaultName());
			}

			return result;
		}

		/// <summary>
		/// IConvertible is checked first, so strings, numbers and dates use their own ToString.
		/// Byte arrays become hex through MiscUtils, and null becomes an empty string.
		/// </summary>
		public static string ObjectToString(object obj)
		{
			IConvertible convertible = obj as IConvertible;
			if (convertible != null)
				return convertible.ToString();
			IFormattable formattable = obj as IFormattable;
			if (formattable != null)
				return formattable.ToString();
			byte[] binary = obj as byte[];
			if (binary != null)
				return MiscUtils.ToHexWithPrefix(binary);
			if (obj != null)
				return obj.ToString();
			return string.Empty;
		}

		public static IDataConnectionSupport GetConnectionSupport()
		{
			// The active debug session's connection wins. Outside a session the current connection
			// is used, and null is returned when there is none.
			DebugContext debugContext = ServiceManager.Debugger.DebugContext as DebugContext;
			if (debugContext != null)
				return debugContext.ConnectionSupport;
			return SytaTorUtils.GetCurrentConnection(true)?.ConnectionSupport;
		}

		public static IDocument OpenEditor(string moniker, Guid editorFactoryId)
		{
			IDataConnectionSupport connectionSupport = GetConnectionSupport();
			return DocumentUtils.OpenEditor(moniker, editorFactoryId, connectionSupport);
		}

		/// <summary>
		/// Returns null unless the document is a debuggable IDebugDocument with a "Code" view whose
		/// control is an ITextEditor.
		/// </summary>
		public static ITextEditor GetEditor(IDocument document)
		{
			ITextEditor editor = null;
			IDebugDocument sqlRoutineDebugDocument = document as IDebugDocument;
			if (sqlRoutineDebugDocument != null && sqlRoutineDebugDocument.Debuggable)
			{
				IDocumentView view = document.Views["Code"];
				if (view != null)
				{
					editor = (view.Control as ITextEditor);
				}
			}

			return editor;
		}
	}

	public class DocumentContext: IDocumentContext
	{
		#region Public properties
		/// <summary>
		/// Gets or sets a document for viewing.
		/// </summary>
		public string Document { get; set; }

		/// <summary>
		/// Gets the identifier of the editor factory for the document.
		/// </summary>
		public Guid EditorFactoryId { get; private set; }

		/// <summary>
		/// Gets or sets a source range.
		/// </summary>
		public Rectangle SourceRange { get; set; }

		/// <summary>
		/// Gets or sets a statement range.
		/// </summary>
		public Rectangle StatementRange { get; set; }

		#endregion
		/// <summary>
		/// Both ranges start as Rectangle.Empty until a caller sets them.
		/// </summary>
		public DocumentContext(string document, Guid editorFactoryId)
		{
			this.Document = document;
			this.EditorFactoryId = editorFactoryId;
			this.SourceRange = Rectangle.Empty;
			this.StatementRange = Rectangle.Empty;
		}
	}
}
