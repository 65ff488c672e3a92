/*
 * Gathers static helpers for the pages. Some build HttpClient instances for the web API, attaching
 * a bearer token once the authentication provider reports a signed-in user. Others turn failed
 * responses into exceptions whose message a snackbar can show, read the API base address from
 * configuration, and open MudBlazor dialogs that await the user's choice.
 */
using SolveVel.BlazorApp.Data;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Configuration;
using MudBlazor;
using Newtonsoft.Json;
using System.Net.Http.Headers;

namespace SolveVel.BlazorApp.Helpers
{
    public class Utility
    {
        /// <summary>
        /// Largest picture that an upload reads, so that an ordinary camera photo fits; a browser
        /// file reads only 512 KB by default.
        /// </summary>
        public const long MaxPictureSize = 10 * 1024 * 1024;

        /// <summary>
        /// Creates a fresh HttpClient on every call with a JSON Accept header and no base address,
        /// so callers set the address or use absolute URLs.
        /// </summary>
        public static HttpClient GetClient()
        {
            var client = new HttpClient();
            client.DefaultRequestHeaders.Add("Accept", "application/json");

            return client;
        }

        /// <summary>
        /// The state check must run before the token read, because it may replace the stored
        /// tokens.
        /// </summary>
        public static async Task<HttpClient> GetClientAsync(ILocalStorageService localStorageService, AuthenticationStateProvider authenticationStateProvider)
        {
            var client = GetClient();

            var state = await authenticationStateProvider.GetAuthenticationStateAsync();

            if (state != null && state.User?.Identity?.IsAuthenticated == true)
            {
                // Reads the stored access token, which a refresh in the state check above has
                // already replaced.
                string bearer = await GetAccessToken(localStorageService);

                // An unauthenticated state leaves the Authorization header unset, so the request
                // goes out anonymous.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(scheme: "Bearer", parameter: bearer);
            }

            return client;
        }

        public static async Task<string> GetAccessToken(ILocalStorageService localStorageService)
        {
            return await localStorageService.GetItemAsync<string>("accessToken");
        }

        /// <summary>
        /// Only the exception's Message reaches the user, shown as an error snackbar.
        /// </summary>
        public static void ShowNotificationException(ISnackbar snackbar, Exception exception)
        {
            snackbar.Add(exception.Message, Severity.Error);
        }

        public static void ShowNotificationSuccesMessage(ISnackbar snackbar, string message)
        {
            snackbar.Add(message, Severity.Success);
        }

        /// <summary>
        /// For 404, 400 and 401 the body is expected to be an ExceptionResponse and its Error text
        /// becomes the exception message shown to the user; without one the standard
        /// HttpRequestException is thrown.
        /// </summary>
        public static async Task EnsureSuccessStatusCode(HttpResponseMessage response)
        {
            // For example, a 400 whose body deserializes with Error "Name required" throws an
            // Exception with that text. A 500 throws HttpRequestException from the framework call,
            // and any 2xx returns without throwing.
            switch (response.StatusCode)
            {
                case System.Net.HttpStatusCode.NotFound:
                case System.Net.HttpStatusCode.BadRequest:
                case System.Net.HttpStatusCode.Unauthorized:

                    // An empty or non-JSON body yields null or an exception from Newtonsoft, so
                    // the null check below covers the empty case.
                    var exceptionResult = JsonConvert.DeserializeObject<ExceptionResponse>(await response.Content.ReadAsStringAsync());
                    // A body without an error object falls back to the standard exception.
                    if (exceptionResult?.Error == null)
                    {
                        // Always throws here because these status codes are failures, so the throw
                        // below only runs when Error is set.
                        response.EnsureSuccessStatusCode();
                    }
                    throw new Exception(exceptionResult.Error);

                default:
                    response.EnsureSuccessStatusCode();
                    break;
            }
        }

        public static string GetBaseAddress(IConfiguration configuration)
        {
            // The indexer returns null if "WebApiBaseAddress" is absent from configuration.
            return configuration["WebApiBaseAddress"];
        }

        /// <summary>
        /// Each overload shows component T as a dialog and completes only when the dialog closes,
        /// returning its DialogResult.
        /// </summary>
        public async static Task<DialogResult> OpenAddDialog<T>(IDialogService dialogService, string title) where T : ComponentBase
        {
            var dialog = await dialogService.ShowAsync<T>(title);
            return await dialog.Result;
        }

        public async static Task<DialogResult> OpenAddDialog<T>(IDialogService dialogService, string title, DialogOptions dialogOptions) where T : ComponentBase
        {
            var dialog = await dialogService.ShowAsync<T>(title, dialogOptions);
            return await dialog.Result;
        }

        public async static Task<DialogResult> OpenAddDialog<T>(IDialogService dialogService, string title, DialogParameters<T> parameters) where T : ComponentBase
        {
            var dialog = await dialogService.ShowAsync<T>(title, parameters);
            return await dialog.Result;
        }

        /// <summary>
        /// The nullable result from MudBlazor's message box is passed through unchanged, so callers
        /// should treat only true as a confirmed delete.
        /// </summary>
        public async static Task<bool?> OpenDeleteDialog(IDialogService dialogService, string message)
        {
            bool? result = await dialogService.ShowMessageBox("Verwijderen", message, yesText: "Verwijderen", cancelText: "Annuleren");
            return result;
        }
    }
}
