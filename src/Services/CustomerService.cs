/*
 * Wraps the customer endpoints of a web API so pages can work with customers without building
 * requests themselves. Each method asks Utility.GetClientAsync for a client, using the local
 * storage and authentication state provider kept from construction. It appends an action or id to
 * the customer/ prefix and serializes with Newtonsoft JSON.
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
	public class CustomerService : ICustomerService
	{
		private readonly string _baseUrl;
		private readonly ILocalStorageService _localStorageService;
		private readonly AuthenticationStateProvider _authenticationStateProvider;

		public CustomerService(IConfiguration configuration, ILocalStorageService localStorageService, AuthenticationStateProvider authenticationStateProvider)
		{
			_baseUrl = Utility.GetBaseAddress(configuration) + "customer/";
			_localStorageService = localStorageService;
			_authenticationStateProvider = authenticationStateProvider;
		}

		public async Task<IEnumerable<Customer>> GetAllAsync()
		{
			var httpClient = await Utility.GetClientAsync(_localStorageService, _authenticationStateProvider);
			var response = await httpClient.GetAsync(new Uri(_baseUrl + "getall"));
			// HttpResponseMessage.EnsureSuccessStatusCode throws for any status outside 200–299,
			// so the body is read only for successful replies.
			response.EnsureSuccessStatusCode();
			return await Task.FromResult(JsonConvert.DeserializeObject<List<Customer>>(await response.Content.ReadAsStringAsync()));
		}

		public async Task<Customer> GetByIdAsync(int id)
		{
			var httpClient = await Utility.GetClientAsync(_localStorageService, _authenticationStateProvider);
			// The id alone forms the path, for example customer/42 for id 42.
			var response = await httpClient.GetAsync(new Uri(_baseUrl + id));
			response.EnsureSuccessStatusCode();
			return await Task.FromResult(JsonConvert.DeserializeObject<Customer>(await response.Content.ReadAsStringAsync()));
		}

		public async Task<bool> AddAsync(Customer customer)
		{
			var httpClient = await Utility.GetClientAsync(_localStorageService, _authenticationStateProvider);

			// The whole customer object is serialized as the body and sent as UTF-8 with an
			// application/json content type.
			StringContent itemJson = new StringContent(JsonConvert.SerializeObject(customer), Encoding.UTF8, "application/json");

			await Utility.EnsureSuccessStatusCode(await httpClient.PostAsync(new Uri(_baseUrl + "add"), itemJson));

			return true;
		}

		public async Task<bool> UpdateAsync(Customer customer)
		{
			var httpClient = await Utility.GetClientAsync(_localStorageService, _authenticationStateProvider);

			StringContent itemJson = new StringContent(JsonConvert.SerializeObject(customer), Encoding.UTF8, "application/json");

			// Same request as AddAsync except for the update action name.
			await Utility.EnsureSuccessStatusCode(await httpClient.PostAsync(new Uri(_baseUrl + "update"), itemJson));

			return true;
		}

		public async Task<bool> DeleteAsync(Customer customer)
		{
			var httpClient = await Utility.GetClientAsync(_localStorageService, _authenticationStateProvider);

			// Sends no body, only customer.Id in the path. A null customer throws
			// NullReferenceException after the client is fetched but before the request is made.
			await Utility.EnsureSuccessStatusCode(await httpClient.PostAsync(new Uri(_baseUrl + $"delete/{customer.Id}"), null));

			return true;
		}
	}
}
