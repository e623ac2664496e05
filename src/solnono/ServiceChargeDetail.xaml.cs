/*
 * Edits one service charge: the page binds to the charge held by its own view model, and saving
 * sends the update, then copies the edited values onto the matching charge of the parent booking
 * room and pops the page. ParentViewModel isn't set here, so the caller must assign it before
 * saving.
 */
using solnono.Model;
using solnono.Resx;
using solnono.ViewModel;
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace solnono
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServiceChargeDetail : ContentPage
    {
        public ChangeDetailViewModel MyViewModel { get; set; }
        public BookingRoomViewModel ParentViewModel { get; set; }

        public ServiceChargeDetail(ServiceChargeDTO charge)
        {
            InitializeComponent();
            var ln = Preferences.Get("Lang", string.Empty);
            if (!string.IsNullOrEmpty(ln)) 
            {
                // With no stored language the current UI culture is kept.
                CultureInfo.CurrentUICulture = new CultureInfo(ln);
            }
            MyViewModel = new ChangeDetailViewModel();
            MyViewModel.Charge = charge;
            // The binding context is the charge itself, so XAML bindings address its properties
            // directly.
            this.BindingContext = MyViewModel.Charge;
        }

        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            BaseResponse res = await MyViewModel.UpdateCharge();
            if (res.success)
            {
                // Charges are matched by chargeId; if none matches, the page stays open.
                ChargeDTO foundCharge = ParentViewModel.BookingRoom.charges.Where(o =>  o.chargeId == MyViewModel.Charge.chargeId).FirstOrDefault();
                if (foundCharge != null)
                {
                    foundCharge.Quantity = MyViewModel.Charge.Quantity;
                    foundCharge.Rate = MyViewModel.Charge.Price;
                    // The total is recomputed from the copied values, e.g. quantity 3 at price 50
                    // gives 150.
                    foundCharge.Total = foundCharge.Quantity * foundCharge.Rate;
                    foundCharge.Comment = MyViewModel.Charge.Comment;
                    ParentViewModel.RefreshCharge();
                    await this.Navigation.PopAsync();
                }
            }   
            else
            {
                // On failure the server's message is shown and the page stays open for another
                // try.
                await this.DisplayAlert("Warning", res.errorMessage, "OK");
            }
        }
    }
}
