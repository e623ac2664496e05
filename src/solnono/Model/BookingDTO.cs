/*
 * Booking, charge, payment and product shapes exchanged as JSON with the web API, several of them
 * also bound to views. Lowercase properties are the serialized fields. The capitalized
 * [JsonIgnore] twins wrap the same fields and raise PropertyChanged through BaseModel, so an edit
 * made in a view changes what is later sent. BookingDTO computes its totals from the observable
 * Items list, not from the serialized charges list, so Items must be filled before TotalCharge or
 * Balance mean anything.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace solnono.Model
{
    public class BookingDTO : BaseModel
    {
        public Guid bookingId { get; set; }
        public int companyId { get; set; }
        public Guid userId { get; set; }
        public int roomId { get; set; }
        public string roomName { get; set; }
        public string roomType { get; set; }
        public int sourceId { get; set; }
        public int rentType { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string phone { get; set; }
        public int status { get; set; }
        public DateTime arrival { get; set; }
        public DateTime departure { get; set; }
        public int adult { get; set; }
        public double roomRate { get; set; }
        public string comment { get; set; }
        public double totalPayment { get; set; }
        /// <summary>
        /// Both lists start empty, so a reply that omits them leaves empty lists rather than null.
        /// </summary>
        public List<ChargeDTO> charges { get; set; } = new List<ChargeDTO>();
        public List<PaymentDTO> payments { get; set; } = new List<PaymentDTO>();

        /// <summary>
        /// Deserialization never fills it; it stays empty until code adds items.
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<ChargeDTO> Items { get; } = new ObservableCollection<ChargeDTO>();
        [JsonIgnore]
        public DateTime Arrival { get => arrival; set { arrival = value; OnPropertyChanged(); } }
        [JsonIgnore]
        public DateTime Departure { get => departure; set { departure = value; OnPropertyChanged(); } }
        [JsonIgnore]
        public int Adult { get => adult; set { adult = value; OnPropertyChanged(); } }
        /// <summary>
        /// Sums total over Items on each read; for example, two items of 150 and 50 give 200.
        /// Changing Items raises no PropertyChanged for this property.
        /// </summary>
        [JsonIgnore]
        public double TotalCharge => Items.Sum(o => o.total);
        /// <summary>
        /// TotalCharge minus totalPayment: charges of 200 with 120 paid give 80, and an overpayment
        /// gives a negative balance.
        /// </summary>
        [JsonIgnore]
        public double Balance => TotalCharge - totalPayment;
    }

    public class ChargeDTO : BaseModel
    {
        public Guid chargeId { get; set; }
        public int chargeType { get; set; }
        /// <summary>
        /// The date arrives twice, as text in chargeDate and as a DateTime in date, each mapped
        /// from its own JSON field.
        /// </summary>
        public string chargeDate { get; set; }
        public DateTime date { get; set; }
        public string room { get; set; }
        public string name { get; set; }
        public int quantity { get; set; }
        public double rate { get; set; }
        public double total { get; set; }
        public string comment { get; set; }

        [JsonIgnore]
        public int Quantity { get => quantity; set { quantity = value; OnPropertyChanged(); } }
        [JsonIgnore]
        public double Rate { get => rate; set { rate = value; OnPropertyChanged(); } }
        /// <summary>
        /// Setting Total does not recompute it from Quantity and Rate, and their setters do not
        /// update it.
        /// </summary>
        [JsonIgnore]
        public double Total { get => total; set { total = value; OnPropertyChanged(); } }
        [JsonIgnore]
        public string Comment { get => comment; set { comment = value; OnPropertyChanged(); } }
    }

    public class ServiceChargeDTO : BaseModel
    {
        public Guid chargeId { get; set; }
        public int chargeType { get; set; }
        public Guid bookingRoomId { get; set; }
        public int companyId { get; set; }
        public Guid userId { get; set; }
        public int productId { get; set; }
        public string productName { get; set; }
        public int quantity { get; set; }
        public double price { get; set; }
        public double total { get; set; }
        public string comment { get; set; }

        [JsonIgnore]
        public string ProductName { get => productName; set { productName = value; OnPropertyChanged(); } }
        [JsonIgnore]
        public int Quantity { get => quantity; set { quantity = value; OnPropertyChanged(); } }
        [JsonIgnore]
        public double Price { get => price; set { price = value; OnPropertyChanged(); } }
        [JsonIgnore]
        public double Total { get => total; set { total = value; OnPropertyChanged(); } }
        [JsonIgnore]
        public string Comment { get => comment; set { comment = value; OnPropertyChanged(); } }
        /// <summary>
        /// Selection state for the view only; it is not serialized with the charge.
        /// </summary>
        bool isSelected;
        [JsonIgnore]
        public bool IsSelected { get => isSelected; set => SetProperty(ref isSelected, value); }
    }

    public class AddRoomChargeDTO
    {
        public Guid BookingRoomId { get; set; }
        public int CompanyId { get; set; }
        public Guid UserId { get; set; }
    }

    /// <summary>
    /// Uses PascalCase names, unlike the other DTOs, and raises no change notification;
    /// BookingRoomPaymentViewModel fills one in and sends it.
    /// </summary>
    public class PaymentDTO
    {
        public Guid PaymentId { get; set; }
        public Guid BookingRoomId { get; set; }
        public int CompanyId { get; set; }
        public Guid UserId { get; set; }
        public DateTime PaymentDate { get; set; }
        public double Amount { get; set; }
        public int PaymentType1 { get; set; }
        public string Comment { get; set; }
    }

    public class ProductDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public double Price { get; set; }
    }
}
