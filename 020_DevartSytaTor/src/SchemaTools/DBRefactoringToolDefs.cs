/*
 * Builds the settings editor for the "execute" command line, which runs an input script file. The
 * builder lists six attribute keys. For each key it supplies a localized name, an enabled state
 * read from the current parameters, and a value view model with a key-specific converter. It also
 * creates the model, and the model turns the enabled keys into command-line text through
 * ExecuteCommandLineGenerator. GetAttributeEnabledStatus and GetAttributeValueViewModel both read
 * Model, so they need InitializeModel to have set it first.
 */
using System.Text;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using Devart.Shell;
using CommadLineSettingsEditor = Devart.SytaTor.UI.CommadLineSettingsEditor;

namespace Devart.SytaTor.SchemaTools
{
    /// <summary>
    /// Every switch below keys on the six literals added in BuildAttributesViewModel. A key added
    /// there but missed in a switch falls back to the base implementation, or gets no value view
    /// model at all.
    /// </summary>
    public class ExecuteCmdEditorBuilder : CommadLineSettingsEditor.CmdEditorBuilder
    {
        #region Constructor
        public ExecuteCmdEditorBuilder(IIocContainer container, ExecuteCommandLineParameters parameters) : base(container, parameters)
        { }
        #endregion

        /// <summary>
        /// This is the same literal that ExecuteCmdEditorModel.GetCmdText always puts first and
        /// that the generator writes without a value.
        /// </summary>
        public override string MainAttributeName
        {
            get { return "execute"; }
        }

        #region Protected override methods

        /// <summary>
        /// The six attributes are returned in the order they are added, and the same keys are
        /// repeated in each switch of this class.
        /// </summary>
        protected override IList<Devart.SytaTor.UI.CommadLineSettingsEditor.ViewModels.CmdAttributeViewModel> BuildAttributesViewModel()
        {
            IList<CommadLineSettingsEditor.ViewModels.CmdAttributeViewModel> attributes = new List<CommadLineSettingsEditor.ViewModels.CmdAttributeViewModel>();
            
            attributes.Add(base.GetAttributeViewModel("connection", null, false, true));
            attributes.Add(base.GetAttributeViewModel("database", null, false, true));
            attributes.Add(base.GetAttributeViewModel("password", null, false, true));
            attributes.Add(base.GetAttributeViewModel("encoding", null, false, true));
            attributes.Add(base.GetAttributeViewModel("inputfile", null, false, true));
            attributes.Add(base.GetAttributeViewModel("zippassword", null, false, true));

            return attributes;
        }

        /// <summary>
        /// The cast throws InvalidCastException unless the parameters are
        /// ExecuteCommandLineParameters, which GetAttributeEnabledStatus also relies on when it
        /// casts Model.Parameters.
        /// </summary>
        protected override void InitializeModel(SytaTor.BaseCommandLineParameters parameters)
        {
            this.Model = new ExecuteCmdEditorModel(this.Container, (ExecuteCommandLineParameters)parameters);
        }

        /// <summary>
        /// Only the input file attribute reports true here; every other key, including unknown
        /// ones, reports false.
        /// </summary>
        protected override bool GetAttributeInputState(string attributeKey)
        {
            if (attributeKey == "inputfile")
                return true;

            return false;
        }

        protected override string GetAttributeName(string attributeKey)
        {
            switch (attributeKey)
            {
                case "connection":
                    return ProviderSR.ExecuteCommandLineSettingsEditor_Connection;
                case "database":
                    return ProviderSR.ExecuteCommandLineSettingsEditor_Database;
                case "password":
                    return ProviderSR.ExecuteCommandLineSettingsEditor_Password;
                case "inputfile":
                    return ProviderSR.ExecuteCommandLineSettingsEditor_File;
                case "encoding":
                    return ProviderSR.ExecuteCommandLineSettingsEditor_Encoding;
                case "zippassword":
                    return ProviderSR.ExecuteCommandLineSettingsEditor_ZipPassword;
                default:
                    return base.GetAttributeName(attributeKey);
            }
        }

        /// <summary>
        /// An attribute starts enabled exactly when its value is already set in the parameters. For
        /// example, DatabaseName "" and a non-empty Password give database false and password true.
        /// </summary>
        protected override bool GetAttributeEnabledStatus(string attributeKey)
        {
            ExecuteCommandLineParameters parameters = (ExecuteCommandLineParameters)Model.Parameters;

            switch (attributeKey)
            {
                case "connection":
                    return parameters.Connection != null;
                case "database":
                    return !string.IsNullOrEmpty(parameters.DatabaseName);
                case "password":
                    return !string.IsNullOrEmpty(parameters.Password);
                case "inputfile":
                    return !string.IsNullOrEmpty(parameters.InputFile);
                case "encoding":
                    return parameters.Encoding != null;
                case "zippassword":
                    return !string.IsNullOrEmpty(parameters.ZipPassword);
                default:
                    return base.GetAttributeEnabledStatus(attributeKey);
            }
        }

        /// <summary>
        /// Connection and input file get dialog-backed view models, and encoding gets an enumerable
        /// one that lists choices. Database, password and zip password get plain value view models,
        /// and any other key gets null.
        /// </summary>
        protected override CommadLineSettingsEditor.ViewModels.CmdAttributeValueViewModel GetAttributeValueViewModel(string attributeKey)
        {
            switch (attributeKey)
            {
                case "connection":
                    return new CommadLineSettingsEditor.ViewModels.CmdAttributeDialogValueViewModel(this.Model, new CommadLineSettingsEditor.ConnectionAttributeDialogValueConverter());
                case "database":
                    return new CommadLineSettingsEditor.ViewModels.CmdAttributeValueViewModel(this.Model, new CommadLineSettingsEditor.DatabaseAttributeValueConverter());
                case "password":
                    return new CommadLineSettingsEditor.ViewModels.CmdAttributeValueViewModel(this.Model, new CommadLineSettingsEditor.PasswordAttributeValueConverter());
                case "inputfile":
                    return new CommadLineSettingsEditor.ViewModels.CmdAttributeDialogValueViewModel(this.Model, new InputFileAttributeDialogValueConverter());
                case "encoding":
                    return new CommadLineSettingsEditor.ViewModels.CmdAttributeEnumerableValueViewModel(this.Model, new EncodingAttributeValueConverter());
                case "zippassword":
                    return new CommadLineSettingsEditor.ViewModels.CmdAttributeValueViewModel(this.Model, new ZipPasswordAttributeValueConverter());
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns null for every key, so no attribute's state depends on another attribute.
        /// </summary>
        protected override CommadLineSettingsEditor.ViewModels.AttributeDependebcyCheker GetAttributeDependencyCheker(string attributeKey)
        {
            return null;
        }

        #endregion
    }

    /// <summary>
    /// Holds one generator, created in the constructor from the same container and parameters
    /// passed to the base model.
    /// </summary>
    public class ExecuteCmdEditorModel : CommadLineSettingsEditor.CmdEditorBuilderModel
    {
        private ExecuteCommandLineGenerator generator;

        #region Constructor
        public ExecuteCmdEditorModel(IIocContainer container, ExecuteCommandLineParameters parameters)
            : base(container, parameters)
        {
            this.generator = new ExecuteCommandLineGenerator(container, parameters); 
        }
        #endregion

        #region Public methods

        public override string GetGeneratorType()
        {
            return "ExecuteScript";
        }

        /// <summary>
        /// Example: with only connection and inputfile enabled, the keys become "execute", then
        /// those two in the order AttributesToEnabledStatus enumerates them.
        /// </summary>
        public override string GetCmdText()
        {
            List<string> attributesKeys = new List<string>();

            attributesKeys.Add("execute");
            attributesKeys.AddRange(base.AttributesToEnabledStatus.Where(el => el.Value).Select(el => el.Key));

            return this.generator.GetCommandLineText(attributesKeys);
        }

        #endregion
    }
}
