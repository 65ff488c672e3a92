/*
 * Links an exemption type to one car by CarId, with an amount and a daily rate, both decimals.
 */
using SolveVel.BlazorApp.Data.Enums;

namespace SolveVel.BlazorApp.Data
{
    public class CarExemption
    {
        public int Id { get; set; }
        public int CarId { get; set; }
        public ExemptionType ExemptionType { get; set; }
        public decimal Amount { get; set; }
        public decimal DailyRate { get; set; }

        public virtual Car Car { get; set; }
    }
}
