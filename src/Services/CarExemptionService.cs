/*
 * Talks to the car exemption endpoints of a web API over HTTP, using Newtonsoft JSON. Every call
 * first gets a client from Utility.GetClientAsync, passing the local storage and authentication
 * state provider held since construction. It then appends an action to the carexemption/ prefix.
 * Reads deserialize the reply into a list. Writes post a JSON body (for delete, only the Id in the
 * path) and leave the status check to Utility.EnsureSuccessStatusCode.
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
	public class CarExemptionService : ICarExemptionService
	{
		private readonly string _baseUrl;
		private readonly ILocalStorageService _localStorageService;
		private readonly AuthenticationStateProvider _authenticationStateProvider;

		public CarExemptionService(IConfiguration configuration, ILocalStorageService localStorageService, AuthenticationStateProvider authenticationStateProvider)
		{
			_baseUrl = Utility.GetBaseAddress(configuration) + "carexemption/";
			_localStorageService = localStorageService;
			_authenticationStateProvider = authenticationStateProvider;
		}

		public async Task<IEnumerable<CarExemption>> GetAllAsync()
		{
			var httpClient = await Utility.GetClientAsync(_localStorageService, _authenticationStateProvider);
			var response = await httpClient.GetAsync(new Uri(_baseUrl + "getall"));
			// A non-success status throws HttpRequestException here, before the body is read, so
			// callers never get a list built from an error reply.
			response.EnsureSuccessStatusCode();
			return await Task.FromResult(JsonConvert.DeserializeObject<List<CarExemption>>(await response.Content.ReadAsStringAsync()));
		}

		public async Task<IEnumerable<CarExemption>> GetAllByCarIdAsync(int carId)
		{
			var httpClient = await Utility.GetClientAsync(_localStorageService, _authenticationStateProvider);
			// Unlike GetAllAsync, this narrows the results to one car; carId 12 gives a path
			// ending in carexemption/getallbycarid/12.
			var response = await httpClient.GetAsync(new Uri(_baseUrl + "getallbycarid/" + carId));
			response.EnsureSuccessStatusCode();
			return await Task.FromResult(JsonConvert.DeserializeObject<List<CarExemption>>(await response.Content.ReadAsStringAsync()));
		}

		public async Task<bool> AddAsync(CarExemption carExemption)
		{
			var httpClient = await Utility.GetClientAsync(_localStorageService, _authenticationStateProvider);

			StringContent itemJson = new StringContent(JsonConvert.SerializeObject(carExemption), Encoding.UTF8, "application/json");

			await Utility.EnsureSuccessStatusCode(await httpClient.PostAsync(new Uri(_baseUrl + "add"), itemJson));

			// The method never returns false, so a failed request can only surface as an
			// exception.
			return true;
		}

		public async Task<bool> UpdateAsync(CarExemption carExemption)
		{
			var httpClient = await Utility.GetClientAsync(_localStorageService, _authenticationStateProvider);

			StringContent itemJson = new StringContent(JsonConvert.SerializeObject(carExemption), Encoding.UTF8, "application/json");

			await Utility.EnsureSuccessStatusCode(await httpClient.PostAsync(new Uri(_baseUrl + "update"), itemJson));

			return true;
		}

		public async Task<bool> DeleteAsync(CarExemption carExemption)
		{
			var httpClient = await Utility.GetClientAsync(_localStorageService, _authenticationStateProvider);

			// Only carExemption.Id goes into the path and the body is null, so the other fields of
			// the argument are not sent.
			await Utility.EnsureSuccessStatusCode(await httpClient.PostAsync(new Uri(_baseUrl + $"delete/{carExemption.Id}"), null));

			return true;
		}
	}
}
