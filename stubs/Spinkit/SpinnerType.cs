// Stand-in for the spinner library's SpinnerType (not served here): Chase is the one spinner it has.
namespace BlazorPro.Spinkit
{
    public enum SpinnerType
    {
        Chase
    }
}
