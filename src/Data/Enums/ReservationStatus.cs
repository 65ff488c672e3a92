/*
 * States of a reservation, numbered 0 (Requested) to 4 (Canceled).
 */
namespace SolveVel.BlazorApp.Data.Enums
{
    public enum ReservationStatus
    {
        Requested, Confirmed, Expired, Rejected, Canceled
    }
}
