namespace WildcardNodes
{
	/// <summary>
	/// The status bits of a wildcard component.
	/// </summary>
	internal sealed partial class WildcardElement
	{
		private enum WildcardFlags
		{
			// The wildcard stands for any namespace other than the schema's target namespace (##other).
			Other = 1
		}
	}
}
