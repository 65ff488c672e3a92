/*
 * Describes a rental car with its plate, name, kilometre allowance, per-period prices and
 * guarantee. It links to its exemptions and reservations through virtual navigation collections.
 */
using SolveVel.BlazorApp.Data.Enums;
using System.Collections.Generic;

namespace SolveVel.BlazorApp.Data
{
    public class Car
    {
        public int Id { get; set; }
        public string LicensePlate { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Read-only and computed on every read, so it is never stored by a setter, e.g.
        /// "1-ABC-123" and "Van" give "1-ABC-123 Van".
        /// </summary>
        public string LicensePlateAndName => $"{LicensePlate} {Name}";
        public int FreeKilometerPerDay { get; set; }
        public decimal PricePerExtraKilometer { get; set; }
        public decimal PriceWeekDay { get; set; }
        public decimal PriceSaturday { get; set; }
        public decimal PriceSunday { get; set; }
        public decimal PriceWeekend { get; set; }
        public decimal PriceWeek { get; set; }
        public decimal PriceMonth { get; set; }
        public decimal Guarantee { get; set; }
        public virtual ICollection<CarExemption> CarExemptions { get; set; }
        public virtual ICollection<Reservation> Reservations { get; set; }
        /// <summary>
        /// Plain settable flag with no link to any other member here.
        /// </summary>
        public bool ShowDetails { get; set; }
    }
}
