/*
 * Checks the data-annotation rules on Customer and Driver one field at a time. Each case starts
 * from a model that is valid in every field, sets one string property by reflection and validates
 * all properties. It then compares the full list of messages: none when the value passes, exactly
 * the expected one otherwise.
 */
using System.ComponentModel.DataAnnotations;
using SolveVel.BlazorApp.Data;
using Xunit;

namespace BlazorApp.Tests;

/// <summary>
/// The rules that Customer and Driver carry, checked as the dialogs' DataAnnotationsValidator
/// checks them: one value changed on an otherwise valid model.
/// </summary>
public class ValidationTests
{
    /// <summary>
    /// These values pass every rule, so any message comes from the one property a case changes.
    /// </summary>
    private static object ValidModel(string model) => model == nameof(Customer)
        ? new Customer
        {
            Name = "Peeters", FirstName = "Jan", PhoneNumber = "0470123456", Address = "Kerkstraat", HouseNumber = "1",
            ZipCode = "1000", City = "Brussel", Email = "jan@example.com", BankAccountNumber = "BE71096123456769"
        }
        : new Driver { Name = "Maes", FirstName = "Piet", PhoneNumber = "0470123456", Email = "piet@example.com" };

    /// <summary>
    /// Phone numbers pass in +32 or 0 form but fail with spaces or dashes. A four-digit postcode
    /// passes and a five-digit one fails. The failing IBAN differs from the valid one only in its
    /// last digit, so the rule checks more than its shape. An empty IBAN gives the required message
    /// alone. License types fail once a space follows the comma.
    /// </summary>
    [Theory]
    [InlineData("Customer", "PhoneNumber", "+32470123456", null)]
    [InlineData("Customer", "PhoneNumber", "0470 12 34 56", "Ongeldig telefoonnummer formaat.")]
    [InlineData("Customer", "ZipCode", "1000", null)]
    [InlineData("Customer", "ZipCode", "10000", "Ongeldig postcode formaat.")]
    [InlineData("Customer", "BankAccountNumber", "BE71096123456769", null)]
    [InlineData("Customer", "BankAccountNumber", "NL91ABNA0417164300", null)]
    [InlineData("Customer", "BankAccountNumber", "BE71096123456768", "Ongeldig IBAN-formaat.")]
    [InlineData("Customer", "BankAccountNumber", "BE71 0961 2345 6769", "Ongeldig IBAN-formaat.")]
    [InlineData("Customer", "BankAccountNumber", "", "Bankrekeningnummer is vereist.")]
    [InlineData("Driver", "PhoneNumber", "+32470123456", null)]
    [InlineData("Driver", "PhoneNumber", "0470-123456", "Ongeldig telefoonnummer formaat.")]
    [InlineData("Driver", "DriverLicenseType", "B,BE,C", null)]
    [InlineData("Driver", "DriverLicenseType", "B, C", "Rijbewijstype(s) moeten maximaal 2 letters, gescheiden door een kommateken zijn.")]
    public void A_field_passes_or_gives_its_rules_message(string model, string property, string value, string expected)
    {
        var item = ValidModel(model);
        item.GetType().GetProperty(property).SetValue(item, value);
        var results = new List<ValidationResult>();
        // Passing true runs every attribute rule, not only Required.
        Validator.TryValidateObject(item, new ValidationContext(item), results, true);

        Assert.Equal(expected == null ? Array.Empty<string>() : new[] { expected }, results.Select(result => result.ErrorMessage));
    }
}
