using System;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Devart.SytaTor.Integration;
using Devart.SytaTor.Integration.Interfaces;
using Devart.Shell;

namespace Devart.SytaTor.Integration.Ssms
{
	/// <summary>
	/// Bridges the host UI property store to IVisualDataSource and forwards its change
	/// notifications.
	/// </summary>
	internal class VisualDataSource : IVisualDataSource, IVsUIDataSourcePropertyChangeEvents, IVsUIEventSink
	{
		private const int UIDataSourcePropertyId = -9059;

		private IVsShell vsShell;
		private IVsUIDataSource dataSource;
		private uint adviseCookie;

		public VisualDataSource()
		{
			// Obtain VS services used to get the data source.
			vsShell = (IVsShell)ServiceManager.GetService<IPackageIntegration>().GetService<SVsShell>();
			// A failing HRESULT throws, so construction fails when the host has no such data
			// source.
			ErrorHandler.ThrowOnFailure(vsShell.GetProperty(UIDataSourcePropertyId, out object obj));
			dataSource = obj as IVsUIDataSource;
			// Subscribes at once; the cookie is kept to unsubscribe in Disconnect.
			Advise(true);
		}

		private void Advise(bool advise)
		{
			if (advise)
			{
				dataSource.AdvisePropertyChangeEvents(this, out adviseCookie);
			}
			else
			{
				dataSource.UnadvisePropertyChangeEvents(adviseCookie);
			}
		}

		#region IVisualDataSource

		/// <summary>
		/// Occurs when a property of the data source changes.
		/// </summary>
		public event EventHandler<VisualPropertyChangedEventArgs> PropertyChanged;

		/// <summary>
		/// Gets a value indicating whether the property value has been explicitly assigned.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		/// <returns><c>True</c> if property has value, otherwise returns <c>False</c>.</returns>
		public bool IsCustomValue(string propertyName)
		{
			Devart.Guard.ArgumentNotNull(propertyName, "propertyName");
			ErrorHandler.ThrowOnFailure(dataSource.GetValue(propertyName, out var uiobj));
			// A value counts as custom only when the store holds a wrapped VsUIObject.
			return uiobj is VsUIObject;
		}

		/// <summary>
		/// Gets the value for a property from the data source.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		/// <returns>The value of property.</returns>
		public object GetValue(string propertyName)
		{
			Devart.Guard.ArgumentNotNull(propertyName, "propertyName");
			ErrorHandler.ThrowOnFailure(dataSource.GetValue(propertyName, out var uiobj));

			return GetObjectValue(uiobj);
		}

		/// <summary>
		/// Sets the value for a property in the data source.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		/// <param name="value">New value of the property.</param>
		public void SetValue(string propertyName, object value)
		{
			Devart.Guard.ArgumentNotNull(propertyName, "propertyName");
			// Null values are rejected because they cannot be wrapped for the store.
			Devart.Guard.ArgumentNotNull(value, "value");

			VsUIObject uiValue = VsUIObject.FromObject(value);
			ErrorHandler.ThrowOnFailure(dataSource.SetValue(propertyName, uiValue));
		}

		#endregion

		/// <summary>
		/// Convert IVsUIObject to managed object.
		/// </summary>
		/// <param name="uiObject">UI object to convert.</param>
		/// <returns>The managed value, or <c>null</c> if no UI object is given.</returns>
		public static object GetObjectValue(IVsUIObject uiObject)
		{
			// A missing UI object yields null rather than an error.
			object value = null;
			if (uiObject != null)
			{
				ErrorHandler.ThrowOnFailure(uiObject.get_Data(out value));
			}
			return value;
		}

		#region IVsUIDataSourcePropertyChangeEvents

		public int Disconnect(IVsUISimpleDataSource pSimpleDataSource)
		{
			// Called by the host when the source goes away; events stop after this.
			Advise(false);
			return VSConstants.S_OK;
		}

		public int OnPropertyChanged(
			IVsUIDataSource pDataSource,
			string propertyName,
			IVsUIObject valueOld,
			IVsUIObject valueNew)
		{
			// Both values are unwrapped only when someone listens, avoiding the conversion
			// otherwise.
			if (PropertyChanged != null)
			{
				object value = GetObjectValue(valueOld);
				object valueNew2 = GetObjectValue(valueNew);
				PropertyChanged.Invoke(this, new VisualPropertyChangedEventArgs(propertyName, value, valueNew2));
			}
			return VSConstants.S_OK;
		}

		#endregion
	}
}
