namespace Crownwood.DotNetMagic.Common 
{
	/// <summary>
	/// Item state is used to decide how to render an item.
	/// </summary>
	public enum ItemState
	{ 
		/// <summary>The item is just sitting there being normal.</summary>
		Normal,
		/// <summary>The mouse is over the item.</summary>
		HotTrack,
		/// <summary>The mouse is down on the item.</summary>
		Pressed,
		/// <summary>The item is down and remains down until a toggle pops it up.</summary>
		Open
	}
}
