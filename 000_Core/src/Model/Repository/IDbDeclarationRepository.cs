namespace Devart.SytaTor.Repository.Obsolete
{
  /// <summary>
  /// The declarations (objects and their references) of a connection's database as the language service reads them
  /// (ILanguageService.CreateRepository; the dependency sorter and rename refactoring of 006 hold one).
  /// </summary>
  public partial interface IDbDeclarationRepository
  {
    IDataConnectionSupport ConnectionSupport { get; set; }
  }
}
