/*
 * Defines the customer entity, whose contact, address and bank fields carry data annotations with
 * Dutch error messages, plus three custom attributes that check phone, postal code and IBAN
 * format. Each custom attribute lets a null or blank value pass, so a missing value is reported
 * only by the Required attribute and not twice. A failed format check returns a result bound to
 * the validated member's name, so form validation can show it next to that field. Type,
 * CompanyName, VATnumber and the ID image bytes have no validation attributes.
 */
using SolveVel.BlazorApp.Data.Enums;
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;

namespace SolveVel.BlazorApp.Data
{
    public class Customer
    {
#pragma warning disable IDE0052 // Remove unread private members
        private string fullName;
#pragma warning restore IDE0052 // Remove unread private members
        public int Id { get; set; }

        [Required(ErrorMessage = "Naam is vereist.")]
        public string Name { get; set; }

        [Required(ErrorMessage = "Voornaam is vereist.")]
        public string FirstName { get; set; }

        [Required(ErrorMessage = "GSM is vereist.")]
        [ValidatePhoneNumber(ErrorMessage = "Ongeldig telefoonnummer formaat.")]
        public string PhoneNumber { get; set; }

        [Required(ErrorMessage = "Adres is vereist.")]
        public string Address { get; set; }

        [Required(ErrorMessage = "Huisnummer is vereist.")]
        public string HouseNumber { get; set; }

        [Required(ErrorMessage = "Postcode is vereist.")]
        [ValidateZipCode(ErrorMessage = "Ongeldig postcode formaat.")]
        public string ZipCode { get; set; }

        [Required(ErrorMessage = "Gemeente is vereist.")]
        public string City { get; set; }

        [Required(ErrorMessage = "E-mail is vereist.")]
        [EmailAddress]
        public string Email { get; set; }

        [Required(ErrorMessage = "Bankrekeningnummer is vereist.")]
        [ValidateIban(ErrorMessage = "Ongeldig IBAN-formaat.")]
        public string BankAccountNumber { get; set; }
        public CustomerType Type { get; set; }
        public string CompanyName { get; set; }
        public string VATnumber { get; set; }
        public byte[] IDfrontBytes { get; set; }
        public byte[] IDbackBytes { get; set; }
        /// <summary>
        /// The getter always joins FirstName, a space and Name, e.g. "A" and "B" give "A B"; a null
        /// FirstName gives " B", since string concatenation treats null as empty. A value passed to
        /// the setter goes into fullName and does not change what the getter returns.
        /// </summary>
        public string FullName { get { return FirstName + " " + Name; } set { this.fullName = value; } }
    }
    public class ValidatePhoneNumberAttribute : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // Blank input passes here so that only Required reports it.
            if (value == null || string.IsNullOrWhiteSpace(value.ToString()))
            {
                return ValidationResult.Success;
            }

            // Accepts an optional leading plus followed by one or more ASCII digits only, e.g.
            // "+32470123456" passes while "0470 12 34 56" fails because of the spaces.
            if (!Regex.IsMatch(value.ToString(), @"^\+?[0-9]+$"))
            {
                return new ValidationResult("Ongeldig telefoonnummer formaat.", new[] { validationContext.MemberName });
            }

            return ValidationResult.Success;
        }
    }

    public class ValidateZipCodeAttribute : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            if (value == null || string.IsNullOrWhiteSpace(value.ToString()))
            {
                return ValidationResult.Success;
            }

            // Requires exactly four digits, e.g. "9000" passes while "900" and "90000" fail.
            if (!Regex.IsMatch(value.ToString(), @"^\d{4}$"))
            {
                return new ValidationResult("Ongeldig postcode formaat.", new[] { validationContext.MemberName });
            }

            return ValidationResult.Success;
        }
    }

    /// <summary>
    /// Two letters, two check digits and up to 30 letters or digits, with no spaces, e.g.
    /// "BE71096123456769"; the number moved to start after its first four characters, letters read
    /// as 10 to 35, must leave 1 when divided by 97.
    /// </summary>
    public class ValidateIbanAttribute : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            if (value == null || string.IsNullOrWhiteSpace(value.ToString()))
            {
                return ValidationResult.Success;
            }

            // Upper-casing first lets lowercase input such as "be71…" pass the letter checks
            // below.
            string iban = value.ToString().ToUpperInvariant();
            // After this check the string holds only A–Z and 0–9, so the letter formula below
            // always yields 10 to 35.
            if (!Regex.IsMatch(iban, @"^[A-Z]{2}[0-9]{2}[A-Z0-9]{1,30}$"))
            {
                return new ValidationResult("Ongeldig IBAN-formaat.", new[] { validationContext.MemberName });
            }

            int remainder = 0;
            // Moves the first four characters (country code and check digits) to the end before
            // the mod 97 check.
            foreach (char character in iban.Substring(4) + iban.Substring(0, 4))
            {
                int number = char.IsDigit(character) ? character - '0' : character - 'A' + 10;
                // Computes the mod 97 of the long number one character at a time: a digit shifts
                // the running remainder by one decimal place, a letter, being a two-digit number,
                // by two. Because the remainder stays below 97, the int never overflows, e.g. a
                // remainder of 50 followed by 'B' (11) gives (50 × 100 + 11) % 97 = 5011 % 97 =
                // 64.
                remainder = (remainder * (number < 10 ? 10 : 100) + number) % 97;
            }

            if (remainder != 1)
            {
                return new ValidationResult("Ongeldig IBAN-formaat.", new[] { validationContext.MemberName });
            }

            return ValidationResult.Success;
        }
    }
}
