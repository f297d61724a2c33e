/*
 * Opens SQL Server Management Studio editor tabs for script text, blank documents and files, and
 * binds each one to a connection. Blank scripts come from the SSMS script factory, which is
 * fetched by reflection from the editors assembly in the install directory. Its OpenFileMode is
 * switched to tab mode for the call and then restored. After a tab opens, the active document's
 * path is used to look up the host's IDocument. The connection string is stripped of keywords SSMS
 * does not accept, then applied through the document's ISupportConnection or through a view
 * wrapped around its shell window frame.
 */
using System;
using System.Data.Common;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Devart.Data.SqlServer;
using Devart.SytaTor;
using Devart.SytaTor.Integration;
using Devart.SytaTor.Integration.Interfaces;
using Devart.SytaTor.Integration.Interop;
using Devart.SytaTor.Common.SqlServer.Common;
using Devart.SytaTor.Common.SqlServer.SqlDom;
using Devart.Shell;
using Microsoft.SqlServer.Management.UI.VSIntegration;
using Microsoft.SqlServer.Management.UI.VSIntegration.Editors;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System.Reflection;
using System.Text;
using Devart.Shell.Common;
using Devart.Common;

namespace SsmsDocumentIntegration
{
    class SqlDocumentOpener : IOpenDocumentProvider
    {
        /// <summary>
        /// Resolved through the service manager on every access rather than cached; the code below
        /// relies on its ActiveDocument being the tab that was just opened.
        /// </summary>
        EnvDTE80.DTE2 DTE
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ServiceManager.GetService<IIntegratedServiceProvider>().GetService<EnvDTE80.DTE2>();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<IDocument> OpenSqlDocumentAsync(IDbObject objectToBeScripted, string connectionString,
            Guid translationMode, string documentDatabase)
        {
            // GetAlterText is called with null for both arguments to turn the object into script
            // text, which is then opened like any other text.
            return OpenSqlDocumentAsync(objectToBeScripted.GetAlterText(null, null), connectionString, translationMode, documentDatabase);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<IDocument> OpenSqlDocumentAsync(string text, string connectionString, Guid translationMode)
        {
            return OpenSqlDocumentAsync(text, connectionString, translationMode, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<IDocument> OpenBlankDocumentAsync(string extension, string connectionString, Guid translationMode, string documentDatabase)
        {
            // translationMode is not used on this path. The extension picks the SSMS script kind:
            // for example ".SQL" lowercases to SQL_Blank and ".txt" falls through to Attach.
            return OpenBlankDocumentAsync(ConvertExtentionToSsmsScriptType(extension), connectionString, documentDatabase);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<IDocument> OpenSqlDocumentAsync(string text, string connectionString, Guid translationMode, string documentDatabase)
        {
            // No connection string is passed, so the blank script opens unconnected; the
            // connection is applied below, after the text has been inserted.
            IDocument document = await OpenBlankDocumentAsync(ScriptType.SQL_Blank);

            EnvDTE.Document activeDocument = DTE.ActiveDocument;
            // Inserts the text at the new tab's selection and collapses the caret to the end of
            // the inserted text.
            if (activeDocument != null)
            {
                (activeDocument.Selection as EnvDTE.TextSelection).Insert(text, (int)EnvDTE.vsInsertFlags.vsInsertFlagsCollapseToEnd);
            }
            
            // The full path of the active tab is the moniker used to find both the document and
            // its window frame.
            string path = DTE.ActiveDocument.FullName;
            await SetSsmsConnectionAsync(path,connectionString, documentDatabase);
            var ActiveEditor = ServiceManager.TextEditors.ActiveEditor;
            if (ActiveEditor != null)
            {
                // Scrolls both axes back to zero so the view shows the start of the script rather
                // than wherever the insertion left it.
                ActiveEditor.SetScrollPosition(true,0);
                ActiveEditor.SetScrollPosition(false, 0);
            }
            return document;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<IDocument> OpenDocumentFromFileAsync(string filePath, string connectionString, Guid translationMode, string documentDatabase)
        {
            var ssmsScriptFactory = ServiceCache.ScriptFactory;

            // The previous mode is saved so the finally block can restore it even if adding the
            // file throws.
            var currentOpenFileMode = ssmsScriptFactory.OpenFileMode;
            ssmsScriptFactory.OpenFileMode = OpenFileModeEnum.ShowFileInTab;

            try
            {
                IVsProject vsProject;
                // Files are opened by adding them as items to the shell's external files project,
                // not through the script factory.
                ServiceCache.VsExternalFilesManager.GetExternalFilesProject(out vsProject); //-V3010
                var extension = System.IO.Path.GetExtension(filePath);
                var title = System.IO.Path.GetFileNameWithoutExtension(filePath);
                // Builds a unique item title from the file name and extension; the title variable
                // is overwritten with the generated name.
                vsProject.GenerateUniqueItemName((uint)VSITEMID_CONST.VSITEMID_ROOT, extension, title, out title);
                VSADDRESULT[] result = new VSADDRESULT[1];
                // VSADDITEMOP_OPENFILE with a count of one opens the existing file at filePath in
                // a tab; the single-entry array receives the add result.
                vsProject.AddItem((uint)VSITEMID_CONST.VSITEMID_ROOT, VSADDITEMOPERATION.VSADDITEMOP_OPENFILE, 
                    title, 1, new string[]{filePath}, IntPtr.Zero, result);
            }
            finally
            {
                ssmsScriptFactory.OpenFileMode = currentOpenFileMode;
            }

            // The moniker here is the original file path, not the generated title.
            var document = await SetSsmsConnectionAsync(filePath, connectionString, documentDatabase);
            var activeEditor = ServiceManager.TextEditors.ActiveEditor;
            if (activeEditor != null)
            {
                activeEditor.SetScrollPosition(true,0);
                activeEditor.SetScrollPosition(false, 0);
            }
            return document;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        ScriptType ConvertExtentionToSsmsScriptType(string extension)
        {
            // The comparison ignores case. An empty extension counts as SQL, and anything other
            // than .sql or .xml opens as an attached file.
            switch (extension.ToLowerInvariant())
            {
                case "":
                case ".sql":
                    return ScriptType.SQL_Blank;
                case ".xml":
                    return ScriptType.XML_Blank;
                default:
                    return ScriptType.Attach;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        async Task<IDocument> SetSsmsConnectionAsync(string documentMoniker, string connectionString, string documentDatabase)
        {
            // Stays null if the lookup fails. Whatever document was found is returned even when
            // connecting fails below.
            IDocument document = null;
            try
            {
                // A document whose host object supports connections is connected directly;
                // otherwise the shell window frame for the moniker is wrapped and used instead.
                document = ServiceManager.Documents.FindDocument(documentMoniker);
                ISupportConnection supportConnection = document as ISupportConnection;

                if (supportConnection != null)
                {
                    await supportConnection.SetConnection(
                        NormalizeConnectionString(connectionString),
                        documentDatabase);
                }
                else
                {
                    IWindowFrameView windowFrameView = GetWindowFrameView(document, documentMoniker);
                    if (windowFrameView != null)
                    {
                        await windowFrameView.SetConnectionAsync(
                            NormalizeConnectionString(connectionString),
                            documentDatabase);
                    }
                }
            }
            catch(System.MissingMethodException)
            {
                // A missing-method failure raised while connecting is shown to the user as an
                // error message rather than rethrown, and the document found so far is still
                // returned.
                ServiceManager.Messages.ShowError(ServiceManager.MainWindow, "An error occurred while opening the document. In order to resolve this, please upgrade Microsoft Management Studio.\r\n" +
              "              You can view details at https://connect.microsoft.com/SQLServer/feedback/details/2925257");
            } catch(System.Reflection.TargetInvocationException)
            {
            }
            
            return document;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IWindowFrameView GetWindowFrameView(IDocument document, string documentMoniker)
        {
            var provider = ServiceManager.GetService<IIntegratedServiceProvider>();

            IWindowFrameView windowFrameView = null;
            IVsUIHierarchy vsUIHierarchy;
            uint vsUIItemID;
            IVsWindowFrame vsWindowFrame;
            // Looks up the moniker among open shell documents, passing an empty logical view GUID;
            // only the window frame out value is used.
            VsShellUtilities.IsDocumentOpen((System.IServiceProvider)provider,
                documentMoniker, Guid.Empty, out vsUIHierarchy,
                out vsUIItemID, out vsWindowFrame);
            if (vsWindowFrame != null)
            {
                // The view pairs the frame with the document, which may be null if FindDocument
                // did not find it.
                windowFrameView = new SsmsWindowFrameView(vsWindowFrame, document);
            }
            return windowFrameView;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        async Task<IDocument> OpenBlankDocumentAsync(ScriptType type, string connectionString = null, string documentDatabase = null)
        {
            // The factory is fetched again by reflection on every call; any failure in that lookup
            // surfaces as an ArgumentException.
            var ssmsScriptFactory = GetScriptFactory();

            var currentOpenFileMode = ssmsScriptFactory.OpenFileMode;
            ssmsScriptFactory.OpenFileMode = OpenFileModeEnum.ShowFileInTab;
            try
            {
                // The new blank script becomes the active document, which the path lookup below
                // depends on.
                ssmsScriptFactory.CreateNewBlankScript(type);
            }
            catch(Exception ex) when(ex.GetType().Name.Equals("InvalidMEFCacheException"))
            {
                // An exception whose type is named InvalidMEFCacheException is matched by name
                // alone and rethrown as a MessageException that carries only its message. Other
                // exceptions pass through after the finally block restores the mode.
                throw new MessageException(ex.Message);
            }
            finally
            {
                ssmsScriptFactory.OpenFileMode = currentOpenFileMode;
            }
            string path = DTE.ActiveDocument.FullName;
            // Only SQL blank scripts that have a connection string are connected here.
            // OpenSqlDocumentAsync passes none, so it connects the document itself after inserting
            // the text.
            if(type == ScriptType.SQL_Blank && connectionString != null)
            {
                return await SetSsmsConnectionAsync(path, connectionString, documentDatabase);
            }
            else
            {
                return ServiceManager.Documents.FindDocument(path);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IScriptFactory GetScriptFactory()
        {
            Assembly a = null;
            try
            {
                // The editors assembly is loaded from a fixed relative path under the SSMS install
                // directory.
                a = Assembly.LoadFrom(
                    SsmsInformation.InstallDirectory + @"\extensions\application\sqleditors.dll");
            }
            catch (Exception ex)
            {
                // When loading fails, a diagnostic report is built that lists which expected
                // directories and files are missing. It is thrown with the original error as the
                // inner exception.
                var sb = new StringBuilder("InstallDirectory: " + SsmsInformation.InstallDirectory + "\n");
                string path = SsmsInformation.InstallDirectory + @"\extensions";
                // Checks default folders named 110, 120, 130 and 140 under a fixed Program Files
                // path.
                for (int i = 110; i <= 140; i += 10)
                {
                    if (!System.IO.Directory.Exists(
                        String.Format(@"C:\Program Files (x86)\Microsoft SQL Server\{0}\Tools\Binn\ManagementStudio", i)))
                    {
                        sb.AppendLine(String.Format("Default directory SSMS({0}) not found.", i));
                    }
                }
                if (!System.IO.Directory.Exists(@"C:\Program Files(x86)\Microsoft SQL Server Management Studio 18\Common7\IDE"))
                {
                    sb.AppendLine("Default directory SSMS(18) not found.");
                }
                if (!System.IO.Directory.Exists(path))
                {
                    sb.AppendLine("Directory not found. Path: " + path);
                }
                // path is extended in place, so these checks walk down through extensions, then
                // application, then the dll itself.
                if (!System.IO.Directory.Exists(path += @"\application"))
                {
                    sb.AppendLine("Directory not found. Path: " + path);
                }
                if (!System.IO.File.Exists(path += @"\sqleditors.dll"))
                {
                    sb.AppendLine("File not found. Path: " + path);
                }
                throw new ArgumentException("Assembly load from exeption." + sb.ToString(), ex);
            }
            Type t = null;
            try
            {
                // The factory type and its static Instance property are reached by name, and each
                // step wraps its failure in an ArgumentException that names the step.
                t = a.GetType(
                    "Microsoft.SqlServer.Management.UI.VSIntegration.Editors.ScriptFactory");
            }
            catch (Exception ex)
            {
                throw new ArgumentException("Assembly get type exeption", ex);
            }
            PropertyInfo pi = null;
            try
            {
                pi = t.GetProperty("Instance");
            }
            catch (Exception ex)
            {
                throw new ArgumentException("Type get property exeption", ex);
            }
            IScriptFactory script = null;
            try
            {
                // Instance is static, so null is passed as the target; the value is cast to the
                // IScriptFactory interface.
                script = (IScriptFactory)pi.GetValue(null, null);
            }
            catch (Exception ex)
            {
                throw new ArgumentException("Property get value exeption", ex);
            }
            if (script == null)
            {
                throw new ArgumentNullException("ScriptFactory is null");
            }
            return script;
        }

        /// <summary>
        /// Removes keywords that the sytaTor SqlServer provider accepts but SSMS's connection does
        /// not. Null or empty input is returned unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string NormalizeConnectionString(string originalConnectionString)
        {
            if (string.IsNullOrEmpty(originalConnectionString))
                return originalConnectionString;

            SqlConnectionStringBuilder newConnectionString;
            try
            {
                // If parsing throws InvalidOperationException or NotSupportedException, the
                // original string is returned unchanged.
                newConnectionString = new SqlConnectionStringBuilder(originalConnectionString);

                // Pool size keys are removed only when pooling is on. The other provider keys are
                // removed only when their property reports a set value, while Default Command
                // Timeout is always removed. For example, "Data Source=s;Validate
                // Connection=true;Default Command Timeout=30" is rebuilt keeping only Data Source.
                if (newConnectionString.Pooling)
                {
                    newConnectionString.Remove("Min Pool Size");
                    newConnectionString.Remove("Max Pool Size");
                }

                if (newConnectionString.TransactionScopeLocal)
                {
                    newConnectionString.Remove("Transaction Scope Local");
                }

                if (newConnectionString.ValidateConnection)
                {
                    newConnectionString.Remove("Validate Connection");
                }

                if (!string.IsNullOrEmpty(newConnectionString.InitializationCommand))
                {
                    newConnectionString.Remove("Initialization Command");
                }

                newConnectionString.Remove("Default Command Timeout");
            }
            catch(InvalidOperationException) 
            {
                return originalConnectionString; 
            }
            catch (NotSupportedException)
            {
                return originalConnectionString;
            }

            return newConnectionString.ToString();
        }

    }
}
