/*
 * Declares an ExceptionLog class that has no members at all.
 */
namespace SolveVel.BlazorApp.Data
{
    public class ExceptionLog
    {
    }
}
