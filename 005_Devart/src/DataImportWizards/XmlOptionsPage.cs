using System.Text;
using Devart.Shell.Wizards;
using Devart.SytaTor.Wizards;
using Devart.SytaTor.DataExport.Xml;
using System.Windows.Forms;

namespace DataImportWizards
{
	/// <summary>
	/// Provides data export options for a XML format.
	/// </summary>
	internal partial class XmlOptionsPage : WizardPage
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="XmlOptionsPage"/> class.
		/// </summary>
		/// <param name="wizard">The wizard.</param>
		public XmlOptionsPage(Devart.Shell.IWizard wizard)
			: base(wizard)
		{
            // InitializeCustomComponent must run after InitializeComponent, because it overwrites
            // the designer's literal texts with resource strings.
            InitializeComponent();
            InitializeCustomComponent();
		}

		#endregion

		#region Methods

		/// <summary>Saves the state.</summary>
		public override void SaveState()
		{
			XmlOptions xmlOptions = (XmlOptions)((DataExportWizard)Wizard).Export.FormatOptions;
			// An unchecked box saves the system's default encoding, not a second Unicode variant.
			xmlOptions.Encoding = chUseUnicode.Checked ? Encoding.UTF8 : Encoding.Default;
		}

		/// <summary>Loads the state.</summary>
		/// <param name="isBack">if set to <b>true</b> [is back].</param>
		protected override void LoadStateInternal(bool isBack)
		{
			XmlOptions xmlOptions = (XmlOptions)((DataExportWizard)Wizard).Export.FormatOptions;
			
			// Any encoding other than UTF-8, including a UTF-8 instance that is not the same
			// object or does not compare equal, shows as unchecked. A later save then writes the
			// system default encoding.
			chUseUnicode.Checked = (xmlOptions.Encoding == Encoding.UTF8);
		}

		#endregion
	}
}
