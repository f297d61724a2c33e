using System;
using System.Collections.Generic;
using Devart.SytaTor.Utils;
using Devart.Shell;
using Devart.Shell.Controls;

namespace Devart.SytaTor.SchemaTools;

/// <summary>
/// Represents the ProfileDdlOptionsControl.
/// </summary>
public partial class ProfileDdlOptionsControl : BaseOptionsControl {
    private List<string> editGroupNames;
    protected string[] optionGroupNames;

    /// <summary>
    /// Initializes a new instance of the <see cref="ProfileDdlOptionsControl"/> class.
    /// </summary>
    /// <param name="optionGroupNames">The names of option groups.</param>
    public ProfileDdlOptionsControl(string[] optionGroupNames)
        : this() {
        // Must be set before LoadToControls, which loops over this array; the parameterless
        // constructor leaves it null.
        this.optionGroupNames = optionGroupNames;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ProfileDdlOptionsControl"/> class.
    /// </summary>
    public ProfileDdlOptionsControl() {
        InitializeComponent();
    }

    /// <summary>
    /// Gets the HelpKeyword that corresponds to the current page.
    /// </summary>
    /// <returns>The help keyword that corresponds to the current page.</returns>
    public override string HelpKeyword {
        get { return DbHelpKeywords.OptionsGenerateDdlObjects; }
    }

    /// <summary>
    /// Releases the unmanaged resources used by the <see cref="ProfileDdlOptionsControl"/> and optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
    protected override void Dispose(bool disposing) {
        if (disposing && components != null) components.Dispose();
        base.Dispose(disposing);
    }

    #region Implementation of BasePageControl

    /// <summary>
    /// Loads the options of the profile editor.
    /// </summary>
    public override void LoadToControls() {
        base.LoadToControls();
        IOptionService optionService = ServiceManager.Options;
        editGroupNames = new List<string>();
        for (int i = 0; i < optionGroupNames.Length; i++) {
            // Starts an edit session per group; every started name is recorded so that
            // ApplyChanges or DiscardChanges ends each session exactly once.
            IOptionGroup group = optionService.StartEditGroup(optionGroupNames[i]);
            if (group != null) {
                editGroupNames.Add(optionGroupNames[i]);
				cbOptionsProfile.Properties.Items.Add(group);
            }
        }
        // Picks the second profile when there are at least two, else the first; with none the
        // index is -1 and no item is selected.
        cbOptionsProfile.SelectedIndex = Math.Min(1, editGroupNames.Count - 1);
        IOptionGroup optionsGroup = (IOptionGroup)cbOptionsProfile.SelectedItem;
        ddlOptionsControl.LoadOptionsGroup(optionsGroup, null);
    }

    /// <summary>
    /// Applies changes of profile options.
    /// </summary>
    public override void ApplyChanges() {
        IOptionService optionService = ServiceManager.Options;
        for (int i = 0; i < editGroupNames.Count; i++)
            optionService.FinishEditGroup(editGroupNames[i], true);
        // Clearing names and combo items lets the next LoadToControls start fresh with no
        // duplicate entries.
        ClearEditedNames();
    }

    /// <summary>
    /// Discards changes of profile options on cancel.
    /// </summary>
    public override void DiscardChanges() {
        base.DiscardChanges();
        IOptionService optionService = ServiceManager.Options;
        for (int i = 0; i < editGroupNames.Count; i++)
            optionService.FinishEditGroup(editGroupNames[i], false);
        ClearEditedNames();
    }

    /// <summary>
    /// Called after the edit sessions end, so a later apply or discard finishes nothing twice.
    /// </summary>
    private void ClearEditedNames() {
        editGroupNames.Clear();
        cbOptionsProfile.Properties.Items.Clear();
    }

    private void cbOptionsProfile_SelectedIndexChanged(object sender, EventArgs e) {
        // Switching profile shows that group's options; edits are kept in each group's open
        // session until apply or discard.
        IOptionGroup optionsGroup = (IOptionGroup)cbOptionsProfile.SelectedItem;
        ddlOptionsControl.LoadOptionsGroup(optionsGroup, null);
    }
    #endregion
}
