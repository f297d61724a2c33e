namespace Devart.Shell
{
    /// <summary>
    /// Shows a notification described by the info object.
    /// </summary>
    public interface INotificationService
    {
        void ShowNotivication(NotificationInfo ni);
    }
}
