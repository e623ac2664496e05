/*
 * Lists a booking's payments from the supplied view model and lets the user delete one by tapping
 * it. The constructor reads language, company and user ids from preferences, and the selection
 * handler sends those ids with the delete request, returning to the root page on success.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using solnono.ViewModel;
using solnono.Model;
using solnono.Service;
using solnono.Resx;
using System.Globalization;

namespace solnono
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentList : ContentPage
    {
		public BookingRoomPaymentViewModel vm { get; set; }
        public string lang { get; set; }
        public int comId { get; set; }
        public Guid userId { get; set; }

        public PaymentList(BookingRoomPaymentViewModel vm)
        {
            InitializeComponent();
            lang = Xamarin.Essentials.Preferences.Get("Lang", string.Empty);
            // An unset CompanyId falls back to 4; a stored non-numeric value makes int.Parse
            // throw.
            comId = int.Parse(Xamarin.Essentials.Preferences.Get("CompanyId", "4"));
            userId = Guid.Parse(Xamarin.Essentials.Preferences.Get("UserId", Guid.Empty.ToString()));
            if (!string.IsNullOrEmpty(lang))
            {
                CultureInfo.CurrentUICulture = new CultureInfo(lang);
            }
            this.vm = vm;
			BindingContext = vm;
        }

        async void lstDetail_SelectionChanged(System.Object sender, Xamarin.Forms.SelectionChangedEventArgs e)
        {
            // Setting the culture again keeps the action sheet's Delete label in the chosen
            // language.
            if (!string.IsNullOrEmpty(lang))
            {
                CultureInfo.CurrentUICulture = new CultureInfo(lang);
            }
            var payment = e.CurrentSelection.FirstOrDefault() as PaymentDTO;
            if (payment != null)
            {
                var action = await DisplayActionSheet("Action", "Cancel", null, new string[] { AppResources.Delete });
                // Cancel returns "Cancel" and dismissing returns null, so only the Delete choice
                // matches.
                if (action == AppResources.Delete)
                {
                    BookingPaymentDataService service = new BookingPaymentDataService();
                    var result = await service.DeletePayment(payment.PaymentId, comId, userId);
                    // On failure the page stays open with nothing shown.
                    if (result.success)
                    {
                        await Navigation.PopToRootAsync();
                    }
                }
            }
        }
    }
}
