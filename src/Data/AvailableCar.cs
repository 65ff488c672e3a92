/*
 * Flattens a car's identity, free kilometres, per-period prices and guarantee into one record,
 * together with the pick-up time, drop-off time and status of a reservation. The reservation
 * fields are nullable, so a record can carry a car that has no reservation attached.
 */
using SolveVel.BlazorApp.Data.Enums;
using System;

namespace SolveVel.BlazorApp.Data
{
    public class AvailableCar
    {
        public int Id { get; set; }
        public string LicensePlate { get; set; }
        public string Name { get; set; }
        public int FreeKilometerPerDay { get; set; }
        public decimal PricePerExtraKilometer { get; set; }
        public decimal PriceWeekDay { get; set; }
        public decimal PriceSaturday { get; set; }
        public decimal PriceSunday { get; set; }
        public decimal PriceWeekend { get; set; }
        public decimal PriceWeek { get; set; }
        public decimal PriceMonth { get; set; }
        public decimal Guarantee { get; set; }
        /// <summary>
        /// Both reservation times are nullable DateTime values, unlike the non-nullable pick-up and
        /// drop-off times in Reservation.
        /// </summary>
        public DateTime? ReservationPickUpDateTime { get; set; }
        public DateTime? ReservationDropOffDateTime { get; set; }
        public ReservationStatus? Status { get; set; }
    }
}
