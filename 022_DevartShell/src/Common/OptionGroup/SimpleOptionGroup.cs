/*
 * Keeps named options, each with a current value and a default, in a hash table filled by
 * AddOption; unknown names make the get and set methods throw ArgumentException. Saving and
 * loading go through an IObjectStorage: the registry and XML wrappers decide whether unchanged
 * values are written, values are made storable on save and parsed back against the default's type
 * on load. Clone and CopyTo copy current values into another group by name.
 */
namespace Devart.Shell.Common.OptionGroup
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Reflection;
    using System.Xml;
    using Microsoft.Win32;
    using Devart.Shell.Common.ObjectSerializer;

    public class SimpleOptionGroup : IOptionGroup, ICloneable, IStorableObject, IEnumerable<KeyValuePair<string, object>>
    {
        /// <summary>
        /// Per-option state: the current value, the default it is reset to, and a converter found
        /// lazily from the default's runtime type.
        /// </summary>
        class Option
        {
            public object Value;
            public object DefaultValue;

            bool typeConverterInitialized;
            TypeConverter typeConverter;

            public Option(object defaultValue)
            {
                Value = DefaultValue = defaultValue;
            }

            public TypeConverter TypeConverter
            {
                get 
                {
                    // The flag is set before the lookup, so a missing attribute or null default is
                    // also remembered and the reflection runs at most once; a later
                    // ChangeDefaultValue does not change the converter.
                    if (!typeConverterInitialized)
                    {
                        typeConverterInitialized = true;

                        if (DefaultValue != null)
                        {
                            TypeConverterAttribute typeConverterAttr = Attribute.GetCustomAttribute(DefaultValue.GetType(), 
                                typeof(TypeConverterAttribute), true) as TypeConverterAttribute;
                        
                            if (typeConverterAttr != null)
                                typeConverter = OptionGroupInfo.GetTypeConverter(typeConverterAttr);
                        }
                    }

                    return typeConverter;
                }
            }
        }

        /// <summary>
        /// Maps option name to Option; Hashtable enumeration order is not insertion order, so
        /// saving, copying and enumerating follow no fixed sequence.
        /// </summary>
        private Hashtable optionTable = new Hashtable();

        public SimpleOptionGroup()
        {
        }

        /// <summary>
        /// Hashtable.Add throws ArgumentException when the name is already registered; the value
        /// starts equal to the default.
        /// </summary>
        public void AddOption(string optionName, object defaultValue)
        {
            optionTable.Add(optionName, new Option(defaultValue));
        }

        /// <summary>
        /// Only the default changes, not the current value; an unknown name makes the cast yield
        /// null and the assignment throw NullReferenceException.
        /// </summary>
        protected void ChangeDefaultValue(string optionName, object defaultValue)
        {
            ((Option)optionTable[optionName]).DefaultValue = defaultValue;
        }

        public virtual object GetValue(string optionName)
        {
            Option option = optionTable[optionName] as Option;
            if (option == null)
                throw new ArgumentException(string.Format("Invalid option name: {0}.", optionName), optionName);
            return option.Value;
        }

        /// <summary>
        /// A plain cast, so a stored value of another type throws InvalidCastException.
        /// </summary>
        public T GetValue<T>(string optionName)
        {
            return (T)GetValue(optionName);
        }

        public virtual void SetValue(string optionName, object value)
        {
            Option option = optionTable[optionName] as Option;
            if (option == null)
                throw new ArgumentException(string.Format("Invalid option name: {0}.", optionName), optionName);
            option.Value = value;
        }

        public virtual bool IsOptionSupported(string optionName)
        {
            return optionTable.Contains(optionName);
        }

        public object GetDefaultValue(string optionName)
        {
            Option option = optionTable[optionName] as Option;
            if (option == null)
                throw new ArgumentException(string.Format("Invalid option name: {0}.", optionName), optionName);

            return option.DefaultValue;
        }

        public T GetDefaultValue<T>(string optionName)
        {
            return (T)GetDefaultValue(optionName);
        }

        public virtual void SetDefaults()
        {
            foreach (Option option in optionTable.Values)
                option.Value = option.DefaultValue;
        }

        /// <summary>
        /// Each name goes through the target's SetValue, so a target lacking one of these options
        /// fails there, after earlier options were already copied.
        /// </summary>
        public virtual void CopyTo(IOptionGroup optionGroup)
        {
            if (optionGroup == null)
                throw new ArgumentNullException("optionGroup");

            foreach (DictionaryEntry optionEntry in optionTable)
                optionGroup.SetValue((string)optionEntry.Key, ((Option)optionEntry.Value).Value);
        }

        public virtual void Load(RegistryKey key)
        {
            IObjectStorage storage = new RegistryStorage(key);
            Load(storage);
        }

        public virtual void Load(XmlReader xmlIn)
        {
            IObjectStorage storage = new XmlStorage(xmlIn, null);
            Load(storage);
        }

        /// <summary>
        /// Registry saves pass forceSave false so values equal to their defaults are left out,
        /// while XML saves write every non-null value.
        /// </summary>
        public virtual void Save(RegistryKey key)
        {
            IObjectStorage storage = new RegistryStorage(key);
            Save(storage, false);
        }

        public virtual void Save(XmlWriter xmlOut)
        {
            IObjectStorage storage = new XmlStorage(null, xmlOut);
            Save(storage, true);
        }

        public virtual object Clone()
        {
            // The new instance must already define every option, so this relies on the runtime
            // type's parameterless constructor registering them; otherwise the first SetValue
            // throws.
            object optionGroup = Activator.CreateInstance(GetType());
            CopyTo((IOptionGroup)optionGroup);
            return optionGroup;
        }

        /// <summary>
        /// Values become storable in this order: an enum becomes its Int32 value, so a member with
        /// underlying value 2 is stored as 2; else a converter that can produce strings gives an
        /// invariant string; else a type accepted by CanCallToStringForData is formatted with
        /// ToString(IFormatProvider) and the invariant culture when that overload exists; anything
        /// else is stored unchanged.
        /// </summary>
        public void Save(IObjectStorage storage, bool forceSave)
        {
            foreach (DictionaryEntry optionEntry in optionTable)
            {
                string optionName = (string)optionEntry.Key;
                Option option = (Option)optionEntry.Value;

                object optionValue = option.Value;

                if (optionValue == null)
                    continue;

                // Equals on the current value decides; with a null default the value is written
                // even when not forced.
                if (!forceSave && option.DefaultValue != null && optionValue.Equals(option.DefaultValue))
                    continue;

                if (optionValue.GetType().IsEnum)
                {
                    optionValue = Convert.ToInt32(optionValue);
                }
                else if (option.TypeConverter != null && option.TypeConverter.CanConvertTo(typeof(string)))
                {
                    optionValue = option.TypeConverter.ConvertToInvariantString(optionValue);
                }
                else if (ObjectSerializer.CanCallToStringForData(optionValue))
                {
                    MethodInfo toStringProvider = optionValue.GetType().GetMethod("ToString",
                        new Type[] { typeof(IFormatProvider) });

                    if (toStringProvider != null)
                        optionValue = toStringProvider.Invoke(optionValue, new object[] { CultureInfo.InvariantCulture });
                }

                storage[optionName] = optionValue;
            }
        }

        public virtual void Load(IObjectStorage storage)
        {
            foreach (DictionaryEntry optionEntry in optionTable)
            {
                string optionName = (string)optionEntry.Key;
                Option option = (Option)optionEntry.Value;

                // Without a default there is no type to convert to, so the option keeps its
                // current value.
                if (option.DefaultValue == null)
                    continue;

                Type optionType = option.DefaultValue.GetType();
                object optionValue = storage[optionName];

                // A name missing from storage leaves the current value untouched.
                if (optionValue == null)
                    continue;

                if (!optionType.Equals(optionValue.GetType()))
                {
                    if (optionType.IsEnum)
                    {
                        // Going through ToString lets both a member name and a stored number
                        // parse; an Int32 2 becomes "2" and then the member with value 2.
                        optionValue = Enum.Parse(optionType, optionValue.ToString());
                    }
                    else if (option.TypeConverter != null)
                    {
                        optionValue = option.TypeConverter.ConvertFromInvariantString(optionValue as string);
                    }
                    else
                    {
                        // parse value from string
                        MethodInfo parseTextProvider = optionType.GetMethod("Parse", new Type[] { typeof(string), typeof(IFormatProvider) });
                        // The culture-aware static Parse is tried first, then Parse(string); for a
                        // double default a stored "1.5" becomes 1.5 under the invariant culture.
                        // If neither exists, the mismatched stored value is assigned unchanged.
                        if (parseTextProvider != null && parseTextProvider.IsStatic)
                        {
                            optionValue = Parse(option.DefaultValue, parseTextProvider, optionValue, CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            parseTextProvider = optionType.GetMethod("Parse", new Type[] { typeof(string) });
                            if (parseTextProvider != null && parseTextProvider.IsStatic)
                            {
                                optionValue = Parse(option.DefaultValue, parseTextProvider, optionValue);
                            }
                        }
                    }
                }

                option.Value = optionValue;
            }
        }

        /// <summary>
        /// Any exception from the invoke, including a wrong argument type or a parse failure, is
        /// swallowed and the option's default is returned instead.
        /// </summary>
        object Parse(object defaultValue, MethodInfo parseMethod, params object[] parameters)
        {
            object result = defaultValue;
            try
            {
                result = parseMethod.Invoke(null, parameters);
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Yields each name with its current value, not its default.
        /// </summary>
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            foreach (DictionaryEntry pair in optionTable)
            {
                yield return new KeyValuePair<string, object>((string)pair.Key, ((Option)pair.Value).Value);
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

    }
}
