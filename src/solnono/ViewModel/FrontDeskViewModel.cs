/*
 * Holds the front-desk room list for one company and sort order, and sends room and booking status
 * changes to the server. RefreshItemsAsync reloads Items, either from the pull-to-refresh command
 * or from a direct call. Status updates go straight to their services and leave Items unchanged
 * until the next refresh. Load errors reach the page only through the DisplayError event.
 */
using solnono.Model;
using solnono.Service;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace solnono.ViewModel
{
    public class FrontDeskViewModel : BaseViewModel
    {
        readonly int companyId;
        readonly int sortType;
        int cells;
        bool isRefreshing;
        string searchValue;

        public ObservableCollection<FORoomDTO> Items { get; } = new ObservableCollection<FORoomDTO>();
        public int Cells { get => cells; set => SetProperty(ref cells, value); }
        public bool IsRefreshing { get => isRefreshing; set => SetProperty(ref isRefreshing, value); }
        public string SearchValue { get => searchValue; set => SetProperty(ref searchValue, value); }
        public ICommand RefreshCommand { get; }
        public event Action<string> DisplayError;

        public FrontDeskViewModel(int companyId, int sortType)
        {
            this.companyId = companyId;
            this.sortType = sortType;
            // The command passes true, so pull-to-refresh shows only the refresh spinner and does
            // not set IsRunning.
            RefreshCommand = new Command(async () => await RefreshItemsAsync(true));
        }

        public async Task RefreshItemsAsync(bool isRefreshing)
        {
            IsRunning = !isRefreshing;
            IEnumerable<FORoomDTO> items = null;
            try
            {
                items = await new FrontDeskDataService().GetItemsByComIdAsync(companyId, sortType);
            }
            catch (Exception ex)
            {
                DisplayError?.Invoke(ex.Message);
            }
            // When the load fails, items stays null and the old list is kept; an empty result does
            // clear the list.
            if (items != null)
            {
                Items.Clear();
                foreach (var item in items)
                    Items.Add(item);
            }
            // Both flags are reset whether or not the load failed, which ends whichever spinner
            // was showing.
            IsRunning = false;
            IsRefreshing = false;
        }

        public async Task<bool> PostRoomStatus(ChangeRoomStatusDTO roomStatus)
        {
            // Only the success flag is returned, and the response message is dropped.
            return (await new HouseKeepingDataService().UpdateStatus(roomStatus)).success;
        }

        /// <summary>
        /// The companyId parameter hides the field, so the caller's value is what gets sent.
        /// </summary>
        public Task<BaseResponse> UpdateStatus(Guid bookingRoomId, Guid userId, int companyId, int status)
        {
            return new BookingDataService().UpdateStatus(new BookingStatusDTO { BookingId = bookingRoomId, UserId = userId, CompanyId = companyId, Status = status });
        }
    }
}
