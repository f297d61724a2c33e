using Devart.Shell;

namespace DataImportWizards
{
	/// <summary>
	/// What each mapping page (the grid of ColumnMappingControl, the text ranges of TextMappingPage) gives the mapping
	/// control: its preview and the loader that reads it, and how a mapping shows in that preview.
	/// </summary>
	internal abstract partial class DataImportMappingControl
	{
		protected abstract void CreatePreview(System.Windows.Forms.Control parent);

		protected abstract BackgroundTask CreatePreviewLoader();

		/// <summary>Drops the mappings of source columns that the loaded preview no longer has.</summary>
		protected abstract void ValidateMapping();

		protected abstract void UpdatePreview();

		protected abstract void UpdatePreviewSelection();

		/// <summary>Shows a target row's source column (-1: none) in the preview and the grid.</summary>
		protected abstract void UpdateMappingView(int sourceIndex, int targetIndex);

		/// <summary>Maps the chosen source to the focused target row (the grid page maps through its cells' editor).</summary>
		protected virtual void MapColumn()
		{
		}

		protected virtual void UnmapColumn()
		{
		}
	}
}
