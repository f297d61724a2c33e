/*
 * Copies, loads and saves the two colored style sets that an IEditorStylesOptionGroup exposes: the
 * normal set from GetStyles(false) and the dark set from GetStyles(true). Each public method
 * handles the normal set first and then the dark set. A style is stored under its key plus a
 * suffix, which is empty for the normal set and "Dark" for the dark set, so the key "Keyword" is
 * stored as "Keyword" and "KeywordDark". Loading only overwrites styles whose keys already exist
 * in the dictionaries, and stored names with no matching key are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Microsoft.Win32;
using System.Security;
using System.Collections;
using Devart.Shell.Common;
using Devart.Shell.Common.ObjectSerializer;

namespace Devart.Shell
{
	/// <summary>
	/// Aggregates editor styles options from different sources.
	/// </summary>
	public class EditorStylesAggregate
	{
		/// <summary>
		/// The option group whose dictionaries are filled by Load, read by Save and used as the
		/// source by CopyTo.
		/// </summary>
		private IEditorStylesOptionGroup mInstance;

		/// <summary>
		/// Initializes a new instance of the <see cref="EditorStylesAggregate"/> class.
		/// </summary>
		/// <param name="instance">The instance.</param>
		public EditorStylesAggregate(IEditorStylesOptionGroup instance)
		{
			mInstance = instance;
		}

		/// <summary>
		/// Replaces both style sets of the target group with the values of this instance, each
		/// passed through Clone. The cast throws InvalidCastException if optionGroup is not an
		/// IEditorStylesOptionGroup.
		/// </summary>
		public void CopyTo(IOptionGroup optionGroup)
		{
			IEditorStylesOptionGroup aggregateInstance = (IEditorStylesOptionGroup)optionGroup;

			IDictionary<string, ColoredElement> styles = aggregateInstance.GetStyles(false);
			IDictionary<string, ColoredElement> baseStyles = mInstance.GetStyles(false);

			// Clearing first drops target styles that the source lacks, so the two key sets end up
			// identical.
			styles.Clear();
			foreach (KeyValuePair<string, ColoredElement> pair in baseStyles)
			{
				styles.Add(pair.Key, pair.Value.Clone());
			}

			styles = aggregateInstance.GetStyles(true);
			baseStyles = mInstance.GetStyles(true);

			styles.Clear();
			foreach (KeyValuePair<string, ColoredElement> pair in baseStyles)
			{
				styles.Add(pair.Key, pair.Value.Clone());
			}

		}

		/// <summary>
		/// Reads both sets from the subkey named by StylesOptionName under key, and skips any set
		/// whose dictionary is null.
		/// </summary>
		public void Load(RegistryKey key)
		{
			IDictionary<string, ColoredElement> styles = mInstance.GetStyles(false);
			if (styles != null)
			{
				this.LoadStyles(key, mInstance.StylesOptionName, string.Empty, styles);
			}

			styles = mInstance.GetStyles(true);
			if (styles != null)
			{
				this.LoadStyles(key, mInstance.StylesOptionName, "Dark", styles);
			}

		}

		public void Load(IObjectStorage storage)
		{
			IDictionary<string, ColoredElement> styles = mInstance.GetStyles(false);
			if (styles != null)
			{
				this.LoadStyles(storage, string.Empty, styles);
			}

			styles = mInstance.GetStyles(true);
			if (styles != null)
			{
				this.LoadStyles(storage, "Dark", styles);
			}

		}

		public void Save(RegistryKey key)
		{
			IDictionary<string, ColoredElement> styles = mInstance.GetStyles(false);
			if (styles != null)
			{
				this.SaveStyles(key, mInstance.StylesOptionName, string.Empty, styles);
			}

			styles = mInstance.GetStyles(true);
			if (styles != null)
			{
				this.SaveStyles(key, mInstance.StylesOptionName, "Dark", styles);
			}
		}

		public void Save(XmlWriter xmlOut)
		{
			var styles = mInstance.GetStyles(false);
			if (styles != null)
			{
				this.SaveStyles(xmlOut, string.Empty, styles);
			}

			styles = mInstance.GetStyles(true);
			if (styles != null)
			{
				this.SaveStyles(xmlOut, "Dark", styles);
			}
		}

		/// <summary>
		/// If the subkey does not exist, nothing is read and every style keeps its current value.
		/// </summary>
		private void LoadStyles(RegistryKey key, string keyName, string suffix, IDictionary<string, ColoredElement> styles)
		{
			using (RegistryKey styleKey = key.OpenSubKey(keyName))
			{
				if (styleKey != null)
				{
					foreach (string name in styles.Keys)
					{
						// A missing value returns null, so only styles with a stored entry are
						// overwritten. The cast throws if the stored value is not a string.
						string buff = (string)styleKey.GetValue(name + suffix);
						if (buff != null)
						{
							styles[name].SerializationString = buff;
						}
					}
				}
			}
		}


		/// <summary>
		/// Uses the same name-plus-suffix lookup as the registry form, but on flat keys checked
		/// with Contains, so absent names keep their values.
		/// </summary>
		private void LoadStyles(IObjectStorage storage, string suffix, IDictionary<string, ColoredElement> styles)
		{
            foreach (var name in styles.Keys)
			{
				var key = name + suffix;
				if (storage.Contains(key))
				{
					styles[name].SerializationString = (string)storage[key];
				}
			}
		}

		/// <summary>
		/// CreateSubKey opens the subkey or creates it. Every style in the set is then written as a
		/// value, replacing any existing value with the same name.
		/// </summary>
		private void SaveStyles(RegistryKey key, string keyName, string suffix, IDictionary<string, ColoredElement> styles)
		{
			using (RegistryKey styleKey = key.CreateSubKey(keyName))
			{
				foreach (KeyValuePair<string, ColoredElement> pair in styles)
				{
					styleKey.SetValue(pair.Key + suffix, pair.Value.SerializationString);
				}
			}
		}

		/// <summary>
		/// Writes one property element per style, named by key plus suffix, with the serialization
		/// string as its content. The caller must already have opened the enclosing element.
		/// </summary>
		private void SaveStyles(System.Xml.XmlWriter xmlOut, string suffix, IDictionary<string, ColoredElement> styles)
		{
			foreach (KeyValuePair<string, ColoredElement> pair in styles)
			{
				xmlOut.WriteStartElement(XmlStorageGeneral.PropertyXmlElement);
				xmlOut.WriteAttributeString(XmlStorageGeneral.MemberNameXmlAtribute, pair.Key + suffix);
				xmlOut.WriteValue(pair.Value.SerializationString);
				xmlOut.WriteEndElement();
			}
		}
	}
}
