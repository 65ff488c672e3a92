/*
 * An active or inactive flag, where Active is 0 and so the default value.
 */
namespace SolveVel.BlazorApp.Data.Enums
{
    public enum StatusType
    {
        Active, InActive
    }
}
