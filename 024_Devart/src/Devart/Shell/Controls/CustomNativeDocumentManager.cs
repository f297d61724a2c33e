#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Docking2010;
using DevExpress.XtraBars.Docking2010.Views;
using DevExpress.XtraBars.Docking2010.Views.Tabbed;
using DevExpress.XtraTab;

#endregion Using Directives

namespace Devart.Shell.Controls {
	/// <summary>
	/// Provides a specialized <see cref="DevExpress.XtraBars.Docking2010.DocumentManager"/> object that is used to manage a collection of <see cref="DevExpress.XtraBars.Docking2010.Document"/> objects.
	/// </summary>
	public class DocumentManagerWithNotifications : DocumentManager {
		/// <summary>
		/// Returns a new instance of the <see cref="DocumentManagerWithNotifications"/> class.
		/// </summary>
		public DocumentManagerWithNotifications()
			: base() {
		}

		/// <summary>
		/// Returns a new instance of the <see cref="DocumentManagerWithNotifications"/> class which will use the provided container.
		/// </summary>
		/// <param name="container"></param>
		public DocumentManagerWithNotifications(IContainer container)
			: base(container) {
		}


		#region Notifications
		private EventHandler uiOperationDelayed;
		private EventHandler delayedUiOperationProcessed;


		/// <summary>
		/// Gets the current count of patches that is the count of nested method calls of corresponding methods (active children hide/redraw).
		/// </summary>
		public int PatchCount { get { return lockPatchActiveChildren; } }

		/// <inheritdoc />
		protected override int lockPatchActiveChildren {
			get {
				return base.lockPatchActiveChildren;
			}
			set {
				// Raised only on the step from 0 to a positive count, before the new value is
				// stored, so nested increments (1 to 2) do not raise it again and handlers still
				// see PatchCount as 0.
				if (base.lockPatchActiveChildren == 0 && value > 0 && uiOperationDelayed != null) {
					this.uiOperationDelayed(this, EventArgs.Empty);
				}
				// Captured before the store: only the step from a positive count back to 0 counts
				// as processed.
				bool processed = base.lockPatchActiveChildren > 0 && value == 0;
				base.lockPatchActiveChildren = value;
				// Raised after the store, so handlers already see PatchCount as 0 and can safely
				// start UI work.
				if (processed && delayedUiOperationProcessed != null) {
					this.delayedUiOperationProcessed(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Occurs when the <see cref="DocumentManagerWithNotifications"/> instance has started delaying UI operations.
		/// </summary>
		/// <remarks>
		/// Use this event if you need to delay some action leading to UI changes until the end of the current UI operation.
		/// Schedule your own operaion typically like 
		/// </remarks>
		/// <example>
		/// <code>
		/// o.UiOpertationDelayed += OPeration;
		/// </code>
		/// </example>
		public event EventHandler UiOpertationDelayed {
			add {
				EventHandler eventHandler = uiOperationDelayed;
				EventHandler comparand;
				// Lock-free add: if another thread replaced the field between the read and the
				// exchange, CompareExchange returns that newer list and the loop retries on it.
				// Combine with a null list yields the handler alone.
				do {
					comparand = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Combine(comparand, value);
					eventHandler = System.Threading.Interlocked.CompareExchange(ref uiOperationDelayed, value2, comparand);
				}
				while (eventHandler != comparand);
			}
			remove {
				EventHandler eventHandler = uiOperationDelayed;
				EventHandler comparand;
				// Same retry loop as add. Removing a handler that was never added leaves the list
				// unchanged.
				do {
					comparand = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Remove(comparand, value);
					eventHandler = System.Threading.Interlocked.CompareExchange(ref uiOperationDelayed, value2, comparand);
				}
				while (eventHandler != comparand);
			}
		}

		/// <summary>
		/// Occurs when all UI operations bieng processed after delaying.
		/// </summary>
		/// <example>
		/// <code>
		/// o.DelayedUiOpertationProcessed += OPeration;
		/// </code>
		/// </example>
		public event EventHandler DelayedUiOpertationProcessed {
			add {
				EventHandler eventHandler = delayedUiOperationProcessed;
				EventHandler comparand;
				do {
					comparand = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Combine(comparand, value);
					eventHandler = System.Threading.Interlocked.CompareExchange(ref delayedUiOperationProcessed, value2, comparand);
				}
				while (eventHandler != comparand);
			}
			remove {
				EventHandler eventHandler = delayedUiOperationProcessed;
				EventHandler comparand;
				do {
					comparand = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Remove(comparand, value);
					eventHandler = System.Threading.Interlocked.CompareExchange(ref delayedUiOperationProcessed, value2, comparand);
				}
				while (eventHandler != comparand);
			}
		}
		#endregion Notifications

	}

	/// <summary>
	/// Document manager that can suppress the activation of document controls.
	/// </summary>
	public class CustomNativeDocumentManager : DocumentManagerWithNotifications {
		/// <summary>
		/// Registers the views used to manage documents.
		/// </summary>
		protected override void RegisterViews() {
			// Replaces the tabbed view registrator so tabbed views build CustomDocumentViewInfo
			// and, through it, CustomDocumentGroupInfo, which accepts the custom tab paint styles.
			RegisterView<CustomDocumentViewRegistrator>(ViewType.Tabbed);
		}

		/// <summary>
		/// Creates the control management strategy of the document manager.
		/// </summary>
		/// <returns>A <see cref="ContainerControlManagementStrategy"/> descendant instance which represents the control management strategy.</returns>
		protected override DevExpress.XtraBars.Docking2010.ContainerControlManagementStrategy CreateControlManagementStrategy() {
			// SuppressActivation and ResumeActivation cast Strategy to this type, so this override
			// must keep returning it.
			return new CustomNativeControlManagementStrategy(this);
		}

		/// <summary>
		/// Suppress activation. Lock activation for blocking another request.
		/// </summary>
		public void SuppressActivation() {
			((CustomNativeControlManagementStrategy)Strategy).LockActivation();
		}

		/// <summary>
		/// Resume Activation.
		/// </summary>
		public void ResumeActivation() {
			((CustomNativeControlManagementStrategy)Strategy).Unlock();
		}
	}
}

namespace Devart.Shell.Controls {
	internal class CustomDocumentViewRegistrator : TabbedViewRegistrator {
		public CustomDocumentViewRegistrator()
			: base() {
		}

		public CustomDocumentViewRegistrator(TabbedView view)
			: base(view) {
		}

		public override BaseViewInfo CreateViewInfo() {
			return new CustomDocumentViewInfo(this.View as TabbedView);
		}

		protected override Create Register() {
			// Factory the base uses to build a registrator bound to each new view.
			return new Create(view => new CustomDocumentViewRegistrator(view as TabbedView));
		}
	}

	internal class CustomDocumentViewInfo : TabbedViewInfo {
		public CustomDocumentViewInfo(TabbedView view)
			: base(view) {
		}

		protected override IDocumentGroupInfo CreateDocumentGroupInfo(DocumentGroup group) {
			return new CustomDocumentGroupInfo(base.TabbedView, group);
		}
	}

	internal class CustomDocumentGroupInfo : DocumentGroupInfo {
		/// <summary>
		/// Returns a new instance of the <see cref="CustomDocumentGroupInfo"/> class for the
		/// given <see cref="TabbedView"/> and <see cref="DocumentGroup"/>.
		/// </summary>
		/// <param name="view">The <see cref="TabbedView"/> owner.</param>
		/// <param name="group">The <see cref="DocumentGroup"/> which this object holds information for.</param>
		public CustomDocumentGroupInfo(TabbedView view, DocumentGroup group)
			: base(view, group) {
		}

		protected override string GetTabPaintStyleName(string style) {
			// Reading CustomPaintStyles runs its static constructor first, which registers the
			// custom styles. Their names are returned as is; all other names go through the base
			// mapping.
			if (CustomPaintStyles.IsCustomPaintStyle(style)) {
				return style;
			} else {
				return base.GetTabPaintStyleName(style);
			}
		}
	}

	internal class CustomNativeControlManagementStrategy : ContainerControlManagementStrategy {
		private int supressActivation;

		public CustomNativeControlManagementStrategy(DocumentManager manager)
			: base(manager) {
		}

		/// <summary>
		/// While any lock is held, activation requests are dropped, not queued. Each LockActivation
		/// needs a matching Unlock before activation works again.
		/// </summary>
		public override void Activate(Control ctrl) {
			if (this.supressActivation == 0) {
				base.Activate(ctrl);
			}
		}

		public void LockActivation() {
			this.supressActivation++;
		}

		public void Unlock() {
			this.supressActivation--;
		}
	}
}
