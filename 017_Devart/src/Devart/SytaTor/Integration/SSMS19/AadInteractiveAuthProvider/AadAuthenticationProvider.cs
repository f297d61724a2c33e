/*
 * Routes Active Directory interactive sign-in from System.Data.SqlClient to
 * Microsoft.Data.SqlClient. A request for that one method is copied into the newer parameter type
 * and passed to the newer library's ActiveDirectoryAuthenticationProvider. The token it returns is
 * then rebuilt as a System.Data.SqlClient token.
 */
using System;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Devart.SytaTor.Integration.SSMS19.AadInteractiveAuthProvider
{
    public class AadAuthenticationProvider : SqlAuthenticationProvider
    {
        /// <summary>
        /// The newer provider is built on the first token request, not when this class is
        /// constructed.
        /// </summary>
        private readonly Lazy<Microsoft.Data.SqlClient.SqlAuthenticationProvider> _provider
            = new Lazy<Microsoft.Data.SqlClient.SqlAuthenticationProvider>(() => new Microsoft.Data.SqlClient.ActiveDirectoryAuthenticationProvider());

        public override bool IsSupported(SqlAuthenticationMethod authenticationMethod) 
            => authenticationMethod == SqlAuthenticationMethod.ActiveDirectoryInteractive;

        /// <summary>
        /// If the inner task faults, reading token.Result in the continuation rethrows, so the
        /// returned task faults as well.
        /// </summary>
        public override Task<SqlAuthenticationToken> AcquireTokenAsync(SqlAuthenticationParameters parameters)
            => _provider.Value.AcquireTokenAsync(new ClonedParameters(parameters))
                        .ContinueWith<SqlAuthenticationToken>(token
                            => new SqlAuthenticationToken(token.Result.AccessToken, token.Result.ExpiresOn));

        private class ClonedParameters : Microsoft.Data.SqlClient.SqlAuthenticationParameters
        {
            /// <summary>
            /// The method is fixed to ActiveDirectoryInteractive, the only method IsSupported
            /// accepts. The timeout argument is always 60 and is not read from the source
            /// parameters.
            /// </summary>
            public ClonedParameters(SqlAuthenticationParameters src)
                : base(Microsoft.Data.SqlClient.SqlAuthenticationMethod.ActiveDirectoryInteractive,
                       src.ServerName, src.DatabaseName, src.Resource, src.Authority, src.UserId, src.Password,
                       src.ConnectionId, 60)
            {
            }
        }
    }
}
