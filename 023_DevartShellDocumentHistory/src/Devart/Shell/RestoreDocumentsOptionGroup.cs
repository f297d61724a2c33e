namespace Devart.Shell
{
	using Common.OptionGroup;

	/// <summary>
	/// Specifies a restore document option group.
	/// </summary>
	[OptionGroup(Name = "RestoreDocuments", Feature = "DocumentHistory")]
	public class RestoreDocumentsOptionGroup : SimpleOptionGroup
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RestoreDocumentsOptionGroup"/> class.
		/// </summary>
		public RestoreDocumentsOptionGroup()
		{
			// The option keys here are the names the history service reads under the
			// "RestoreDocuments" group; renaming one breaks those lookups.
			AddOption("RestoreOpenDocuments", true);
			AddOption("ActivateLastActiveWindow", true);
			AddOption("AutoSaveInterval", 1);
			AddOption("RestorableFileTypes", @"xml|txt");
		}

		#region Overrides of SimpleOptionGroup

		/// <summary>
		/// Setup the option group with defaults.
		/// </summary>
		public override void SetDefaults()
		{
			base.SetDefaults();
			// Re-applies the default for restoring open documents after the base reset, so a reset
			// always turns restoring back on.
			SetValue("RestoreOpenDocuments", true);
		}

		#endregion
	}
}
