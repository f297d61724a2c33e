/*
 * Declares a WCF service contract whose single operation exchanges one byte array for another.
 */
using System.Reflection;
using System.ServiceModel;

[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
[System.ServiceModel.ServiceContractAttribute]
public interface ILicensingPayloadService
{
    [OperationContractAttribute]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    byte[] ProcessPayload(byte[] payload);
}
