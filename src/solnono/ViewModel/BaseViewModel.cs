/*
 * Base for view models with a busy flag, and a room picker base that loads a company's room types
 * and narrows the available rooms to the selected type.
 */
using solnono.Model;
using solnono.Service;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace solnono.ViewModel
{
    public class BaseViewModel : BaseModel
    {
        public bool isRunning;

        public bool IsRunning { get => isRunning; set => SetProperty(ref isRunning, value); }
    }

    public class RoomPickerViewModel : BaseViewModel
    {
        List<RoomTypeDTO> roomTypes;
        RoomTypeDTO selectedRoomType;
        List<RoomDTO> rooms;
        RoomDTO selectedRoom;
        protected IEnumerable<RoomDTO> AvaiRooms;

        public List<RoomTypeDTO> RoomTypes { get => roomTypes; set => SetProperty(ref roomTypes, value); }
        public RoomTypeDTO SelectedRoomType { get => selectedRoomType; set => SetProperty(ref selectedRoomType, value); }
        public List<RoomDTO> Rooms { get => rooms; set => SetProperty(ref rooms, value); }
        public RoomDTO SelectedRoom { get => selectedRoom; set => SetProperty(ref selectedRoom, value); }

        /// <summary>
        /// Groups the company's rooms by RoomTypeId and names each group after its first room. Then
        /// it selects the group matching roomTypeId, or null when none matches.
        /// </summary>
        protected async Task GetRoomTypes(int companyId, int roomTypeId)
        {
            var items = await new FrontDeskDataService().GetItemsByComIdAsync(companyId, 0);
            RoomTypes = items.GroupBy(o => o.RoomTypeId).Select(g => new RoomTypeDTO { roomTypeId = g.Key, roomTypeName = g.First().RoomTypeName }).ToList();
            SelectedRoomType = RoomTypes.FirstOrDefault(o => o.roomTypeId == roomTypeId);
        }

        public Task PopulateRooms()
        {
            // With no selected type, the comparison is against null, so the list comes out empty.
            // When AvaiRooms is null, Rooms is null.
            Rooms = AvaiRooms?.Where(o => o.roomTypeId == SelectedRoomType?.roomTypeId).ToList();
            // The earlier room stays selected only if it is still in the new list; otherwise the
            // selection becomes null.
            SelectedRoom = Rooms?.FirstOrDefault(o => o.roomId == SelectedRoom?.roomId);
            return Task.CompletedTask;
        }
    }
}
