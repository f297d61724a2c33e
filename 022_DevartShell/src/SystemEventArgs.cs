using System;

namespace Devart.Shell
{
	/// <summary>
	/// Represents event information for events with a single parameter.
	/// </summary>
	/// <typeparam name="T">Type of the argument parameter.</typeparam>
	public class EventArgs<T> : EventArgs
	{
		#region Variables

		private T arg;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates an instance of <see cref="EventArgs{T}"/>.
		/// </summary>
		/// <param name="value">Object of <see cref="Value"/>.</param>
		public EventArgs(T value)
		{
			// The value is read-only after construction, so every handler sees the same argument.
			arg = value;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Object of the passed argument.
		/// </summary>
		public T Value
		{
			get
			{
				return arg;
			}
		}

		#endregion
	}

	/// <summary>
	/// Represents an event result.
	/// </summary>
	/// <typeparam name="T">Type of the argument parameter.</typeparam>
	public class ResultEventArgs<T> : EventArgs
	{
		/// <summary>
		/// Starts as the default of T; a handler supplies the result by setting it, and the raiser
		/// reads it back afterwards.
		/// </summary>
		private T result;

		/// <summary>
		/// Represents resulting information from the event.
		/// </summary>
		public T Result
		{
			get
			{
				return result;
			}
			set
			{
				result = value;
			}
		}

	}

	/// <summary>
	/// Provides information about a change in an object's state.
	/// </summary>
	/// <typeparam name="TObj">Type of the item values should belong to.</typeparam>
	/// <typeparam name="TVal">Type of the values.</typeparam>
	public class ObjectChangedEventArgs<TObj, TVal> : EventArgs
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectChangedEventArgs{TObj, TVal}"/> class.
		/// </summary>
		/// <param name="item">Item from which values has benn changed.</param>
		/// <param name="oldValue">Old value.</param>
		public ObjectChangedEventArgs(TObj item, TVal oldValue)
		{
			// Only the old value is carried; the new value has to be read from Item itself.
			Item = item;
			OldValue = oldValue;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Item from which values has benn changed.
		/// </summary>
		public TObj Item { get; private set; }

		/// <summary>
		/// Old value.
		/// </summary>
		public TVal OldValue { get; private set; }

		#endregion
	}

	/// <summary>
	/// Represents event information for value changed event with a single parameter.
	/// </summary>
	/// <typeparam name="T">Type of the old and new values.</typeparam>
	public class PropertyChangedArgs<T> : EventArgs
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of <see cref="PropertyChangedArgs{T}"/> object.
		/// </summary>
		/// <param name="oldValue">Old value.</param>
		/// <param name="newValue">New changed value.</param>
		public PropertyChangedArgs(T oldValue, T newValue)
		{
			// Both values are fixed at construction, so handlers can compare the old and new value
			// without a race against later changes.
			OldValue = oldValue;
			NewValue = newValue;
		}

		/// <summary>
		/// Old value.
		/// </summary>
		public T OldValue { get; private set; }

		/// <summary>
		/// New changed value.
		/// </summary>
		public T NewValue { get; private set; }
		#endregion
	}
}
