/*
 * Loads the rooms that are free during a booking's stay and moves the booking to the chosen one.
 */
using solnono.Model;
using solnono.Service;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace solnono.ViewModel
{
    public class ChangeRoomViewModel : RoomPickerViewModel
    {
        public Guid BookingRoomId { get; set; }
        public int SourceRoomId { get; set; }
        public int SourceRoomTypeId { get; set; }
        public int comId { get; set; }

        public async void GetAvaiRoom()
        {
            IsRunning = true;
            var booking = await new BookingDataService().GetBookingById(BookingRoomId);
            await GetRoomTypes(comId, SourceRoomTypeId);
            // Falls back to the room type named in the booking when SourceRoomTypeId matched no
            // type.
            SelectedRoomType = SelectedRoomType ?? RoomTypes.FirstOrDefault(o => o.roomTypeName == booking.roomType);
            // Availability uses the booking's arrival and departure, so the booking must load
            // before this step.
            AvaiRooms = await new FrontDeskDataService().GetAvaiRooms(comId, booking.arrival, booking.departure);
            await PopulateRooms();
            IsRunning = false;
        }

        public Task<BaseResponse> ChangeRoom()
        {
            // The user id comes from the "UserId" preference, or Guid.Empty when it is unset;
            // SelectedRoom must not be null here.
            return new BookingDataService().ChangeRoom(new ChangeRoomDTO
            {
                BookingRoomId = BookingRoomId,
                RoomId = SelectedRoom.roomId,
                CompanyId = comId,
                UserId = Guid.Parse(Preferences.Get("UserId", Guid.Empty.ToString()))
            });
        }
    }
}
