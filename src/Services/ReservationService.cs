/*
 * Sends reservation reads and changes to a web API over HTTP. For each call it fetches a client
 * from Utility.GetClientAsync, passing the local storage and authentication state provider kept
 * from construction. It then joins an action or id onto the reservation/ prefix. GET replies are
 * checked with HttpResponseMessage.EnsureSuccessStatusCode and deserialized by Newtonsoft JSON.
 * POSTs carry the serialized reservation, or nothing for delete, and are checked by
 * Utility.EnsureSuccessStatusCode.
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
	public class ReservationService : IReservationService
	{
		private readonly string _baseUrl;
		private readonly ILocalStorageService _localStorageService;
		private readonly AuthenticationStateProvider _authenticationStateProvider;

		public ReservationService(IConfiguration configuration, ILocalStorageService localStorageService, AuthenticationStateProvider authenticationStateProvider)
		{
			// The prefix is fixed at construction, so every method targets reservation/ actions.
			_baseUrl = Utility.GetBaseAddress(configuration) + "reservation/";
			_localStorageService = localStorageService;
			_authenticationStateProvider = authenticationStateProvider;
		}

		public async Task<IEnumerable<Reservation>> GetAllAsync()
		{
			var httpClient = await Utility.GetClientAsync(_localStorageService, _authenticationStateProvider);
			var response = await httpClient.GetAsync(new Uri(_baseUrl + "getall"));
			response.EnsureSuccessStatusCode();
			// Awaiting Task.FromResult just yields the deserialized list, which is null if the
			// reply body is JSON null.
			return await Task.FromResult(JsonConvert.DeserializeObject<List<Reservation>>(await response.Content.ReadAsStringAsync()));
		}

		public async Task<Reservation> GetByIdAsync(int id)
		{
			var httpClient = await Utility.GetClientAsync(_localStorageService, _authenticationStateProvider);
			// The id is the entire action, so id 9 requests reservation/9.
			var response = await httpClient.GetAsync(new Uri(_baseUrl + id));
			response.EnsureSuccessStatusCode();
			return await Task.FromResult(JsonConvert.DeserializeObject<Reservation>(await response.Content.ReadAsStringAsync()));
		}

		public async Task<bool> AddAsync(Reservation reservation)
		{
			var httpClient = await Utility.GetClientAsync(_localStorageService, _authenticationStateProvider);

			StringContent itemJson = new StringContent(JsonConvert.SerializeObject(reservation), Encoding.UTF8, "application/json");

			// Add and update both post the full reservation; only the action name tells them
			// apart.
			await Utility.EnsureSuccessStatusCode(await httpClient.PostAsync(new Uri(_baseUrl + "add"), itemJson));

			// Never false; a failed request shows up only as an exception.
			return true;
		}

		public async Task<bool> UpdateAsync(Reservation reservation)
		{
			var httpClient = await Utility.GetClientAsync(_localStorageService, _authenticationStateProvider);

			StringContent itemJson = new StringContent(JsonConvert.SerializeObject(reservation), Encoding.UTF8, "application/json");

			await Utility.EnsureSuccessStatusCode(await httpClient.PostAsync(new Uri(_baseUrl + "update"), itemJson));

			return true;
		}

		public async Task<bool> DeleteAsync(Reservation reservation)
		{
			var httpClient = await Utility.GetClientAsync(_localStorageService, _authenticationStateProvider);

			// Only reservation.Id is sent, in the path, with no body.
			await Utility.EnsureSuccessStatusCode(await httpClient.PostAsync(new Uri(_baseUrl + $"delete/{reservation.Id}"), null));

			return true;
		}
	}
}
