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
    private static string[] Errors(object model, string property, string value)
    {
        model.GetType().GetProperty(property).SetValue(model, value);
        var results = new List<ValidationResult>();
        Validator.TryValidateObject(model, new ValidationContext(model), results, true);
        return results.Select(result => result.ErrorMessage).ToArray();
    }

    [Theory]
    [InlineData("PhoneNumber", "+32470123456", null)]
    [InlineData("PhoneNumber", "0470 12 34 56", "Ongeldig telefoonnummer formaat.")]
    [InlineData("ZipCode", "1000", null)]
    [InlineData("ZipCode", "10000", "Ongeldig postcode formaat.")]
    [InlineData("BankAccountNumber", "BE71096123456769", null)]
    [InlineData("BankAccountNumber", "NL91ABNA0417164300", null)]
    [InlineData("BankAccountNumber", "BE71096123456768", "Ongeldig IBAN-formaat.")]
    [InlineData("BankAccountNumber", "BE71 0961 2345 6769", "Ongeldig IBAN-formaat.")]
    [InlineData("BankAccountNumber", "", "Bankrekeningnummer is vereist.")]
    public void Customer_rules(string property, string value, string expected)
    {
        var customer = new Customer
        {
            Name = "Peeters", FirstName = "Jan", PhoneNumber = "0470123456", Address = "Kerkstraat", HouseNumber = "1",
            ZipCode = "1000", City = "Brussel", Email = "jan@example.com", BankAccountNumber = "BE71096123456769"
        };

        Assert.Equal(expected == null ? Array.Empty<string>() : new[] { expected }, Errors(customer, property, value));
    }

    [Theory]
    [InlineData("PhoneNumber", "+32470123456", null)]
    [InlineData("PhoneNumber", "0470-123456", "Ongeldig telefoonnummer formaat.")]
    [InlineData("DriverLicenseType", "B", null)]
    [InlineData("DriverLicenseType", "B,BE,C", null)]
    [InlineData("DriverLicenseType", "B, C", "Rijbewijstype(s) moeten maximaal 2 letters, gescheiden door een kommateken zijn.")]
    [InlineData("DriverLicenseType", "B,", "Rijbewijstype(s) moeten maximaal 2 letters, gescheiden door een kommateken zijn.")]
    [InlineData("DriverLicenseType", "BEC", "Rijbewijstype(s) moeten maximaal 2 letters, gescheiden door een kommateken zijn.")]
    public void Driver_rules(string property, string value, string expected)
    {
        var driver = new Driver { Name = "Maes", FirstName = "Piet", PhoneNumber = "0470123456", Email = "piet@example.com" };

        Assert.Equal(expected == null ? Array.Empty<string>() : new[] { expected }, Errors(driver, property, value));
    }
}
