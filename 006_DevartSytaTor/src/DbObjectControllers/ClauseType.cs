namespace Devart.SytaTor.DbObjectControllers
{
   /// <summary>
   /// Type of records cliase in generated script
   /// </summary>
   public enum ClauseType
   {
	  /// <summary>
	  /// SELECT clause.
	  /// </summary>
	  Select,
	  /// <summary>
	  /// INSERT clause.
	  /// </summary>
	  Insert,
	  /// <summary>
	  /// UPDATE clause.
	  /// </summary>
	  Update,
	  /// <summary>
	  /// DELETE clause.
	  /// </summary>
	  Delete,
	  /// <summary>
	  /// ORDER BY clause.
	  /// </summary>
	  OrderBy,
	  /// <summary>
	  /// REPLACE
	  /// </summary>
        Replace
   }
}
