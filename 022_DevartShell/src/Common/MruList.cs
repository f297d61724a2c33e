using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Collections.Specialized;
using System.Data;

namespace Devart.Shell.Common
{
	/// <summary>
	/// Most-recently-used string list, newest at index 0, stored in a registry key as numbered
	/// values.
	/// </summary>
	public class MruList
	{
		/// <summary>
		/// if ItemList contains 3 items and MaxCount is changed to 2,
		/// only the first two items will be written to the registry.
		/// </summary>
		public int MaxCount
		{
			get { return maxCount; }
			set { maxCount = value; }
		}

		/// <summary>
		/// the default value that is stored in the registry key
		/// </summary>
		public string DefaultValue
		{
			get { return defaultValue; }
			set { defaultValue = value; }
		}

		/// <summary>
		/// if the match is case sensitive or not.
		/// </summary>
		public bool IgnoreCase
		{
			get { return ignoreCase; }
			set { ignoreCase = value; }
		}

		/// <summary>
		/// the item names in the registry are formed by combining this string with a number
		/// </summary>
		public string ItemName
		{
			get { return itemName; }
			set { itemName = value; }
		}

		/// <summary>
		/// the list of items in the Mru
		/// </summary>
		public List<string> ItemList
		{
			get { return list; }
		}

		public event MruListChangedEventHandler MruListChanged;

		public void AddItem(string item)
		{
			// The item will not be pushed out, normally it will not be added to the list if
			// it's existent, but in this place, we cannot check it.
			// Think about the following scene. We have MaxCount=5 in the initialization.
			// Later we find that MaxCount=10 is needed and we make it happen. Then the new 
			// option to be processed just happend to be one of the items (that are the first
			// 5 items) in the ItemList. Should the action be refused just because there is
			// a same item in the ItemList? No, it should be accepted because it has records the
			// order of the commands.
			if (list.Count > 0 && list.Count + 1 > maxCount && !Contains(item))
				list.RemoveAt(list.Count - 1);

			int OldItemIndex = IndexOf(item);
			// The first Item is always needed no check.
			if (OldItemIndex != -1 && OldItemIndex < maxCount)
			{
				list.RemoveAt(OldItemIndex);
			}
			list.Insert(0, item);
			OnMruListChanged(EventArgs.Empty);
		}

		public void LoadFromRegistry(RegistryKey root, string subkey)
		{
			RegistryKey rk = root.OpenSubKey(subkey);
			if (rk != null)
			{
				list.Clear();
				// The unnamed default value is read apart from the numbered items and skipped in
				// the loop below.
				defaultValue = (string)rk.GetValue("", "");

				foreach (string valueName in rk.GetValueNames())
				{
					if (valueName != "")
					{
						string item = (string)rk.GetValue(valueName);
						// skip zero-length entries
						if (item != string.Empty)
						{
							list.Add(item);  // add the item 

							// MRU list has the capacity decreased
							if ((list.Count + 1 > MaxCount))
								break;
						}
					}
				}
				rk.Close();
			}
		}

		public void SaveToRegistry(RegistryKey root, string subkey)
		{
			RegistryKey rk = root.OpenSubKey(subkey);
			StringCollection temp = new StringCollection();

			if (rk != null)
			{
				// Stored values that are also in the list are kept, so their relative order can be
				// rebuilt below.
				foreach (string valueName in rk.GetValueNames())
				{
					string value = (string)rk.GetValue(valueName);
					if (Contains(value))
					{
						temp.Add(value);  // temp have the all existent key.
					}
				}
				rk.Close();
				root.DeleteSubKey(subkey, false); // do not raise exception if not exist.
			}

			// Perform the real addtion here to make the order right

			for (int i = list.Count - 1; i >= 0; i--)
			{
				int SameItemIndex = -1;
				for (int j = 0; j < temp.Count; j++)
				{
					if (string.Compare(temp[j], list[i], ignoreCase) == 0)
					{
						SameItemIndex = j;
						break;
					}
				}
				if (SameItemIndex >= 0)
					temp.RemoveAt(SameItemIndex);

				temp.Insert(0, list[i]); // Always Add to the first place.
			}

			// write the modified paths to the registry
			rk = root.CreateSubKey(subkey);
			if (defaultValue != null && defaultValue != "")
			{
				rk.SetValue("", defaultValue);
			}

			// Items are numbered from one, e.g. "File1", "File2", and only the first maxCount are
			// written.
			for (int i = 0; i < temp.Count && i < maxCount; i++)
				// MRU list has the capacity increased or decreased 
			{
				rk.SetValue(itemName + (i + 1).ToString(), temp[i]);
			}

			rk.Close();
		}

		public void RemoveItem(string item)
		{
			int index = IndexOf(item);
			if (index >= 0)
			{
				list.RemoveAt(index);
				OnMruListChanged(EventArgs.Empty);
			}
		}

		public int IndexOf(string str)
		{
			if (!ignoreCase)
				return list.IndexOf(str);

			// string.compare(,,true) will do ignorecase compare
			for (int i = 0; i < list.Count; i++)
			{
				// Case-insensitive comparison uses the current culture.
				if (string.Compare(list[i], str, true) == 0)
					return i;
			}
			return -1;
		}

		public bool Contains(string str)
		{
			return (IndexOf(str) >= 0);
		}

		protected void OnMruListChanged(EventArgs e)
		{
			if (MruListChanged != null)
				MruListChanged(this, e);
		}

		public delegate void MruListChangedEventHandler(object sender, EventArgs e);

		List<string> list = new List<string>(10);
		// maximum length of the MRU list
		int maxCount;
		// default value that is stored in <mrulistKey>
		string defaultValue;
		// if the match is case sensitive or not.
		bool ignoreCase;
		// each item name in the registry will be <itemName>#
		string itemName = "File";
	}
}
