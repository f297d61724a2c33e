/*
 * Exposes a TextOptionGroup under the option group name "Text" by forwarding every property and
 * method to one wrapped instance. The wrapper adds no state or logic of its own, so loading,
 * saving, defaults and styles behave exactly as in the wrapped group. Only cloning and copying
 * deal with the wrapper type itself.
 */
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.OptionGroup;
using Devart.Shell.Common.Utils;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace App.Options
{
	[OptionGroup(Name = "Text")]
	internal sealed class TextOptionGroupWrapper : IOptionGroup, ICloneable, IEditorStylesOptionGroup
	{
		/// <summary>
		/// Set once in a constructor and never replaced; every member reaches it through GetGroup.
		/// </summary>
		private readonly TextOptionGroup group;

		public IDictionary<string, ColoredElement> ActiveStyles
		{
			get
			{
				return this.GetGroup().ActiveStyles;
			}
		}

		public string FontName
		{
			get
			{
				return this.GetGroup().FontName;
			}
			set
			{
				this.GetGroup().FontName = value;
			}
		}

		public float FontSize
		{
			get
			{
				return this.GetGroup().FontSize;
			}
			set
			{
				this.GetGroup().FontSize = value;
			}
		}

		public string StylesOptionName
		{
			get
			{
				return this.GetGroup().StylesOptionName;
			}
		}

		private TextOptionGroup GetGroup()
		{
			return this.group;
		}

		public IDictionary GetDefaults(out string c, out float e)
		{
			return this.GetGroup().GetDefaults(out c, out e);
		}

		public IDictionary<string, ColoredElement> GetStyles(bool c)
		{
			return this.GetGroup().GetStyles(c);
		}

		/// <summary>
		/// The new wrapper holds whatever the inner group's Clone returns, cast to TextOptionGroup;
		/// any other type there throws InvalidCastException.
		/// </summary>
		public object Clone()
		{
			return new TextOptionGroupWrapper((TextOptionGroup)this.GetGroup().Clone());
		}

		/// <summary>
		/// The target must be a TextOptionGroupWrapper: any other IOptionGroup throws
		/// InvalidCastException, and a null target throws NullReferenceException.
		/// </summary>
		public void CopyTo(IOptionGroup c)
		{
			this.GetGroup().CopyTo(((TextOptionGroupWrapper)c).GetGroup());
		}

		public object GetDefaultValue(string c)
		{
			return this.GetGroup().GetDefaultValue(c);
		}

		public T GetDefaultValue<T>(string c)
		{
			return this.GetGroup().GetDefaultValue<T>(c);
		}

		public object GetValue(string c)
		{
			return this.GetGroup().GetValue(c);
		}

		public T GetValue<T>(string c)
		{
			return this.GetGroup().GetValue<T>(c);
		}

		public bool IsOptionSupported(string c)
		{
			return this.GetGroup().IsOptionSupported(c);
		}

		public void Load(XmlReader c)
		{
			this.GetGroup().Load(c);
		}

		public void Load(RegistryKey c)
		{
			this.GetGroup().Load(c);
		}

		public void Save(XmlWriter c)
		{
			this.GetGroup().Save(c);
		}

		public void Save(RegistryKey c)
		{
			this.GetGroup().Save(c);
		}

		public void SetDefaults()
		{
			this.GetGroup().SetDefaults();
		}

		public void SetValue(string c, object e)
		{
			this.GetGroup().SetValue(c, e);
		}

		public TextOptionGroupWrapper()
		{
			this.group = new TextOptionGroup();
		}

		/// <summary>
		/// Used only by Clone, to adopt a group that is already cloned.
		/// </summary>
		private TextOptionGroupWrapper(TextOptionGroup c)
		{
			this.group = c;
		}
	}
}
