/*
 * Moves the object explorer to the database object behind an invalid-object result. The
 * constructor takes an optional path builder and navigator from the IoC container. Navigate first
 * makes sure the connection is open, then builds a path from the model's DbObjectModel and passes
 * it to the navigator, showing a warning when navigation only partly succeeds. A wait indicator is
 * shown while this runs.
 */
using System;
using System.Windows.Forms;

using Devart.SytaTor.FindInvalidObjects.Interfaces;
using Devart.SytaTor.FindInvalidObjects.Models;
using Devart.Shell;

namespace Devart.SytaTor.FindInvalidObjects.Actions
{
	/// <summary>
	/// Implements a simple invalid object model <see cref="IObjectsExplorerNavigator" />.
	/// </summary>
	public class ObjectsExplorerNavigator : IObjectsExplorerNavigator
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectsExplorerNavigator" /> class.
		/// </summary>
		/// <param name="container">
		/// The container
		/// </param>
		public ObjectsExplorerNavigator(IIocContainer container)
		{
			// Either service may be unregistered; its field then stays null and Navigate throws
			// NotSupportedException once the connection check passes.
			if (container.IsRegistered<IDbObjectPathBuilder>())
			{
				_objectsPathBuilder = container.Resolve<IDbObjectPathBuilder>();
			}
			if (container.IsRegistered<INavigable>())
			{
				_navigable = container.Resolve<INavigable>();
			}
		}

		#region Public methods

		public void Navigate(IDataConnectionSupport connectionSupport, InvalidObjectModel invalidObjectModel)
		{
			// Navigation does nothing if the connection is missing, cannot be opened, or the open
			// is cancelled.
			if (!CheckConnection(connectionSupport))
			{
				return;
			}

			// Stop sits in the finally block so the wait indicator is turned off even when
			// BuildPath, Navigate or the NotSupportedException throws.
			ServiceManager.Wait.Start();
			try
			{
				if (_objectsPathBuilder != null && _navigable != null)
				{
					NavigationPath path = _objectsPathBuilder.BuildPath(connectionSupport,
						invalidObjectModel.DbObjectModel);
					// A null path ends the call with no message.
					if (path != null)
					{
						NavigationResult result = _navigable.Navigate(path, null);

						// Only a partial result with a non-empty message produces a warning; other
						// statuses are not reported here.
						if (result.Status == NavigationStatus.Partial && !String.IsNullOrEmpty(result.Message))
						{
							ServiceManager.Messages.ShowWarning(null, result.Message);
						}
					}
				}
				else
				{
					throw new NotSupportedException();
				}
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		#endregion

		#region Other methods

		private static Boolean CheckConnection(IDataConnectionSupport connectionSupport)
		{
			if (connectionSupport == null)
			{
				return false;
			}

			if (connectionSupport.DataConnection == null)
			{
				return false;
			}

			// Only OperationCanceledException is caught; other exceptions from Open reach the
			// caller.
			try
			{
				if (!connectionSupport.IsOpen)
				{
					connectionSupport.Open();
				}
			}
			catch (OperationCanceledException)
			{
				return false;
			}

			// IsOpen is read again, so an Open that returns without opening still yields false.
			return connectionSupport.IsOpen;
		}

		#endregion

		#region Fields

		private readonly IDbObjectPathBuilder _objectsPathBuilder;
		private readonly INavigable _navigable;

		#endregion
	}
}
