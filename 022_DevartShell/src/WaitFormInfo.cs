using System;
using System.ComponentModel;

namespace Devart.Shell
{
	/// <summary>
	/// Provides information about wait form modifications.
	/// </summary>
	public class WaitFormInfo : INotifyPropertyChanged
	{
		#region Events

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of class <see cref="WaitFormInfo"/>.
		/// </summary>
		public WaitFormInfo()
		{
			// With a 100 ms default, an operation that finishes sooner never shows the wait form.
			ShowDelay = 100;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets caption of wait form.
		/// </summary>
		public string Caption
		{
			get
			{
				return caption;
			}
			set
			{
				// Setting an equal string raises no event, so handlers run only on a real change.
				if (caption != value)
				{
					caption = value;
					RaisePropertyChanged("Caption");
				}
			}
		}

		/// <summary>
		/// Gets or sets message of wait form.
		/// </summary>
		public string Description
		{
			get
			{
				return description;
			}
			set
			{
				if (description != value)
				{
					description = value;
					RaisePropertyChanged("Description");
				}
			}
		}

		/// <summary>
		/// Gets or sets buttons of wait form.
		/// </summary>
		public string[] Buttons
		{
			get
			{
				return buttons;
			}
			set
			{
				// This compares references, not contents: assigning a new array with the same
				// items still raises the event, while editing the current array in place raises
				// none.
				if (buttons != value)
				{
					buttons = value;
					RaisePropertyChanged("Buttons");
				}
			}
		}

		/// <summary>
		/// Gets or sets a time in milliseconds in which a new <see cref="WaitForm"/> is not
		/// shown. If operation ends before <see cref="ShowDelay"/> the <see cref="WaitForm"/> won't even appear.
		/// </summary>
		public int ShowDelay { get; set; }

		/// <summary>
		/// Instructs to execute an action on wait form's item click.
		/// </summary>
		public Action<string> ItemClick { get; set; }

		#endregion

		#region Variables

		private string caption;
		private string description;
		private string[] buttons;

		#endregion

		#region Methods

		private void RaisePropertyChanged(string propertyName)
		{
			// The handler is copied first so that an unsubscribe on another thread between the
			// check and the call cannot leave a null delegate.
			var handler = PropertyChanged;
			handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
	}
}
