/*
 * Declares a builder that turns a TableModel into a script string through its single Build method.
 */
using Devart.SytaTor.DbObjectModels.Controllers.Crud;
using Devart.SytaTor.DbObjectModels.Controllers;
using Table = Devart.SytaTor.ITableModel;

namespace Devart.SytaTor.DbObjectModels.Controllers.Crud
{
	public interface IScriptBuilder
	{
		string Build(TableModel model);
	}
}
