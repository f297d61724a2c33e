/*
 * Tracks a detached object's position in the controller's list and reports no property as a detail
 * (child list) relation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Data;
using DevExpress.Data.Helpers;
namespace Devart.SytaTor
{
	internal class DetachedListDataControllerHelper : ListDataControllerHelper
	{
		public DetachedListDataControllerHelper(DataControllerBase owner) : base(owner)
		{
		}

		protected override void UpdateDetachedIndex(object obj)
		{
			int num = base.List.IndexOf(obj);
			// An object absent from the list gets int.MinValue rather than -1.
			base.DetachedListSourceRow = ((num >= 0) ? num : int.MinValue);
		}

		protected override bool IsDetailDescriptor(PropertyDescriptor prop)
		{
			return false;
		}
	}
}
