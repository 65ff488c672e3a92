/*
 * Client-side access to the driver endpoints of a web API. Each method gets a client from
 * Utility.GetClientAsync, with the local storage and authentication state provider captured in the
 * constructor, and appends to the driver/ prefix. It then sends a single request: reads are GETs
 * whose JSON reply is deserialized into Driver objects, and writes are POSTs checked by
 * Utility.EnsureSuccessStatusCode. No state changes after construction, so calls are independent
 * of one another.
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
	public class DriverService : IDriverService
	{
		/// <summary>
		/// The absolute prefix that every action is appended to; new Uri throws UriFormatException
		/// if the joined string is not absolute.
		/// </summary>
		private readonly string _baseUrl;
		private readonly ILocalStorageService _localStorageService;
		private readonly AuthenticationStateProvider _authenticationStateProvider;

		public DriverService(IConfiguration configuration, ILocalStorageService localStorageService, AuthenticationStateProvider authenticationStateProvider)
		{
			_baseUrl = Utility.GetBaseAddress(configuration) + "driver/";
			_localStorageService = localStorageService;
			_authenticationStateProvider = authenticationStateProvider;
		}

		public async Task<IEnumerable<Driver>> GetAllAsync()
		{
			var httpClient = await Utility.GetClientAsync(_localStorageService, _authenticationStateProvider);
			var response = await httpClient.GetAsync(new Uri(_baseUrl + "getall"));
			response.EnsureSuccessStatusCode();
			// A JSON null reply deserializes to null rather than an empty list.
			return await Task.FromResult(JsonConvert.DeserializeObject<List<Driver>>(await response.Content.ReadAsStringAsync()));
		}

		public async Task<Driver> GetByIdAsync(int id)
		{
			var httpClient = await Utility.GetClientAsync(_localStorageService, _authenticationStateProvider);
			// Id 3 requests driver/3.
			var response = await httpClient.GetAsync(new Uri(_baseUrl + id));
			response.EnsureSuccessStatusCode();
			return await Task.FromResult(JsonConvert.DeserializeObject<Driver>(await response.Content.ReadAsStringAsync()));
		}

		public async Task<bool> AddAsync(Driver driver)
		{
			var httpClient = await Utility.GetClientAsync(_localStorageService, _authenticationStateProvider);

			StringContent itemJson = new StringContent(JsonConvert.SerializeObject(driver), Encoding.UTF8, "application/json");

			await Utility.EnsureSuccessStatusCode(await httpClient.PostAsync(new Uri(_baseUrl + "add"), itemJson));

			// Always true; the caller learns of a failure only through an exception.
			return true;
		}

		public async Task<bool> UpdateAsync(Driver driver)
		{
			var httpClient = await Utility.GetClientAsync(_localStorageService, _authenticationStateProvider);

			StringContent itemJson = new StringContent(JsonConvert.SerializeObject(driver), Encoding.UTF8, "application/json");

			// Sends the full driver as JSON, the same as AddAsync but to the update action.
			await Utility.EnsureSuccessStatusCode(await httpClient.PostAsync(new Uri(_baseUrl + "update"), itemJson));

			return true;
		}

		public async Task<bool> DeleteAsync(Driver driver)
		{
			var httpClient = await Utility.GetClientAsync(_localStorageService, _authenticationStateProvider);

			// Delete needs only driver.Id, and the request has no body.
			await Utility.EnsureSuccessStatusCode(await httpClient.PostAsync(new Uri(_baseUrl + $"delete/{driver.Id}"), null));

			return true;
		}
	}
}
