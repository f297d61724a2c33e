/*
 * A navigable reports whether it supports a NavigationPath and navigates to it, returning a result
 * and taking a callback for asynchronous completion. A path provider builds paths from source
 * properties.
 */
using System;

namespace Devart.Shell {
	public interface INavigable {
		bool IsPathSupported(NavigationPath path);
		NavigationResult Navigate(NavigationPath path, EventHandler<NavigationResultEventArgs> navigationCompletedAsyncCallback);
	}

	public interface INavigationPathProvider {
		bool IsNavigationPathAvailable(IPropertyProvider navigationSourceProperties);
		NavigationPath GetNavigationPath(IPropertyProvider navigationSourceProperties);
	}
}
