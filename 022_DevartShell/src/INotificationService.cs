namespace Devart.Shell
{
    /// <summary>
    /// Shows a notification described by the info object.
    /// </summary>
    // The service ID: Mono gives every interface without a Guid attribute the empty GUID.
    [System.Runtime.InteropServices.Guid("88974955-8F1E-4E36-8A64-3E9D953C9A16")]
    public interface INotificationService
    {
        void ShowNotivication(NotificationInfo ni);
    }
}
