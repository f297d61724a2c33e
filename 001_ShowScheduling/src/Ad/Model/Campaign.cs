namespace Devart.SytaTor.Ad.Model
{
	/// <summary>
	/// An ad campaign as far as show scheduling needs it: its name.
	/// </summary>
	public class Campaign
	{
		public string Name { get; set; }
	}
}
