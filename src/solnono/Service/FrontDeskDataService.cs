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
            var url = String.Format("https://pms.example/pms/api/FrontOffice?companyId={0}&sortType={1}", companyId, sortType);
            Uri uri = new Uri(url);
            try
            {
                HttpResponseMessage response = await httpClient.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<ObservableCollection<FORoomDTO>>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception)
            {
            }
            return null;
        }
    }
}
