/*
 * Describes an options dialog page bound to an option group id and a list of page options. It
 * loads values from a group into its controls and updates from a group. It validates, applies or
 * discards changes, with owner-window hooks that run before applying and before discarding. It can
 * also reset to defaults and navigate to an item path.
 */
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms;

namespace Devart.Shell
{
    public interface IOptionPage
    {
        string HelpKeyword { get; }

        bool IsPageAvailable { get; }

        string NotificationText { get; }
        
        bool CanResetPageDefaults { get; }

        bool CustomResetPageDefault { get; }

        string OptionGroupId { get; }

        IEnumerable<string> PageOptions { get; }

        void UpdateFromGroup(IOptionGroup group);

        void LoadToControls();

        void LoadToControls(IOptionGroup optionGroup);

        void NavigateToItem(string itemPath);

        void ApplyChanges();

        void DiscardChanges();

        bool ValidateControls();

        /// <summary>
        /// The Before hooks return bool and receive the owner window for any prompt.
        /// </summary>
        bool BeforeApplyChanges(IWin32Window owner);

        bool BeforeDiscardChanges(IWin32Window owner);

        void ResetPageToDefault(IOptionGroup optionGroup);
    }
}
