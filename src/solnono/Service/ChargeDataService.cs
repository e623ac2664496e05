/*
 * Sends room-charge and service-charge changes and reads the product list. Two resources are
 * involved: BookingServiceCharge for service charges, reached by Put, Update and
 * DeleteServiceCharge, and BookingRoomCharge for room charges, reached by PostRoomCharge and
 * DeleteRoomCharge. Every write builds a fresh JSON-accepting client into the httpClient field and
 * maps a non-success status to a BaseResponse with success false and the reason phrase.
 * GetProducts reads with whatever client the field holds and returns an empty collection on
 * failure.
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
    public class ChargeDataService
    {
        private HttpClient httpClient;

        public ChargeDataService()
        {
            httpClient = new HttpClient();
        }

        /// <summary>
        /// Puts the full charge to BookingServiceCharge with the id as a chargeId query parameter;
        /// Update sends the same body to the same resource but puts the id in the path, so the two
        /// differ only in how the server must route them.
        /// </summary>
        public async Task<BaseResponse> Put(ServiceChargeDTO charge)
        {
            var Url = string.Format(Contants.BaseUrl + "/api/BookingServiceCharge?chargeId={0}", charge.chargeId);
            httpClient = new HttpClient { BaseAddress = new Uri(Url) };
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            HttpContent content = new StringContent(JsonConvert.SerializeObject(charge), System.Text.Encoding.UTF8, "application/json");
            HttpResponseMessage response = await httpClient.PutAsync(Url, content);
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<BaseResponse>(await response.Content.ReadAsStringAsync());
            }
            return new BaseResponse { success = false, errorMessage = response.ReasonPhrase };
        }

        public async Task<BaseResponse> DeleteRoomCharge(ServiceChargeDTO charge)
        {
            // Although it takes a ServiceChargeDTO, this targets BookingRoomCharge. chargeId,
            // userId and companyId are read from the DTO, and companyId is formatted by
            // string.Format without an explicit ToString, which yields the same text.
            var Url = string.Format(Contants.BaseUrl + "/api/BookingRoomCharge?chargeId={0}&userId={1}&companyId={2}", charge.chargeId.ToString(), charge.userId.ToString(),charge.companyId);
            httpClient = new HttpClient { BaseAddress = new Uri(Url) };
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            // A DELETE carries no body here, so fields of the charge other than the three in the
            // query are not sent.
            HttpResponseMessage response = await httpClient.DeleteAsync(Url);
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<BaseResponse>(await response.Content.ReadAsStringAsync());
            }
            return new BaseResponse { success = false, errorMessage = response.ReasonPhrase };
        }

        /// <summary>
        /// Takes an AddRoomChargeDTO, a different shape from the ServiceChargeDTO that
        /// DeleteRoomCharge takes for the same resource.
        /// </summary>
        public async Task<BaseResponse> PostRoomCharge(AddRoomChargeDTO charge)
        {
            var Url = Contants.BaseUrl + "/api/BookingRoomCharge";
            httpClient = new HttpClient { BaseAddress = new Uri(Url) };
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            HttpContent content = new StringContent(JsonConvert.SerializeObject(charge), System.Text.Encoding.UTF8, "application/json");
            HttpResponseMessage response = await httpClient.PostAsync(Url, content);
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<BaseResponse>(await response.Content.ReadAsStringAsync());
            }
            return new BaseResponse { success = false, errorMessage = response.ReasonPhrase };
        }

        public async Task<BaseResponse> DeleteServiceCharge(ServiceChargeDTO charge)
        {
            // Same query as DeleteRoomCharge but against BookingServiceCharge, so picking the
            // wrong one of the two deletes sends the id to the other resource.
            var Url = string.Format(Contants.BaseUrl + "/api/BookingServiceCharge?chargeId={0}&userId={1}&companyId={2}", charge.chargeId.ToString(), charge.userId.ToString(),charge.companyId);
            httpClient = new HttpClient { BaseAddress = new Uri(Url) };
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            HttpResponseMessage response = await httpClient.DeleteAsync(Url);
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<BaseResponse>(await response.Content.ReadAsStringAsync());
            }
            return new BaseResponse { success = false, errorMessage = response.ReasonPhrase };
        }

        public async Task<BaseResponse> Update(ServiceChargeDTO charge)
        {
            // The chargeId becomes a path segment after BookingServiceCharge, not a query
            // parameter as in Put.
            var Url = String.Format(Contants.BaseUrl + "/api/BookingServiceCharge/{0}", charge.chargeId.ToString());
            httpClient = new HttpClient { BaseAddress = new Uri(Url) };
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            HttpContent content = new StringContent(JsonConvert.SerializeObject(charge), System.Text.Encoding.UTF8, "application/json");
            HttpResponseMessage response = await httpClient.PutAsync(Url, content);
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<BaseResponse>(await response.Content.ReadAsStringAsync());
            }
            return new BaseResponse { success = false, errorMessage = response.ReasonPhrase };
        }

        public async Task<IEnumerable<ProductDTO>> GetProducts(int companyId)
        {
            var url = String.Format(Contants.BaseUrl + "/api/Product?companyId={0}", companyId);
            HttpResponseMessage response = await httpClient.GetAsync(new Uri(url));
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ObservableCollection<ProductDTO>>(await response.Content.ReadAsStringAsync());
            }
            // A failed status gives an empty collection rather than null.
            return new ObservableCollection<ProductDTO>();
        }
    }
}
