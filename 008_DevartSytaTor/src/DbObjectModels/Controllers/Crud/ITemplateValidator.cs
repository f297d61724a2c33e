/*
 * Declares a validator that checks template options and reports problems to an error provider,
 * which adds a readable list of TemplateErrorInfo entries to the StringTemplate error listener.
 */
using System.Collections.Generic;
using Antlr4.StringTemplate;


namespace Devart.SytaTor.DbObjectModels.Controllers.Crud
{
	public interface ITemplateValidator
	{
		bool Validate(TemplateOptions options, ITemplateErrorProvider templateErrorProvider);
	}
	public interface ITemplateErrorProvider
		: ITemplateErrorListener
	{
		IEnumerable<TemplateErrorInfo> Errors { get; }
		void TemplateError(TemplateErrorInfo msg);
	}
}
