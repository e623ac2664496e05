/*
 * Backs a booking-room page. It reads the language, company and user from Preferences, binds the
 * supplied BookingRoomViewModel, and turns taps into view-model calls, data-service requests or
 * navigation to child pages. Charges tapped in the detail list can be deleted through the view
 * model or opened for editing. The "more" button offers status changes, payments, room changes and
 * room-charge posting, depending on the booking's status and on whether editing is on. Child pages
 * get this view model or the booking's id and payments, so their work can land in the same state
 * this page shows.
 */
using Microcharts;
using Microcharts.Forms;
using Xamarin.Forms.Xaml;
using SkiaSharp;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Net.Http;
using Newtonsoft.Json;
using Xamarin.Essentials;
using System.Linq;
using solnono.Model;
using System.Globalization;
using solnono.Resx;
using solnono.Service;
using solnono.ViewModel;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.PlatformConfiguration;

namespace solnono
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BookingRoom : ContentPage
    {
        public BookingRoomViewModel vm { get; set; }
        public string lang { get; set; }
        public int comId { get; set; }
        public Guid userId { get; set; }
        /// <summary>
        /// Missing preference keys fall back to defaults: an empty language leaves the UI culture
        /// unchanged, and a missing user id becomes Guid.Empty. int.Parse and Guid.Parse throw if
        /// the stored values are not in their expected formats.
        /// </summary>
        public BookingRoom(BookingRoomViewModel viewModel)
        {
            InitializeComponent();
            lang = Preferences.Get("Lang", String.Empty);
            comId = int.Parse(Preferences.Get("CompanyId", "4"));
            userId = Guid.Parse(Preferences.Get("UserId", Guid.Empty.ToString()));

            if (!string.IsNullOrEmpty(lang))
            {
                CultureInfo.CurrentUICulture = new CultureInfo(lang);
            }
            vm = viewModel;
            BindingContext = vm;
        }

        
        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Builds one ServiceChargeDTO from the tapped charge and uses it for either branch: the
        /// delete calls on the view model, or the edit page.
        /// </summary>
        private async void CollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The culture is set before the action sheet so AppResources returns labels in the
            // same language that the result is compared against.
            if (!string.IsNullOrEmpty(lang))
            {
                CultureInfo.CurrentUICulture = new CultureInfo(lang);
            }

            // Clearing SelectedItem at the end of this handler raises it again with an empty
            // selection, and the cast then yields null so nothing runs twice.
            var charge = e.CurrentSelection.FirstOrDefault() as ChargeDTO;
            if (charge != null)
            {
                // Choosing "Cancel" matches neither branch below, so only the selection reset and
                // the IsRunning reset happen.
                var action = await DisplayActionSheet("Action", "Cancel", null, AppResources.Delete, AppResources.Update);
                userId = Guid.Parse(Preferences.Get("UserId", Guid.Empty.ToString()));
                var request = new ServiceChargeDTO();
                request.chargeId = charge.chargeId;
                request.userId = userId;
                request.price = charge.rate;
                request.quantity = charge.quantity;
                request.productName = charge.name;
                request.chargeType = charge.chargeType;
                request.companyId = comId;
                request.bookingRoomId = vm.BookingRoom.bookingId;

                if (action == AppResources.Delete)
                {
                    // chargeType 0 goes to DeleteRoomCharge and any other value to
                    // DeleteServiceCharge; both branches handle the result the same way.
                    if (charge.chargeType == 0)
                    {
                        var del = await vm.DeleteRoomCharge(request);

                        if (del.success)
                        {
                            // The charge is removed locally only after the server reports success,
                            // and RefreshCharge then runs on the updated Items.
                            this.vm.BookingRoom.Items.Remove(charge);
                            this.vm.RefreshCharge();
                        }
                        else
                        {
                            await DisplayAlert("Error", del.errorMessage, "OK");
                        }
                    }
                    else
                    {
                        var del = await vm.DeleteServiceCharge(request);

                        if (del.success)
                        {
                            this.vm.BookingRoom.Items.Remove(charge);
                            this.vm.RefreshCharge();
                        }
                        else
                        {
                            await DisplayAlert("Error", del.errorMessage, "OK");
                        }
                    }
                }
                else if (action == AppResources.Update)
                {
                    var app = new ServiceChargeDetail(request);
                    // The detail page gets this view model as its parent along with the prepared
                    // request.
                    app.ParentViewModel = this.vm;
                    await Navigation.PushAsync(app);
                }

                // Resetting the selection lets the same row be tapped again.
                lstDetail.SelectedItem = null;
                vm.IsRunning = false;
            }
        }

        private void btnEdit_Clicked(object sender, EventArgs e)
        {
            vm.IsEdit = true;
        }

        private async void btnSave_Clicked(object sender, EventArgs e)
        {
            // The save is skipped while the view model reports it is running. A successful save
            // leaves the page, and a failure keeps it open with the error.
            if (!vm.isRunning)
            {
                var res = await vm.SaveBooking();
                if (res.success)
                {
                    await DisplayAlert("Information", AppResources.Saved, "OK");
                    await Navigation.PopAsync();
                }
                else
                {
                    await DisplayAlert("Error", res.errorMessage, "OK");
                }
            }
        }

        private void txtPAX_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // Values of zero or less become one adult, so 0 gives 1 and 3 gives 3.
            if (e.NewValue > 0)
                vm.BookingRoom.Adult = int.Parse(e.NewValue.ToString());
            else
                vm.BookingRoom.Adult = 1;
        }

        private async void btnMore_Clicked(object sender, EventArgs e)
        {
            string action = String.Empty;
            // In edit mode the menu depends on status: 0 offers check-in, cancel and deposit, and
            // 1 offers check-out, undo and payment. Any other status leaves action empty, so no
            // branch below runs.
            if (this.vm.isEdit)
            {
                if (!string.IsNullOrEmpty(lang))
                {
                    CultureInfo.CurrentUICulture = new CultureInfo(lang);
                }

                if(this.vm.BookingRoom.status == 0)
                    action = await DisplayActionSheet("Action", "Cancel", null, AppResources.CheckIn, AppResources.ChangeRoom, AppResources.CancelBooking, AppResources.Deposit, AppResources.PostRoomCharge);
                else if(this.vm.BookingRoom.status == 1)
                    action = await DisplayActionSheet("Action", "Cancel", null, AppResources.CheckOut, AppResources.UndoCheckIn, AppResources.ChangeRoom, AppResources.Payment, AppResources.PostRoomCharge);
            }
            else
            {
                // "Back" is a literal and not a resource, so it matches the comparison below in
                // any language.
                action = await DisplayActionSheet("Action", "Cancel", null, "Back");
            }

            if(action == "Back")
            {
                await Navigation.PopToRootAsync();
            }
            else if(action == AppResources.Payment || action == AppResources.Deposit)
            {
                // Payment and Deposit open the same page. It is seeded with the current balance
                // and each existing payment, and payment types are loaded before it is pushed.
                var viewmodel = new BookingRoomPaymentViewModel(this.vm.BookingRoom.Balance);
                viewmodel.BookingRoomId = this.vm.BookingRoomId;
                foreach (var payment in this.vm.BookingRoom.payments)
                {
                    viewmodel.Payments.Add(payment);
                }
                viewmodel.comId = comId;
                viewmodel.userId = userId;
                await viewmodel.GetPaymentTypes(comId);
                var app = new AddPayment(viewmodel);
                await Navigation.PushAsync(app);

            }
            else if(action == AppResources.CheckOut)
            {
                // Check-out is refused while Balance is above zero. A zero or negative balance
                // goes through as status 2.
                if(this.vm.BookingRoom.Balance > 0)
                {
                    await DisplayAlert("Warning!", AppResources.UnableCheckOutDueBalance, "OK");
                }
                else
                {
                    var service = new BookingDataService();
                    var request = new BookingStatusDTO();
                    request.BookingId = this.vm.BookingRoom.bookingId;
                    request.UserId = userId;
                    request.CompanyId = comId;
                    request.Status = 2;

                    var res = await service.UpdateStatus(request);
                    if(res.success)
                    {
                        await Navigation.PopToRootAsync();
                    }
                    else
                    {
                        await DisplayAlert("Warning", res.errorMessage, "OK");
                    }
                }
            }
            else if (action == AppResources.CheckIn || action == AppResources.UndoCheckIn || action == AppResources.CancelBooking)
            {
                // Only cancellation asks for confirmation; answering "No" returns before any
                // request is sent.
                if (action == AppResources.CancelBooking && !await DisplayAlert("Alert", "Are you sure?", "Yes", "No"))
                    return;
                var service = new BookingDataService();
                var request = new BookingStatusDTO();
                request.BookingId = this.vm.BookingRoom.bookingId;
                request.UserId = userId;
                request.CompanyId = comId;
                // Check-in sends 1, undo check-in sends 0 and cancel sends -1, so a status-1
                // booking undone goes back to the status that shows the check-in menu.
                request.Status = action == AppResources.CheckIn ? 1 : action == AppResources.UndoCheckIn ? 0 : -1;

                var res = await service.UpdateStatus(request);
                if (res.success)
                {
                    await Navigation.PopToRootAsync();
                }
                else
                {
                    await DisplayAlert("Warning", res.errorMessage, "OK");
                }
            }
            else if (action == AppResources.ChangeRoom)
            {
                // The change-room view model gets only the booking id and company; the new page is
                // pushed right after GetAvaiRoom is called.
                var crVM = new ChangeRoomViewModel
                {
                    BookingRoomId = this.vm.BookingRoom.bookingId,
                    comId = comId
                };
                crVM.GetAvaiRoom();
                await Navigation.PushAsync(new ChangeRoom(crVM));
            }
            else if (action == AppResources.PostRoomCharge)
            {
                // Posting a room charge sends just the booking, company and user ids. Success
                // returns to the root page instead of refreshing this one.
                var service = new ChargeDataService();
                var request = new AddRoomChargeDTO();
                request.BookingRoomId = this.vm.BookingRoom.bookingId;
                request.CompanyId = comId;
                request.UserId = userId;

                var res = await service.PostRoomCharge(request);
                if (res.success)
                {
                    await Navigation.PopToRootAsync();
                }
                else
                {
                    await DisplayAlert("Error!", res.errorMessage, "OK");
                }
            }
        }

        private async void ddlRoomType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rooms are repopulated only when the view model is not running.
            if(!vm.IsRunning)
                await vm.PopulateRooms();
        }

        private async void endDatePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            if(!vm.IsRunning)
                await vm.GetAvaiRoom();
        }

        private async void startDatePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            if(!vm.IsRunning)
            {
                // Departure is reset to one day after the new arrival, so arrival on day N gives
                // departure on day N+1, and availability is then fetched for that range.
                vm.BookingRoom.Departure = vm.BookingRoom.arrival.AddDays(1);
                await vm.GetAvaiRoom();
            }

        }

        private async void btnPayment_Clicked(object sender, EventArgs e)
        {
            // This opens PaymentList with the same balance and payments as the menu's payment
            // path, but without loading payment types first.
            var viewmodel = new BookingRoomPaymentViewModel(vm.BookingRoom.Balance);
            viewmodel.BookingRoomId = vm.BookingRoomId;
            foreach (var payment in vm.BookingRoom.payments)
            {
                viewmodel.Payments.Add(payment);
            }
            viewmodel.comId = comId;
            viewmodel.userId = userId;
            var app = new PaymentList(viewmodel);
            await Navigation.PushAsync(app);
        }

        private async void btnAddService_Clicked(object sender, EventArgs e)
        {
            // ProductList gets the booking id and this view model, so services chosen there can be
            // applied to the booking shown here.
            var svList = new ProductList(vm.BookingRoom.bookingId);
            svList.vmBookingRoom = vm;
            await Navigation.PushAsync(svList);
        }
    }
}
