/*
 * Prepares one payment for a booked room: the amount starts at the balance passed in, payment
 * types load per company, and SaveCharge stamps the ids onto the payment and posts it.
 */
using solnono.Model;
using solnono.Service;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace solnono.ViewModel
{
    public class BookingRoomPaymentViewModel : BaseViewModel
    {
        List<PaymentTypeDTO> paymentTypes;
        PaymentTypeDTO selectedPaymentType;

        public Guid BookingRoomId { get; set; }
        public int comId { get; set; }
        public Guid userId { get; set; }
        public ObservableCollection<PaymentDTO> Payments { get; } = new ObservableCollection<PaymentDTO>();
        public List<PaymentTypeDTO> PaymentTypes { get => paymentTypes; set => SetProperty(ref paymentTypes, value); }
        public PaymentTypeDTO SelectedPaymentType { get => selectedPaymentType; set => SetProperty(ref selectedPaymentType, value); }
        public PaymentDTO Payment { get; }

        public BookingRoomPaymentViewModel(double balance)
        {
            Payment = new PaymentDTO { Amount = balance };
        }

        public async Task GetPaymentTypes(int companyId)
        {
            // Replaces the whole list so that the bound picker is notified.
            PaymentTypes = (await new BookingPaymentDataService().GetPaymentTypes(companyId)).ToList();
        }

        /// <summary>
        /// Set BookingRoomId, comId and userId first; whatever they hold, including Guid.Empty or
        /// 0, is copied onto Payment before it is sent.
        /// </summary>
        public Task<BaseResponse> SaveCharge()
        {
            Payment.BookingRoomId = BookingRoomId;
            Payment.CompanyId = comId;
            Payment.UserId = userId;
            return new BookingPaymentDataService().AddPayment(Payment);
        }
    }
}
