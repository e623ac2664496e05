/*
 * Fetches a user's permission list from the web API at Contants.BaseUrl and turns the JSON reply
 * into a PermissionDTO, using one HttpClient per service instance.
 */
using solnono.ObjectModel.Permission;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace solnono.Data
{
    public class PermsDataService
    {
        private HttpClient httpClient;

        public PermsDataService()
        {
            httpClient = new HttpClient();
        }

        public async Task<PermissionDTO> GetPerms(Guid userId)
        {
            var url = String.Format(Contants.BaseUrl + "/api/Permission?userId={0}", userId);
            HttpResponseMessage response = await httpClient.GetAsync(new Uri(url));
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<PermissionDTO>(await response.Content.ReadAsStringAsync());
            }
            // Any non-success status gives an empty PermissionDTO rather than null or an
            // exception.
            return new PermissionDTO();
        }
    }
}
