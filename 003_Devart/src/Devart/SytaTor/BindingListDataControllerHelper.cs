/*
 * Data controller helper that counts a property as a detail descriptor only when its declared type
 * is exactly IBindingList.
 */
using System.ComponentModel;
using DevExpress.Data;
using DevExpress.Data.Helpers;
namespace Devart.SytaTor
{
	internal class BindingListDataControllerHelper : ListDataControllerHelper
	{
		public BindingListDataControllerHelper(DataControllerBase owner) : base(owner)
		{
		}

		protected override bool IsDetailDescriptor(PropertyDescriptor prop)
		{
			return prop.PropertyType == typeof(IBindingList);
		}
	}
}
