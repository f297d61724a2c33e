/*
 * Carries a main and a sub progress position, each clamped to 0..100, with a message for each. The
 * two-argument constructor sets the sub position to 0 and its message to empty.
 */
namespace Devart.Shell
{
	using System;

	/// <summary>
	/// Event argument for <see cref="IWizard.SetProgress"/> event.
	/// </summary>
	public class WizardProgressEventArgs : EventArgs
	{
		private const int MaxValue = 100;

		private int mainPosition;
		private string mainMessage;
		private int subPosition;
		private string subMessage;

		/// <summary>
		/// Example: -5 becomes 0, 150 becomes 100, and 42 stays 42.
		/// </summary>
		private static int CoercePosition(int position)
		{
			if (position < 0)
				return 0;
			if (position > MaxValue)
				return MaxValue;
			return position;
		}

		public WizardProgressEventArgs(int mainPosition, string mainMessage)
			: this (mainPosition, mainMessage, 0, String.Empty)
		{
		}

		public WizardProgressEventArgs(int mainPosition, string mainMessage, int subPosition, string subMessage)
		{
			this.mainPosition = CoercePosition(mainPosition);
			this.mainMessage = mainMessage;
			this.subPosition = CoercePosition(subPosition);
			this.subMessage = subMessage;
		}

		/// <summary>
		/// Progress bar position [0-100].
		/// </summary>
		public int MainPosition
		{
			get { return mainPosition; }
		}

		/// <summary>
		/// Message related to the execution progress( examples, 'Logging in...', 'Disconneting...').
		/// </summary>
		public string MainMessage
		{
			get { return mainMessage; }
		}

		/// <summary>
		/// Kept in the same 0..100 range as MainPosition and taken from the constructor's
		/// subPosition.
		/// </summary>
		public int SubPosition
		{
			get { return subPosition; }
		}

		public string SubMessage
		{
			get { return subMessage; }
		}
	}
}
