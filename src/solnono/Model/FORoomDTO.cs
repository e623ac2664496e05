/*
 * Front-desk room tile data, plus request bodies for changing a room's status and a booking's
 * status; FORoomDTO derives its tile color, text color and caption from the status codes.
 */
using System;
using Xamarin.Forms;

namespace solnono.Model
{
    public class FORoomDTO
    {
        public int RoomId { get; set; }
        public string Name { get; set; }
        public int RoomTypeId { get; set; }
        public string RoomTypeName { get; set; }
        public int RoomStatus { get; set; }
        public int ReservationStatus { get; set; }
        public Guid BookingRoomId { get; set; }
        public string GuestName { get; set; }
        public DateTime? Arrival { get; set; }
        public DateTime? Departure { get; set; }
        public int Adult { get; set; }

        /// <summary>
        /// Reservation status takes precedence: 2 gives IndianRed and 1 gives Gold. With no
        /// reservation, RoomStatus 1 gives LightGray and any other value LightGreen.
        /// </summary>
        public Color Color => ReservationStatus == 2 ? Color.IndianRed : ReservationStatus == 1 ? Color.Gold : RoomStatus == 1 ? Color.LightGray : Color.LightGreen;
        public Color TextColor => RoomStatus == 1 ? Color.Red : Color.Black;
        /// <summary>
        /// With a reservation this shows the guest count, so Adult 2 gives "2 PAX". Otherwise
        /// RoomStatus 1 reads Dirty and any other value Clean.
        /// </summary>
        public string PAX_ICON => ShowGuestInfo ? Adult + " PAX" : RoomStatus == 1 ? "Dirty" : "Clean";
        public bool ShowGuestInfo => ReservationStatus != 0;
    }

    public class ChangeRoomStatusDTO
    {
        public int roomId { get; set; }
        public int status { get; set; }
        public int companyId { get; set; }
        public Guid userId { get; set; }
    }

    public class BookingStatusDTO
    {
        public Guid BookingId { get; set; }
        public Guid UserId { get; set; }
        public int CompanyId { get; set; }
        public int Status { get; set; }
    }
}
