namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>
	/// Identifies the granularity of vertical scrolling.
	/// </summary>
	public enum VerticalGranularity
	{				
		/// <summary>Use a pixel base offset.</summary>
		Pixel,								
		/// <summary>Jump nodes at a time.</summary>
		Node					
	}
}
