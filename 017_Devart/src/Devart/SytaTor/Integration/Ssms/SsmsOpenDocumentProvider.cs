/*
 * Opens SQL Server Management Studio script windows, whether blank, filled with given text or
 * loaded from a file, and attaches a connection to them. Each path creates the window through the
 * script factory with its open mode set to OpenAsNew and restored afterwards. It then finds the
 * document again by its moniker and hands it a connection. Connection strings first pass through
 * PrepareConnectionString, which strips certain options before they reach the editor.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Devart.SytaTor;
using Devart.SytaTor.Integration;
using Devart.SytaTor.Integration.Interfaces;
using Devart.SytaTor.Integration.Interop;
using Devart.Shell;
using EnvDTE80;
using Microsoft.SqlServer.Management.UI.VSIntegration;
using Microsoft.SqlServer.Management.UI.VSIntegration.Editors;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using VSITEMID_CONST = Microsoft.VisualStudio.VSConstants;

namespace Devart.SytaTor.Integration.Ssms {
using ScriptType = Microsoft.SqlServer.Management.UI.VSIntegration.Editors.ScriptType;
class SsmsOpenDocumentProvider:IOpenDocumentProvider{
/// <summary>
/// Resolved through the package integration on every read; it is never cached.
/// </summary>
private DTE2 Dte{
get{
return ServiceManager.GetService < IPackageIntegration > ().GetService < DTE2 > ();
}
}
private IScriptFactory scriptFactory = null;
/// <summary>
/// Cached after the first successful lookup. If ServiceCache throws NullReferenceException, the
/// factory is read instead from the static Instance property of ScriptFactory in an already loaded
/// SQLEditors assembly. When that assembly isn't loaded, a MessageException is thrown.
/// </summary>
private IScriptFactory ScriptFactory{
get{
if (this.scriptFactory == null){
try{
this.scriptFactory = Microsoft.SqlServer.Management.UI.VSIntegration.ServiceCache.ScriptFactory;
}
catch (System.NullReferenceException){
var editorsAssembly = AppDomain.CurrentDomain.GetAssemblies().Where(val => "SQLEditors".Equals(val.GetName().Name)).FirstOrDefault();
if (editorsAssembly == null){
throw new MessageException("Unable to resolve IScriptFactory. Please, consider repairing your SQL Server Management Studio installation.");
}
this.scriptFactory = (IScriptFactory)(editorsAssembly.GetType("Microsoft.SqlServer.Management.UI.VSIntegration.Editors.ScriptFactory").GetProperty("Instance").GetValue(null, new object[0]));
}
}
return this.scriptFactory;
}
}
public Task < IDocument > OpenSqlDocumentAsync(IDbObject dbObject, string connection, Guid gg, string documentDatabase){
// Uses the text that GetAlterText returns when both of its arguments are null.
return this.OpenSqlDocumentAsync(dbObject.GetAlterText(null, null), connection, gg, documentDatabase);
}
public Task < IDocument > OpenSqlDocumentAsync(string documentText, string connection, Guid gg){
return this.OpenSqlDocumentAsync(documentText, connection, gg, null);
}
public Task < IDocument > OpenBlankDocumentAsync(string documentType, string connection, Guid gg, string documentDatabase){
var scriptType = this.GetScriptType(documentType);
return this.CreateBlankScriptAsync(scriptType, connection, documentDatabase);
}
public async Task < IDocument > OpenSqlDocumentAsync(string text, string connectionString, Guid gg, string documentDatabase){
// The blank script is created without a connection, so the text is inserted first. The document is
// then found again by the active window's FullName and connected, and the editor is scrolled to
// the start on both axes.
var document = await this.CreateBlankScriptAsync(ScriptType.SQL);
var activeDocument = this.Dte.ActiveDocument;
if (activeDocument != null){
(activeDocument.Selection as EnvDTE.TextSelection).Insert(text, 1);
}
var documentMoniker = this.Dte.ActiveDocument.FullName;
await this.ConnectDocumentAsync(documentMoniker, connectionString, documentDatabase);
var editor = ServiceManager.TextEditors.ActiveEditor;
if (editor != null){
editor.SetScrollPosition(true, 0);
editor.SetScrollPosition(false, 0);
}
return document;
}
public async Task < IDocument > OpenDocumentFromFileAsync(string filePath, string connectionString, Guid gg, string documentDatabase){
var factory = this.ScriptFactory;
// The mode is swapped only around the item add and is put back in finally, so a failed add still
// leaves the factory in its previous mode.
var previousMode = factory.OpenFileMode;
factory.OpenFileMode = OpenFileModeEnum.OpenAsNew;
try{
IVsProject project;
ServiceCache.VsExternalFilesManager.GetExternalFilesProject(out project);
var extension = System.IO.Path.GetExtension(filePath);
var itemName = System.IO.Path.GetFileNameWithoutExtension(filePath);
// Replaces itemName with a name, based on the file name, that is not yet used in the external
// files project.
project.GenerateUniqueItemName(VSITEMID_CONST.VSITEMID_ROOT, extension, itemName, out itemName);
var addResult = new VSADDRESULT[1];
project.AddItem(VSITEMID_CONST.VSITEMID_ROOT, VSADDITEMOPERATION.VSADDITEMOP_OPENFILE, itemName, 1, new[] {filePath}, IntPtr.Zero, addResult);
}
finally{
factory.OpenFileMode = previousMode;
}
// The file path itself serves as the moniker for finding the opened document.
var document = await this.ConnectDocumentAsync(filePath, connectionString, documentDatabase);
var editor = ServiceManager.TextEditors.ActiveEditor;
if (editor != null){
editor.SetScrollPosition(true, 0);
editor.SetScrollPosition(false, 0);
}
return document;
}
private ScriptType GetScriptType(string documentType){
// Matching ignores case, so ".SQL" gives SQL. An empty extension also gives SQL, and any other
// extension, such as ".txt", gives Blank.
switch (documentType.ToLowerInvariant()){
case "":
case ".sql":
return ScriptType.SQL;
case ".xml":
return ScriptType.XML;
default:
return ScriptType.Blank;
}
}
/// <summary>
/// Documents implementing ISupportConnection are connected directly; others go through a frame view
/// of their open window, and nothing is connected when no window is found. MissingMethodException
/// shows an error and TargetInvocationException is swallowed. In both cases the looked-up document,
/// possibly null, is still returned.
/// </summary>
private async Task < IDocument > ConnectDocumentAsync(string documentMoniker, string connectionString, string documentDatabase){
IDocument document = null;
try{
document = ServiceManager.Documents.FindDocument(documentMoniker);
var supportConnection = document as ISupportConnection;
if (supportConnection != null){
await supportConnection.SetConnection(SsmsOpenDocumentProvider.PrepareConnectionString(connectionString), documentDatabase);
}
else{
var frameView = this.GetWindowFrameView(document, documentMoniker);
if (frameView != null){
await frameView.SetConnectionAsync(SsmsOpenDocumentProvider.PrepareConnectionString(connectionString), documentDatabase);
}
}
}
catch (MissingMethodException){
ServiceManager.Messages.ShowError(ServiceManager.MainWindow, "An error occurred while opening the document. In order to resolve this, please upgrade Microsoft Management Studio.\r\n              You can view details at https://connect.microsoft.com/SQLServer/feedback/details/2925257");
}
catch (TargetInvocationException){
}
return document;
}
private IWindowFrameView GetWindowFrameView(IDocument document, string documentMoniker){
IPackageIntegration packageIntegration = ServiceManager.GetService < IPackageIntegration > ();
IWindowFrameView frameView = null;
IVsUIHierarchy hierarchy;
uint itemId;
IVsWindowFrame windowFrame;
VsShellUtilities.IsDocumentOpen((System.IServiceProvider)packageIntegration, documentMoniker, Guid.Empty, out hierarchy, out itemId, out windowFrame);
// windowFrame is null when the document has no open window, and then null is returned.
if (windowFrame != null){
frameView = new SsmsWindowFrameView(windowFrame, document);
}
return frameView;
}
private async Task < IDocument > CreateBlankScriptAsync(ScriptType type, string connectionString = null, string documentDatabase = null){
var factory = this.ScriptFactory;
var previousMode = factory.OpenFileMode;
factory.OpenFileMode = OpenFileModeEnum.OpenAsNew;
try{
try{
// The listed failures, one of them matched only by its type name InvalidMEFCacheException, are
// rewrapped as MessageException with the original as inner exception; other exceptions propagate
// unchanged.
factory.CreateNewBlankScript(type);
}
catch (System.Runtime.InteropServices.COMException comException) when (comException.ErrorCode == -2147286960){
throw new MessageException(comException.Message, comException);
}
catch (System.InvalidCastException castException){
throw new MessageException(castException.Message, castException);
}
catch (TargetInvocationException invocationException){
throw new MessageException(invocationException.Message, invocationException);
}
catch (Exception cacheException) when (cacheException.GetType().Name.Equals("InvalidMEFCacheException")){
throw new MessageException(cacheException.Message, cacheException);
}
}
finally{
factory.OpenFileMode = previousMode;
}
var documentMoniker = this.Dte.ActiveDocument.FullName;
// Only SQL scripts with a non-null connection string are connected; any other script is just
// looked up by the new window's moniker.
if (type == ScriptType.SQL && connectionString != null){
return await this.ConnectDocumentAsync(documentMoniker, connectionString, documentDatabase);
}
else{
return ServiceManager.Documents.FindDocument(documentMoniker);
}
}
public static string PrepareConnectionString(string connectionString){
// Null or empty strings come back unchanged, as do strings the builder rejects with
// InvalidOperationException or NotSupportedException.
if (string.IsNullOrEmpty(connectionString)){
return connectionString;
}
Devart.Data.SqlServer.SqlConnectionStringBuilder builder;
try{
builder = new Devart.Data.SqlServer.SqlConnectionStringBuilder(connectionString);
// Pool sizes are dropped only when pooling is on, and each flag option only when it is set.
// Default Command Timeout is removed in every case before the string is rebuilt.
if (builder.Pooling){
builder.Remove("Min Pool Size");
builder.Remove("Max Pool Size");
}
if (builder.TransactionScopeLocal){
builder.Remove("Transaction Scope Local");
}
if (builder.ValidateConnection){
builder.Remove("Validate Connection");
}
if (!string.IsNullOrEmpty(builder.InitializationCommand)){
builder.Remove("Initialization Command");
}
builder.Remove("Default Command Timeout");
}
catch (InvalidOperationException){
return connectionString;
}
catch (NotSupportedException){
return connectionString;
}
return builder.ToString();
}
}
}
