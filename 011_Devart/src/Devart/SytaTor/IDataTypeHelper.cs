namespace Devart.SytaTor
{
	/// <summary>
	/// The data types of a provider (its container resolves it): whether a type is the server's own, whether it
	/// belongs to any of the named categories ("TextAssignedCategory", "ClrCategory" ...), and a value written as a
	/// literal of the type.
	/// </summary>
	public interface IDataTypeHelper
	{
		bool IsSystemType(string typeName);

		bool IsInCategory(string typeName, params string[] categories);

		string FormatTypeValue(object provider, string typeName, string value);
	}
}
