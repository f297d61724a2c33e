/*
 * Holds a format string (from the constructor's name argument) and a display Name, which ToString
 * returns.
 */
namespace Devart.SytaTor
{
	public class FormatInfo
	{
		public FormatInfo(string name, string displayName)
		{
			Format = name;
			Name = displayName;
		}

		public string Format { get; private set; }
		public string Name { get; private set; }

		public override string ToString()
		{
			return Name;
		}
	}
}
