/*
 * Adds UI state on top of the base operation: a status text, a fixed UI priority, a show-status
 * flag and a protected animation bitmap exposed read-only. Changing StatusText raises
 * StatusTextChanged, called directly when already on the target's thread, or queued to it through
 * FireAsync otherwise.
 */
using System.Drawing;

namespace Devart.Shell.Common.AsyncOperation {
	public abstract class AsyncUIOperation : AsyncOperation, IAsyncUIOperation {
		protected Bitmap animation;
		private string statusText = string.Empty;
		private readonly int uiPriority;
		private bool showStatus;
		private StatusTextChangedEventHandler statusTextChanged;
		/// <summary>
		/// Initializes a new instance of the <see cref="AsyncUIOperation"/> class.
		/// </summary>
		public AsyncUIOperation()
			: this(0)
		{
			
		}
		/// <summary>
		/// Passing a null target makes the base constructor take its target from
		/// IAsyncOperationService, and throw if that service is not loaded.
		/// </summary>
		public AsyncUIOperation(int uiPriority)
			: base(null, true) {
			this.uiPriority = uiPriority;
			this.ShowStatus = true;
		}

		public Bitmap Animation {
			get { return animation; }
		}

		#region IAsyncUIOperation Members

		public string StatusText {
			get {
				lock (this) {
					return statusText;
				}
			}
			set {
				lock (this) {
					// Assigning an equal value raises nothing, and the event is raised while the
					// lock is held.
					if (statusText != value) {
						statusText = value;

						if (Target.InvokeRequired) {
							FireAsync(
								statusTextChanged,
								new object[] {
									this,
									statusText
								}
							);
						} else {
							if (statusTextChanged != null) {
								statusTextChanged(this, statusText);
							}
						}

					}
				}
			}
		}

		public int UIPriority {
			get {
				return uiPriority;
			}
		}

		public bool ShowStatus {
			get {
				return showStatus;
			}
			set {
				showStatus = value;
			}
		}
		#endregion

		#region IAsyncUIOperation Members


		public event StatusTextChangedEventHandler StatusTextChanged {
			add {
				this.statusTextChanged += value;
			}
			remove {
				this.statusTextChanged -= value;
			}
		}
		#endregion
	}

}
