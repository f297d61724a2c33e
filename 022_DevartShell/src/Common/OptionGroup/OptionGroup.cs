/*
 * Reflection-driven base for a group of named settings. Each option is a field or property
 * described by the cached OptionGroupInfo of the concrete type, and every get, set, default, copy,
 * load and save call looks the option up there and then reads or writes that member on this
 * instance. Saving walks the options and skips null values; unless forced, it also skips values
 * equal to their default. It turns each remaining value into something a storage can hold: an
 * Int32 for enums, a converter string or bytes, an invariant ToString, or a storable sub-node.
 * Loading reverses this, falling back first to mapped alternative names and then to defaults, and
 * hands nested groups to their own Load. The registry and XML overloads only wrap the key or
 * stream in an IObjectStorage and reuse the storage-based Save and Load.
 */
namespace Devart.Shell.Common.OptionGroup
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Reflection;
    using System.Xml;
    using System.Xml.Serialization;
    using Microsoft.Win32;
    using Devart.Shell.Common.ObjectSerializer;
    using Devart.Shell.Common.Utils;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Collections;
    using Devart.Shell.Common.Converters;
    
    /// <summary>
    /// Subclasses need a public parameterless constructor, because Clone builds the copy with
    /// Activator.CreateInstance before filling it through CopyTo.
    /// </summary>
    public abstract class OptionGroup : IOptionGroup, ICloneable, IStorableObject
    {
        /// <summary>
        /// Format string for the ArgumentException thrown when a name is not in the type's option
        /// table; {0} receives the requested name.
        /// </summary>
        public const string InvalidOptionName = "Invalid option name: {0}.";
        /// <summary>
        /// XML storages created by the XmlReader and XmlWriter overloads receive this convention;
        /// it starts as Attribute and subclasses can change it through NamingConvention.
        /// </summary>
        private XmlStorageNamingConvention namingConvention;

        public OptionGroup()
        {
            namingConvention = XmlStorageNamingConvention.Attribute;
        }

        protected XmlStorageNamingConvention NamingConvention
        {
            get => namingConvention;
            set => namingConvention = value;
        }

        /// <summary>
        /// Looks the name up in the per-type MemberInfoTable, whose keys are member names;
        /// OptionGroupInfo builds that table once per type and caches it.
        /// </summary>
        public virtual bool IsOptionSupported(string optionName)
        {
            return (OptionGroupInfo.FromType(GetType()).MemberInfoTable.Contains(optionName));
        }

        public virtual object GetValue(string optionName)
        {
            // The Hashtable indexer returns null for a missing key instead of throwing, and the
            // null check below relies on that.
            var optionInfo = OptionGroupInfo.FromType(GetType()).MemberInfoTable[optionName];
            if (optionInfo == null)
                throw new ArgumentException(string.Format(InvalidOptionName, optionName));
            var option = (OptionInfo)optionInfo;
            // An option is backed by either a field or a property, so anything that is not a
            // FieldInfo is cast to PropertyInfo.
            var field = option.MemberInfo as FieldInfo;
            if (field != null)
                return field.GetValue(this);
            var prop = (PropertyInfo)option.MemberInfo;
            return prop.GetValue(this, null);
        }

        /// <summary>
        /// Casts or unboxes the stored object; a T that does not match throws InvalidCastException,
        /// and a null value with a non-nullable value type T throws NullReferenceException.
        /// </summary>
        public T GetValue<T>(string optionName) => (T) GetValue(optionName);

        /// <summary>
        /// The value is written by reflection without conversion, so it must already be assignable
        /// to the member type or the reflection SetValue call throws.
        /// </summary>
        public virtual void SetValue(string optionName, object value)
        {
            var optionInfo = OptionGroupInfo.FromType(GetType()).MemberInfoTable[optionName];
            if (optionInfo == null)
                throw new ArgumentException(string.Format(InvalidOptionName, optionName));
            var option = (OptionInfo)optionInfo;
            var field = option.MemberInfo as FieldInfo;
            if (field != null)
                field.SetValue(this, value);
            else
            {
                var prop = (PropertyInfo)option.MemberInfo;
                prop.SetValue(this, value, null);
            }
        }

        /// <summary>
        /// Returns the default captured from DefaultValueAttribute (possibly converted by the
        /// option's type converter) or set by ChangeDefaultValue; HasDefaultValue is not checked
        /// here.
        /// </summary>
        public object GetDefaultValue(string optionName)
        {
            var optionInfo = OptionGroupInfo.FromType(GetType()).MemberInfoTable[optionName];
            if (optionInfo == null)
                throw new ArgumentException(string.Format(InvalidOptionName, optionName));
            return ((OptionInfo)optionInfo).DefaultValue;
        }

        public T GetDefaultValue<T>(string optionName) => (T) GetDefaultValue(optionName);

        /// <summary>
        /// For each option, a nested group held by the member is reset first, and then the member
        /// is overwritten if the option has a default. An option that is both a nested group and
        /// has a default therefore ends up holding the default object, not the reset group.
        /// </summary>
        public virtual void SetDefaults()
        {
            foreach (var option in OptionGroupInfo.FromType(GetType()).Options)
            {
                var field = option.MemberInfo as FieldInfo;
                if (field != null)
                {
                    (field.GetValue(this) as IOptionGroup)?.SetDefaults();
                }
                else
                {
                    (((PropertyInfo)option.MemberInfo).GetValue(this, null) as IOptionGroup)?.SetDefaults();
                }

                if (option.HasDefaultValue)
                {
                    if (field != null)
                    {
                        field.SetValue(this, option.DefaultValue);
                    }
                    else
                    {
                        ((PropertyInfo)option.MemberInfo).SetValue(this, option.DefaultValue, null);
                    }
                }
            }
        }

        /// <summary>
        /// Copies member by member through reflection. Both objects must have exactly the same
        /// runtime type, and copying onto itself does nothing.
        /// </summary>
        public virtual void CopyTo(IOptionGroup optionGroup)
        {
            if (optionGroup == null)
                throw new ArgumentNullException("optionGroup");
            if (optionGroup == this)
                return;
            var type = GetType();
            if (type != optionGroup.GetType())
                throw new ArgumentException("An object has different type.", "optionGroup");
            foreach (var option in OptionGroupInfo.FromType(type).Options)
            {
                var field = option.MemberInfo as FieldInfo;
                if (field != null)
                {
                    var value = field.GetValue(this);
                    // Nested groups are cloned here, and any value that implements ICloneable, a
                    // cloned group included, is cloned again on the next line. Values that are not
                    // cloneable, such as most value types, are assigned as they are.
                    if (value is IOptionGroup group)
                        value = group.Clone();
                    field.SetValue(optionGroup, (value as ICloneable)?.Clone() ?? value);
                }
                else
                {
                    var prop = (PropertyInfo)option.MemberInfo;
                    var value = prop.GetValue(this, null);
                    if (value is IOptionGroup group)
                        value = group.Clone();
                    prop.SetValue(optionGroup, (value as ICloneable)?.Clone() ?? value, null);
                }
            }
        }

        public virtual object Clone()
        {
            // Creates an empty instance of the concrete type and fills it with CopyTo, so only
            // option members are overwritten; other state keeps what the constructor set.
            object obj = Activator.CreateInstance(GetType());
            CopyTo((IOptionGroup) obj);
            return obj;
        }

        public virtual void Load(RegistryKey key)
        {
            IObjectStorage storage = new RegistryStorage(key);
            Load(storage);
        }

        public virtual void Save(RegistryKey key)
        {
            IObjectStorage storage = new RegistryStorage(key);
            // Registry saves pass forceSave false, so values equal to their defaults are not
            // written.
            Save(storage, false);
        }

        public virtual void Load(XmlReader xmlIn)
        {
            IObjectStorage storage = new XmlStorage(xmlIn, null, NamingConvention);
            Load(storage);
        }

        public virtual void Save(XmlWriter xmlOut)
        {
            IObjectStorage storage = new XmlStorage(null, xmlOut, NamingConvention);
            // XML saves force every non-null value to be written, unlike registry saves.
            Save(storage, true);
        }

        protected virtual string GetOptionName(OptionInfo option)
        {
            // The storage key is the first DisplayNameAttribute's DisplayName, inherited ones
            // included, or else the member name. Save and Load both use this key, so changing a
            // display name moves where the value is read and written.
            string optionName = string.Empty;
            object[] optionsAttr = option.MemberInfo.GetCustomAttributes(typeof(DisplayNameAttribute), true);
            if (optionsAttr.Length > 0)
            {
                optionName = ((DisplayNameAttribute)(optionsAttr[0])).DisplayName;
            }
            else
            {
                optionName = option.MemberInfo.Name;
            }
            return optionName;
        }

        /// <summary>
        /// With forceSave true every non-null value is written; with false, only options that have
        /// no default or whose value differs from it by Equals.
        /// </summary>
        public void Save(IObjectStorage storage, bool forceSave)
        {
            foreach (var option in OptionGroupInfo.FromType(GetType()).Options)
            {
                // In the base class Options and MemberInfoTable hold the same entries, but a
                // subclass overriding IsOptionSupported can keep options out of the save here.
                if (!IsOptionSupported(option.Id))
                    continue;
                // XmlIgnore options are skipped only for XML storage; they are still written to
                // the registry.
                if (storage.Type == StorageType.Xml && option.XmlIgnore)
                    continue;
                object value;
                bool isEncrypted = false;
                Type memberType = null;
                var field = option.MemberInfo as FieldInfo;
                if (field != null)
                {
                    value = field.GetValue(this);
                    memberType = field.FieldType;
                    isEncrypted = IsValueEncrypted(field.CustomAttributes);
                }
                else
                {
                    var prop = (PropertyInfo) option.MemberInfo;
                    value = prop.GetValue(this, null);
                    isEncrypted = IsValueEncrypted(prop.CustomAttributes);
                    // For properties the member type comes from the getter's return type.
                    memberType = prop.GetGetMethod().ReturnType;
                }

                // Null values are never written, so on load such an option falls back to mapped
                // names or its default.
                if (value == null)
                    continue;
                // Example: an int option with default 10 and value 10 is skipped when forceSave is
                // false but written when it is true; with value 12 it is written either way.
                bool flag = forceSave || !option.HasDefaultValue;
                if (!flag)
                {
                    var defaultValue = option.DefaultValue;
                    flag = !value.Equals(option.DefaultValue);
                }

                if (flag)
                {
                    // Strings on members marked with EncryptedAttribute are stored as the result
                    // of MiscUtils.EncodeString; Load passes a byte[] it reads back to
                    // MiscUtils.DecodeString.
                    if (isEncrypted && value is string valueString)
                    {
                        value = MiscUtils.EncodeString(valueString);
                    }
                    else if (!(value is IOptionGroup))
                    {
                        // Nested groups reach the storage write below unconverted. An enum is
                        // stored as its Int32 value, so a member whose underlying value is 2 is
                        // stored as 2, and Load rebuilds it with Enum.Parse on the string form.
                        if (value.GetType().IsEnum)
                            value = Convert.ToInt32(value);
                        else
                        {
                            // A serializable member whose value implements IStorableObject is
                            // saved into a sub-node named by the option Id, not by the display
                            // name. The continue skips the single-value write.
                            if (memberType.IsSerializable)
                            {
                                var storableObject = value as IStorableObject;
                                if (storableObject != null)
                                {
                                    storage.OpenSubNode(option.Id, true);
                                    storableObject.Save(storage, forceSave);
                                    storage.CloseSubNode();
                                    continue;
                                }
                            }
                            // The converter is tried for string first and byte[] second; if it
                            // supports neither, the value is stored unchanged.
                            if (option.Converter != null)
                            {
                                if (option.Converter.CanConvertTo(typeof(string)))
                                    value = option.Converter.ConvertToInvariantString(value);
                                else if (option.Converter.CanConvertTo(typeof(byte[])))
                                    value = option.Converter.ConvertTo(value, typeof(byte[]));
                            }
                            else if (ObjectSerializer.CanCallToStringForData(value))
                            {
                                // Without a converter, values that
                                // ObjectSerializer.CanCallToStringForData accepts are formatted
                                // with the member type's ToString(IFormatProvider) under the
                                // invariant culture. For example, the double 1.5 is written as
                                // "1.5" whatever the user's locale; if the member type has no such
                                // overload, the raw value is stored.
                                MethodInfo method = memberType.GetMethod("ToString", new Type[]
                                {
                                    typeof(IFormatProvider)
                                });
                                if (method != null)
                                {
                                    value = method.Invoke(value, new object[]
                                    {
                                        CultureInfo.InvariantCulture
                                    });
                                }
                            }
                        } 
                    }
                    storage[GetOptionName(option)] = value;
                }
            }
        }

        public virtual void Load(IObjectStorage storage)
        {
            foreach (var option in OptionGroupInfo.FromType(GetType()).Options)
            {
                // A null result from the storage is treated as "not stored" and triggers the
                // fallbacks below.
                object storedValue = storage[GetOptionName(option)];
                var field = option.MemberInfo as FieldInfo;
                var prop = option.MemberInfo as PropertyInfo;
                // If the member were neither a field nor a property, prop would be null here;
                // OptionGroupInfo only creates options for those two kinds.
                var memberType = field != null ? field.FieldType : prop.PropertyType;
                // storeValue becomes false only when conversion raised a MessageException, and
                // then the member keeps its current value.
                bool storeValue = true;
                bool isEncrypted = false;
                if (field != null)
                    isEncrypted = IsValueEncrypted(field.CustomAttributes);
                else if (prop != null)
                    isEncrypted = IsValueEncrypted(prop.CustomAttributes);
                if (storedValue == null)
                {
                    // Fallback order for a missing value: the alternative names from
                    // MappingOptionAttribute, then the option's default. If neither applies, the
                    // option is skipped and keeps its current value.
                    if (!TryGetMappedValue(storage, option, out storedValue))
                    {
                        if (option.HasDefaultValue)
                            storedValue = option.DefaultValue;
                        else
                            continue;
                    }
                }

                // Conversion runs only when the stored runtime type is not exactly the member
                // type. A value already of the member type, such as a typed default, is assigned
                // directly.
                if (storedValue != null && !memberType.Equals(storedValue.GetType()))
                {
                    // A member that currently holds a nested group is loaded in place from the
                    // stored value, not replaced; continue skips the DefaultIf check and the
                    // assignment.
                    var subOptionGroup = (field != null ? field.GetValue(this) : prop.GetValue(this, null)) as IOptionGroup;
                    if (subOptionGroup != null)
                    {
                        LoadSubGroup(subOptionGroup, storage, storedValue);
                        continue;
                    }
                    if (isEncrypted && storedValue is byte[] byteArray)
                    {
                        storedValue = MiscUtils.DecodeString(byteArray);
                    }
                    else
                    {
                        bool converted = false;
                        object convertedValue = null;
                        try
                        {
                            // TryConvertStoredValue wraps any parse failure in a MessageException.
                            // It is reported through ServiceManager.HandleException and loading
                            // goes on with the remaining options.
                            converted = this.TryConvertStoredValue(memberType, storedValue, option, out convertedValue);
                        }
                        catch (MessageException message)
                        {
                            storeValue = false;
                            ServiceManager.HandleException(this, message);
                        }

                        if (converted)
                        {
                            storedValue = convertedValue;
                        }
                        else if (memberType.IsSerializable && typeof(IStorableObject).IsAssignableFrom(memberType))
                        {
                            // If no parser produced a value, a serializable IStorableObject member
                            // is created fresh and loaded from the sub-node named by the option
                            // Id, matching how Save wrote it. In every other case the unconverted
                            // stored value is assigned as it is.
                            var storableObject = (IStorableObject)Activator.CreateInstance(memberType);
                            storage.OpenSubNode(option.Id, false);
                            storableObject?.Load(storage);
                            storage.CloseSubNode();
                            storedValue = storableObject;

                        }
                    }
                }

                // DefaultIfAttribute lists loaded values to replace with the option's default, and
                // only the first such attribute is used. For example, if its Values contain 0 and
                // the loaded value is 0, the member receives DefaultValue instead.
                object[] defaultIfAttrs = field != null ? 
                    field.GetCustomAttributes(typeof(DefaultIfAttribute), false) :
                    prop.GetCustomAttributes(typeof(DefaultIfAttribute), false);
                
                if (defaultIfAttrs.Length > 0)
                {
                    foreach (object defValue in ((DefaultIfAttribute)defaultIfAttrs[0]).Values)
                    {
                        if ((field != null && defValue.Equals(storedValue)) || (prop != null && defValue.Equals(storedValue)))
                        {
                            storedValue = option.DefaultValue;
                            break;
                        }
                    }
                }

                if (storeValue)
                {
                    if (field != null)
                        field.SetValue(this, storedValue);
                    else
                        prop.SetValue(this, storedValue, null);
                }
            }
        }

        /// <summary>
        /// Matches EncryptedAttribute by exact type in the member's custom attribute data, so
        /// subclasses of that attribute do not count.
        /// </summary>
        bool IsValueEncrypted(IEnumerable<CustomAttributeData> propertyInfo)
        {
            foreach (var data in propertyInfo)
            {
                if (data.AttributeType == typeof(EncryptedAttribute))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Tries each name from the first MappingOptionAttribute in order and returns the first
        /// non-null stored value. Returns false when the member has no such attribute or no name
        /// has a value.
        /// </summary>
        private bool TryGetMappedValue(IObjectStorage storage, OptionInfo option, out object storedValue)
        {
            storedValue = null;
            object[] optionAttr = option.MemberInfo.GetCustomAttributes(typeof(MappingOptionAttribute), true);
            if (optionAttr.Length == 0)
                return false;
            string[] values = ((MappingOptionAttribute)optionAttr[0]).Options;
            foreach (var value in values)
            {
                object v = storage[value];
                if (v != null)
                {
                    storedValue = v;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Changes the OptionInfo cached for the whole type, so the new default applies to every
        /// instance of that type, including later SetDefaults calls and Load fallbacks.
        /// </summary>
        protected void ChangeDefaultValue(string optionName, object newDefaultValue)
        {
            OptionInfo option = (OptionInfo)OptionGroupInfo.FromType(this.GetType()).MemberInfoTable[optionName];
            option.DefaultValue = newDefaultValue;
            option.HasDefaultValue = true;
        }

        private void LoadSubGroup(IOptionGroup subOptionGroup, IObjectStorage storage, object storedValue)
        {
            // Only XML storage carries a nested group as a string to parse; with other storage
            // types the nested group is left as it is.
            if (storage.Type == StorageType.Xml)
                LoadSubGroup(subOptionGroup, storedValue as string);
        }

        private void LoadSubGroup(IOptionGroup subOptionGroup, string xml)
        {
            StringReader reader = null;
            XmlTextReader xmlReader = null;
            if (!string.IsNullOrEmpty(xml))
            {
                try
                {
                    reader = new StringReader(xml);
                    xmlReader = new XmlTextReader(reader);
                    // Setting XmlResolver to null stops the reader from resolving external
                    // resources referenced by the fragment.
                    xmlReader.XmlResolver = null;
					xmlReader.WhitespaceHandling = WhitespaceHandling.Significant;
                    // MoveToContent positions the reader on the root element. The subtree reader's
                    // first Read lands on that root and the second moves inside it, so an
                    // empty-element root leaves it at EOF and nothing is loaded.
                    xmlReader.MoveToContent();
                    using var subtreeReader = xmlReader.ReadSubtree();
                    subtreeReader.Read();
                    subtreeReader.Read();
                    if (!subtreeReader.EOF)
                        subOptionGroup.Load(subtreeReader);
                }
                finally
                {
                    // The XmlTextReader is closed before the StringReader it reads from.
                    if (xmlReader != null)
                    {
                        xmlReader.Close();
                        xmlReader = null;
                    }
                    if (reader != null)
                    {
                        reader.Close();
                        reader = null;
                    }
                }
            }
        }

        /// <summary>
        /// Conversion order: Enum.Parse for enums, which accepts names or numeric strings such as
        /// "2"; then the option's converter; then a static Parse(string, IFormatProvider) with the
        /// invariant culture; then a static Parse(string). Returns true only if a non-null value
        /// was produced, and any exception becomes a MessageException naming the value and the
        /// option Id.
        /// </summary>
        private bool TryConvertStoredValue(Type memberType, object storedValue, OptionInfo option, out object converted)
        {
            converted = null;
            try
            {
                if (memberType.IsEnum)
                {
                    converted = Enum.Parse(memberType, storedValue.ToString());
                }
                else if (option.Converter != null)
                {
                    if (option.Converter.CanConvertFrom(typeof(string)))
                        converted = option.Converter.ConvertFromInvariantString(storedValue as string);
                    else if (option.Converter.CanConvertFrom(typeof(byte[])))
                        converted = option.Converter.ConvertFrom(storedValue);
                }
                else
                {
                    MethodInfo parseMethod = memberType.GetMethod("Parse", new Type[]
                    {
                        typeof(string),
                        typeof(IFormatProvider)
                    });
                    if (parseMethod != null && parseMethod.IsStatic)
                    {
                        converted = parseMethod.Invoke(null, new object[]
                        {
                            storedValue,
                            CultureInfo.InvariantCulture
                        });
                    }
                    else
                    {
                        parseMethod = memberType.GetMethod("Parse", new Type[]
                        {
                            typeof(string)
                        });
                        if (parseMethod != null && parseMethod.IsStatic)
                        {
                            converted = parseMethod.Invoke(null, new object[]
                            {
                                storedValue
                            });
                        }
                    }
                }
            }
            catch
            {
                throw new MessageException(string.Format("Cannot load value '{0}' to option '{1}'", storedValue, option.Id));
            }
            return converted != null;
        }
    }
}
