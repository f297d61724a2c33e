using System;
using Devart.Shell;

// Types of the licensing code that stand under obfuscated namespaces at their call sites; written
// from their callers.

namespace d
{
  internal enum ActivationErrorCode
  {
    Valid,
    Unknown,
    ConnectionFailed,
    CantSaveLicense,
    NoAvailableSlots,
    InvalidLicenseNumber,
    InvalidActivationKey,
    VersionMissmatch,
    NoMasterKey,
    ExpiredLicenseNumber,
    SerialNumberIsInvalid,
    CustomError
  }
}

namespace cy
{
  internal enum LicenseErrorKind
  {
    Valid,
    Unknown,
    ConnectionFailed,
    NoLicenseToDeactivate,
    CanNotDeleteLicenseFile
  }
}

namespace br
{
  /// <summary>
  /// The reason the licence server gave for refusing a request.
  /// </summary>
  internal sealed class LicenseErrorCode
  {
    public LicenseErrorCode(string name)
    {
      Name = name;
    }

    public string Name { get; }
  }

  /// <summary>
  /// A failed licensing operation: the server's refusal (ErrorCode) or the local or connection
  /// failure it wraps (InnerException, ErrorCode null).
  /// </summary>
  internal class LicenseException : Exception
  {
    public LicenseException(Exception innerException)
      : base(innerException.Message, innerException)
    {
    }

    public LicenseException(LicenseErrorCode errorCode, string message, Exception innerException)
      : base(message, innerException)
    {
      ErrorCode = errorCode;
    }

    public LicenseErrorCode ErrorCode { get; }
  }
}

namespace ci
{
  internal class ActivatedEventArgs : EventArgs
  {
    public ActivatedEventArgs(string hardwareId, IProductInfo product)
    {
      HardwareId = hardwareId;
      Product = product;
    }

    public string HardwareId { get; }

    public IProductInfo Product { get; }
  }
}

namespace x
{
  /// <summary>
  /// Raised when an activation completes, or the licence was read again (with its owner and
  /// edition); the status can be reported on to whoever started it.
  /// </summary>
  internal class ActivationEventArgs : EventArgs
  {
    private readonly Action<string> report;
    private readonly ILicenseOwner owner;
    private readonly string edition;

    public ActivationEventArgs(string progressStatus, Action<string> report, ILicenseOwner owner = null, string edition = null)
    {
      ProgressStatus = progressStatus;
      this.report = report;
      this.owner = owner;
      this.edition = edition;
    }

    public ILicenseOwner GetOwner() => owner;

    public string GetEdition() => edition;

    public string ProgressStatus { get; }

    public void ReportProgress(string status)
    {
      report?.Invoke(status);
    }
  }
}

namespace f
{
  internal class StatusChangedEventArgs : EventArgs
  {
    public StatusChangedEventArgs(IProductInfo product, Devart.LicensingService.LisenseStatus status)
    {
      Product = product;
      Status = status;
    }

    public IProductInfo Product { get; }

    public Devart.LicensingService.LisenseStatus Status { get; }
  }
}

namespace bd
{
  internal class LicenseLocator
  {
  }
}

namespace bf
{
  internal class LicenseChangedEventArgs : EventArgs
  {
  }
}

namespace cl
{
  internal enum LicenseType
  {
  }
}

namespace bc
{
  /// <summary>
  /// Licence states a developer can pick in the test licence form.
  /// </summary>
  internal enum LicenseState
  {
    None,
    TrialEntLicense,
    TrialProLicense,
    TrialStdLicense,
    TrialExpiredEntLicense,
    TrialExpiredProLicense,
    TrialExpiredStdLicense,
    ValidEnt,
    ValidPro,
    ValidStd,
    ValidEntUnlim,
    ValidProUnlim,
    ValidStdUnlim,
    ValidEntSubscriptionExpired,
    ValidProSubscriptionExpired,
    ValidStdSubscriptionExpired
  }
}
