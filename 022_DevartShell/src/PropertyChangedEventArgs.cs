using System;

namespace Devart.Shell
{
	/// <summary>
	/// Contains information about property that changed
	/// </summary>
	/// <typeparam name="PropertyIdType">Type of enumeration member used to indenfity properties of object</typeparam>
	public class PropertyChangedEventArgs<PropertyIdType> : EventArgs
	{
		/// <summary>
		/// Creates new EventArgs to report, that property changed
		/// </summary>
		/// <param name="propertyId">Property identifier</param>
		public PropertyChangedEventArgs(PropertyIdType propertyId)
		{
			// The identifier is fixed at construction; the private setter keeps handlers from
			// rewriting it while the event is being delivered.
			PropertyId = propertyId;
		}

		/// <summary>
		/// Identifier of changed object
		/// </summary>
		public PropertyIdType PropertyId { get; private set; }
	}
}
