using System;

namespace Devart.Shell
{

	/// <summary>
	/// Creates shell toolwindow IDs.
	/// </summary>
	public class ShellToolWindows
	{
		/// <summary>
		/// Contains web browser ID.
		/// </summary>
		public const string WebBrowserId = "FB9DF662-4FB4-4596-A929-2DE2201106A1";

		/// <summary>
		/// Contains web browser ID.
		/// </summary>
		public static readonly Guid WebBrowser = new Guid("FB9DF662-4FB4-4596-A929-2DE2201106A1");

		/// <summary>
		/// Contains project manager ID.
		/// </summary>
		public const string ProjectManagerString = "{3AE79031-E1BC-11D0-8F78-00A0C9110057}";

		/// <summary>
		/// Contains project manager ID.
		/// </summary>
		public static readonly Guid ProjectManager = new Guid("{3AE79031-E1BC-11D0-8F78-00A0C9110057}");

		/// <summary>
		/// Contains object view ID.
		/// </summary>
		public static readonly Guid ObjectView = new Guid("{D08E2AFE-44CE-4F20-85EB-139366571570}");
    
    /// <summary>
		/// Contains output ID.
		/// </summary>
    public const string OutputId = "34E76E81-EE4A-11D0-AE2E-00A0C90FFFC3"; 
    
    /// <summary>
		/// Contains output ID.
		/// </summary>
    public static readonly Guid Output = new Guid(OutputId);
    
    /// <summary>
		/// Contains property browser ID.
		/// </summary>
    public const string PropertyBrowserId = "EEFA5220-E298-11D0-8F78-00A0C9110057";
    
    /// <summary>
		/// Contains property browser ID.
		/// </summary>
    public static readonly Guid PropertyBrowser = new Guid(PropertyBrowserId);      
    
    /// <summary>
		/// Contains error list ID.
		/// </summary>
    public const string ErrorListId = "D78612C7-9962-4B83-95D9-268046DAD23A";  
     
    /// <summary>
		/// Contains error list ID.
		/// </summary>
    public static readonly Guid ErrorList = new Guid(ErrorListId);
    
    /// <summary>
		/// Contains find/replace ID.
		/// </summary>
    public const string FindReplaceId = "6B756468-B215-4468-8EEC-53A50F1E4FED";  
     
    /// <summary>
		/// Contains find/replace ID.
		/// </summary>
    public static readonly Guid FindReplace = new Guid(FindReplaceId);
    
		/// <summary>
		/// Contains find results ID.
		/// </summary>
		public const string FindResultsId = "EE938E4B-A05F-41CE-AA85-35B9636AD8C5";

		/// <summary>
		/// Contains find results ID.
		/// </summary>
		public static readonly Guid FindResults = new Guid(FindResultsId);

		/// <summary>
		/// Contains document session id.
		/// </summary>
		public const string DocumentSessionId = "4307087B-0DE9-4AC0-8497-06A6A6D34BBE";

		/// <summary>
		/// Contains document session id.
		/// </summary>
		public static readonly Guid DocumentSession = new Guid(DocumentSessionId);
	}
}
