/*
 * Drives the customer and driver pages through the rendered app and checks each dialog's outcome
 * both in the table and through the services. A shared helper fills every customer field with a
 * zip code and IBAN chosen per test, so each validation case differs from the valid one in a
 * single field. The photo test checks how stored bytes reach the preview and the downloaded file
 * name.
 */
using Bunit;
using SolveVel.BlazorApp.Data;
using SolveVel.BlazorApp.Services.Interfaces;
using Xunit;

namespace BlazorApp.Tests;

/// <summary>
/// /customers and /drivers with their add and edit dialogs and the photo preview.
/// </summary>
public class CustomerAndDriverTests : TestApp
{
    /// <summary>
    /// A complete customer, stored straight through the service for the edit, delete and preview
    /// tests; its one-byte photo makes the preview's data URL predictable.
    /// </summary>
    private static readonly Customer Jan = new()
    {
        Name = "Peeters", FirstName = "Jan", PhoneNumber = "0470123456", Address = "Kerkstraat", HouseNumber = "1",
        ZipCode = "1000", City = "Brussel", Email = "jan@example.com", BankAccountNumber = "BE71096123456769", IDfrontBytes = new byte[] { 7 }
    };

    private async Task<IRenderedComponent<SolveVel.BlazorApp.App>> OpenSignedIn(string uri)
    {
        await SignInAsync();
        return Open(uri);
    }

    private static void TypeCustomer(IRenderedComponent<SolveVel.BlazorApp.App> page, string zipCode, string iban)
    {
        // Opens the add dialog through the toolbar button before typing.
        page.WaitForElement(".mud-table-toolbar button").Click();
        foreach (var (label, value) in new[] { ("Naam", "Peeters"), ("Voornaam", "Jan"), ("GSM", "+32470123456"), ("Adres", "Kerkstraat"),
            ("Huisnummer", "1"), ("Postcode", zipCode), ("Gemeente", "Brussel"), ("E-mail", "jan@example.com"), ("Bankrekeningnummer", iban) })
        {
            page.Type(label, value);
        }
    }

    [Fact]
    public async Task A_customer_added_through_the_dialog_shows_in_the_table()
    {
        var page = await OpenSignedIn("/customers");
        TypeCustomer(page, "1000", "BE71096123456769");
        page.Upload(0, "voorkant.png");
        page.Find("form").Submit();

        page.WaitForAssertion(() => Assert.Contains("Klant succesvol aangemaakt.", page.Markup));
        page.WaitForAssertion(() => Assert.Contains("Kerkstraat", page.Find("tbody").TextContent));
        // The stored front photo must equal UserActions.Photo, the bytes the upload is compared
        // with.
        Assert.Equal(UserActions.Photo, (await Get<ICustomerService>().GetAllAsync()).Single().IDfrontBytes);
    }

    /// <summary>
    /// Each case breaks one field: a five-digit zip code, or an IBAN whose last digit differs from
    /// the valid BE71096123456769.
    /// </summary>
    [Theory]
    [InlineData("10000", "BE71096123456769", "Ongeldig postcode formaat.")]
    [InlineData("1000", "BE71096123456768", "Ongeldig IBAN-formaat.")]
    public async Task An_invalid_field_shows_its_message_and_saves_nothing(string zipCode, string iban, string message)
    {
        var page = await OpenSignedIn("/customers");
        TypeCustomer(page, zipCode, iban);
        page.Find("form").Submit();

        // The message is read right after submitting, without waiting, and the empty list shows
        // that the invalid form was not stored.
        Assert.Equal(message, page.Find(".mud-input-helper-text.mud-input-error").TextContent.Trim());
        Assert.Empty(await Get<ICustomerService>().GetAllAsync());
    }

    [Fact]
    public async Task A_customer_is_edited_through_the_dialog()
    {
        await SignInAsync();
        await Get<ICustomerService>().AddAsync(Jan);
        var page = Open("/customers");
        page.WaitForElement("tbody button").Click();
        page.Type("Gemeente", "Gent");
        page.Find("form").Submit();

        page.WaitForAssertion(() => Assert.Contains("Gent", page.Find("tbody").TextContent));
        Assert.Equal("Gent", (await Get<ICustomerService>().GetAllAsync()).Single().City);
    }

    [Fact]
    public async Task A_customer_is_deleted_after_confirming()
    {
        await SignInAsync();
        await Get<ICustomerService>().AddAsync(Jan);
        var page = Open("/customers");
        // The second row button is delete; the first, used in the other tests, opens the edit
        // dialog.
        page.WaitForElements("tbody button")[1].Click();
        page.Press("Verwijderen");

        page.WaitForAssertion(() => Assert.Contains("Klant succesvol verwijderd.", page.Markup));
        Assert.Empty(await Get<ICustomerService>().GetAllAsync());
    }

    [Fact]
    public async Task The_photo_preview_shows_the_photo_and_downloads_it_under_the_name_without_spaces()
    {
        await SignInAsync();
        await Get<ICustomerService>().AddAsync(Jan);
        var page = Open("/customers");
        page.WaitForElement("tbody button").Click();
        page.WaitForElement(".mud-dialog button.mud-icon-button").Click();

        // The single byte 7 encodes as Base64 "Bw==", so the image shows exactly the stored photo.
        Assert.Equal("data:image/jpeg;base64,Bw==", page.WaitForElement(".mud-dialog img").GetAttribute("src"));
        page.Press("Download");
        // FirstName "Jan" and Name "Peeters" join without a space into JanPeeters.jpg, the second
        // argument of the JS download call.
        page.WaitForAssertion(() => Assert.Equal("JanPeeters.jpg", JSInterop.VerifyInvoke("downloadFromByteArray").Arguments[1]));
    }

    [Fact]
    public async Task A_driver_is_added_and_edited_and_a_bad_licence_type_is_refused()
    {
        var page = await OpenSignedIn("/drivers");
        page.WaitForElement(".mud-table-toolbar button").Click();
        foreach (var (label, value) in new[] { ("Naam", "Maes"), ("Voornaam", "Piet"), ("GSM", "0470123456"), ("E-mail", "piet@example.com"), ("Rijbewijstype(s)", "B, C") })
        {
            page.Type(label, value);
        }
        page.Find("form").Submit();
        // "B, C" is refused with the comma-separation message and nothing is stored, while "B,BE"
        // without a space is accepted below.
        Assert.Contains("gescheiden door een kommateken", page.Find(".mud-input-error").TextContent);
        Assert.Empty(await Get<IDriverService>().GetAllAsync());

        page.Type("Rijbewijstype(s)", "B,BE");
        page.Find("form").Submit();
        page.WaitForAssertion(() => Assert.Contains("B,BE", page.Find("tbody").TextContent));

        // The only row's button opens the edit dialog, where the licence type is replaced by C.
        page.Find("tbody button").Click();
        page.Type("Rijbewijstype(s)", "C");
        page.Find("form").Submit();
        page.WaitForAssertion(() => Assert.Contains("Bestuurder succesvol opgeslagen.", page.Markup));
        Assert.Equal("C", (await Get<IDriverService>().GetAllAsync()).Single().DriverLicenseType);
    }
}
