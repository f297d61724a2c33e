namespace Devart.Shell.DocumentHistory
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Specifies a document session event data.
	/// </summary>
	internal class SessionEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SessionEventArgs"/> class.
		/// </summary>
		/// <param name="session">Related session.</param>
		public SessionEventArgs(DocumentSession session)
		{
			// The session this event concerns.
			Session = session;
		}

		/// <summary>
		/// Gets the related session.
		/// </summary>
		/// <value>The session.</value>
		public DocumentSession Session { get; private set; }
	}

	/// <summary>
	/// Specifies a document session event data.
	/// </summary>
	internal class DocumentSessionEventArgs : SessionEventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentSessionEventArgs"/> class.
		/// </summary>
		/// <param name="session">Related session.</param>
		/// <param name="documents">Related documents.</param>
		public DocumentSessionEventArgs(DocumentSession session, params DocumentInfo[] documents)
			: this(session, (IEnumerable<DocumentInfo>) documents)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentSessionEventArgs"/> class.
		/// </summary>
		/// <param name="session">Related session.</param>
		/// <param name="documents">Related documents.</param>
		public DocumentSessionEventArgs(DocumentSession session, IEnumerable<DocumentInfo> documents)
			: base(session)
		{
			// Stored as given and not copied, so a caller's later changes to the sequence show
			// through.
			Documents = documents;
		}

		/// <summary>
		/// Gets the related documents.
		/// </summary>
		/// <value>The documents.</value>
		public IEnumerable<DocumentInfo> Documents { get; private set; }
	}
}
