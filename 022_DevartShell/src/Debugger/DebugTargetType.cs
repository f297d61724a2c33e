namespace Devart.Shell.Debugger
{
    public enum DebugTargetType
    {
        Object,
        Document,
        File,
        // Members the parts (010) use: other names of the members above, then new ones.
        DbObject = Object,
        DatabaseObject = Object,
        Connection = 3,
        StoredProcedure = 4,
        UnknownSource = 5,
        User = 6
    }
}
