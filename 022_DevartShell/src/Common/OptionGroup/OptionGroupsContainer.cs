/*
 * Combines several option groups behind one IOptionGroup. Calls that take an option name go to the
 * first registered group that supports it, while bulk calls such as SetDefaults are passed to
 * every group. A second list records which groups take part in registry and XML load and save, so
 * a group registered with saveAndLoad false still answers value queries but is never persisted.
 */
namespace Devart.Shell.Common.OptionGroup
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Win32;

    public class OptionGroupsContainer : IOptionGroupsContainer, IOptionGroup, ICloneable
    {
        private List<IOptionGroup> optionGroups = new List<IOptionGroup>();
        /// <summary>
        /// Subset of optionGroups, checked with Contains on every load and save to decide which
        /// groups are persisted.
        /// </summary>
        private List<IOptionGroup> saveOptionGroups = new List<IOptionGroup>();

        public ICollection<IOptionGroup> EmbeddedGroups
        {
            // Returns a snapshot copy, so changing the returned collection does not add or remove
            // registered groups.
            get { return new List<IOptionGroup>(optionGroups); }
        }

        public void RegisterOptionGroup(IOptionGroup options)
        {
            RegisterOptionGroup(options, true);
        }

        protected void RegisterOptionGroup(IOptionGroup options, bool saveAndLoad)
        {
            if (options == null)
                throw new ArgumentNullException();
            // A group cannot be registered twice, and registration order decides which group
            // answers a name that several groups support.
            if (optionGroups.Contains(options))
                throw new ArgumentException();
            optionGroups.Add(options);
            if (saveAndLoad)
                saveOptionGroups.Add(options);
        }

        public object GetValue(string optionName)
        {
            // The first group in registration order that supports the name wins.
            foreach (IOptionGroup optionGroup in optionGroups)
                if (optionGroup.IsOptionSupported(optionName))
                    return optionGroup.GetValue(optionName);
            throw new InvalidOperationException("Option " + optionName + " not supported");
        }

        public T GetValue<T>(string optionName) => (T) GetValue(optionName);

        public void SetValue(string optionName, object value)
        {
            foreach (IOptionGroup optionGroup in optionGroups)
                if (optionGroup.IsOptionSupported(optionName))
                {
                    optionGroup.SetValue(optionName, value);
                    return;
                }
            throw new InvalidOperationException("Option " + optionName + " not supported");
        }

        public bool IsOptionSupported(string optionName)
        {
            foreach (IOptionGroup optionGroup in optionGroups)
            {
                if (optionGroup.IsOptionSupported(optionName))
                    return true;
            }
            return false;
        }

        public object GetDefaultValue(string optionName)
        {
            foreach (IOptionGroup optionGroup in optionGroups)
            {
                if (optionGroup.IsOptionSupported(optionName))
                    return optionGroup.GetDefaultValue(optionName);
            }
            throw new InvalidOperationException("Option " + optionName + " not supported");
        }

        public T GetDefaultValue<T>(string optionName) => (T) GetDefaultValue(optionName);

        public virtual void SetDefaults()
        {
            foreach (IOptionGroup optionGroup in optionGroups)
                optionGroup.SetDefaults();
        }

        public virtual void CopyTo(IOptionGroup optionGroup)
        {
            // The target must be an OptionGroupsContainer or the cast throws; the clones are
            // appended to its existing groups rather than replacing them.
            OptionGroupsContainer container = (OptionGroupsContainer)optionGroup;
            // Each clone is saved and loaded only if its source group is.
            foreach (IOptionGroup group in optionGroups)
                container.RegisterOptionGroup((IOptionGroup)group.Clone(), saveOptionGroups.Contains(group));
        }

        public void Load(RegistryKey key)
        {
            foreach (IOptionGroup optionGroup in optionGroups)
            {
                if (saveOptionGroups.Contains(optionGroup))
                    optionGroup.Load(key);
            }
        }

        public void Load(System.Xml.XmlReader xmlIn)
        {
            // Every persisted group reads from the same XmlReader in registration order, so the
            // data must have been written in that order by Save.
            foreach (IOptionGroup optionGroup in optionGroups)
            {
                if (saveOptionGroups.Contains(optionGroup))
                    optionGroup.Load(xmlIn);
            }
        }

        public void Save(RegistryKey key)
        {
            foreach (IOptionGroup optionGroup in optionGroups)
            {
                if (saveOptionGroups.Contains(optionGroup))
                    optionGroup.Save(key);
            }
        }

        public void Save(System.Xml.XmlWriter xmlOut)
        {
            foreach (IOptionGroup optionGroup in optionGroups)
            {
                if (saveOptionGroups.Contains(optionGroup))
                    optionGroup.Save(xmlOut);
            }
        }

        public virtual object Clone()
        {
            // Always creates a plain OptionGroupsContainer, even when called on a subclass.
            OptionGroupsContainer container = new OptionGroupsContainer();
            CopyTo(container);
            return container;
        }
    }
}
