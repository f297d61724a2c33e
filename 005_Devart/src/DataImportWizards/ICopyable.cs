namespace DataImportWizards
{
	/// <summary>
	/// Options that copy their values onto another instance of their type.
	/// </summary>
	internal interface ICopyable
	{
		void CopyTo(object o);
	}
}
