/*
 * Holds summary properties as column descriptions plus rows of values. Both lists start empty and
 * are exposed directly, so callers fill them in place.
 */
using System.Collections;
using System.Collections.Generic;

namespace Devart.SytaTor.SummaryControllers
{
	public class SummaryProperties: ISummaryProperties
	{
		// Fields
		private IList<SummaryPropertyColumn> columns;
		private IList<IList> values;

		// Methods
		public SummaryProperties()
		{
			columns = new List<SummaryPropertyColumn>();
			values = new List<IList>();
		}


		// Properties
		public IList<SummaryPropertyColumn> Columns
		{
			get { return this.columns; }
		}

		public IList<IList> Values
		{
			get { return this.values; }
		}

	}
}
