/*
 * Extends IError with a settable HTML form of the error description.
 */
namespace Devart.Shell
{
    public interface IHtmlError : IError
    {
        string HtmlDescription { get; set; }
    }
}
