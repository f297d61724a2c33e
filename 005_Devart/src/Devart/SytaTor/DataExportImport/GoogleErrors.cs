/*
 * Holds the HTTP status code a rate-limited request gets back.
 */
namespace Devart.SytaTor.DataExportImport
{
    internal class GoogleErrors
    {
        public const int TooManyRequests = 429;

    }
}
