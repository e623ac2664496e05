/*
 * Implements INotificationService; calling TagForNotification returns at once without reading or
 * changing any state.
 */
using solnono.Interface;

namespace solnono.Service
{
    public class NotificationService : INotificationService
    {
        public NotificationService()
        {

        }

        public void TagForNotification()
        {
        }
    }
}
