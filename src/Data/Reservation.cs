/*
 * Describes one rental of a car by a customer, with one exemption chosen by id. The planned
 * pick-up and drop-off times and the price are non-nullable. The actual times, odometer readings,
 * fuel, extra costs and deposits are nullable, so a reservation can exist before any of them is
 * known. Drivers are linked through DriverReservations.
 */
using SolveVel.BlazorApp.Data.Enums;
using System;

namespace SolveVel.BlazorApp.Data
{
    public class Reservation
    {
        public int Id { get; set; }
        public int CarId { get; set; }
        public int CustomerId { get; set; }
        /// <summary>
        /// A non-nullable int, so every reservation carries an exemption id even though no
        /// navigation property to the exemption is declared here.
        /// </summary>
        public int CarExemptionId { get; set; }
        public DateTime ReservationPickUpDateTime { get; set; }
        public DateTime ReservationDropOffDateTime { get; set; }
        public DateTime? ActualPickUpDateTime { get; set; }
        public DateTime? ActualDropOffDateTime { get; set; }
        /// <summary>
        /// Odometer readings at pick-up and drop-off; both stay null until they are set.
        /// </summary>
        public int? PickUpKM { get; set; }
        public int? DropOffKM { get; set; }
        public decimal? PickUpFuel { get; set; }
        public decimal? DropOffFuel { get; set; }
        public bool? FuelFilled { get; set; }
        public decimal? FuelPrice { get; set; }
        public decimal Price { get; set; }
        public decimal? PriceSupp { get; set; }
        public int? IncludedKM { get; set; }
        public decimal? SuppPerKmcost { get; set; }
        public decimal? PickUpDeposit { get; set; }
        public decimal? DropOffDeposit { get; set; }
        public string Remarks { get; set; }
        public ReservationStatus Status { get; set; }

        public Car Car { get; set; }
        public Customer Customer { get; set; }
        public System.Collections.Generic.ICollection<DriverReservation> DriverReservations { get; set; }
    }
}
