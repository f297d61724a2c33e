/*
 * Shared constants: GUID strings for package, editor, command set, pages and tool window, plus
 * command bar and menu names, edition names and GUIDs, and integer command, icon, image, bitmap
 * and clipboard ids. Only the two static Guid fields hold computed values. Every other member is a
 * compile-time constant, which C# copies into each caller's code.
 */
using Devart.Shell;

namespace App.Config
{
	internal class ProductConstants
	{
		/// <summary>
		/// These GUID strings carry no braces, while the edition GUID texts below do; callers get
		/// the text exactly as written, so keep that form when replacing a value.
		/// </summary>
		public const string PackageGuid = "CD02AD75-D0B6-4f1a-856B-615465511FE9";
		public const string EditorFactoryGuid = "6F6CD163-DC10-4E40-A2E1-E26C70C535DE";
		public const string CommandSetGuid = "BA160B20-34BB-4627-9A1D-2411BB7B29CB";
		public const string SettingsPageGuid = "945EEAF6-6166-4079-A1C1-264C4A6F8078";
		public const string ToolWindowGuid = "6008FAE1-84CC-4324-8028-A6ED2A28A1C5";
		public const string HighlightLayerName = "DevartHighlightLayer";
		public const string OptionsPageGuid = "89980593-AB0F-444E-945F-1C20F5603D4D";
		public const string SqlCompleteName = "SqlComplete";
		public const string SqlCompleteBarName = "BarNameSqlCompleteBar";
		public const string SqlCompletePopupName = "CmdNameSqlCompletePopup";
		public const string QueryResultPopupName = "CmdBarSqlCompleteQueryResultPopup";
		public const string GenerateScriptAsPopupName = "CmdBarSqlCompleteQueryResultGenerateScriptAsPopup";
		public const string CopyColumnsPopupName = "CmdBarSqlCompleteQueryResultCopyColumnsPopup";
		public const string TraceMenuName = "CmdBarMenuTrace";
		public const string WindowMenuPopupName = "CmdBarWindowMenuPopup";
		public const string TabsColorName = "CmdBarTabsColor";
		public const string RecentTabsName = "CmdBarRecentTabs";
		public const string RecentTabsTopMenuName = "CmdBarRecentTabsTopMenu";
		public const string StandardGuidText = "{52692960-56BC-4989-B5D3-94C47A513E8D}";
		public const string ProfessionalGuidText = "{9B4D11B1-130A-4852-94E1-C147491101F6}";
		public const string EnterpriseGuidText = "{09E21035-245E-4FFE-AE74-105773C29CC7}";
		/// <summary>
		/// Parsed once, when a static field of the class is first read. Malformed text makes the
		/// type initializer throw, and every later read of these static fields then fails too.
		/// </summary>
		public static readonly System.Guid StandardGuid = new System.Guid(ProductConstants.StandardGuidText);
		/// <summary>
		/// Parsed from its own literal, not from ProfessionalGuidText, so editing one of the two
		/// leaves the other unchanged.
		/// </summary>
		public static readonly System.Guid ProfessionalGuid = new System.Guid("{316F4DE6-3CA4-4f0d-B003-962D28F65238}");
		/// <summary>
		/// Each id's value matches the number spelled in its name, so changing a value also needs a
		/// renamed constant to stay readable.
		/// </summary>
		public const int CmdIdNine = 9;
		public const int CmdIdTen = 10;
		public const int CmdIdEleven = 11;
		public const int CmdIdTwelve = 12;
		public const int CmdIdFourteen = 14;
		public const int CmdIdFifteen = 15;
		public const int CmdIdSixteen = 16;
		public const int IconIdNine = 9;
		public const int IconIdTen = 10;
		public const int IconIdEleven = 11;
		public const int IconIdTwelve = 12;
		public const int IconIdThirteen = 13;
		public const int IconIdFourteen = 14;
		public const int ImageIdEighteen = 18;
		public const int ImageIdNineteen = 19;
		public const int ImageIdTwenty = 20;
		public const int BitmapIdOne = 1;
		public const int BitmapIdThree = 3;
		public const int BitmapIdFour = 4;
		public const int ImageIdSeventy = 70;
		public const int ImageIdFiftyOne = 51;
		public const int ImageIdFiftyTwo = 52;
		public const int ClipboardFormatId = 25858;
		public const int ClipboardFormatAltId = 1540;
		public const string StandardEditionName = "Standard";
		public const string ProfessionalEditionName = "Professional";
		public const string EnterpriseEditionName = "Enterprise";
	}
}
