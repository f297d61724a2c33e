/*
 * Registers a SQLite scalar function named STATS_DATE that takes an object id and an index id;
 * Execute returns null for every input, so SQL always sees NULL.
 */
namespace StatsFunctions
{
    using System;
    using System.Runtime.CompilerServices;

    using Devart.Data.SQLite;

    internal class StatsDateFunction : SQLiteScalarFunction<long, long, DateTime?>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatsDateFunction()
            : base("STATS_DATE")
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override DateTime? Execute(long object_id, long index_id, SQLiteConnection connection)
        {
            return null;
        }
    }
}
