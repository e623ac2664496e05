/*
 * Calls the payment endpoints. AddPayment posts a payment, DeletePayment sends a DELETE with the
 * ids in the query, and GetItemById and GetPaymentTypes read a payment and the payment types. The
 * two write methods replace the httpClient field with a new client that accepts JSON, and the
 * reads use whatever client the field holds at that moment. A non-success status becomes a failed
 * BaseResponse, null, or an empty collection depending on the method; exceptions are not caught.
 */
using solnono.Interface;
using solnono.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;

namespace solnono.Service
{
    public class BookingPaymentDataService
    {
        private HttpClient httpClient;

        public BookingPaymentDataService()
        {
            httpClient = new HttpClient();
        }

        public async Task<BaseResponse> AddPayment(PaymentDTO payment)
        {
            // string.Format has no placeholders here, so the URL is just the base plus the path.
            var Url = string.Format(Contants.BaseUrl + "/api/BookingRoomPayment");
            httpClient = new HttpClient { BaseAddress = new Uri(Url) };
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            HttpContent content = new StringContent(JsonConvert.SerializeObject(payment), System.Text.Encoding.UTF8, "application/json");
            HttpResponseMessage response = await httpClient.PostAsync(Url, content);
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<BaseResponse>(await response.Content.ReadAsStringAsync());
            }
            return new BaseResponse { success = false, errorMessage = response.ReasonPhrase };
        }

        public async Task<PaymentDTO> GetItemById(Guid paymentId)
        {
            var url = String.Format(Contants.BaseUrl + "/api/BookingRoomPayment?paymentId={0}", paymentId);
            Uri uri = new Uri(url);
            try
            {
                HttpResponseMessage response = await httpClient.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<PaymentDTO>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception)
            {
                throw;
            }
            // Null means a non-success status; thrown errors pass through the rethrow above
            // unchanged.
            return null;
        }

        public async Task<BaseResponse> DeletePayment(Guid paymentId, int comId, Guid userId)
        {
            // The arguments are ordered to match the placeholders: paymentId fills {0}, userId {1}
            // and comId {2}, even though the signature lists comId before userId.
            var Url = string.Format(Contants.BaseUrl + "/api/BookingRoomPayment?paymentId={0}&userId={1}&companyId={2}", paymentId.ToString(), userId.ToString(),comId.ToString());
            httpClient = new HttpClient { BaseAddress = new Uri(Url) };
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            // No body is sent, so the server has only the three query parameters to identify the
            // payment and the acting user.
            HttpResponseMessage response = await httpClient.DeleteAsync(Url);
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<BaseResponse>(await response.Content.ReadAsStringAsync());
            }
            return new BaseResponse { success = false, errorMessage = response.ReasonPhrase };
        }

        public async Task<IEnumerable<PaymentTypeDTO>> GetPaymentTypes(int companyId)
        {
            var url = String.Format(Contants.BaseUrl + "/api/PaymentType?companyId={0}", companyId);
            HttpResponseMessage response = await httpClient.GetAsync(new Uri(url));
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ObservableCollection<PaymentTypeDTO>>(await response.Content.ReadAsStringAsync());
            }
            // Returns an empty collection on failure rather than null, matching the other list
            // reads.
            return new ObservableCollection<PaymentTypeDTO>();
        }
    }
}
