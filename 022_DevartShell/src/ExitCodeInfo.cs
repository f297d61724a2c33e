namespace Devart.Shell
{
	/// <summary>
	/// Exit code information
	/// </summary>
	public struct ExitCodeInfo
	{
		/// <summary>
		/// Creates information about exit code
		/// </summary>
		/// <param name="code">Return code value</param>
		/// <param name="description">Description</param>
		public ExitCodeInfo(int code, string description)
		{
			// This is a struct, so default(ExitCodeInfo) has Code 0 and a null Description.
			Code = code;
			Description = description;
		}

		/// <summary>
		/// Return code value
		/// </summary>
		public int Code { get; private set; }

		/// <summary>
		/// Return code description
		/// </summary>
		public string Description { get; private set; }
	}
}
