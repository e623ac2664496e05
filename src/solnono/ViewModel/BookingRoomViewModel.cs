/*
 * Backs the booking screen: it loads an existing booking or starts a new one, fills the source and
 * rent-type pickers, lists the rooms free for the chosen dates, and writes the booking back.
 * GetBookingRoom (edit) or NewBooking (create) must run first, since SaveBooking, GetAvaiRoom and
 * RefreshCharge all read BookingRoom. Each call creates a fresh data service, and the company
 * comes from the CompanyId preference. IsRunning covers the loading and saving work, and IsShow
 * turns true once the screen has its data.
 */
using solnono.Model;
using solnono.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace solnono.ViewModel
{
    public class BookingRoomViewModel : RoomPickerViewModel
    {
        public bool isEdit;
        bool isNew;
        bool isShow;
        BookingDTO bookingRoom;
        List<SourceDTO> sourceList;
        SourceDTO selectedSource;
        RentTypeItem selectedRentType;

        public Guid BookingRoomId { get; set; }
        public int SourceRoomId { get; set; }
        public bool IsEdit { get => isEdit; set => SetProperty(ref isEdit, value); }
        public bool IsNew { get => isNew; set => SetProperty(ref isNew, value); }
        public bool IsShow { get => isShow; set => SetProperty(ref isShow, value); }
        public BookingDTO BookingRoom { get => bookingRoom; set => SetProperty(ref bookingRoom, value); }
        public List<SourceDTO> SourceList { get => sourceList; set => SetProperty(ref sourceList, value); }
        public SourceDTO SelectedSource { get => selectedSource; set => SetProperty(ref selectedSource, value); }
        /// <summary>
        /// The Ids are the booking's rentType values, 0 for Day and 1 for Hour; GetBookingRoom
        /// matches on them and SaveBooking writes the chosen one back.
        /// </summary>
        public List<RentTypeItem> RentTypes { get; } = new List<RentTypeItem>
        {
            new RentTypeItem { Id = 0, Name = "Day" },
            new RentTypeItem { Id = 1, Name = "Hour" }
        };
        public RentTypeItem SelectedRentType { get => selectedRentType; set => SetProperty(ref selectedRentType, value); }

        /// <summary>
        /// The preference is read on every access and falls back to "4" when it is unset; int.Parse
        /// throws if the stored value is not a number.
        /// </summary>
        int CompanyId => int.Parse(Preferences.Get("CompanyId", "4"));

        /// <summary>
        /// Callers cannot await an async void method, so IsShow and IsRunning are the only signs
        /// that loading has finished.
        /// </summary>
        public async void GetBookingRoom()
        {
            IsRunning = true;
            BookingRoom = await new BookingDataService().GetBookingById(BookingRoomId);
            SourceList = (await new BookingDataService().GetSources(CompanyId)).ToList();
            // If no source has the booking's sourceId, SelectedSource stays null and SaveBooking
            // later stores 0.
            SelectedSource = SourceList.FirstOrDefault(o => o.Id == BookingRoom.sourceId);
            SelectedRentType = RentTypes.FirstOrDefault(o => o.Id == BookingRoom.rentType);
            IsShow = true;
            IsRunning = false;
        }

        public async void NewBooking()
        {
            IsRunning = true;
            // A new booking defaults to one night starting today, for example arriving today and
            // leaving tomorrow, with one adult.
            BookingRoom = new BookingDTO { arrival = DateTime.Today, departure = DateTime.Today.AddDays(1), adult = 1 };
            SourceList = (await new BookingDataService().GetSources(CompanyId)).ToList();
            SelectedRentType = RentTypes[0];
            var rooms = await new FrontDeskDataService().GetItemsByComIdAsync(CompanyId, 0);
            // Finds the room the screen was opened from in the front-desk list (sort type 0) to
            // get its room type; First throws if SourceRoomId is not in that list.
            await GetRoomTypes(CompanyId, rooms.First(o => o.RoomId == SourceRoomId).RoomTypeId);
            SelectedRoom = new RoomDTO { roomId = SourceRoomId };
            await GetAvaiRoom();
            IsShow = true;
            IsRunning = false;
        }

        /// <summary>
        /// Reloads the rooms free between BookingRoom's arrival and departure and then rebuilds the
        /// inherited picker lists, so it needs to run again whenever either date changes.
        /// </summary>
        public async Task GetAvaiRoom()
        {
            AvaiRooms = await new FrontDeskDataService().GetAvaiRooms(CompanyId, BookingRoom.arrival, BookingRoom.departure);
            await PopulateRooms();
        }

        public async Task<BaseResponse> SaveBooking()
        {
            IsRunning = true;
            BookingRoom.companyId = CompanyId;
            // If the UserId preference is unset, the user id becomes Guid.Empty instead of failing
            // to parse.
            BookingRoom.userId = Guid.Parse(Preferences.Get("UserId", Guid.Empty.ToString()));
            // Empty selections are saved as id 0, which for the rent type means Day.
            BookingRoom.sourceId = SelectedSource?.Id ?? 0;
            BookingRoom.rentType = SelectedRentType?.Id ?? 0;
            // Only a new booking takes its room from the picker; an edited booking keeps the room
            // it already has.
            if (IsNew)
                BookingRoom.roomId = SelectedRoom?.roomId ?? 0;
            var result = await new BookingDataService().Put(BookingRoom);
            IsRunning = false;
            return result;
        }

        /// <summary>
        /// These delete calls go straight to the service and do not change BookingRoom's charges or
        /// totals.
        /// </summary>
        public Task<BaseResponse> DeleteRoomCharge(ServiceChargeDTO charge)
        {
            return new ChargeDataService().DeleteRoomCharge(charge);
        }

        public Task<BaseResponse> DeleteServiceCharge(ServiceChargeDTO charge)
        {
            return new ChargeDataService().DeleteServiceCharge(charge);
        }

        /// <summary>
        /// Raises change notices so that bound TotalCharge and Balance values recompute; no charges
        /// are reloaded from the server.
        /// </summary>
        public void RefreshCharge()
        {
            BookingRoom.OnPropertyChanged(nameof(BookingDTO.TotalCharge));
            BookingRoom.OnPropertyChanged(nameof(BookingDTO.Balance));
        }
    }
}
