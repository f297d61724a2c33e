/*
 * Implements a SQLite scalar function named USER_NAME that looks up an owner's name in
 * sys.sysowners by id, using one parameterized command created on first use and reused afterwards.
 */
namespace UserFunctions
{
    using System.Data;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;

    using Devart.Common;
    using Devart.Data.SQLite;
    using Devart.SqlBackupReader;

    internal class UserNameFunction : SQLiteScalarFunction<long?, string>
    {
        /// <summary>
        /// The command is bound to the connection passed on the first call; later calls reuse it no
        /// matter which connection they receive.
        /// </summary>
        private SQLiteCommand userNameCommand;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserNameFunction()
            : base("USER_NAME")
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override string Execute(long? owner, SQLiteConnection cnn)
        {
            // A null owner gives NULL without running the query.
            if (!owner.HasValue)
            {
                return null;
            }

            SQLiteCommand command = this.GetUserNameCommand(cnn);
            #pragma warning disable S1854
            command.Parameters[0].Value = owner;
            #pragma warning restore S1854

            // A missing row or a non-string result comes back as null.
            return command.ExecuteScalar() as string;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private SQLiteCommand GetUserNameCommand(IDbConnection cnn)
        {
            if (this.userNameCommand == null)
            {
                this.userNameCommand = cnn.CreateCommand() as SQLiteCommand;
                this.userNameCommand.CommandText = " SELECT name FROM sys.sysowners where id = @id";
                this.userNameCommand.Parameters.Add("id", DbType.Int32);
            }

            return this.userNameCommand;
        }
    }
}
