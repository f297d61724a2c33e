using Devart.SytaTor.DbObjectModels.Controllers.Crud;
using Devart.SytaTor.DbObjectModels.Controllers;
using Devart.SytaTor.Utils;
using Table = Devart.SytaTor.ITableModel;
using Devart.SytaTor.DatabaseObjects;

namespace Devart.SytaTor.DbObjectModels.Controllers.Crud
{
	/// <summary>
	/// Produces the script text for one table model.
	/// </summary>
	public interface IScriptBuilder
	{
		string Build(TableModel model);
	}
}
