/*
 * Wraps the booking REST endpoints under Contants.BaseUrl. Each write method serializes its DTO to
 * JSON, sends it with POST or PUT, and turns the reply into a BaseResponse; the read methods
 * deserialize a booking or a list of sources. Every write replaces the shared httpClient field
 * with a new client that accepts JSON, so the reads use whichever client the last write left, or
 * the constructor's bare one if no write has run yet. A non-success status never throws here:
 * writes report it as success false with the reason phrase, GetBookingById returns null and
 * GetSources an empty collection. Exceptions reach the caller.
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
    public class BookingDataService
    {
        /// <summary>
        /// Reassigned by every write method, so it is not fixed for the object's lifetime;
        /// GetBookingById and GetSources read it as it stands at call time.
        /// </summary>
        private HttpClient httpClient;

        public BookingDataService()
        {
            httpClient = new HttpClient();
        }

        /// <summary>
        /// Posts the whole collection as one JSON array in a single request; the server's reply
        /// body decides success, and only a non-2xx status is turned into a failure locally.
        /// </summary>
        public async Task<BaseResponse> SaveCharges(ObservableCollection<ServiceChargeDTO> charges)
        {
            var Url = Contants.BaseUrl + "/api/BookingServiceCharge";
            // BaseAddress is set to the full URL, but PostAsync is handed the same absolute URL,
            // so the target does not depend on BaseAddress.
            httpClient = new HttpClient { BaseAddress = new Uri(Url) };
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            HttpContent content = new StringContent(JsonConvert.SerializeObject(charges), System.Text.Encoding.UTF8, "application/json");
            HttpResponseMessage response = await httpClient.PostAsync(Url, content);
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<BaseResponse>(await response.Content.ReadAsStringAsync());
            }
            return new BaseResponse { success = false, errorMessage = response.ReasonPhrase };
        }

        /// <summary>
        /// Same request shape as SaveCharges, with one status DTO as the body and a different
        /// endpoint.
        /// </summary>
        public async Task<BaseResponse> UpdateStatus(BookingStatusDTO booking)
        {
            var Url = Contants.BaseUrl + "/api/BookingRoomStatus";
            httpClient = new HttpClient { BaseAddress = new Uri(Url) };
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            HttpContent content = new StringContent(JsonConvert.SerializeObject(booking), System.Text.Encoding.UTF8, "application/json");
            HttpResponseMessage response = await httpClient.PostAsync(Url, content);
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<BaseResponse>(await response.Content.ReadAsStringAsync());
            }
            return new BaseResponse { success = false, errorMessage = response.ReasonPhrase };
        }

        public async Task<BaseResponse> ChangeRoom(ChangeRoomDTO booking)
        {
            // Uses its own ChangeRoom endpoint rather than a BookingRoom path; the reply is
            // handled the same way as in the other writes.
            var Url = Contants.BaseUrl + "/api/ChangeRoom";
            httpClient = new HttpClient { BaseAddress = new Uri(Url) };
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            HttpContent content = new StringContent(JsonConvert.SerializeObject(booking), System.Text.Encoding.UTF8, "application/json");
            HttpResponseMessage response = await httpClient.PostAsync(Url, content);
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<BaseResponse>(await response.Content.ReadAsStringAsync());
            }
            return new BaseResponse { success = false, errorMessage = response.ReasonPhrase };
        }

        public async Task<BaseResponse> Put(BookingDTO booking)
        {
            // The id goes both into the bookingRoomId query parameter, read from
            // booking.bookingId, and into the JSON body, since the whole booking is serialized.
            var Url = string.Format(Contants.BaseUrl + "/api/BookingRoom?bookingRoomId={0}", booking.bookingId);
            httpClient = new HttpClient { BaseAddress = new Uri(Url) };
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            HttpContent content = new StringContent(JsonConvert.SerializeObject(booking), System.Text.Encoding.UTF8, "application/json");
            HttpResponseMessage response = await httpClient.PutAsync(Url, content);
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<BaseResponse>(await response.Content.ReadAsStringAsync());
            }
            return new BaseResponse { success = false, errorMessage = response.ReasonPhrase };
        }

        public async Task< BookingDTO> GetBookingById(Guid bookingRoomId)
        {
            var url = String.Format(Contants.BaseUrl + "/api/BookingRoom?bookingRoomId={0}", bookingRoomId);
            var item = new BookingDTO();
            Uri uri = new Uri(url);
            try
            {
                HttpResponseMessage response = await httpClient.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    item = JsonConvert.DeserializeObject<BookingDTO>(await response.Content.ReadAsStringAsync());
                    // Copies every entry of the deserialized charges list into Items, so Items
                    // holds the charges when the booking is returned; the loop expects the
                    // response to carry a charges list.
                    foreach (ChargeDTO charge in item.charges)
                    {
                        item.Items.Add(charge);
                    }
                    return item;
                }
            }
            catch (Exception)
            {
                // Rethrows with the original stack, so callers see the same exception GetAsync or
                // deserialization raised.
                throw;
            }
            // Reached only on a non-success status: callers get null here, not an empty booking.
            return null;
        }

        public async Task<IEnumerable<SourceDTO>> GetSources(int companyId)
        {
            var url = String.Format(Contants.BaseUrl + "/api/Source?companyId={0}", companyId);
            HttpResponseMessage response = await httpClient.GetAsync(new Uri(url));
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ObservableCollection<SourceDTO>>(await response.Content.ReadAsStringAsync());
            }
            // A failed status yields an empty collection rather than null, so a caller can bind
            // the result without a null check.
            return new ObservableCollection<SourceDTO>();
        }
    }
}
