/*
 * Creates a workbook package on the given stream and fills its extended file properties from this
 * assembly's company and title attributes. It then hands the package to an ExcelWorkbook. Close
 * shuts the workbook before the package, and Dispose releases the package at most once.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.ExtendedProperties;
using DocumentFormat.OpenXml.Packaging;
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Devart.SytaTor.DataExport.Excel2007
{
	internal class Excel2007Document : IDisposable
	{
		public Excel2007Document(Stream fileStream)
		{
			this.document = SpreadsheetDocument.Create(fileStream, SpreadsheetDocumentType.Workbook);

			var extendedFilesPropertiesPart = this.document.AddExtendedFilePropertiesPart();
			extendedFilesPropertiesPart.Properties = new Properties();
			// Company and Application are added only when the matching attribute exists, so either
			// may be absent from the file.
			var attributes = GetType().Assembly.GetCustomAttributes(false);

			var company = attributes.FirstOrDefault(o => o is AssemblyCompanyAttribute) as AssemblyCompanyAttribute;
			if (company != null)
				extendedFilesPropertiesPart.Properties.AppendChild(new Company(company.Company));

			var title = attributes.FirstOrDefault(o => o is AssemblyTitleAttribute) as AssemblyTitleAttribute;
			if (title != null)
				extendedFilesPropertiesPart.Properties.AppendChild(new Application(title.Title));

			Workbook = new ExcelWorkbook(this.document);
		}

		public void Close()
		{
			Workbook.Close();
			document.Close();
		}

		public void Dispose()
		{
			if (document != null)
			{
				document.Dispose();
				// Clearing the field makes a second Dispose call do nothing.
				document = null;
			}
		}

		public ExcelWorkbook Workbook { get; private set; }

		SpreadsheetDocument document;
	}
}
