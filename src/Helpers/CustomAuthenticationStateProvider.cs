/*
 * Holds the signed-in user in browser local storage as four keys: access token, refresh token and
 * an expiry date for each. GetAuthenticationStateAsync reads these keys. It first asks the user
 * service to resolve a user from the access token. If that fails, it falls back to the refresh
 * token, and a user found that way is stored through MarkUserAsAuthenticated. MarkUserAsLoggedOut
 * clears the keys. Both methods raise the framework's state-changed notification, and
 * GetClaimsIdentity turns a user into claims for each path.
 */
using SolveVel.BlazorApp.Data;
using SolveVel.BlazorApp.Services.Interfaces;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Authorization;
using System.Security.Claims;


namespace SolveVel.BlazorApp.Helpers
{
    public class CustomAuthenticationStateProvider : AuthenticationStateProvider
    {
        public ILocalStorageService _localStorageService { get; }
        public IUserService _userService { get; set; }
     
        public CustomAuthenticationStateProvider(ILocalStorageService localStorageService, IUserService userService)
        {
            _localStorageService = localStorageService;
            _userService = userService;
        }

        /// <summary>
        /// Any exception, whether from storage, the service or a missing role, ends in the
        /// anonymous state of the catch block rather than propagating.
        /// </summary>
        public override async Task<AuthenticationState> GetAuthenticationStateAsync()
        {
            try
            {
                var accessToken = await _localStorageService.GetItemAsync<string>("accessToken");
                var accessTokenExpirationDate = await _localStorageService.GetItemAsync<DateTime>("accessTokenExpirationDate");
                var refreshToken = await _localStorageService.GetItemAsync<string>("refreshToken");
                var refreshTokenExpirationDate = await _localStorageService.GetItemAsync<DateTime>("refreshTokenExpirationDate");

                // An identity built without an authentication type reports IsAuthenticated as
                // false, so every path that finds no user yields an anonymous principal.
                ClaimsIdentity identity = new ClaimsIdentity();

                var getUserByAccessTokenFailed = false;


                // Expiry dates are compared with local time, so they must have been stored as
                // local times for the check to hold.
                if (!string.IsNullOrEmpty(accessToken) && accessTokenExpirationDate > DateTime.Now)
                {
                    var user = await _userService.GetUserByAccessTokenAsync(accessToken);

                    // The service signals "no user" with Id 0 rather than null, so that case falls
                    // through to the refresh attempt.
                    if (user.Id == 0)
                    {
                        getUserByAccessTokenFailed = true;
                    }
                    else
                    {
                        identity = GetClaimsIdentity(user);
                    }
                }
                else
                    getUserByAccessTokenFailed = true;

                // For example, an expired access token with a still-valid refresh token reaches
                // this branch, while an expired refresh token leaves the principal anonymous.
                if (getUserByAccessTokenFailed && !string.IsNullOrEmpty(refreshToken) && refreshTokenExpirationDate > DateTime.Now)
                { 
                    var userResult = await _userService.GetUserByRefreshTokenAsync(accessToken, refreshToken);

                    if (userResult.Id != 0)
                    {
                        identity = GetClaimsIdentity(userResult);
                        // Stores the new tokens and notifies listeners, so later reads such as the
                        // bearer lookup in Utility see the refreshed access token.
                        await MarkUserAsAuthenticated(userResult);
                    }

                }

                return await Task.FromResult(new AuthenticationState(new ClaimsPrincipal(identity)));
            }
            catch (Exception)
            {
                return await Task.FromResult(new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity())));
            }
        }


        public async Task MarkUserAsAuthenticated(User user)
        {
            // Mark user as authenticated by filling in localstorage and creating a new state

            await _localStorageService.SetItemAsync<string>("accessToken", user.AccessToken);
            // Of several refresh tokens, the one with the latest ExpirationDate is kept; First
            // throws if RefreshTokens is empty.
            await _localStorageService.SetItemAsync<string>("refreshToken", user.RefreshTokens.OrderByDescending(p => p.ExpirationDate).First().Token);
            await _localStorageService.SetItemAsync<DateTime>("accessTokenExpirationDate", user.AccessTokenExpirationDate);
            await _localStorageService.SetItemAsync<DateTime>("refreshTokenExpirationDate", user.RefreshTokens.OrderByDescending(p => p.ExpirationDate).First().ExpirationDate);

            var authenticatedUser = new ClaimsPrincipal(GetClaimsIdentity(user));
            NotifyAuthenticationStateChanged(Task.FromResult(new AuthenticationState(authenticatedUser)));
        }

        /// <summary>
        /// Removing the keys makes the next GetAuthenticationStateAsync call fail both checks and
        /// return anonymous.
        /// </summary>
        public async Task MarkUserAsLoggedOut()
        {
            await _localStorageService.RemoveItemAsync("refreshToken");
            await _localStorageService.RemoveItemAsync("accessToken");
            await _localStorageService.RemoveItemAsync("accessTokenExpirationDate");
            await _localStorageService.RemoveItemAsync("refreshTokenExpirationDate");

            var authenticatedUser = new ClaimsPrincipal(new ClaimsIdentity());
            NotifyAuthenticationStateChanged(Task.FromResult(new AuthenticationState(authenticatedUser)));
        }


        /// <summary>
        /// The "apiauth_type" authentication type is what makes the identity authenticated; a user
        /// with a null Name gets an empty, unauthenticated identity.
        /// </summary>
        private ClaimsIdentity GetClaimsIdentity(User user)
        {
            var claimsIdentity = new ClaimsIdentity();

            if (user.Name != null)
                claimsIdentity = new ClaimsIdentity(new[]
                {
                     new Claim(ClaimTypes.Name, user.Name),
                     new Claim(ClaimTypes.Role, user.Role.Name)
                 }, "apiauth_type");

            return claimsIdentity;
        }
    }
}
