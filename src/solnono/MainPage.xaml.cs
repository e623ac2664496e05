/*
 * Binds the page to a MainMenuItem view model. Tapping the menu item whose Id is 0 opens FrontDesk
 * with an empty string list. The toolbar item replaces this page with Login.
 */
using solnono.Model;
using solnono.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace solnono
{
    [DesignTimeVisible(false)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
            VM = new MainMenuItem();
            // Set after VM is created, so the XAML bindings resolve against the new view model.
            this.BindingContext = VM;
        }
        public MainMenuItem VM { get; set; }
        private async void MainFeature_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            MainFeatureItem item = ((ListView)sender).SelectedItem as MainFeatureItem;
            if (item != null)
            {
                // Only Id 0 leads anywhere, and taps on any other item are ignored.
                if (item.Id == 0)
                {
                    await Navigation.PushAsync(new FrontDesk(new List<string>()));
                }
            }
        }
        async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // Login is inserted beneath this page before the pop, so Login ends up on top of the
            // stack in this page's place.
            Navigation.InsertPageBefore(new Login(), this);
            await Navigation.PopAsync();
        }
    }
}
