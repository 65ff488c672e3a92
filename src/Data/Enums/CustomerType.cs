/*
 * Separates private customers from business customers, with Private as 0.
 */
namespace SolveVel.BlazorApp.Data.Enums
{
    public enum CustomerType
    {
        Private, Business
    }
}
