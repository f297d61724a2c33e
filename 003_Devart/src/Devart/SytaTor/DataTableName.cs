/*
 * Holds a table name exactly as given and returns it as text, turning a null name into an empty
 * string.
 */
using System;

namespace Devart.SytaTor
{
	internal class DataTableName
	{
        private string m_Name;

		public DataTableName(string name)
		{
			m_Name = name;
		}

        public string Name
        {
            get { return m_Name; }
        }

        public override string ToString()
        {
            return m_Name ?? String.Empty;
        }
	}
}
