/*
 * Shows a company's products for one booking room so the user can build up service charges for it.
 * The constructor reads the language, company and user from saved preferences and binds a view
 * model built for that company. The search bar filters the shown list by name prefix. Each tap on
 * a product adds or increments a charge in vm.Charges and rewrites vm.OrderTotal. The order-total
 * button then passes the same view model on to AddServiceCharges.
 */
using solnono.Model;
using solnono.ViewModel;

using System;
using System.Collections.ObjectModel;

using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace solnono
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductList : ContentPage
    {
        public int CompanyId { get; set; }
        ObservableCollection<ProductDTO> CopyItems;
        public BookingRoomViewModel vmBookingRoom { get; set; }
        public Guid bookingRoomId { get; set; }
        public Guid userId { get; set; }
        ProductListViewModel vm;
        public ProductList(Guid id)
        {
            InitializeComponent();
            // When a language was saved, the UI culture is switched before any resource strings
            // are read.
            var lang = Xamarin.Essentials.Preferences.Get("Lang", string.Empty);

            if (!string.IsNullOrEmpty(lang))
            {
                System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo(lang);
            }
            CopyItems = new ObservableCollection<ProductDTO>();
            bookingRoomId = id;
            // A missing preference falls back to "4". A stored value that is not an integer makes
            // int.Parse throw.
            CompanyId = int.Parse(Xamarin.Essentials.Preferences.Get("CompanyId", "4"));
            // A missing user id yields Guid.Empty.
            userId = Guid.Parse(Xamarin.Essentials.Preferences.Get("UserId", Guid.Empty.ToString()));
            vm = new ProductListViewModel(CompanyId);

            // OrderTotal serves as the button text and starts as a prompt until a product is
            // tapped.
            vm.OrderTotal = Resx.AppResources.SelectProduct;
            BindingContext = vm;

        }

        private void searchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // CopyItems is filled from vm.Items only while it is empty, so the first text change
            // fixes the full list used by every later search.
            if (CopyItems.Count == 0)
            {
                foreach (var item in vm.Items)
                {
                    CopyItems.Add(item);
                }
            }
            vm.Items.Clear();
            foreach (var item in CopyItems)
            {
                // An empty search restores every item. Otherwise only names starting with the text
                // are kept, and the match is case-sensitive.
                if (string.IsNullOrEmpty(searchBar.Text) || item.Name.StartsWith(searchBar.Text))
                {
                    vm.Items.Add(item);
                }
            }
        }

        private void MenuItem_Clicked(object sender, EventArgs e)
        {

        }

        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {

        }

        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
        }

        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {


            var selectedData = e.Item as ProductDTO;
            // A product has at most one charge here, so a repeat tap finds it by product id.
            ServiceChargeDTO existCharge = vm.Charges.Where(o => o.productId == selectedData.Id).FirstOrDefault();
            if (existCharge == null)
            {
                ServiceChargeDTO srCh = new ServiceChargeDTO();
                srCh.chargeId = Guid.NewGuid();
                srCh.productId = selectedData.Id;
                srCh.userId = userId;
                srCh.bookingRoomId = bookingRoomId;
                srCh.productName = selectedData.Name;
                srCh.quantity = 1;
                srCh.price = selectedData.Price;
                srCh.total = srCh.quantity * srCh.price;
                vm.Charges.Add(srCh);
            }
            else
            {

                existCharge.quantity = existCharge.quantity + 1;
                // The total is recomputed from the stored price.
                existCharge.total = existCharge.price * existCharge.quantity;
            }
            // Totals are summed over all charges. For example, two taps on a 1500 product and one
            // on a 200 product give "3 | 3,200" (the separator follows the culture).
            double total = 0;
            double qty = 0;
            foreach (var item in vm.Charges)
            {
                qty += item.quantity;
                total += item.total;
            }
            vm.OrderTotal = qty.ToString() + " | " + total.ToString("#,##0");

        }

        private async void orderTotal_Clicked(object sender, EventArgs e)
        {
            // Navigation needs at least one charge; otherwise an alert is shown.
            if (vm.Charges.Count > 0)
            {
                AddServiceCharges addServiceCharges = new AddServiceCharges(vm);
                addServiceCharges.vmBookingRoom = vmBookingRoom;
                await Navigation.PushAsync(addServiceCharges);
            }
            else
            {
                await DisplayAlert("Warining", Resx.AppResources.ProductRequired, "OK");
            }


        }

        private async void ContentPage_Disappearing(object sender, EventArgs e)
        {

        }
    }
}
