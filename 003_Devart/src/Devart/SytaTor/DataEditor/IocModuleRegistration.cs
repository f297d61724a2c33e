using Devart.SytaTor.Data;
using Devart.Shell;
using Devart.Shell.Controls;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace Devart.SytaTor.DataEditor
{
	[IocRegistration]
	class IocModuleRegistration : IIocModuleRegistration
	{
		#region IIocModuleRegistration Members

		public void Register(IIocContainerBuilder builder)
		{
			// Makes SpatialDataConverter the implementation resolved for ISpatialDataConverter.
			builder.Register<SpatialDataConverter, ISpatialDataConverter>();
			// The data editor's SQL executor (resolved from the provider's container for each editor).
			builder.Register<SqlExecutor, ISqlExecutor>();
		}

		#endregion
	}
}
