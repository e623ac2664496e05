/*
 * Contract resolved through DependencyService; App registers NotificationService for it.
 */
namespace solnono.Interface
{
    public interface INotificationService
    {
        void TagForNotification();
    }
}
