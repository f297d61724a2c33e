/*
 * Registers a parameterless SQLite scalar function named GETUTCDATE that returns the current UTC
 * time from DateTime.UtcNow on each call.
 */
namespace UtcFunctions
{
    using System;
    using System.Runtime.CompilerServices;

    using Devart.Data.SQLite;

    internal class UtcNowFunction : SQLiteScalarFunction<DateTime>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UtcNowFunction()
            : base("GETUTCDATE")
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override DateTime Execute(SQLiteConnection connection)
        {
            return DateTime.UtcNow;
        }
    }
}
