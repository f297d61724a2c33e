/*
 * Builds and caches per-type metadata for option groups: which fields and properties are options,
 * plus their defaults, converters and categories, and the type's controller. FromType creates one
 * OptionGroupInfo per group type under a lock and reuses it afterwards; OptionGroup consults it on
 * every value access, load and save. The constructor walks the type and its bases up to, but not
 * including, OptionGroup. It first merges CategoryInfoAttribute declarations, then collects
 * members marked with PersistentAttribute into OptionInfo records keyed by member name. Converter
 * and controller instances are shared in static tables, keyed by converter type name and by
 * controller type.
 */
namespace Devart.Shell.Common.OptionGroup
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Reflection;
    using System.Text;
    using System.Xml.Serialization;
    using Devart.Shell.Common.Comparer;
    using Devart.Shell.Common.Converters;

    public sealed class OptionGroupInfo
    {
        /// <summary>
        /// Cache of OptionGroupInfo objects by group type; FromType reads and fills it while
        /// holding a lock on its SyncRoot.
        /// </summary>
        private static Hashtable typeTable = new Hashtable();
        /// <summary>
        /// Converter instances shared by every option that names the same converter type, keyed by
        /// ConverterTypeName.
        /// </summary>
        private static Hashtable typeConverters = new Hashtable();
        private static Hashtable controllerTable = new Hashtable();
        private Type controllerType;
        /// <summary>
        /// Keyed by member name with OptionInfo values; holds the same entries as Options.
        /// </summary>
        public Hashtable MemberInfoTable = new Hashtable();
        public List<OptionInfo> Options = new List<OptionInfo>();
        public List<CategoryInfoAttribute> Categories = new List<CategoryInfoAttribute>();

        private OptionGroupInfo(Type optionGroupType)
        {
            Dictionary<string, CategoryInfoAttribute> categoriesTable = new Dictionary<string, CategoryInfoAttribute>();
            List<CategoryInfoAttribute> tmpCategories = new List<CategoryInfoAttribute>();
            object[] attrs = null;
            //support inheritance for CategoryInfoAttribute
            Type currentType = optionGroupType;
            // Walks from the most derived type down to the last base before OptionGroup. Each
            // type's attributes are inserted at the front in the order returned, so base
            // categories end up ahead of derived ones.
            while (currentType != null && currentType != typeof(OptionGroup))
            {
                attrs = currentType.GetCustomAttributes(typeof(CategoryInfoAttribute), false);
                if (attrs != null)
                {
                    for (int i = attrs.Length - 1; i >= 0; i--)
                        tmpCategories.Insert(0, (CategoryInfoAttribute)attrs[i]);
                }
                currentType = currentType.BaseType;
            }
            if (tmpCategories != null)
            {
                for (int i = 0; i < tmpCategories.Count; i++)
                {
                    CategoryInfoAttribute categoryInfo = tmpCategories[i];
                    // Because base entries come first, a derived category with
                    // OverrideBaseDefinition replaces a base entry with the same Id; without it, a
                    // duplicate Id makes Dictionary.Add throw ArgumentException.
                    if (categoryInfo.OverrideBaseDefinition)
                        categoriesTable[categoryInfo.Id] = categoryInfo;
                    else
                        categoriesTable.Add(categoryInfo.Id, categoryInfo);
                }
                Categories = new List<CategoryInfoAttribute>(categoriesTable.Values);
            }
           
            tmpCategories = null;
            Dictionary<string, OptionInfo> optionsCache = new Dictionary<string, OptionInfo>();
            Type type = optionGroupType;
            // Instance members are read only on the first pass, over the most derived type, whose
            // GetMembers already returns inherited public instance members. The Instance flag is
            // then cleared, so base types add only their public static members.
            BindingFlags bindings = BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static;
            while (type != null && type != typeof (OptionGroup))
            {
                MemberInfo[] members = type.GetMembers(bindings);
                foreach (MemberInfo memberInfo in members)
                {
                    OptionInfo info = null;
                    try
                    {
                        info = CreateOptionInfo(currentType, memberInfo, categoriesTable);
                    }
                    catch (CustomAttributeFormatException)
                    {
                        // Attribute format errors are traced with the type and member name before
                        // being rethrown.
                        Tracer.WriteLine("CustomAttributeFormatException during iteration members of " + type.FullName);
                        Tracer.WriteLine("\tMember: " + memberInfo.Name);
                        throw;
                    }
                    if (info != null)
                        AddOptionToCache(info, memberInfo, optionsCache);
                }

                type = type.BaseType;
                bindings &= ~BindingFlags.Instance;
            }
            
            // Options and MemberInfoTable are filled from the same cache, so both hold identical
            // entries.
            foreach (KeyValuePair<string, OptionInfo> info in optionsCache)
            {
                Options.Add(info.Value);
                MemberInfoTable.Add(info.Key, info.Value);
            }
            optionsCache.Clear();
            optionsCache = null;

            // Inherited OptionGroupControllerAttribute declarations count, and only the first one
            // found sets the controller type.
            attrs = optionGroupType.GetCustomAttributes(typeof(OptionGroupControllerAttribute), true);
            if (attrs != null && attrs.Length > 0)
                controllerType = ((OptionGroupControllerAttribute)attrs[0]).ControllerType;
        }

        private OptionInfo CreateOptionInfo(Type type, MemberInfo memberInfo,
                                            Dictionary<string, CategoryInfoAttribute> categoriesTable)
        {
            // Returns null for members that are not fields or properties, for members with no
            // attributes, and for members without PersistentAttribute, so only persistent members
            // become options.
            FieldInfo fieldInfo = memberInfo as FieldInfo;
            PropertyInfo propInfo = memberInfo as PropertyInfo;
            if (fieldInfo == null && propInfo == null)
                return null;

            // With inherit set to true, attributes declared on overridden base members are
            // returned as well.
            object[] attributes = Attribute.GetCustomAttributes(memberInfo, true);

            if (attributes == null || attributes.Length == 0)
                return null;

            PersistentAttribute persistentAttr = null;
            DefaultValueAttribute defaultValueAttr = null;
            FullDescriptionAttribute fullDescriptionAttr = null;
            CategoryAttribute categoryAttr = null;                      
            CategoryInfoAttribute categoryInfo = null;
            SortOrderAttribute sortOrderAttribute = null;
            ShortDescriptionAttribute shortDescriptionAttribute = null;
            BrowsableAttribute browsableAttr = null;
            StringResourceAttribute attrStringResource = null;
            TypeConverter typeConverter = null;
            DisplayNameAttribute displayNameAttribute = null;
            XmlIgnoreAttribute xmlIgnoreAttribute = null;
            bool defaultValueIsSet = false;
            object defaultValue = null;

            // For each attribute kind recognized here the last one found wins, except for
            // TypeConverterAttribute, where the first one is kept.
            foreach (var attribute in attributes)
            {
                if (attribute is PersistentAttribute)
                    persistentAttr = (PersistentAttribute)attribute;
                else if (attribute is DefaultValueAttribute)
                    defaultValueAttr = (DefaultValueAttribute)attribute;
                else if (attribute is FullDescriptionAttribute)
                    fullDescriptionAttr = (FullDescriptionAttribute)attribute;
                else if (attribute is CategoryAttribute)
                    categoryAttr = (CategoryAttribute)attribute;
                else if (attribute is SortOrderAttribute)
                    sortOrderAttribute = (SortOrderAttribute)attribute;
                else if (attribute is ShortDescriptionAttribute)
                    shortDescriptionAttribute = (ShortDescriptionAttribute)attribute;
                else if (attribute is BrowsableAttribute)
                    browsableAttr = (BrowsableAttribute)attribute;
                else if (attribute is TypeConverterAttribute)
                {
                    if (typeConverter == null)
                        typeConverter = GetTypeConverter((TypeConverterAttribute)attribute);
                }
                else if ((attribute is NameAttribute || attribute is StringResourceAttribute))
                    attrStringResource = (StringResourceAttribute)attribute;
                else if (attribute is DisplayNameAttribute)
                    displayNameAttribute = (DisplayNameAttribute)attribute;
                else if (attribute is XmlIgnoreAttribute)
                    xmlIgnoreAttribute = (XmlIgnoreAttribute) attribute;
            }

            if (persistentAttr == null)
                return null;

            // Without an explicit converter, char, Encoding, int[], Color, Rectangle and Point
            // members get a built-in one. Other types have none and rely on the Parse and ToString
            // paths in OptionGroup.
            if (typeConverter == null)
            {
                type = propInfo != null ? propInfo.PropertyType : fieldInfo.FieldType;
                if (type == typeof(char))
                    typeConverter = GetTypeConverter(new TypeConverterAttribute(typeof(System.ComponentModel.CharConverter)));
                else if (type == typeof(Encoding))
                    typeConverter = GetTypeConverter(new TypeConverterAttribute(typeof(Devart.Shell.Common.Converters.EncodingConverter)));
                else if (type == typeof(int[]))
                    typeConverter = GetTypeConverter(new TypeConverterAttribute(typeof(Devart.Shell.Common.Converters.ArrayIntConverter)));
                else if (type == typeof(Color))
                    typeConverter = GetTypeConverter(new TypeConverterAttribute(typeof(Devart.Shell.Common.Converters.ColorDataConverter)));
                else if (type == typeof(Rectangle))
                    typeConverter = GetTypeConverter(new TypeConverterAttribute(typeof(Devart.Shell.Common.Converters.RectangleConverter)));
                else if (type == typeof(Point))
                    typeConverter = GetTypeConverter(new TypeConverterAttribute(typeof(Devart.Shell.Common.Converters.PointConverter)));
            }

            // A default counts as set when it is null, already of the member type, or convertible
            // by the option's converter from its own type. Otherwise HasDefaultValue is false:
            // Save then always writes the value, and Load and SetDefaults do not use the
            // attribute's value.
            if (defaultValueAttr != null)
            {
                var memberType = fieldInfo != null ? fieldInfo.FieldType : propInfo.PropertyType;
                defaultValue = defaultValueAttr.Value;
                if (defaultValue == null)
                {
                    defaultValueIsSet = true;
                }
                else
                {
                    defaultValueIsSet = memberType.Equals(defaultValue.GetType());
                    if (!defaultValueIsSet && typeConverter != null)
                    {
                        // The assignment inside the condition makes the converter's answer both
                        // decide whether to convert and become defaultValueIsSet.
                        if (defaultValueIsSet = typeConverter.CanConvertFrom(defaultValue.GetType()))
                            defaultValue = typeConverter.ConvertFrom(defaultValue);
                    }
                }
            }

            // A category name that has no CategoryInfoAttribute entry leaves categoryInfo null.
            if (categoryAttr != null)
                categoriesTable.TryGetValue(categoryAttr.Category, out categoryInfo);
            
            return new OptionInfo(memberInfo, typeConverter, categoryInfo, attrStringResource, fullDescriptionAttr, shortDescriptionAttribute,
                sortOrderAttribute, browsableAttr, displayNameAttribute, defaultValueIsSet, defaultValue, xmlIgnoreAttribute != null);
        }

        private void AddOptionToCache(OptionInfo info, MemberInfo memberInfo, Dictionary<string, OptionInfo> optionsCache)
        {
            // When a name is already collected, the new member replaces it only if the existing
            // member's declaring type is a strict ancestor of the new one's, so the most derived
            // declaration wins.
            if (optionsCache.ContainsKey(memberInfo.Name))
            {
                OptionInfo existedInfo = optionsCache[memberInfo.Name];
                if (existedInfo != null)
                {
                    if (!IsBaseType(memberInfo.DeclaringType, existedInfo.MemberInfo.DeclaringType) 
                        && IsBaseType(existedInfo.MemberInfo.DeclaringType, memberInfo.DeclaringType))
                        optionsCache[memberInfo.Name] = info;
                }
            }  
            else
                optionsCache.Add(memberInfo.Name, info);
        }

        /// <summary>
        /// True only when baseType is a strict ancestor of nestedType; a type is not treated as its
        /// own base.
        /// </summary>
        private static bool IsBaseType(Type baseType, Type nestedType)
        {
            Type subType = nestedType.BaseType;
            while (subType != null)
            {
                if (baseType == subType)
                    return true;
                subType = subType.BaseType;
            }
            return false;
        }


        public static TypeConverter GetTypeConverter(TypeConverterAttribute attribute)
        {
            // On first use the converter type is resolved with Type.GetType, built through its
            // public parameterless constructor and cached; later calls with the same type name
            // reuse that instance.
            var converter = typeConverters[attribute.ConverterTypeName] as TypeConverter;
            if (converter == null)
            {
                ConstructorInfo ci = Type.GetType(attribute.ConverterTypeName).GetConstructor(Type.EmptyTypes);
                object[] emtpyParams = Type.EmptyTypes;
                converter = (TypeConverter)ci.Invoke(emtpyParams);
                typeConverters[attribute.ConverterTypeName] = converter;
            }
            return converter;
        }

        public static List<OptionInfo> GetDifferentOptions<TOptionGroup>(TOptionGroup first, TOptionGroup second,
                                                                         IOptionGroupEqualityComparer<TOptionGroup>
                                                                             comparer) where TOptionGroup : IOptionGroup
        {
            // Returns, in Options order, the options for which comparer.Compare reports false.
            // Null arguments raise NullReferenceException, and runtime types that differ raise
            // ArgumentException.
            List<OptionInfo> result = new List<OptionInfo>();
            if (first == null || second == null || comparer == null)
                throw new NullReferenceException();
            if (first.GetType() != second.GetType())
                throw new ArgumentException();
            List<OptionInfo> optionsList = FromType(first.GetType()).Options;
            for (int i = 0; i < optionsList.Count; i++)
            {
                if (!comparer.Compare(first, second, optionsList[i].Id))
                    result.Add(optionsList[i]);
            }
            return result;
        }

        public static OptionGroupInfo FromType(Type optionGroupType)
        {
            // Construction runs inside the lock, so concurrent callers get one shared instance per
            // type.
            lock (typeTable.SyncRoot)
            {
                OptionGroupInfo typeInfoObj = typeTable[optionGroupType] as OptionGroupInfo;
                if (typeInfoObj == null)
                {
                    typeInfoObj = new OptionGroupInfo(optionGroupType);
                    typeTable.Add(optionGroupType, typeInfoObj);
                }

                return typeInfoObj;
            }
        }

        public IOptionGroupController Controller
        {
            get
            {
                // Returns null when the group type has no controller attribute. Otherwise the
                // controller is created with its parameterless constructor on first use and shared
                // by every group type that names the same controller type.
                if (controllerType == null)
                    return null;
                IOptionGroupController controllerObj = (IOptionGroupController)controllerTable[controllerType];
                if (controllerObj == null)
                {
                    controllerObj = (IOptionGroupController)Activator.CreateInstance(controllerType);
                    controllerTable[controllerType] = controllerObj;
                }
                return controllerObj;
            }
        }
    }
}
