using System;
using System.ComponentModel.Composition;

namespace Devart.Shell
{
	/// <summary>
	/// Marks a class as a provider of IDE command line parameters. 
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	[MetadataAttribute]
	public class CommandLineProviderAttribute : ExportAttribute
	{
		private string name;
		private string feature;

		/// <summary>
		/// Initializes a new instance of the <see cref="CommandLineProviderAttribute"/> class.
		/// </summary>
		/// <param name="optionName">The option string.</param>
		public CommandLineProviderAttribute(string optionName)
			: base(typeof(ICommandLineProvider))
		{
			this.Name = optionName;
		}

		/// <summary>
		/// Gets the name of the command line option.
		/// </summary>
		public string Name
		{
			get { return name; }
			private set { name = value; }
		}

		/// <summary>
		/// Gets or sets the feature.
		/// </summary>
		public string Feature
		{
			get { return feature; }
			set { feature = value; }
		}
	}
}
