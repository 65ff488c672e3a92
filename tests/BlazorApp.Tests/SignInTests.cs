/*
 * Covers signing in on the login page, the token handling behind staying signed in, and the
 * dashboard's counts and car search. Tokens live in TestApp's Storage dictionary through the
 * localStorage calls. Tests read or overwrite them there or through ILocalStorageService, then ask
 * CustomAuthenticationStateProvider for the current state.
 */
using Blazored.LocalStorage;
using Bunit;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using SolveVel.BlazorApp.Data;
using SolveVel.BlazorApp.Helpers;
using SolveVel.BlazorApp.Services.Interfaces;
using Xunit;

namespace BlazorApp.Tests;

/// <summary>
/// Signing in on /login, staying signed in through the stored tokens, and the dashboard's numbers.
/// </summary>
public class SignInTests : TestApp
{
    /// <summary>
    /// True when the provider's current state carries an authenticated user.
    /// </summary>
    private async Task<bool> IsSignedInAsync() =>
        (await Get<CustomAuthenticationStateProvider>().GetAuthenticationStateAsync()).User.Identity.IsAuthenticated;

    [Fact]
    public async Task Signing_in_stores_the_tokens_and_opens_the_dashboard_with_its_counts()
    {
        await SignInAsync();
        await Get<IReservationService>().AddAsync(new Reservation { CarId = 1, ReservationPickUpDateTime = DateTime.Now.AddDays(-1), ReservationDropOffDateTime = DateTime.Now.AddDays(1) });
        // Signing in through the service first lets the reservation be seeded. Logging out then
        // makes / redirect to /login.
        await Get<CustomAuthenticationStateProvider>().MarkUserAsLoggedOut();

        var app = Open("/");
        app.WaitForAssertion(() => Assert.EndsWith("/login", Get<NavigationManager>().Uri));
        app.Type("Naam", "admin");
        app.Type("Wachtwoord", "admin123");
        app.Press("Aanmelden");

        // The one current reservation leaves two cars free and one occupied on the dashboard.
        app.WaitForAssertion(() => Assert.Contains("Beschikbare wagens (2)", app.Markup));
        Assert.Contains("Bezette wagens (1)", app.Markup);
        Assert.Contains("accessToken", Storage.Keys);
        Assert.Contains("refreshToken", Storage.Keys);
    }

    [Fact]
    public void A_wrong_password_shows_the_servers_error_and_stores_nothing()
    {
        var app = Open("/login");
        app.Type("Naam", "admin");
        app.Type("Wachtwoord", "fout");
        app.Press("Aanmelden");

        app.WaitForAssertion(() => Assert.Contains("Ongeldige naam of wachtwoord.", app.Markup));
        // Nothing was signed in beforehand, so an empty Storage shows that the failed attempt
        // wrote no token.
        Assert.Empty(Storage);
    }

    [Fact]
    public async Task A_valid_access_token_keeps_the_user_signed_in()
    {
        await SignInAsync();

        var state = await Get<CustomAuthenticationStateProvider>().GetAuthenticationStateAsync();

        Assert.Equal("admin", state.User.Identity.Name);
    }

    [Fact]
    public async Task An_expired_access_token_is_replaced_through_the_refresh_token()
    {
        await SignInAsync();
        // An unknown access token, marked as expired a minute ago. The next service call must
        // renew it through the still valid refresh token.
        await Get<ILocalStorageService>().SetItemAsync("accessToken", "onbekend");
        await Get<ILocalStorageService>().SetItemAsync("accessTokenExpirationDate", DateTime.Now.AddMinutes(-1));

        Assert.NotNull(await Get<ICustomerService>().GetAllAsync());
        Assert.NotEqual("onbekend", await Get<ILocalStorageService>().GetItemAsync<string>("accessToken"));
        Assert.True(await IsSignedInAsync());
    }

    [Fact]
    public async Task Without_a_valid_access_or_refresh_token_nobody_is_signed_in()
    {
        await SignInAsync();
        // An expired access token and an unknown refresh token leave no way to renew the session.
        await Get<ILocalStorageService>().SetItemAsync("accessTokenExpirationDate", DateTime.Now.AddMinutes(-1));
        await Get<ILocalStorageService>().SetItemAsync("refreshToken", "onbekend");

        Assert.False(await IsSignedInAsync());
    }

    [Fact]
    public async Task The_dashboards_car_search_lists_the_cars_free_in_the_range_that_match_the_text()
    {
        await SignInAsync();
        var start = DateTime.Today.AddDays(10);
        // Car 2 is taken from day 11 to day 13, which overlaps the range of days 10 to 12 searched
        // below.
        await Get<IReservationService>().AddAsync(new Reservation { CarId = 2, ReservationPickUpDateTime = start.AddDays(1), ReservationDropOffDateTime = start.AddDays(3) });
        var app = Open("/");

        var picker = app.WaitForComponent<MudDateRangePicker>();
        // The autocomplete's search function is called directly. Before any range is chosen, it
        // returns no cars.
        var search = app.FindComponent<MudAutocomplete<Car>>().Instance.SearchFunc;
        Assert.Empty(await search("", default));
        // Raised through the picker's InvokeAsync so that it runs on the renderer's dispatcher.
        await picker.InvokeAsync(() => picker.Instance.DateRangeChanged.InvokeAsync(new DateRange(start, start.AddDays(2))));

        Assert.Equal(new[] { "1-ABC-123", "1-GHI-789" }, (await search("", default)).Select(c => c.LicensePlate));
        // The text transit is not in the plate 1-GHI-789, so the matching covers more than plates.
        Assert.Equal(new[] { "1-GHI-789" }, (await search("transit", default)).Select(c => c.LicensePlate));
    }
}
