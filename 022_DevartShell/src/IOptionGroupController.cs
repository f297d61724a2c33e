/*
 * Mediates between option editing and an IOptionGroup, given an untyped context object. It reads
 * values and defaults, sets and edits values, and vets changes before they are made. It also
 * supplies names, display texts and descriptions, and decides enabled, visible and special-editor
 * status per option.
 */
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;

namespace Devart.Shell
{
    public interface IOptionGroupController
    {
        object GetValue(object context, IOptionGroup group, string name);

        object GetDefaultValue(object context, IOptionGroup group, string name);

        /// <summary>
        /// SetValue, Edit and OnValueChanging return bool and take an optionsToRefresh list that
        /// the controller can append other option names to.
        /// </summary>
        bool SetValue(object context, IOptionGroup group, string name, object value, IList<string> optionsToRefresh);

        bool Edit(object context, IOptionGroup group, string name, IList<string> optionsToRefresh);

        /// <summary>
        /// OnValueChanging receives the proposed new value before it is set.
        /// </summary>
        bool OnValueChanging(object context, IOptionGroup group, string name, object newValue, IList<string> optionsToRefresh);

        string GetName(object context, IOptionGroup group, string name);

        string GetDisplayText(object context, IOptionGroup group, string name);

        string GetDescription(object context, IOptionGroup group, string name);

        bool IsEnabled(object context, IOptionGroup group, string name);

        bool IsVisible(object context, IOptionGroup group, string name);

        bool HasSpecialEditor(object context, IOptionGroup group, string name);
    }
}
