/*
 * Drives the /cars page end to end through the rendered app. Each test signs in, optionally stores
 * one damage for car 1 through the service, expands the first car's row and works on the
 * CarDamageOverview beneath it. Results are checked both in the markup and by reading the damages
 * back from ICarDamageService.
 */
using Bunit;
using SolveVel.BlazorApp.Components;
using SolveVel.BlazorApp.Data;
using SolveVel.BlazorApp.Data.Enums;
using SolveVel.BlazorApp.Services.Interfaces;
using Xunit;

namespace BlazorApp.Tests;

/// <summary>
/// /cars, with each car's damages shown beneath its row.
/// </summary>
public class CarTests : TestApp
{
    /// <summary>
    /// Opens /cars with the first car's row expanded, after storing one damage for it when asked.
    /// </summary>
    private async Task<(IRenderedComponent<SolveVel.BlazorApp.App> Page, IRenderedComponent<CarDamageOverview> Damages)> OpenDamagesAsync(bool withDamage = true)
    {
        await SignInAsync();
        if (withDamage)
        {
            // The test expects car 1 to be the first row, the one expanded below.
            await Get<ICarDamageService>().AddAsync(new CarDamage { CarId = 1, LocationType = CarDamageLocationType.Back, Description = "Deuk" });
        }
        var page = Open("/cars");
        page.WaitForElement("tbody button").Click();
        var damages = page.WaitForComponent<CarDamageOverview>();
        // Waiting for exactly one row, or none, makes sure the damages have loaded before the test
        // acts.
        damages.WaitForState(() => damages.FindAll("tbody tr").Count == (withDamage ? 1 : 0));
        return (page, damages);
    }

    /// <summary>
    /// Single also fails the test when an add or edit stored a second damage instead of one.
    /// </summary>
    private async Task<CarDamage> StoredDamageAsync() => (await Get<ICarDamageService>().GetAllByCarIdAsync(1)).Single();

    [Fact]
    public async Task A_damage_added_with_a_picture_shows_in_the_cars_list()
    {
        var (page, damages) = await OpenDamagesAsync(withDamage: false);
        damages.WaitForElement(".mud-table-toolbar button").Click();
        page.Type("Datum", "2026-12-01");
        await page.Choose<CarDamageLocationType>("LeftFront");
        page.Type("Beschrijving", "Kras op de deur");
        page.Upload(0, "kras.png");
        page.Find("form").Submit();

        damages.WaitForAssertion(() => Assert.Contains("Kras op de deur", damages.Find("tbody").TextContent));
        Assert.Contains("LeftFront", damages.Find("tbody").TextContent);
        var stored = await StoredDamageAsync();
        // The typed 2026-12-01 must come back as midnight of that day, together with the uploaded
        // file's name.
        Assert.Equal((new DateTime(2026, 12, 1), "kras.png"), (stored.OccurredDate, stored.CarDamagePictures.Single().FileName));
    }

    [Fact]
    public async Task A_damage_is_edited_in_its_row_and_a_cancelled_edit_puts_the_row_back()
    {
        var (page, damages) = await OpenDamagesAsync();
        damages.Find("tbody button").Click();
        damages.WaitForElement("tbody input:not([readonly])").Change("Grote deuk");
        // In edit mode the first row button saves; the second, pressed further down, cancels.
        damages.Find("tbody button").Click();
        page.WaitForAssertion(() => Assert.Contains("Schade succesvol opgeslagen.", page.Markup));
        Assert.Equal("Grote deuk", (await StoredDamageAsync()).Description);

        damages.Find("tbody button").Click();
        damages.WaitForElement("tbody input:not([readonly])").Change("Niet bewaren");
        damages.FindAll("tbody button")[1].Click();

        // After cancelling, both the row and the stored value keep the last saved text.
        Assert.Contains("Grote deuk", damages.Find("tbody").TextContent);
        Assert.Equal("Grote deuk", (await StoredDamageAsync()).Description);
    }

    [Fact]
    public async Task A_damage_is_deleted_after_confirming()
    {
        var (page, damages) = await OpenDamagesAsync();
        // The last button in the row is delete; Verwijderen confirms it.
        damages.FindAll("tbody button").Last().Click();
        page.Press("Verwijderen");

        damages.WaitForAssertion(() => Assert.Empty(damages.FindAll("tbody tr")));
        Assert.Empty(await Get<ICarDamageService>().GetAllByCarIdAsync(1));
    }
}
