/*
 * Three exemption kinds, numbered 0 to 2 in the order declared.
 */
namespace SolveVel.BlazorApp.Data.Enums
{
    public enum ExemptionType
    {
        Standard,
        Omnium,
        GrandOmnium
    }
}
