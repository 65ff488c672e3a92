/*
 * Client-side wrapper for the car damage endpoints of a web API. Each method gets an HTTP client
 * from Utility.GetClientAsync, passing the local storage and authentication state provider stored
 * at construction. It then builds an absolute URL from the prefix fixed in the constructor and
 * sends one request. Reads deserialize the JSON reply; writes only check the status. The methods
 * share nothing but the readonly fields, so they can be called in any order and need no setup
 * beyond construction.
 */
using SolveVel.BlazorApp.Data;
using SolveVel.BlazorApp.Helpers;
using SolveVel.BlazorApp.Services.Interfaces;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace SolveVel.BlazorApp.Services
{
	public class CarDamageService : ICarDamageService
	{
		private readonly string _baseUrl;
		private readonly ILocalStorageService _localStorageService;
		private readonly AuthenticationStateProvider _authenticationStateProvider;

		public CarDamageService(IConfiguration configuration, ILocalStorageService localStorageService, AuthenticationStateProvider authenticationStateProvider)
		{
			// Built once. The literal suffix ends in a slash, so each method only has to append
			// its action name.
			_baseUrl = Utility.GetBaseAddress(configuration) + "cardamage/";
			_localStorageService = localStorageService;
			_authenticationStateProvider = authenticationStateProvider;
		}

		public async Task<IEnumerable<CarDamage>> GetAllByCarIdAsync(int carId)
		{
			var httpClient = await Utility.GetClientAsync(_localStorageService, _authenticationStateProvider);
			// With carId 5 the URL ends in cardamage/getallbycarid/5. new Uri throws
			// UriFormatException if the joined string is not absolute.
			var response = await httpClient.GetAsync(new Uri(_baseUrl + "getallbycarid/" + carId));
			response.EnsureSuccessStatusCode();
			// A JSON null body gives null, not an empty list.
			return await Task.FromResult(JsonConvert.DeserializeObject<List<CarDamage>>(await response.Content.ReadAsStringAsync()));
		}

		public async Task<bool> AddAsync(CarDamage carDamage)
		{
			var httpClient = await Utility.GetClientAsync(_localStorageService, _authenticationStateProvider);

			StringContent itemJson = new StringContent(JsonConvert.SerializeObject(carDamage), Encoding.UTF8, "application/json");

			await Utility.EnsureSuccessStatusCode(await httpClient.PostAsync(new Uri(_baseUrl + "add"), itemJson));

			return true;
		}

		public async Task<bool> UpdateAsync(CarDamage carDamage)
		{
			var httpClient = await Utility.GetClientAsync(_localStorageService, _authenticationStateProvider);

			StringContent itemJson = new StringContent(JsonConvert.SerializeObject(carDamage), Encoding.UTF8, "application/json");

			await Utility.EnsureSuccessStatusCode(await httpClient.PostAsync(new Uri(_baseUrl + "update"), itemJson));

			return true;
		}

		public async Task<bool> DeleteAsync(CarDamage carDamage)
		{
			var httpClient = await Utility.GetClientAsync(_localStorageService, _authenticationStateProvider);

			await Utility.EnsureSuccessStatusCode(await httpClient.PostAsync(new Uri(_baseUrl + $"delete/{carDamage.Id}"), null));

			return true;
		}
	}
}
