/*
 * Page where the user picks a service charge from the view model's Charges list, changes its
 * quantity or deletes it, and sees a running count and sum in vm.OrderTotal. The IsSelected flag
 * marks the chosen charge, and the list selection handler keeps it on at most one charge. The
 * quantity and delete buttons act on the first flagged charge and then rebuild the summary. Saving
 * sends Charges through the view model, copies each charge into the booking room's items, and
 * returns to the root page.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using solnono.Model;
using solnono.ViewModel;

namespace solnono
{
	public partial class AddServiceCharges : ContentPage
	{
		public ProductListViewModel vm { get; set; }
		public BookingRoomViewModel vmBookingRoom { get; set; }
		public AddServiceCharges (ProductListViewModel _vm)
		{
			InitializeComponent ();
			vm = _vm;
            vm.IsRunning = false;
			BindingContext = vm;
		}

		/// <summary>
		/// Flags only the tapped charge, matched by chargeId, and clears every other flag so the
		/// buttons find a single target.
		/// </summary>
		void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			var item = e.SelectedItem as ServiceChargeDTO;

			foreach (var serv in vm.Charges)
			{
				if (serv.chargeId == item.chargeId)
				{
					serv.IsSelected = true;
				}
				else { serv.IsSelected = false; }
			}
		}
        async void Subtract_Clicked(System.Object sender, System.EventArgs e)
        {
			var obj = vm.Charges.Where(o => o.IsSelected).FirstOrDefault();
			// Quantity stops at 1; removing a charge is left to the delete button.
			if (obj != null && obj.quantity > 1)
			{
				obj.Quantity--;
				// For example, quantity 3 at price 50000 gives a total of 150000.
				obj.Total = obj.quantity * obj.price;
			}
			UpdateTotal();
        }

        async void Add_Clicked(System.Object sender, System.EventArgs e)
        {
            var obj = vm.Charges.Where(o => o.IsSelected).FirstOrDefault();
            if (obj != null)
            {
                obj.Quantity++;
				obj.Total = obj.quantity * obj.price;
            }
			UpdateTotal();
        }

        async void Del_Clicked(System.Object sender, System.EventArgs e)
        {
            bool answer = await DisplayAlert("Xác nhận", "Bạn có chắc xoá không", "Yes", "No");
            if (true == answer)
            {
                var obj = vm.Charges.Where(o => o.IsSelected).FirstOrDefault();
                if (obj != null)
                {
                    vm.Charges.Remove(obj);
                }
				UpdateTotal();
            }
        }

		/// <summary>
		/// Sums quantity and total over all charges. For example, quantities 2 and 1 totalling
		/// 150000 show "3 | 150,000" under comma grouping; an empty list shows the prompt instead.
		/// </summary>
		void UpdateTotal()
        {
			double qty = 0, total = 0;
            foreach (var item in vm.Charges)
            {
                qty += item.quantity;
				total += item.total;
            }
			if(qty > 0 ) vm.OrderTotal = qty.ToString() + " | " + total.ToString("#,##0");
			else vm.OrderTotal = "Chọn dịch vụ cần thêm";
        }
		async void ToolbarItem_Clicked(System.Object sender, System.EventArgs e)
		{
			// The copy loop runs only after SaveCharge completes and the alert is dismissed.
			await vm.SaveCharge(vm.Charges);
			await DisplayAlert("Infomation", "Saved" , "OK");
			foreach (var item in vm.Charges)
			{
				var charge = new ChargeDTO();
				charge.chargeId = item.chargeId;
				charge.chargeType = 1;
				charge.chargeDate = DateTime.Now.ToString("dd/MMM");
				charge.name = item.ProductName;
				charge.quantity = item.quantity;
				charge.rate = item.price;
				charge.total = item.quantity * item.price;

				// Relies on vmBookingRoom having been assigned, since the constructor sets only
				// vm.
				vmBookingRoom.BookingRoom.Items.Add(charge);
			}
			await Navigation.PopToRootAsync();
		}
	}
}
