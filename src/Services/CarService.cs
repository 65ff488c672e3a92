/*
 * Client for the car endpoints of a web API, covering create, read, update and delete, date-range
 * availability searches and a reservation summary. Each method gets a client via
 * Utility.GetClientAsync, using the local storage and authentication state provider kept from
 * construction. It joins an action onto the car/ prefix and sends one request. The two
 * availability searches are POSTs whose JSON body is an anonymous object, so the server sees the
 * parameter names as property names. Read methods throw on a non-success status before
 * deserializing; write methods hand that check to Utility.EnsureSuccessStatusCode.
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
	public class CarService : ICarService
	{
		private readonly string _baseUrl;
		private readonly ILocalStorageService _localStorageService;
		private readonly AuthenticationStateProvider _authenticationStateProvider;

		public CarService(IConfiguration configuration, ILocalStorageService localStorageService, AuthenticationStateProvider authenticationStateProvider)
		{
			_baseUrl = Utility.GetBaseAddress(configuration) + "car/";
			_localStorageService = localStorageService;
			_authenticationStateProvider = authenticationStateProvider;
		}

		public async Task<IEnumerable<Car>> GetAllAsync()
		{
			// A fresh client is requested on every call rather than kept in a field.
			var httpClient = await Utility.GetClientAsync(_localStorageService, _authenticationStateProvider);
			var response = await httpClient.GetAsync(new Uri(_baseUrl + "getall"));
			response.EnsureSuccessStatusCode();
			return await Task.FromResult(JsonConvert.DeserializeObject<List<Car>>(await response.Content.ReadAsStringAsync()));
		}

		public async Task<Car> GetByIdAsync(int id)
		{
			var httpClient = await Utility.GetClientAsync(_localStorageService, _authenticationStateProvider);
			// The id is the whole action, so id 7 requests car/7 with no verb segment.
			var response = await httpClient.GetAsync(new Uri(_baseUrl + id));
			response.EnsureSuccessStatusCode();
			return await Task.FromResult(JsonConvert.DeserializeObject<Car>(await response.Content.ReadAsStringAsync()));
		}

		public async Task<IEnumerable<Car>> GetAvailableCarsByPickupAndDropoffDate(DateTime pickUpDate, DateTime dropOffDate)
		{
			var httpClient = await Utility.GetClientAsync(_localStorageService, _authenticationStateProvider);

			// Serializes to an object with pickUpDate and dropOffDate properties, so renaming
			// either parameter changes the JSON the server receives.
			StringContent itemJson = new StringContent(JsonConvert.SerializeObject(new { pickUpDate, dropOffDate }), Encoding.UTF8, "application/json");

			var response = await httpClient.PostAsync(new Uri(_baseUrl + "GetAvailableCarsByPickupAndDropoffDate"), itemJson);
			response.EnsureSuccessStatusCode();
			return await Task.FromResult(JsonConvert.DeserializeObject<List<Car>>(await response.Content.ReadAsStringAsync()));
		}

		public async Task<IEnumerable<Car>> GetAvailableCarsByBetweenTwoDates(DateTime startDate, DateTime endDate)
		{
			var httpClient = await Utility.GetClientAsync(_localStorageService, _authenticationStateProvider);

			// Same shape as the pickup search, but with startDate and endDate and a different
			// action, so the two searches cannot be swapped for each other.
			StringContent itemJson = new StringContent(JsonConvert.SerializeObject(new { startDate, endDate }), Encoding.UTF8, "application/json");

			var response = await httpClient.PostAsync(new Uri(_baseUrl + "getavailablecarsbetweentwodates"), itemJson);
			response.EnsureSuccessStatusCode();
			return await Task.FromResult(JsonConvert.DeserializeObject<List<Car>>(await response.Content.ReadAsStringAsync()));
		}

		public async Task<CarReservationSummary> GetCarReservationSummary()
		{
			var httpClient = await Utility.GetClientAsync(_localStorageService, _authenticationStateProvider);
			var response = await httpClient.GetAsync(new Uri(_baseUrl + "GetCarReservationSummary"));
			response.EnsureSuccessStatusCode();
			// Returns a single summary object, or null if the reply body is JSON null.
			return await Task.FromResult(JsonConvert.DeserializeObject<CarReservationSummary>(await response.Content.ReadAsStringAsync()));
		}

		public async Task<bool> AddAsync(Car car)
		{
			var httpClient = await Utility.GetClientAsync(_localStorageService, _authenticationStateProvider);

			StringContent itemJson = new StringContent(JsonConvert.SerializeObject(car), Encoding.UTF8, "application/json");

			await Utility.EnsureSuccessStatusCode(await httpClient.PostAsync(new Uri(_baseUrl + "add"), itemJson));

			// Always true; failure can only show up as an exception from the request or the status
			// check.
			return true;
		}

		public async Task<bool> UpdateAsync(Car car)
		{
			var httpClient = await Utility.GetClientAsync(_localStorageService, _authenticationStateProvider);

			StringContent itemJson = new StringContent(JsonConvert.SerializeObject(car), Encoding.UTF8, "application/json");

			await Utility.EnsureSuccessStatusCode(await httpClient.PostAsync(new Uri(_baseUrl + "update"), itemJson));

			return true;
		}

		public async Task<bool> DeleteAsync(Car car)
		{
			var httpClient = await Utility.GetClientAsync(_localStorageService, _authenticationStateProvider);

			// Posts with no body; only car.Id from the argument reaches the server.
			await Utility.EnsureSuccessStatusCode(await httpClient.PostAsync(new Uri(_baseUrl + $"delete/{car.Id}"), null));

			return true;
		}
	}
}
