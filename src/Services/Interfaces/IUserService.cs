/*
 * Async contract for logging in with a User and for resolving a user from an access token or from
 * an access and refresh token pair.
 */
using SolveVel.BlazorApp.Data;

namespace SolveVel.BlazorApp.Services.Interfaces
{
    public interface IUserService
    {
        Task<User> LoginAsync(User user);

        Task<User> GetUserByAccessTokenAsync(string accessToken);

        Task<User> GetUserByRefreshTokenAsync(string accessToken, string refreshToken);
    }
}
