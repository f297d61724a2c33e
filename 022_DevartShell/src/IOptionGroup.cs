/*
 * Defines a cloneable group of named options that are read and written as objects or typed values,
 * with defaults, support checks and copying into another group. Groups load and save through a
 * registry key or through an XML reader and writer.
 */
using System;
using System.Xml;
using Microsoft.Win32;
using System.ComponentModel.Composition;

namespace Devart.Shell
{
    public interface IOptionGroup : ICloneable
    {
        object GetValue(string optionName);

        T GetValue<T>(string optionName);

        void SetValue(string optionName, object value);

        bool IsOptionSupported(string optionName);

        object GetDefaultValue(string optionName);

        T GetDefaultValue<T>(string optionName);

        void SetDefaults();

        void CopyTo(IOptionGroup optionGroup);

        void Load(RegistryKey key);

        void Load(XmlReader xmlIn);

        void Save(RegistryKey key);

        void Save(XmlWriter xmlOut);
    }
}
