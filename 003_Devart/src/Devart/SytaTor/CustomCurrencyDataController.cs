/*
 * Extends the grid's currency data controller. While sequential fetch is on, refreshes throw away
 * the kept row state instead of restoring it. List-bound sources get a custom helper.
 */
namespace Devart.SytaTor
{
	using DevExpress.Data;
	using DevExpress.Data.Helpers;

	public class CustomCurrencyDataController : CurrencyDataController, ISequentialFetchController
	{
		private bool isSequentialFetchUsed;

		public bool IsSequentialFetchUsed
		{
			get
			{
				return isSequentialFetchUsed;
			}
			set
			{
				isSequentialFetchUsed = value;
			}
		}

		protected override void DoRefresh(bool useRowsKeeper)
		{
			base.DoRefresh(useRowsKeeper && !isSequentialFetchUsed);
		}

		protected override void OnPreRefresh(bool useRowsKeeper)
		{
			// The rows keeper is cleared before the base pre-refresh runs, so nothing saved
			// earlier is applied again after a sequential-fetch refresh.
			if (isSequentialFetchUsed)
			{
				RowsKeeper.Clear();
			}
			base.OnPreRefresh(useRowsKeeper);
		}

		protected override BaseDataControllerHelper CreateHelper()
		{
			if (base.ListSource == null)
			{
				return base.CreateHelper();
			}
			return new CustomlistDataControllerHelper(this);
		}
	}
}
