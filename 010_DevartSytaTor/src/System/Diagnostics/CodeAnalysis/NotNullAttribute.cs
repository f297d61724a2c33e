namespace System.Diagnostics.CodeAnalysis
{
	/// <summary>
	/// The [NotNull] annotation the debugger's files put on values that are never null (the .NET
	/// Framework 4.8 declares none the files can see).
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	internal sealed class NotNullAttribute : Attribute
	{
	}
}
