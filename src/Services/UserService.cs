/*
 * Calls a user API over HTTP to log in and to look up a user by access token or by access and
 * refresh token. The constructor fixes one base URL. Each method builds its endpoint from that
 * URL, posts a JSON body through a client from Utility.GetClient, checks the status and
 * deserializes the reply into a User.
 */
using SolveVel.BlazorApp.Data;
using SolveVel.BlazorApp.Helpers;
using SolveVel.BlazorApp.Services.Interfaces;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace SolveVel.BlazorApp.Services
{
    public class UserService : IUserService
    {
        #region Constructor
        private string _baseUrl;

        public UserService(IConfiguration configuration)
        {
            // Endpoint names are appended with no separator added, so a base address ending in
            // api/ gives api/user/login.
            _baseUrl = Utility.GetBaseAddress(configuration) + "user/";
        }
        #endregion

        #region Methods
        public async Task<User> LoginAsync(User user)
        {
            var client = Utility.GetClient();
            Uri uri = new Uri(_baseUrl + "login");

            StringContent content = new StringContent(JsonConvert.SerializeObject(user), Encoding.UTF8, "application/json");
            var response = await client.PostAsync(uri, content);
            // Unlike the two token methods, this one checks the status through the awaited Utility
            // helper.
            await Utility.EnsureSuccessStatusCode(response);

            return await Task.FromResult(JsonConvert.DeserializeObject<User>(await response.Content.ReadAsStringAsync()));
        }

        public async Task<User> GetUserByAccessTokenAsync(string accessToken)
        {
            var client = Utility.GetClient();
            Uri uri = new Uri(_baseUrl + "accesstoken");

            // Newtonsoft writes this as a one-key object, {"AccessToken": ...}, so the JSON key is
            // the property name set here.
            dynamic toSerialize = new System.Dynamic.ExpandoObject();
            toSerialize.AccessToken = accessToken;

            StringContent content = new StringContent(JsonConvert.SerializeObject(toSerialize), Encoding.UTF8, "application/json");
            var response = await client.PostAsync(uri, content);
            // Throws HttpRequestException on a non-success status, before the body is read.
            response.EnsureSuccessStatusCode();

            return await Task.FromResult(JsonConvert.DeserializeObject<User>(await response.Content.ReadAsStringAsync()));
        }

        public async Task<User> GetUserByRefreshTokenAsync(string accessToken, string refreshToken)
        {
            var client = Utility.GetClient();
            Uri uri = new Uri(_baseUrl + "refreshtoken");

            dynamic toSerialize = new System.Dynamic.ExpandoObject();
            toSerialize.AccessToken = accessToken;
            // Both tokens go in one object under the keys AccessToken and RefreshToken.
            toSerialize.RefreshToken = refreshToken;

            StringContent content = new StringContent(JsonConvert.SerializeObject(toSerialize), Encoding.UTF8, "application/json");
            var response = await client.PostAsync(uri, content);
            response.EnsureSuccessStatusCode();

            return await Task.FromResult(JsonConvert.DeserializeObject<User>(await response.Content.ReadAsStringAsync()));
        }
        #endregion
    }
}
