/*
 * Code-behind for a page bound to a caller-supplied view model, forwarding user actions to it.
 * Changing the room type reloads rooms unless the view model reports it is running; the button
 * requires a selected room, asks the view model to change rooms, and shows its error message on
 * failure.
 */
using solnono.ViewModel;
using System;
using System.Net.Http;
using System.Security.Cryptography;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace solnono
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeRoom : ContentPage
    {
        public ChangeRoomViewModel vm { get; set; }

        public string lang { get; set; }

        public int comId { get; set; }

        public Guid userId { get; set; }

        public ChangeRoom(ChangeRoomViewModel vmd)
        {
            InitializeComponent();

            vm = vmd;

            BindingContext = vm;
        }

        private async void ddlRoomType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!vm.IsRunning)
            {
                await vm.PopulateRooms();
            }
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            if (vm.SelectedRoom == null)
            {
                await DisplayAlert("Warning", "Please select an avilable room", "OK");
            }
            else
            {
                var res = await vm.ChangeRoom();
                // Success pops every page back to the root, not just this one.
                if (res.success)
                    await Navigation.PopToRootAsync();
                else
                    await DisplayAlert("Warning", res.errorMessage, "OK");
            }
        }
    }
}
