namespace Devart.SytaTor.DataImport.Strategies
{
  public partial interface IDataImportSynchronizationStrategy
  {
  }
}
