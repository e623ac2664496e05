/*
 * Shows the front-desk room grid and lets staff act on a room. On construction it reads the
 * language, company and user from stored preferences and builds the view model the XAML binds to.
 * A name-prefix search rebuilds the view model's Items from a one-time snapshot kept in CopyItems.
 * Tapping a room opens an action sheet whose choices depend on the room's RoomStatus and
 * ReservationStatus; the chosen action is checked against Perms, then either posts a change and
 * reloads the list, or opens another page. Each reload resets the snapshot flag and reapplies any
 * search text, so the filter survives the refresh.
 */
using solnono.Model;
using solnono.Util;
using solnono.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace solnono
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrontDesk : ContentPage
    {
        /// <summary>
        /// True once CopyItems holds a snapshot of Items. It is set inside the copy loop, so if
        /// Items is empty it stays false and the next keystroke snapshots again. Every reload sets
        /// it back to false so the next search copies the fresh list.
        /// </summary>
        bool beginSearch;
        /// <summary>
        /// Unfiltered copy of the room list; every filter pass rebuilds Items from it, because
        /// Items itself is cleared on each pass.
        /// </summary>
        List<FORoomDTO> CopyItems;
        /// <summary>
        /// Set on the first Disappearing and never cleared here. After that, ContentPage_Appearing
        /// reloads only when NeedRefresh is true.
        /// </summary>
        bool disappear;
        /// <summary>
        /// Tells ContentPage_Appearing whether to reload when the page returns. Booking sets it
        /// true, Detail sets it false, and each reload on appearing sets it back to true.
        /// </summary>
        public bool NeedRefresh { get; set; }
        public FrontDeskViewModel MyViewModel { get; set; }
        public int CompanyId { get; set; }
        public Guid UserId { get; set; }
        public string Lang { get; set; }
        public List<string> Perms { get; set; }
        public FrontDesk(List<string> perms)
        {
            InitializeComponent();
            Perms = perms;
            // Applying the stored culture before any Resx string is read makes the action-sheet
            // labels, and the comparisons made against them, use that language.
            var lang = Preferences.Get("Lang", string.Empty);
            Lang = lang;
            if (!string.IsNullOrEmpty(lang))
            {
                System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo(lang);
            }
            // Falls back to company "4" and an empty Guid user when nothing is stored; int.Parse
            // throws if the stored company text is not a number.
            CompanyId = int.Parse(Preferences.Get("CompanyId", "4"));
            UserId = Guid.Parse(Preferences.Get("UserId", Guid.Empty.ToString()));
            MyViewModel = new FrontDeskViewModel(CompanyId, 0);
            // Routes view-model error messages to an alert on this page.
            MyViewModel.DisplayError += message => DisplayAlert("Error", message, "OK");
            // Cells is set before BindingContext, so the first binding already sees the column
            // count.
            MyViewModel.Cells = GetCells();
            BindingContext = MyViewModel;
            CopyItems = new List<FORoomDTO>();
        }
        /// <summary>
        /// Picks the grid column count from device idiom and orientation: portrait tablet 3,
        /// portrait phone or other 2, landscape tablet 6, landscape other 3. Any orientation that
        /// is not Portrait, including Unknown, takes the landscape branch.
        /// </summary>
        public int GetCells()
        {
            int cells = 2;
            var device = DeviceInfo.Idiom;
            var orientation = DeviceDisplay.MainDisplayInfo.Orientation;
            if (orientation == DisplayOrientation.Portrait)
            {
                if (device == DeviceIdiom.Tablet)
                {
                    cells = 3;
                }
                else
                {
                    cells = 2;
                }
            }
            else
            {
                if (device == DeviceIdiom.Tablet)
                {
                    cells = 6;
                }
                else
                {
                    cells = 3;
                }
            }
            return cells;
        }
        /// <summary>
        /// Catches any exception raised while filtering and shows it in an alert, so a typing error
        /// does not escape the handler.
        /// </summary>
        private void searchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var searchBar = (SearchBar)sender;
                UpdateSearch(searchBar);
            }
            catch (Exception ex)
            {
                DisplayAlert("Error", ex.Message, "OK");
            }
        }
        /// <summary>
        /// Filters rooms by name prefix. It snapshots Items into CopyItems if no snapshot exists,
        /// clears Items, then re-adds the matching snapshot entries in their original order. For
        /// example, with rooms 101, 102 and 210, the text "10" keeps 101 and 102. The check against
        /// Items keeps only the first room of any repeated Name.
        /// </summary>
        private void UpdateSearch(SearchBar searchBar)
        {
            if (!beginSearch)
            {
                CopyItems.Clear();
                foreach (var item in MyViewModel.Items)
                {
                    CopyItems.Add(item);
                    beginSearch = true;
                }
            }
            // Empty text restores the whole snapshot, again without duplicate names.
            if (string.IsNullOrEmpty(searchBar.Text))
            {
                MyViewModel.Items.Clear();
                foreach (var item in CopyItems)
                {
                    var fi = MyViewModel.Items.Where(o => o.Name == (item.Name)).FirstOrDefault();
                    if (fi == null)
                    {
                        MyViewModel.Items.Add(item);
                    }
                }
            }
            else
            {
                MyViewModel.Items.Clear();
                // Only non-empty filter text is saved under "FOFilter", so clearing the box leaves
                // the last text stored.
                Preferences.Set("FOFilter", searchBar.Text);
                foreach (var item in CopyItems)
                {
                    // StartsWith(string) compares using the current culture and is case-sensitive,
                    // so "a" does not match "A101".
                    if (item.Name.StartsWith(searchBar.Text))
                    {
                        var fi = MyViewModel.Items.Where(o => o.Name == (item.Name)).FirstOrDefault();
                        if (fi == null)
                        {
                            MyViewModel.Items.Add(item);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Opens the per-room menu and carries out the chosen action. A Cancel tap, an unknown
        /// status or an unlisted choice leaves action matching no branch, so nothing happens.
        /// </summary>
        private async void CollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var room = e.CurrentSelection.FirstOrDefault() as FORoomDTO;
            // The culture is reapplied so the sheet labels and the string comparisons below come
            // from the same resource language; with mismatched cultures no choice would match.
            var lang = Preferences.Get("Lang", string.Empty);
            if (!string.IsNullOrEmpty(lang))
            {
                System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo(lang);
            }
            // Clearing SelectedItem raises SelectionChanged again with an empty selection. This
            // null check makes that second call do nothing.
            if (room != null)
            {
                var action = string.Empty;
                // RoomStatus 1 offers PostClean and 0 offers PostDirty. ReservationStatus 0, 1 or
                // 2 then decides the booking actions offered; any other status value shows no
                // sheet.
                if (room.RoomStatus == 1)
                {
                    if (room.ReservationStatus == 0)
                    {
                        action = await DisplayActionSheet("Menu", "Cancel", null, Resx.AppResources.PostClean, Resx.AppResources.Booking);
                        // Clearing the selection lets the same room be tapped again and raise
                        // SelectionChanged.
                        myFO.SelectedItem = null;
                    }
                    else if (room.ReservationStatus == 1)
                    {
                        action = await DisplayActionSheet("Menu", "Cancel", null, Resx.AppResources.PostClean, Resx.AppResources.ChangeRoom, Resx.AppResources.Detail, Resx.AppResources.CancelBooking);
                        myFO.SelectedItem = null;
                    }
                    else if (room.ReservationStatus == 2)
                    {
                        action = await DisplayActionSheet("Menu", "Cancel", null, Resx.AppResources.PostClean, Resx.AppResources.UndoCheckIn, Resx.AppResources.CheckOut, Resx.AppResources.ChangeRoom, Resx.AppResources.Detail);
                        myFO.SelectedItem = null;
                    }
                }
                if (room.RoomStatus == 0)
                {
                    if (room.ReservationStatus == 0)
                    {
                        action = await DisplayActionSheet("Menu", "Cancel", null, Resx.AppResources.PostDirty, Resx.AppResources.Booking);
                        myFO.SelectedItem = null;
                    }
                    else if (room.ReservationStatus == 1)
                    {
                        action = await DisplayActionSheet("Menu", "Cancel", null, Resx.AppResources.Detail, Resx.AppResources.PostDirty, Resx.AppResources.CheckIn, Resx.AppResources.ChangeRoom, Resx.AppResources.CancelBooking);
                        myFO.SelectedItem = null;
                    }
                    else if (room.ReservationStatus == 2)
                    {
                        action = await DisplayActionSheet("Menu", "Cancel", null, Resx.AppResources.Detail, Resx.AppResources.PostDirty, Resx.AppResources.UndoCheckIn);
                        myFO.SelectedItem = null;
                    }
                }
                // PostClean sends status 0 and PostDirty sends status 1, the opposite of the
                // RoomStatus under which each option is offered, so the room's status flips. The
                // list reloads only when the post returns true.
                if (action == Resx.AppResources.PostClean)
                {
                    var req = new ChangeRoomStatusDTO
                    {
                        roomId = room.RoomId,
                        status = 0,
                        companyId = CompanyId,
                        userId = UserId
                    };
                    var response = await MyViewModel.PostRoomStatus(req);
                    if (response == true)
                    {
                        await MyViewModel.RefreshItemsAsync(false);
                        // Resetting the flag makes UpdateSearch snapshot the reloaded Items
                        // instead of the stale copy. Then the current search text is reapplied.
                        beginSearch = false;
                        if (!string.IsNullOrEmpty(searchBar.Text))
                        {
                            UpdateSearch(searchBar);
                        }
                    }
                }
                if (action == Resx.AppResources.PostDirty)
                {
                    var req = new ChangeRoomStatusDTO
                    {
                        roomId = room.RoomId,
                        status = 1,
                        companyId = CompanyId,
                        userId = UserId
                    };
                    var response = await MyViewModel.PostRoomStatus(req);
                    if (response == true)
                    {
                        await MyViewModel.RefreshItemsAsync(false);
                        beginSearch = false;
                        if (!string.IsNullOrEmpty(searchBar.Text))
                        {
                            UpdateSearch(searchBar);
                        }
                    }
                }
                if (action == Resx.AppResources.Detail)
                {
                    // Each branch below returns right after its warning if Perms lacks the needed
                    // key, so nothing else runs.
                    if (!Perms.Contains(Helper.FO_EDIT_BOOKING))
                    {
                        await DisplayAlert("Warning", "Don't have permission!", "OK");
                        return;
                    }
                    var brVM = new BookingRoomViewModel
                    {
                        BookingRoomId = room.BookingRoomId,
                        IsEdit = true,
                        IsNew = false,
                    };
                    // Set to false so returning from the booking page does not reload the list:
                    // disappear will be true by then, and the reload needs NeedRefresh.
                    NeedRefresh = false;
                    MyViewModel.IsRunning = true;
                    brVM.GetBookingRoom();
                    MyViewModel.IsRunning = false;
                    await Navigation.PushAsync(new BookingRoom(brVM));
                }
                else if (action == Resx.AppResources.Booking)
                {
                    if (!Perms.Contains(Helper.FO_ADD_BOOKING))
                    {
                        await DisplayAlert("Warning", "Don't have permission!", "OK");
                        return;
                    }
                    // A new booking starts with an empty BookingRoomId and the tapped room as its
                    // source room.
                    var brVM = new BookingRoomViewModel
                    {
                        BookingRoomId = Guid.Empty,
                        SourceRoomId = room.RoomId,
                        IsNew = true,
                        isEdit = false,
                    };
                    MyViewModel.IsRunning = true;
                    brVM.NewBooking();
                    MyViewModel.IsRunning = false;
                    // Set to true so the list reloads when the booking page pops back.
                    NeedRefresh = true;
                    await Navigation.PushAsync(new BookingRoom(brVM));
                }
                else if (action == Resx.AppResources.ChangeRoom)
                {
                    if (!Perms.Contains(Helper.FO_CHANGE_ROOM))
                    {
                        await DisplayAlert("Warning", "Don't have permission!", "OK");
                        return;
                    }
                    // The change-room page gets the current booking, room and room type; it does
                    // not touch NeedRefresh, so reload on return depends on its last value.
                    var crVM = new ChangeRoomViewModel
                    {
                        BookingRoomId = room.BookingRoomId,
                        SourceRoomId = room.RoomId,
                        SourceRoomTypeId = room.RoomTypeId,
                        comId = CompanyId
                    };
                    crVM.GetAvaiRoom();
                    await Navigation.PushAsync(new ChangeRoom(crVM));
                }
                else if (action == Resx.AppResources.CheckIn)
                {
                    if (!Perms.Contains(Helper.FO_CHECK_IN))
                    {
                        await DisplayAlert("Warning", "Don't have permission!", "OK");
                        return;
                    }
                    // UpdateStatus is passed 1 here, 0 for undo check-in and -1 for cancel
                    // booking. When success is false the response's errorMessage is shown and the
                    // list is not reloaded.
                    var response = await MyViewModel.UpdateStatus(room.BookingRoomId, UserId, CompanyId, 1);
                    if (response.success == true)
                    {
                        await MyViewModel.RefreshItemsAsync(false);
                        beginSearch = false;
                        if (!string.IsNullOrEmpty(searchBar.Text))
                        {
                            UpdateSearch(searchBar);
                        }
                    }
                    else
                    {
                        await DisplayAlert("Warning", response.errorMessage, "OK");
                    }
                }
                else if (action == Resx.AppResources.UndoCheckIn)
                {
                    if (!Perms.Contains(Helper.FO_UNDO_CHECK_IN))
                    {
                        await DisplayAlert("Warning", "Don't have permission!", "OK");
                        return;
                    }
                    var response = await MyViewModel.UpdateStatus(room.BookingRoomId, UserId, CompanyId, 0);
                    if (response.success == true)
                    {
                        await MyViewModel.RefreshItemsAsync(false);
                        beginSearch = false;
                        if (!string.IsNullOrEmpty(searchBar.Text))
                        {
                            UpdateSearch(searchBar);
                        }
                    }
                    else
                    {
                        await DisplayAlert("Warning", response.errorMessage, "OK");
                    }
                }
                else if (action == Resx.AppResources.CancelBooking)
                {
                    if (!Perms.Contains(Helper.FO_CANCEL_RESERVATION))
                    {
                        await DisplayAlert("Warning", "Don't have permission!", "OK");
                        return;
                    }
                    // Cancelling a booking needs an extra Yes/No confirmation before the status
                    // call.
                    var confirm = await DisplayAlert("Alert", "Are you sure?", "Yes", "No");
                    if (confirm)
                    {
                        var response = await MyViewModel.UpdateStatus(room.BookingRoomId, UserId, CompanyId, -1);
                        if (response.success == true)
                        {
                            await MyViewModel.RefreshItemsAsync(false);
                            beginSearch = false;
                            if (!string.IsNullOrEmpty(searchBar.Text))
                            {
                                UpdateSearch(searchBar);
                            }
                        }
                        else
                        {
                            await DisplayAlert("Warning", response.errorMessage, "OK");
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The first appearance always loads the list, because disappear is still false. Later
        /// appearances reload only if NeedRefresh is true, which each reload then sets true again.
        /// For example, after Detail sets it false, returning skips the reload, and it stays false
        /// until Booking sets it.
        /// </summary>
        private async void ContentPage_Appearing(object sender, EventArgs e)
        {
            if (disappear == false || NeedRefresh == true)
            {
                await MyViewModel.RefreshItemsAsync(false);
                beginSearch = false;
                NeedRefresh = true;
                if (!string.IsNullOrEmpty(searchBar.Text))
                {
                    UpdateSearch(searchBar);
                }
            }
        }
        /// <summary>
        /// Recomputes the column count when the page is resized, for example on rotation, through
        /// GetCells.
        /// </summary>
        private void ContentPage_SizeChanged(object sender, EventArgs e)
        {
            MyViewModel.Cells = GetCells();
        }
        private void ContentPage_Disappearing(object sender, EventArgs e)
        {
            disappear = true;
        }
        /// <summary>
        /// Inserts Login under this page and then pops this page, so Login is left on top and this
        /// page leaves the stack.
        /// </summary>
        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            Navigation.InsertPageBefore(new Login(), this);
            await Navigation.PopAsync();
        }
        /// <summary>
        /// Opens the general menu for booking diagram, occupancy, revenue and log out. Only Revenue
        /// checks a permission.
        /// </summary>
        private async void btnMore_Clicked(object sender, EventArgs e)
        {
            var action = string.Empty;
            if (!string.IsNullOrEmpty(Lang))
            {
                System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo(Lang);
            }
            action = await DisplayActionSheet("Menu", "Cancel", null, Resx.AppResources.BookingDiagram, Resx.AppResources.Occupancy, Resx.AppResources.Revenue, Resx.AppResources.LogOut);
            if (action == Resx.AppResources.BookingDiagram)
            {
                var bookingDiagram = new BookingDiagram();
                await Navigation.PushAsync(bookingDiagram);
            }
            // Log out works like the toolbar item: Login is inserted beneath this page, then this
            // page is popped.
            if (action == Resx.AppResources.LogOut)
            {
                Navigation.InsertPageBefore(new Login(), this);
                await Navigation.PopAsync();
            }
            else if (action == Resx.AppResources.Occupancy)
            {
                var occForm = new OccupancyForm();
                await Navigation.PushAsync(occForm);
            }
            else if (action == Resx.AppResources.Revenue)
            {
                if (!Perms.Contains(Helper.REPORT_REVENUE_DETAIL))
                {
                    await DisplayAlert("Warning", "Don't have permission!", "OK");
                    return;
                }
                var revenueForm = new RevenueForm();
                await Navigation.PushAsync(revenueForm);
            }
        }
    }
}
