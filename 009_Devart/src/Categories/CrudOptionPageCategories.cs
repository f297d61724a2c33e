using Devart.Shell;

namespace Devart.SytaTor.DbObjectModels.Controllers.Crud.SqlServer
{
  /// <summary>The options category "CRUD" of the CRUD pages; where it sits (Parent, Order) is given where it is used.</summary>
  public class CrudOptionPageCategoryAttribute : OptionPageCategoryAttribute
  {
    public const string Category = "CRUD";

    public CrudOptionPageCategoryAttribute() : base(Category)
    {
      Name = "CrudOptionsPage";
      Resource = typeof(SqlCompleteSR);
    }
  }
}

namespace Devart.SytaTor.Common.SqlServer
{
  /// <summary>The options category "GenerateScript" that the standalone CRUD page sits in.</summary>
  public class GenerateScriptOptionPageCategoryAttribute : OptionPageCategoryAttribute
  {
    public const string Category = "GenerateScript";

    public GenerateScriptOptionPageCategoryAttribute() : base(Category)
    {
      Name = "GenerateScriptOptionsPage";
      Resource = typeof(SqlCompleteSR);
    }
  }
}
