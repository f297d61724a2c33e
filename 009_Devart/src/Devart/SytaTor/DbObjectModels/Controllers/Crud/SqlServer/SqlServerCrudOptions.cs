/*
 * Supplies the SQL Server defaults for CRUD procedure generation and declares two option pages for
 * them, one for the add-in feature and one for the standalone feature. SetDefaults fills a USE
 * statement template. It then sets a procedure name template and a procedure body template for
 * each of insert, select, update and delete, and calls the base SetDefaults last. Body templates
 * use $-delimited placeholders. The insert and update bodies keep their return-row SELECT inside
 * an SQL comment unless the select flag is set.
 */
using System.ComponentModel;
using System.Resources;
using System.Runtime.CompilerServices;
using Devart.Shell;
using Devart.SytaTor.DbObjectModels.Controllers.Crud;
using Devart.SytaTor;

namespace Devart.SytaTor.DbObjectModels.Controllers.Crud.SqlServer
{
    [OptionGroup(Name = "CRUD", Feature = "CRUD")]
    public class SqlServerCrudOptions : CrudOptions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetDefaults()
        {
            // Uses a {0} format slot, unlike the $-delimited procedure templates below; GO ends
            // the batch before the procedure script.
            StatementUseTemplate = "USE {0};\r\nGO";

            // Name template: for a table named Orders this renders usp_Orders_Insert.
            InsertOptions.SetDefaultProcedureNameTemplate("usp_$table$_Insert");
            InsertOptions.SetDefaultProcedureTemplate(
@"IF OBJECT_ID('$schema; format=""id""$.$procedure; format=""id""$') IS NOT NULL
BEGIN 
    DROP PROC $schema$.$procedure$ 
END 
GO
CREATE PROC $schema$.$procedure$ 
    $parameters$
AS 
    SET NOCOUNT ON 
    SET XACT_ABORT ON  

    BEGIN TRAN

    INSERT INTO $schema$.$table$ ($columns$)
    SELECT $values$
  
    $if(!select)$/*$endif$
    -- Begin Return row code block

    SELECT $columns$
    FROM   $schema$.$table$
    WHERE  $where$

    -- End Return row code block

    $if(!select)$*/$endif$
    COMMIT
GO");

            SelectOptions.SetDefaultProcedureNameTemplate("usp_$table$_Select");
            // Select has no return-row block, so this body never refers to the select flag.
            SelectOptions.SetDefaultProcedureTemplate(
@"IF OBJECT_ID('$schema; format=""id""$.$procedure; format=""id""$') IS NOT NULL
BEGIN 
    DROP PROC $schema$.$procedure$ 
END
GO
CREATE PROC $schema$.$procedure$
    $parameters$
AS
    SET NOCOUNT ON 
    SET XACT_ABORT ON  

    BEGIN TRAN

    SELECT $columns$ 
    FROM   $schema$.$table$
    WHERE  $where$ 

    COMMIT
GO");
            UpdateOptions.SetDefaultProcedureNameTemplate("usp_$table$_Update");
            // UpdateTemplateBuilder gives this body the attributes schema, procedure, parameters,
            // assignments, table, columns, where and select, and the name template only table.
            UpdateOptions.SetDefaultProcedureTemplate(
@"IF OBJECT_ID('$schema; format=""id""$.$procedure; format=""id""$') IS NOT NULL
BEGIN 
    DROP PROC $schema$.$procedure$
END 
GO
CREATE PROC $schema$.$procedure$
$parameters$
AS 
    SET NOCOUNT ON 
    SET XACT_ABORT ON  

    BEGIN TRAN

    UPDATE $schema$.$table$
    SET    $assignments$
    WHERE  $where$

    $if(!select)$/*$endif$
    -- Begin Return row code block

    SELECT $columns$
    FROM   $schema$.$table$
    WHERE  $where$

    -- End Return row code block

    $if(!select)$*/$endif$
    COMMIT
GO");

            DeleteOptions.SetDefaultProcedureNameTemplate("usp_$table$_Delete");
            // Delete, like select, has no commented return-row block.
            DeleteOptions.SetDefaultProcedureTemplate(
@"IF OBJECT_ID('$schema; format=""id""$.$procedure; format=""id""$') IS NOT NULL
BEGIN 
    DROP PROC $schema$.$procedure$
END 
GO
CREATE PROC $schema$.$procedure$ 
$parameters$
AS 
    SET NOCOUNT ON 
    SET XACT_ABORT ON  

    BEGIN TRAN

    DELETE
    FROM   $schema$.$table$
    WHERE  $where$

    COMMIT
GO");
            // Runs after all four option sets have their SQL Server templates.
            base.SetDefaults();
        }

        public SqlServerCrudOptions()
        { }
    }

    /// <summary>
    /// This page and the standalone page below share Id, name and resource and differ in Feature
    /// and category attributes.
    /// </summary>
    [OptionPage(Id = "CRUD", Order = 1, Category = "CRUD", Name = "General",
        Resource = typeof(Devart.Shell.GlossaryRes), Feature = "CRUDSqlCompleteAddin")]
    [CrudOptionPageCategory(Order = 71)]
    public class SqlServerCrudAddinOptionsPage : CrudOptionsPage
    {
        public SqlServerCrudAddinOptionsPage()
        { }
    }

    [CrudOptionPageCategory(Parent = "GenerateScript")]
    [Devart.SytaTor.Common.SqlServer.GenerateScriptOptionPageCategory]
    [OptionPage(Id = "CRUD", Order = 1, Category = "CRUD", Name = "General",
        Resource = typeof(Devart.Shell.GlossaryRes), Feature = "CRUDSqlCompleteStandalone")]
    public class SqlServerCrudOptionsPage : CrudOptionsPage
    {
        public SqlServerCrudOptionsPage()
        { }
    }
}
