/*
 * Drives the reservations page through its rendered markup as a user would, then checks the
 * outcome through the app's services. Each test signs in, seeds customers and reservations through
 * the services where it needs them, opens /reservations, and acts through the Type, Press and
 * Choose helpers. Customer ids are passed by order of adding: the first customer added is 1, the
 * second is 2.
 */
using Bunit;
using SolveVel.BlazorApp.Data;
using SolveVel.BlazorApp.Data.Enums;
using SolveVel.BlazorApp.Services.Interfaces;
using Xunit;

namespace BlazorApp.Tests;

/// <summary>
/// /reservations with its add and edit dialogs and its search.
/// </summary>
public class ReservationTests : TestApp
{
    /// <summary>
    /// Fixed pickup moment. The dialog test types the same date, so its availability check matches
    /// the reservation it just made.
    /// </summary>
    private static readonly DateTime PickUp = new(2027, 1, 10, 9, 0, 0);

    private async Task AddCustomerAsync(string firstName, string name, string companyName = null)
    {
        await Get<ICustomerService>().AddAsync(new Customer { FirstName = firstName, Name = name, CompanyName = companyName });
    }

    /// <summary>
    /// Seeds a reservation for two days from PickUp, with exemption 1 and, unless another car is
    /// given, car 1.
    /// </summary>
    private async Task AddReservationAsync(int customerId, int carId = 1)
    {
        await Get<IReservationService>().AddAsync(new Reservation
        {
            CustomerId = customerId, CarId = carId, CarExemptionId = 1, ReservationPickUpDateTime = PickUp, ReservationDropOffDateTime = PickUp.AddDays(2)
        });
    }

    [Fact]
    public async Task A_reservation_added_through_the_dialog_shows_and_takes_its_car_for_that_period()
    {
        await SignInAsync();
        await AddCustomerAsync("Jan", "Peeters");
        var page = Open("/reservations");
        page.WaitForElement(".mud-table-toolbar button").Click();
        await page.Choose<Customer>("Jan Peeters");
        page.Type("Ophaaldatum", "2027-01-10T09:00:00");
        page.Type("Inleverdatum", "2027-01-12T09:00:00");
        await page.Choose<Car>("1-GHI-789");
        await page.Choose<CarExemption>("Omnium");
        page.Press("Aanmaken");

        page.WaitForAssertion(() => Assert.Contains("Jan Peeters", page.Find("tbody").TextContent));
        Assert.Contains("1-GHI-789", page.Find("tbody").TextContent);
        var reservation = (await Get<IReservationService>().GetAllAsync()).Single();
        // The test expects Omnium for this car to be exemption 8, and a new reservation to start
        // as Requested.
        Assert.Equal((ReservationStatus.Requested, 8), (reservation.Status, reservation.CarExemptionId));
        // Car 3, the plate chosen above, must no longer be offered for those two days.
        Assert.DoesNotContain(await Get<ICarService>().GetAvailableCarsByPickupAndDropoffDate(PickUp, PickUp.AddDays(2)), c => c.Id == 3);
    }

    [Fact]
    public async Task The_add_dialog_sends_nothing_until_the_required_choices_are_made()
    {
        await SignInAsync();
        var page = Open("/reservations");
        page.WaitForElement(".mud-table-toolbar button").Click();
        page.Press("Aanmaken");

        page.WaitForAssertion(() => Assert.Contains("Kies een klant.", page.Markup));
        Assert.Contains("Kies een vrijstelling.", page.Markup);
        Assert.Empty(await Get<IReservationService>().GetAllAsync());
    }

    [Fact]
    public async Task A_reservations_status_and_handover_are_edited()
    {
        await SignInAsync();
        await AddCustomerAsync("Jan", "Peeters");
        await AddReservationAsync(1);
        var page = Open("/reservations");
        // With one reservation seeded, the first button in the table body opens its edit dialog.
        page.WaitForElement("tbody button").Click();
        await page.Choose<ReservationStatus>("Confirmed");
        page.Type("Km bij ophalen", "12000");
        page.Press("Opslaan");

        page.WaitForAssertion(() => Assert.Contains("Confirmed", page.Find("tbody").TextContent));
        var reservation = (await Get<IReservationService>().GetAllAsync()).Single();
        Assert.Equal((ReservationStatus.Confirmed, 12000), (reservation.Status, reservation.PickUpKM));
    }

    [Fact]
    public async Task A_reservation_is_deleted_after_confirming()
    {
        await SignInAsync();
        await AddCustomerAsync("Jan", "Peeters");
        await AddReservationAsync(1);
        var page = Open("/reservations");
        // The row's second button deletes, and pressing Verwijderen then confirms in the dialog.
        page.WaitForElements("tbody button")[1].Click();
        page.Press("Verwijderen");

        page.WaitForAssertion(() => Assert.Contains("Reservatie succesvol verwijderd.", page.Markup));
        Assert.Empty(await Get<IReservationService>().GetAllAsync());
    }

    [Theory]
    [InlineData("peeters", "Jan Peeters")]
    [InlineData("transport", "An Claes")]
    [InlineData("niemand", null)]
    public async Task The_search_matches_a_customers_name_or_company(string text, string found)
    {
        await SignInAsync();
        await AddCustomerAsync("Jan", "Peeters");
        await AddCustomerAsync("An", "Claes", "Claes Transport");
        await AddReservationAsync(1, 1);
        await AddReservationAsync(2, 2);
        var page = Open("/reservations");
        // Both rows must render before the search runs, or an empty table would pass the no-match
        // case trivially.
        page.WaitForElements("tbody tr", 2);
        page.Find("input[placeholder='Zoeken']").Change(text);

        // Each row maps to found if it contains that text, else to its full text, so a wrong row
        // shows up in the failure message. When found is null, "\0" matches no row, and any row
        // left over fails against the empty array.
        page.WaitForAssertion(() => Assert.Equal(
            found == null ? Array.Empty<string>() : new[] { found },
            page.FindAll("tbody tr").Select(row => row.TextContent.Contains(found ?? "\0") ? found : row.TextContent)));
        // A search must not raise a filled error alert, even when nothing matches.
        Assert.DoesNotContain("mud-alert-filled-error", page.Markup);
    }
}
