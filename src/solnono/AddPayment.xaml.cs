/*
 * Collects a payment through the supplied view model, checks that a type is chosen and the amount
 * is non-zero, saves the charge, and returns to the navigation root on success.
 */
using System;
using solnono.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace solnono
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddPayment : ContentPage
    {
        public BookingRoomPaymentViewModel vm { get; set; }
        public string lang { get; set; }

        public AddPayment(BookingRoomPaymentViewModel vm)
        {
            InitializeComponent();
            this.vm = vm;
            this.BindingContext = this.vm;
        }

        async private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            if(vm.SelectedPaymentType==null)
            {
                await DisplayAlert("Warning", "Please select payment type", "OK");
                return;
            }
            // The type is copied before the amount check, so it stays set even if saving is
            // abandoned.
            vm.Payment.PaymentType1 = vm.SelectedPaymentType.Type;
            if (vm.Payment.Amount == 0)
            {
                await DisplayAlert("Warning", "Amount is required!", "OK");
                return;
            }
            var result = await vm.SaveCharge();
            // If saving fails, the page stays open without any alert.
            if(result.success)
                await Navigation.PopToRootAsync();
        }
    }
}
