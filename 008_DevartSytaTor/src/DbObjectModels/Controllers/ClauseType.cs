/*
 * Names six clause kinds: Select, Insert, Update, Delete, OrderBy and Replace.
 */
namespace Devart.SytaTor.DbObjectModels.Controllers
{
	public enum ClauseType
	{
		Select,
		Insert,
		Update,
		Delete,
		OrderBy,
		Replace
	}
}
