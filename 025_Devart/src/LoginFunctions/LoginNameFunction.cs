namespace LoginFunctions
{
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Security.Principal;

    using Devart.Data.SQLite;

    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Auto-generated code requires an exception to policy")]
    internal class LoginNameFunction : SQLiteScalarFunction<byte[], string>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LoginNameFunction()
            : base("SUSER_SNAME")
        {
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Auto-generated code requires an exception to policy")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override string Execute(byte[] input, SQLiteConnection connection)
        {
            // Any failure is swallowed and gives null, including a null or malformed byte array
            // and a SID the system cannot translate to an account.
            try
            {
                SecurityIdentifier sid = new SecurityIdentifier(input, 0);
                // SIDs that are not account SIDs, such as built-in well-known ones, also fall
                // through to null.
                if (sid.IsAccountSid())
                {
                    return sid.Translate(typeof(NTAccount)).ToString();
                }
            }
            catch
            {
            }

            return null;
        }
    }
}
