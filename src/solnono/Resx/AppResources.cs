/*
 * Gives strongly typed access to localized UI strings kept in the embedded AppResources resources.
 * Each property asks one shared ResourceManager for the string whose key equals the property name,
 * in the culture held by Culture. Culture is read on every call, so setting it switches all later
 * lookups without reloading anything.
 */
using System.Globalization;
using System.Resources;

namespace solnono.Resx
{
    public class AppResources
    {
        /// <summary>
        /// Created on the first use of ResourceManager and kept for the life of the app.
        /// </summary>
        static ResourceManager resourceManager;

        /// <summary>
        /// The base name must match the embedded resource's full name; if it does not, the first
        /// string lookup throws MissingManifestResourceException.
        /// </summary>
        public static ResourceManager ResourceManager => resourceManager ?? (resourceManager = new ResourceManager("solnono.solnono.Resx.AppResources", typeof(AppResources).Assembly));

        /// <summary>
        /// When this is null, ResourceManager uses the current UI culture. A culture without
        /// matching resources falls back to the neutral resources.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// nameof keeps the key equal to the property name, so renaming a property also renames the
        /// key it looks up. A key absent from every resource set gives null.
        /// </summary>
        public static string Balance => ResourceManager.GetString(nameof(Balance), Culture);
        public static string Booking => ResourceManager.GetString(nameof(Booking), Culture);
        public static string BookingDiagram => ResourceManager.GetString(nameof(BookingDiagram), Culture);
        public static string CancelBooking => ResourceManager.GetString(nameof(CancelBooking), Culture);
        public static string ChangeRoom => ResourceManager.GetString(nameof(ChangeRoom), Culture);
        public static string CheckIn => ResourceManager.GetString(nameof(CheckIn), Culture);
        public static string CheckOut => ResourceManager.GetString(nameof(CheckOut), Culture);
        public static string Comment => ResourceManager.GetString(nameof(Comment), Culture);
        public static string Delete => ResourceManager.GetString(nameof(Delete), Culture);
        public static string Deposit => ResourceManager.GetString(nameof(Deposit), Culture);
        public static string Detail => ResourceManager.GetString(nameof(Detail), Culture);
        public static string FirstName => ResourceManager.GetString(nameof(FirstName), Culture);
        public static string FullName => ResourceManager.GetString(nameof(FullName), Culture);
        public static string LastName => ResourceManager.GetString(nameof(LastName), Culture);
        public static string LogOut => ResourceManager.GetString(nameof(LogOut), Culture);
        public static string Occupancy => ResourceManager.GetString(nameof(Occupancy), Culture);
        /// <summary>
        /// ResourceManager is case-sensitive by default, so the resource key must be spelled PAX
        /// exactly.
        /// </summary>
        public static string PAX => ResourceManager.GetString(nameof(PAX), Culture);
        public static string Paid => ResourceManager.GetString(nameof(Paid), Culture);
        public static string Payment => ResourceManager.GetString(nameof(Payment), Culture);
        public static string PaymentType => ResourceManager.GetString(nameof(PaymentType), Culture);
        public static string PostClean => ResourceManager.GetString(nameof(PostClean), Culture);
        public static string PostDirty => ResourceManager.GetString(nameof(PostDirty), Culture);
        public static string PostRoomCharge => ResourceManager.GetString(nameof(PostRoomCharge), Culture);
        public static string Price => ResourceManager.GetString(nameof(Price), Culture);
        public static string ProductRequired => ResourceManager.GetString(nameof(ProductRequired), Culture);
        public static string Quantity => ResourceManager.GetString(nameof(Quantity), Culture);
        public static string Revenue => ResourceManager.GetString(nameof(Revenue), Culture);
        public static string RoomRate => ResourceManager.GetString(nameof(RoomRate), Culture);
        public static string RoomType => ResourceManager.GetString(nameof(RoomType), Culture);
        public static string Save => ResourceManager.GetString(nameof(Save), Culture);
        public static string Saved => ResourceManager.GetString(nameof(Saved), Culture);
        public static string SelectProduct => ResourceManager.GetString(nameof(SelectProduct), Culture);
        public static string Source => ResourceManager.GetString(nameof(Source), Culture);
        public static string Total => ResourceManager.GetString(nameof(Total), Culture);
        public static string UnableCheckOutDueBalance => ResourceManager.GetString(nameof(UnableCheckOutDueBalance), Culture);
        public static string UndoCheckIn => ResourceManager.GetString(nameof(UndoCheckIn), Culture);
        /// <summary>
        /// Adding a string takes a resource entry plus a property here with the same name.
        /// </summary>
        public static string Update => ResourceManager.GetString(nameof(Update), Culture);
    }
}
