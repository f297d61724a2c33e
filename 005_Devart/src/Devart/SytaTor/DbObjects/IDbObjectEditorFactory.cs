using System.Windows.Forms;

namespace Devart.SytaTor.DbObjects
{
	/// <summary>How an object's editor dialog opens: for a new object, to edit one, or to show one.</summary>
	public enum EditorFormMode
	{
		CreatingNew,
		Editing,
		ReadOnly,
	}

	/// <summary>An editor dialog of a database object (the import's mapping page opens one for a target column).</summary>
	public interface IDbObjectEditorForm
	{
		void Initialize(EditorFormMode mode, IDbObject dbObject, IDbObject owner);

		DialogResult ShowDialog();
	}

	/// <summary>
	/// Makes a provider's editor dialogs, by object type and its owner's type; a provider registers it in its container.
	/// </summary>
	public interface IDbObjectEditorFactory
	{
		IDbObjectEditorForm CreateEditorForm(string objectType, string ownerType);
	}
}
