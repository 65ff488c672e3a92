/*
 * Defines the driver entity with required name, phone and e-mail fields, Dutch error messages, and
 * a pattern rule for the licence types. The licence number, licence date and the licence and ID
 * image bytes have no validation attributes. Its own phone attribute applies the same rule as the
 * customer phone check: blank values pass and are left to Required.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;

namespace SolveVel.BlazorApp.Data
{
    public class Driver
    {
        public int Id { get; set; }

        [Required(ErrorMessage = "Naam is vereist.")]
        public string Name { get; set; }

        [Required(ErrorMessage = "Voornaam is vereist.")]
        public string FirstName { get; set; }

        [Required(ErrorMessage = "GSM is vereist.")]
        [ValidateDriverPhoneNumber(ErrorMessage = "Ongeldig telefoonnummer formaat.")]
        public string PhoneNumber { get; set; }

        [Required(ErrorMessage = "E-mail is vereist.")]
        [EmailAddress]
        public string Email { get; set; }

        public string DriverLicenseNumber { get; set; }

        /// <summary>
        /// Allows a comma-separated list of one- or two-letter codes with no spaces, e.g. "B" and
        /// "B,BE" pass, while "B, C", "B," and "ABC" fail.
        /// </summary>
        [RegularExpression(@"^([a-zA-Z]{1,2},)*[a-zA-Z]{1,2}$", ErrorMessage = "Rijbewijstype(s) moeten maximaal 2 letters, gescheiden door een kommateken zijn.")]
        public string DriverLicenseType { get; set; }
        public DateTime? DriverLicenseDate { get; set; }
        public byte[] DriverLicenseFrontBytes { get; set; }
        public byte[] DriverLicenseBackBytes { get; set; }
        public byte[] IDbackBytes { get; set; }
        public byte[] IDfrontBytes { get; set; }
        /// <summary>
        /// Join records that link this driver to reservations.
        /// </summary>
        public ICollection<DriverReservation> DriverReservations { get; set; }
    }
    public class ValidateDriverPhoneNumberAttribute : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            if (value == null || string.IsNullOrWhiteSpace(value.ToString()))
            {
                return ValidationResult.Success;
            }

            // An optional leading plus followed by ASCII digits only; spaces, dashes and brackets
            // fail.
            if (!Regex.IsMatch(value.ToString(), @"^\+?[0-9]+$"))
            {
                return new ValidationResult("Ongeldig telefoonnummer formaat.", new[] { validationContext.MemberName });
            }

            return ValidationResult.Success;
        }
    }
}
