namespace DataImportWizards
{
    /// <summary>
    /// Returns the values of the next row of an export source (RowSource reads its rows through it).
    /// </summary>
    internal delegate object[] ReadValuesDelegate();
}
