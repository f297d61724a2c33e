/*
 * Holds the reflection member for one option together with its converter, category and the
 * attributes found on it, and derives the texts shown for the option from those attributes,
 * falling back in a fixed order when one is absent. Only the default-value flag and value can
 * change after construction, and only from inside the assembly.
 */
namespace Devart.Shell.Common.OptionGroup
{
    using System.ComponentModel;
    using System.Reflection;

    /// <summary>
    /// Represents the properties of an option member within an OptionGroup class.
    /// </summary>
    public class OptionInfo
    {
        public readonly MemberInfo MemberInfo;
        public readonly TypeConverter Converter;
        public readonly CategoryInfoAttribute CategoryInfo;

  
        private readonly BrowsableAttribute browsableAttr;
        private readonly DisplayNameAttribute displayNameAttr;
        private readonly StringResourceAttribute nameAttr;
        private readonly ShortDescriptionAttribute displayTextAttr;
        private readonly FullDescriptionAttribute fullDescriptionAttr;
        private readonly SortOrderAttribute sortOrderAttr;

        /// <summary>
        /// Any attribute argument may be null; each derived property below checks its attribute and
        /// supplies a fallback instead.
        /// </summary>
        public OptionInfo(MemberInfo memberInfo, TypeConverter converter, CategoryInfoAttribute categoryInfoAttr,
            StringResourceAttribute nameAttr, FullDescriptionAttribute fullDescAttr,
            ShortDescriptionAttribute displayTextAttr, SortOrderAttribute sortOrderAttr,
            BrowsableAttribute browsableAttr, DisplayNameAttribute displayNameAttr, bool hasDefaultObject, 
            object defaultObject,bool xmlIgnore)
        {
            this.MemberInfo = memberInfo;
            this.Converter = converter;
            this.CategoryInfo = categoryInfoAttr;
            this.HasDefaultValue = hasDefaultObject;
            this.DefaultValue = defaultObject;
            this.XmlIgnore = xmlIgnore;

            this.nameAttr = nameAttr;
            this.fullDescriptionAttr = fullDescAttr;
            this.displayTextAttr = displayTextAttr;
            this.sortOrderAttr = sortOrderAttr;

            this.browsableAttr = browsableAttr;
            this.displayNameAttr = displayNameAttr;
        }

        public string Id
        {
            get { return MemberInfo.Name; }
        }

        /// <summary>
        /// Kept apart from DefaultValue so that a null default can be told apart from having no
        /// default at all.
        /// </summary>
        public bool HasDefaultValue
        {
            get;
            internal set;
        }

        public object DefaultValue
        {
            get;
            internal set;
        }

        public string CategoryInfoId
        {
            get
            {
                if (CategoryInfo != null)
                    return CategoryInfo.Id;
                return string.Empty;
            }
        }

        /// <summary>
        /// A member without a BrowsableAttribute counts as browsable; only an attribute set to
        /// false hides it.
        /// </summary>
        public bool Browsable
        {
            get
            {
                return (browsableAttr == null || browsableAttr.Browsable);
            }
        }

        /// <summary>
        /// The string resource attribute wins over the standard DisplayNameAttribute, and an empty
        /// string results when neither is present.
        /// </summary>
        public string Name
        {
            get
            {
                if (nameAttr != null)
                    return nameAttr.GetValue();
                if (displayNameAttr != null)
                    return displayNameAttr.DisplayName;
                return string.Empty;
            }
        }

        /// <summary>
        /// Falls back to Name, so the full chain is short description, then string resource, then
        /// display name, then an empty string.
        /// </summary>
        public string DisplayText
        {
            get
            {
                if (displayTextAttr != null)
                    return displayTextAttr.GetValue();
                return Name;
            }
        }

        public string Description
        {
            get
            {
                if (fullDescriptionAttr != null)
                    return fullDescriptionAttr.GetValue();
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns -1 when no SortOrderAttribute is present, placing such options below any
        /// non-negative order.
        /// </summary>
        public int SortOrder
        {
            get
            {
                if (sortOrderAttr != null)
                    return sortOrderAttr.Order;
                return -1;
            }
        }

        public bool XmlIgnore
        {
            get;
            private set;
        }

        public override string ToString()
        {
            return MemberInfo.Name;
        }
    }
}
