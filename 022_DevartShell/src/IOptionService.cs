/*
 * Opens the options editor, optionally on a given window, at a navigation target and with a given
 * option group. It reads and writes option values by group id and option name. StartEditGroup and
 * FinishEditGroup bracket an edit that is applied or dropped, and OptionsChanged reports changes.
 */
using System;
using System.Runtime.InteropServices;

namespace Devart.Shell
{
    [Guid("4689ABEB-7589-45DE-A7CC-BD4F31C3E8CA")]
    public interface IOptionService : IService
    {
        bool EditOptions(Object window, string navigateTo, IOptionGroup optionGroup, bool showIconInForm);

        bool EditOptions(string navigateTo, IOptionGroup optionGroup, bool showIconInForm);
        
        bool EditOptions(string navigateTo, bool showIconInForm);

        bool EditOptions(string navigateTo);

        object GetDefaultValue(string groupId, string optionName);

        object GetValue(string groupId, string optionName);
        
        void SetValue(string groupId, string optionName, object value);

        IOptionGroup GetOptionGroup(string groupId);

        IOptionGroup StartEditGroup(string groupId);

        bool FinishEditGroup(string groupId, bool applyChanges);

        event EventHandler<OptionsChangedEventArgs> OptionsChanged;
    }
}
