// Stand-in for the vendor's licence server (a remote WCF service that can't be had): a WCF service
// started on this machine. It holds no licences and knows no keys: whatever is asked, it answers with
// the SOAP fault the server gives for an unknown licence number.
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Devart.LicensingService
{
  [ServiceContract]
  public interface ILicensingServer
  {
    [OperationContract(Action = "*", ReplyAction = "*")]
    Message Handle(Message request);
  }

  [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
  public sealed class LicensingServer : ILicensingServer
  {
    /// <summary>
    /// Refuses the request.
    /// </summary>
    public Message Handle(Message request)
    {
      MessageFault fault = MessageFault.CreateFault(new FaultCode("InvalidLicenseNumber"), new FaultReason("The licence server refused the request."));
      return Message.CreateMessage(request.Version, fault, null);
    }
  }

  /// <summary>
  /// Serves the stand-in on an address of this machine until disposed.
  /// </summary>
  public sealed class LicensingServerHost : IDisposable
  {
    private readonly ServiceHost host = new ServiceHost(new LicensingServer());

    public LicensingServerHost(Uri address)
    {
      this.host.AddServiceEndpoint(typeof(ILicensingServer), new BasicHttpBinding(), address);
      this.host.Open();
    }

    public void Dispose()
    {
      this.host.Close();
    }
  }
}
