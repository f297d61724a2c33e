using System;

namespace Devart.Shell.Wizards
{
    /// <summary>
    /// WizardPage type stores information about wizard page ( name, step, help keyword, description and another ) and provides access to some wizard page events handlers.
    /// </summary>
    public struct WizardPageInfo : IEquatable<WizardPageInfo>
    {
        public string Caption;
        public string Description;
        public string HelpKeyword;
        public Type PageType;
        public string Id;
        public int Step;
        public bool AllowNavigation;

        public WizardPageInfo(string caption, string description, string helpKeyword, Type pageType, string id, int step)
        {
            Caption = caption;
            Description = description;
            HelpKeyword = helpKeyword;
            PageType = pageType;
            Id = id;
            Step = step;
            AllowNavigation = false;
        }

        /// <summary>
        /// Strings compare by value, so equal text in two different string instances is
        /// equal; Step and HelpKeyword are not compared.
        /// </summary>
        public bool Equals(WizardPageInfo other)
        {
            return PageType == other.PageType && AllowNavigation == other.AllowNavigation && string.Equals(Id, other.Id)
                   && string.Equals(Caption, other.Caption) && string.Equals(Description, other.Description);
        }

        /// <summary>
        /// Returns the caption, so a list showing this value displays the page caption.
        /// </summary>
        public override string ToString()
        {
            return Caption;
        }
    }
}
