/*
 * Result codes with explicit values: Success is 0 and each failure kind has its own nonzero
 * number.
 */
namespace Devart.Shell.Common.HttpHandler;

public enum ResultCode
{
    Success = 0,
    FileNotFound = 1,
    IncorrectSecurity = 2,
    ProductNotFound = 3,
    InvalidUrl = 4,
    NoPermissions = 5
}
