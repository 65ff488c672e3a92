/*
 * Carries an error message and its stack trace as two strings.
 */
namespace SolveVel.BlazorApp.Data
{
    public class ExceptionResponse
    {
        public string Error { get; set; }
        public string StackTrace { get; set; }
    }
}
