using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Collections.Specialized;

namespace Devart.SytaTor
{
	/// <summary>
	/// Used to compare object types.
	/// </summary>
	internal class ObjectTypeComparer : IComparer<string>
	{
		// Fields
		private static ObjectTypeComparer instance;
		/// <summary>
		/// Object types order. Lighter object types first.
		/// </summary>
		private static string[] orders = new string[] { "Schema", "Database", "Table", "View", "Procedure", "Function", "TypeBody", "PackageBody", "ObjectType", "Package", "Trigger", "Event", "Udf", "User" };
		/// <summary>
		/// Filled only by GetInstance; a comparer made with new before that sees an empty list, and
		/// every non-User type then sorts as unknown.
		/// </summary>
		private static StringCollection collator = new StringCollection();

		// Methods
		/// <summary>
		/// Create instance of ObjectTypeComparer class.
		/// </summary>
		public ObjectTypeComparer()
		{
		}

		/// <summary>
		/// Compares two given object types.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		/// <remarks>
		/// User object type goes after any other. Other object types ordered by type order of elements (see orders arrays).
		/// </remarks>
		public int Compare(string x, string y)
		{
			if (x != null && y != null)
			{
				string xType = x;
				string yType = y;
				bool xUserType = xType == "User";
				bool yUserType = yType == "User";
				if (xUserType && yUserType)
					return 0;
				if (xUserType)
					return 1;
				if (yUserType)
					return -1;
				// Types not listed sort after the listed ones, but before User. When both types
				// are unknown they compare as equal.
				int ix = collator.IndexOf(xType);
				int iy = collator.IndexOf(yType);
				if (ix == -1 && iy == -1)
					return 0;
				if (ix == -1)
					return 1;
				if (iy == -1)
					return -1;
				// Types with the same rank compare in reverse, case-insensitively.
				if (ix == iy)
					return string.Compare(y, x, true);
				else if (ix > iy)
					return 1;
				else
					return -1;
			}
			// Reached when either argument is null; the default comparer sorts null first.
			return Comparer.Default.Compare(x, y);
		}

		/// <summary>
		/// Gets the instance of ObjectTypeComparer class.
		/// </summary>
		/// <returns></returns>
		public static ObjectTypeComparer GetInstance()
		{
			// Lazy creation is not thread-safe.
			if (instance == null)
			{
				instance = new ObjectTypeComparer();
				collator = new StringCollection();
				collator.AddRange(orders);
			}
			return instance;
		}
	}

}
