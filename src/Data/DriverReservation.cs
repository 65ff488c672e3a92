namespace SolveVel.BlazorApp.Data
{
    /// <summary>
    /// Links a driver to a reservation; both sides hold a collection of these.
    /// </summary>
    public class DriverReservation
    {
        public int DriverId { get; set; }
        public int ReservationId { get; set; }

        public virtual Driver Driver { get; set; }
        public virtual Reservation Reservation { get; set; }
    }
}
