/*
 * Supplies the summary grid for SQL Server asymmetric keys. GetPropertySchema declares six
 * columns, and GetDataRow returns six values in the same order: the key object, its image, name,
 * owning principal, algorithm and private-key encryption.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.SqlServer;
using Devart.SytaTor.SummaryControllers;
using Devart.Shell;

namespace Devart.SytaTor.SummaryControllers.SqlServer
{
	internal class AsymmetricKeyController : DbObjectSummaryController
	{
		public AsymmetricKeyController()
			: base()
		{
		}

		protected override Guid Provider
		{
			get { return Constants.SqlProviderId; }
		}

		public override object[] GetDataRow(ISummaryObject summaryObject)
		{
			// The direct cast needs a SqlAsymmetricKey. Any other summary object throws
			// InvalidCastException before a row is built.
			SqlAsymmetricKey key = (SqlAsymmetricKey)summaryObject;
			ArrayList list = new ArrayList();
			list.Add(key);
			list.Add(GetImage(key));
			list.Add(key.Name);
			list.Add(key.PrincipalName);
			list.Add(key.KeyAlgorithm);
			list.Add(key.PrivateKeyEncryption);
			return list.ToArray();
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
		{
			return new SummaryPropertyColumn[]
			{
				new SummaryPropertyColumn(SummaryPropertyNames.SummaryObject, typeof(ISummaryObject)),
				new SummaryPropertyColumn(null, typeof(Image), 16),
				new SummaryPropertyColumn(GlossaryRes.Name, typeof(string), 200),
				new SummaryPropertyColumn(MsSqlSR.Principal, typeof(string), 100),
				new SummaryPropertyColumn(GlossaryRes.Algorytm, typeof(string), 200),
				new SummaryPropertyColumn(MsSqlSR.EncryptionType, typeof(string), 100)
			};
		}
	}
}
