/*
 * Posts a room status change to the HouseKeeping endpoint as JSON and returns the server's
 * BaseResponse, or a failed one carrying the reason phrase when the status code is not a success.
 * UpdateStatus replaces the httpClient field with a new client before sending, so the
 * constructor's client is never used for a request.
 */
using solnono.Model;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace solnono.Service
{
    public class HouseKeepingDataService
    {
        private HttpClient httpClient;

        public HouseKeepingDataService()
        {
            httpClient = new HttpClient();
        }

        public async Task<BaseResponse> UpdateStatus(ChangeRoomStatusDTO roomStatus)
        {
            var Url = Contants.BaseUrl + "/api/HouseKeeping";
            httpClient = new HttpClient { BaseAddress = new Uri(Url) };
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            HttpContent content = new StringContent(JsonConvert.SerializeObject(roomStatus), System.Text.Encoding.UTF8, "application/json");
            HttpResponseMessage response = await httpClient.PostAsync(Url, content);
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<BaseResponse>(await response.Content.ReadAsStringAsync());
            }
            return new BaseResponse { success = false, errorMessage = response.ReasonPhrase };
        }
    }
}
