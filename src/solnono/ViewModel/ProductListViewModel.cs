/*
 * Lists a company's products and sends chosen service charges to the server, while
 * ChangeDetailViewModel updates one charge. The constructor starts loading products without
 * awaiting, so Items fills in after construction while IsRunning is true. Nothing here fills
 * Charges or OrderTotal.
 */
using solnono.Model;
using solnono.Service;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace solnono.ViewModel
{
    public class ProductListViewModel : BaseViewModel
    {
        readonly int companyId;
        string orderTotal;

        public ObservableCollection<ProductDTO> Items { get; } = new ObservableCollection<ProductDTO>();
        public ObservableCollection<ServiceChargeDTO> Charges { get; } = new ObservableCollection<ServiceChargeDTO>();
        public string OrderTotal { get => orderTotal; set => SetProperty(ref orderTotal, value); }

        public ProductListViewModel(int companyId)
        {
            this.companyId = companyId;
            GetProducts();
        }

        async void GetProducts()
        {
            IsRunning = true;
            foreach (var item in await new ChargeDataService().GetProducts(companyId))
                Items.Add(item);
            IsRunning = false;
        }

        /// <summary>
        /// Saves whichever collection is passed in, which need not be Charges.
        /// </summary>
        public Task<BaseResponse> SaveCharge(ObservableCollection<ServiceChargeDTO> charges)
        {
            return new BookingDataService().SaveCharges(charges);
        }
    }

    public class ChangeDetailViewModel : BaseViewModel
    {
        public ServiceChargeDTO Charge { get; set; }

        /// <summary>
        /// Charge must be set before this is called; it is sent as it stands.
        /// </summary>
        public Task<BaseResponse> UpdateCharge()
        {
            return new ChargeDataService().Update(Charge);
        }
    }
}
