namespace Crownwood.DotNetMagic.Common
{
	/// <summary>
	/// Provide the delegates for performing actions that occur during a notification event related to a collection.
	/// </summary>
    public delegate void CollectionChange(int index, object value);

	/// <summary>
	/// Provide the delegates for performing actions that occur during a notification event related to a collection.
	/// </summary>
    public delegate void CollectionClear();
}
