/*
 * Logs in by posting the user name and password as a JSON UserDTO to the Login endpoint and
 * reading the reply into a LoginDTO. On a non-success status it returns a LoginDTO with only
 * errorMessage set, so callers must check that field rather than expect an exception; network
 * errors still throw.
 */
using solnono.Model;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace solnono.Service
{
    public class LoginService
    {
        private HttpClient httpClient;

        public LoginService()
        {
            httpClient = new HttpClient();
        }

        public async Task<LoginDTO> Login(string userName, string password)
        {
            var Url = Contants.BaseUrl + "/api/Login";
            UserDTO user = new UserDTO();
            user.userName = userName;
            user.password = password;
            httpClient = new HttpClient { BaseAddress = new Uri(Url) };
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            HttpContent content = new StringContent(JsonConvert.SerializeObject(user), System.Text.Encoding.UTF8, "application/json");
            HttpResponseMessage response = await httpClient.PostAsync(Url, content);
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<LoginDTO>(await response.Content.ReadAsStringAsync());
            }
            return new LoginDTO { errorMessage = response.ReasonPhrase };
        }
    }

    /// <summary>
    /// Newtonsoft serializes these properties under their declared names, so the request body uses
    /// the userName and password keys exactly as spelled here.
    /// </summary>
    public class UserDTO
    {
        public string userName { get; set; }
        public string password { get; set; }
    }
}
