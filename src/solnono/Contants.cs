/*
 * Holds app-wide settings as static members: server URLs, notification hub settings, the app name
 * and a group of short-named string constants.
 */
namespace solnono
{
    public class Contants
    {
        //server
        public static string BaseUrl = "https://pms.example/pms";
        /// <summary>
        /// Unlike the const members, BaseUrl and HostUrl are mutable static fields, so they can be
        /// reassigned at runtime.
        /// </summary>
        public static string HostUrl = "https://pms-host.example/pms";

        //notification
        public const string ListenConnectionString = "Endpoint=sb://your-namespace.servicebus.windows.net/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<your-shared-access-key>";

        public const string NotificationHubName = "solnono";

        public const string AppName="SydezaPMS";
        /// <summary>
        /// Const values are copied into referencing assemblies at build time, so changing one
        /// requires rebuilding those assemblies.
        /// </summary>
        public const string cCI = "nCheckIn_P";
        public const string cUCI = "nUndoCheckIn_P";
        public const string cCO = "nCheckOut_P";
        public const string cUCO = "nUndoCheckOut_P";
        public const string cCRR = "nChangeRoomRate_P";
        public const string cNBK = "nNewBooking_P";
        public const string cPD = "nPostDirty_P";
        public const string cCBK = "nCancelBooking_P";
        public const string cASV = "nAddService_P";
        public const string cESV = "nEditService_P";
        public const string cDSV = "nDeleteService_P";
    }
}
