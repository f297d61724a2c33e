namespace PageType
{
    /// <summary>
    /// Type of a database page, as its header stores it (one byte): data, index, the allocation maps and the
    /// boot page. The upper-case names are the same values as the LOB reader names them.
    /// </summary>
    internal enum AllocationUnitType : byte
    {
        Data = 1,
        Index = 2,
        Gam = 8,
        Iam = 10,
        Boot = 13,
        DiffMap = 16,
        DATA = Data,
        INDEX = Index,
    }
}
