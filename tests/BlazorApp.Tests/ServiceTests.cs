/*
 * Calls the app's service interfaces directly against the running API, with no page rendered. Each
 * test signs in through TestApp and checks a write by reading it back through the same service.
 * The last test instead checks that a failed call throws with the server's message text.
 */
using SolveVel.BlazorApp.Data;
using SolveVel.BlazorApp.Data.Enums;
using SolveVel.BlazorApp.Services.Interfaces;
using Xunit;

namespace BlazorApp.Tests;

/// <summary>
/// The calls that no screen makes, through the app's own services against the backend stand-in.
/// </summary>
public class ServiceTests : TestApp
{
    /// <summary>
    /// The new car is found again by its plate. The Id from that read drives the update, the read
    /// by id and the delete.
    /// </summary>
    [Fact]
    public async Task Cars_are_added_read_updated_and_deleted()
    {
        await SignInAsync();
        var cars = Get<ICarService>();

        await cars.AddAsync(new Car { LicensePlate = "2-XYZ-999", Name = "Fiat 500", PriceWeekDay = 40 });
        var car = (await cars.GetAllAsync()).Single(c => c.LicensePlate == "2-XYZ-999");
        car.Name = "Fiat 500e";
        await cars.UpdateAsync(car);
        Assert.Equal("Fiat 500e", (await cars.GetByIdAsync(car.Id)).Name);

        await cars.DeleteAsync(car);
        Assert.DoesNotContain(await cars.GetAllAsync(), c => c.Id == car.Id);
    }

    /// <summary>
    /// Car 1 is out now with Status left at its default, car 2 is Confirmed from day 10 to day 12,
    /// and car 3's current reservation is Canceled. So one car is reserved now. The window from now
    /// to two hours later frees cars 2 and 3. Days 11 to 15 overlap car 2, leaving 1 and 3. Days 2
    /// to 10 free all three, so a range that ends at a pickup moment does not overlap it.
    /// </summary>
    [Fact]
    public async Task Availability_and_summary_count_only_requested_and_confirmed_reservations()
    {
        await SignInAsync();
        var now = DateTime.Now;
        var reservations = Get<IReservationService>();
        await reservations.AddAsync(new Reservation { CarId = 1, ReservationPickUpDateTime = now.AddDays(-1), ReservationDropOffDateTime = now.AddDays(1) });
        await reservations.AddAsync(new Reservation { CarId = 2, ReservationPickUpDateTime = now.AddDays(10), ReservationDropOffDateTime = now.AddDays(12), Status = ReservationStatus.Confirmed });
        await reservations.AddAsync(new Reservation { CarId = 3, ReservationPickUpDateTime = now.AddDays(-1), ReservationDropOffDateTime = now.AddDays(1), Status = ReservationStatus.Canceled });
        var cars = Get<ICarService>();

        var summary = await cars.GetCarReservationSummary();
        Assert.Equal((3, 1), (summary.TotalCars, summary.ReservedCars));
        Assert.Equal(new[] { 2, 3 }, (await cars.GetAvailableCarsByPickupAndDropoffDate(now, now.AddHours(2))).Select(c => c.Id));
        Assert.Equal(new[] { 1, 3 }, (await cars.GetAvailableCarsByBetweenTwoDates(now.AddDays(11), now.AddDays(15))).Select(c => c.Id));
        Assert.Equal(new[] { 1, 2, 3 }, (await cars.GetAvailableCarsByBetweenTwoDates(now.AddDays(2), now.AddDays(10))).Select(c => c.Id));
    }

    /// <summary>
    /// Starting data plus one added exemption. After the delete, the test expects nine exemptions
    /// across all cars.
    /// </summary>
    [Fact]
    public async Task Car_exemptions_are_listed_added_updated_and_deleted()
    {
        await SignInAsync();
        var exemptions = Get<ICarExemptionService>();

        await exemptions.AddAsync(new CarExemption { CarId = 2, ExemptionType = ExemptionType.Omnium, Amount = 600, DailyRate = 9 });
        var added = (await exemptions.GetAllByCarIdAsync(2)).Single(e => e.Amount == 600);
        added.DailyRate = 11;
        await exemptions.UpdateAsync(added);
        Assert.Equal(11, (await exemptions.GetAllAsync()).Single(e => e.Id == added.Id).DailyRate);
        Assert.All(await exemptions.GetAllByCarIdAsync(2), e => Assert.Equal(2, e.CarId));

        await exemptions.DeleteAsync(added);
        Assert.Equal(9, (await exemptions.GetAllAsync()).Count());
    }

    /// <summary>
    /// ThrowsAsync demands exactly Exception, not a subtype. The message must be the server's text
    /// unchanged, first while signed out and then for an unknown id.
    /// </summary>
    [Fact]
    public async Task The_servers_error_text_surfaces()
    {
        var cars = Get<ICarService>();
        var unsigned = await Assert.ThrowsAsync<Exception>(() => cars.AddAsync(new Car()));
        Assert.Equal("U bent niet aangemeld of uw sessie is verlopen.", unsigned.Message);

        await SignInAsync();
        var unknown = await Assert.ThrowsAsync<Exception>(() => cars.UpdateAsync(new Car { Id = 99 }));
        Assert.Equal("Er bestaat geen wagen met id 99.", unknown.Message);
    }
}
