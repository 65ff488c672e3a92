/*
 * Holds two counts: the total number of cars and the reserved ones.
 */
namespace SolveVel.BlazorApp.Data
{
    public class CarReservationSummary
    {
        public int TotalCars { get; set; }
        public int ReservedCars { get; set; }
    }
}
