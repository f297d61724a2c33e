/*
 * Checks template options with an ITemplateValidator that reports problems to a
 * TemplateErrorProvider. The array overload returns the collected errors, and the string overload
 * turns them into one message with one line per error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace Devart.SytaTor.DbObjectModels.Controllers.Crud
{
	internal static class OptionsController
	{
		public static bool IsValidOptions(TemplateOptions options, ITemplateValidator templateValidator, out string errorMessage)
		{
			TemplateErrorInfo[] array;
			if (OptionsController.IsValidOptions(options, templateValidator, out array))
			{
				errorMessage = null;
				return true;
			}
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < array.Length; i++)
			{
				TemplateErrorInfo templateErrorInfo = array[i];
				if (templateErrorInfo.HasPosition)
				{
					// Example: "Error on Name. Bad token. Line: 3 Column: 7", followed by a
					// newline.
					stringBuilder.AppendFormat("Error on {0}. {1}. Line: {2} Column: {3}", new object[]
					{
						templateErrorInfo.TemplateName,
						templateErrorInfo.Message,
						templateErrorInfo.LinePosition,
						templateErrorInfo.ColumnPosition
					}).AppendLine();
				}
				else
				{
					stringBuilder.AppendFormat("Error on {0}. {1}.", templateErrorInfo.TemplateName, templateErrorInfo.Message).AppendLine();
				}
			}
			// Drops the newline appended after the last entry, so the message does not end in a
			// blank line.
			stringBuilder.Remove(stringBuilder.Length - Environment.NewLine.Length, Environment.NewLine.Length);
			errorMessage = stringBuilder.ToString();
			return false;
		}

		public static bool IsValidOptions(TemplateOptions options, ITemplateValidator templateValidator, out TemplateErrorInfo[] errorInfo)
		{
			// A new provider for each call keeps errors from earlier validations out of the
			// result.
			TemplateErrorProvider visualStudioErrorListener = new TemplateErrorProvider();
			if (templateValidator.Validate(options, visualStudioErrorListener))
			{
				errorInfo = null;
				return true;
			}
			errorInfo = visualStudioErrorListener.Errors.ToArray<TemplateErrorInfo>();
			return false;
		}
	}
}
