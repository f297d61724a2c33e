using System.Collections.Generic;
using System.Linq;

using Devart.SytaTor.FindInvalidObjects.Models;
using Devart.SytaTor.UI;
using Devart.Shell;

namespace Devart.SytaTor.FindInvalidObjects.Actions
{
	/// <summary>
	/// Exports <see cref="InvalidObjectModel" /> collection to CSV file.
	/// </summary>
	public static class ExportToCsv
	{
		#region Exposed methods

		/// <summary>
		/// Exports the specified CSV file asynchronously.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="models">The models.</param>
		public static async System.Threading.Tasks.Task ExportAsync(
			string fileName,
			IEnumerable<InvalidObjectModel> models)
		{
			// An empty collection writes no file at all, so no empty CSV is created.
			if (models.Count() == 0)
			{
				return;
			}

			// This token source is never cancelled here, so the row handler below never cancels an
			// export.
			var cancellationTokenSource = new System.Threading.CancellationTokenSource();
			var token = cancellationTokenSource.Token;

			// The table is built on the worker thread, so models are enumerated there too.
			await
				System.Threading.Tasks.Task.Factory.StartNew(
					() => Export(token, fileName, CreateDataTableFrom(models)));

		}
		
		#endregion

		#region Other methods

		private static void Export(System.Threading.CancellationToken token, string fileName, System.Data.DataTable table)
		{
			SytaTor.DataExport.Csv.CsvExport export =
				new SytaTor.DataExport.Csv.CsvExport();

			export.DataSource = table;
			
			export.RowExporting += (sender, e) =>
				{
					// Rows are exported unless cancellation was requested; then the row is
					// cancelled.
					if (!token.IsCancellationRequested)
					{
						return;
					}

					e.Action = SytaTor.DataExport.RowExportAction.Cancel;
				};

			// FileMode.Create overwrites an existing file of the same name.
			using (System.IO.Stream stream = new System.IO.FileStream(fileName, System.IO.FileMode.Create))
			{
				export.Export(stream);
			}
		}

		#endregion

		private static System.Data.DataTable CreateDataTableFrom(IEnumerable<InvalidObjectModel> models)
		{
			System.Data.DataTable table = new System.Data.DataTable();
			table.Columns.Add("Type");
			table.Columns.Add("ObjectName");
			table.Columns.Add("InvalidReason");

			foreach (InvalidObjectModel model in models)
			{
				// Objects without errors are left out; an object writes a row per error, as the result list shows it.
				foreach (InvalidObjectError error in model.Errors)
				{
					System.Data.DataRow row = table.NewRow();
					table.Rows.Add(row);
					row[0] = model.Type;
					row[1] = model.FullName;
					row[2] = error.Message;
				}
			}
			return table;
		}
	}
}
