/*
 * Reports licensing state through several members: whether the product is licensed, the evaluation
 * counts and flags, the license owner and a hardware id. ValidateLicense triggers a check.
 * ILicenseOwner gives the owner's name, email and license number, plus a nullable subscription
 * expiry date and an expired flag.
 */
using System;
using System.Runtime.InteropServices;

namespace Devart.Shell
{
    [Guid("902F8474-F0BC-4EF2-A015-D91C4EFE5F4B")]
    public interface ILicenseInfo
    {
        int EvaluationCurrent { get; }
        int EvaluationDaysLeft { get; }
        int EvaluationDays { get; }
        bool EvaluationEnabled { get; }
        bool EvaluationExpired { get; }
        bool Licensed { get; }
        ILicenseOwner Owner { get; }
        string HardwareId { get; }
        /// <summary>
        /// showExpiredForm defaults to true, so a bare ValidateLicense() call passes true.
        /// </summary>
        void ValidateLicense(bool showExpiredForm = true);
    }

    public interface ILicenseOwner
    {
        string FirstName { get; }
        string LastName { get; }
        string Email { get; }
        string LicenseNumber { get; }
        DateTime? SubscriptionExpirationDate { get; }
        bool SubscriptionExpired { get; }
    }
}
