/*
 * Reads front-desk room data: the room list for a company with an integer sort selector, and the
 * rooms available between two dates. Both reads use the client created in the constructor, since
 * nothing in this class replaces it.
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
    public class FrontDeskDataService
    {
        private HttpClient httpClient;

        public FrontDeskDataService()
        {
            httpClient = new HttpClient();            
        }        

        public async Task<IEnumerable<FORoomDTO>> GetItemsByComIdAsync(int companyId, int sortType)
        {
            var url = String.Format(Contants.BaseUrl + "/api/FrontOffice?companyId={0}&sortType={1}", companyId, sortType);
            Uri uri = new Uri(url);
            try
            {
                HttpResponseMessage response = await httpClient.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    // The JSON array is read into an ObservableCollection, which is returned as
                    // the IEnumerable.
                    return JsonConvert.DeserializeObject<ObservableCollection<FORoomDTO>>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception)
            {
                throw;
            }
            // Null on a non-success status, whereas GetAvaiRooms returns an empty collection in
            // the same case.
            return null;
        }

        public async Task<IEnumerable<RoomDTO>> GetAvaiRooms(int companyId, DateTime arrival, DateTime departure)
        {
            // The yyyy-MM-dd formats keep only the calendar day, so any time of day on arrival or
            // departure is dropped before the request is sent.
            var url = String.Format(Contants.BaseUrl + "/api/AvailableRoom?companyId={0}&arrival={1:yyyy-MM-dd}&departure={2:yyyy-MM-dd}", companyId, arrival, departure);
            HttpResponseMessage response = await httpClient.GetAsync(new Uri(url));
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ObservableCollection<RoomDTO>>(await response.Content.ReadAsStringAsync());
            }
            return new ObservableCollection<RoomDTO>();
        }
    }
}
