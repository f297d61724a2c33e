/*
 * Summary controller whose provider is the empty GUID. Every member it overrides only calls the
 * DbObjectSummaryController base with the same arguments, so the only thing it sets itself is the
 * provider value.
 */
using System;
using System.Data;
using Devart.SytaTor.DbObjectModels;
using Devart.Shell;
using Devart.SytaTor.DbObjects;

namespace Devart.SytaTor.SummaryControllers
{
	public class UnknownDbObjectSummaryController : DbObjectSummaryController
	{
		public UnknownDbObjectSummaryController()
		{
		}

		#region ISummaryController Members

		protected override Guid Provider
		{
			get
			{
				// Returns Guid.Empty instead of a provider-specific id.
				return System.Guid.Empty;
			}
		}

		/// <summary>
		/// This and the overrides below pass every argument to the base unchanged and return its
		/// result, so they behave the same as the inherited members.
		/// </summary>
		public override object[] GetDataRow(ISummaryObject summaryObject)
		{
			return base.GetDataRow(summaryObject);
		}

		protected internal override void DescribeDbObject(IDbObject dbObject, bool forceRefresh, IAsyncOperation asyncOperation, OnStartInternalOperationHandler onStartInternalOperationHandler)
		{
			base.DescribeDbObject(dbObject, forceRefresh, asyncOperation, onStartInternalOperationHandler);
		}

		protected override DataTable GetData(ISummaryObject summaryObject, IAsyncOperation asyncOperation, OnStartInternalOperationHandler onStartInternalOperationHandler)
		{
			return base.GetData(summaryObject, asyncOperation, onStartInternalOperationHandler);
		}

		protected override ISummaryProperties GetProperties(ISummaryObject summaryObject, bool forceRefresh, IAsyncOperation asyncOperation, OnStartInternalOperationHandler onStartInternalOperationHandler)
		{
			return base.GetProperties(summaryObject, forceRefresh, asyncOperation, onStartInternalOperationHandler);
		}

		protected override ISummaryObject CreateSummaryObject(IDataConnectionSupport connectionSupport, string mainObjectFullName, string mainObjectType, string subObjectFullName, string subObjectType)
		{
			// The base CreateSummaryObject decides the result, including the null return that
			// makes GetSummary retry after describing the main object.
			return base.CreateSummaryObject(connectionSupport, mainObjectFullName, mainObjectType, subObjectFullName, subObjectType);
		}

		#endregion

	}
}
