/*
 * Loads every car once when the page starts and shows a loader while the request runs. A failed
 * load is reported in a snackbar and leaves the list empty.
 */
using SolveVel.BlazorApp.Data;
using SolveVel.BlazorApp.Helpers;
using SolveVel.BlazorApp.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace SolveVel.BlazorApp.Pages.Cars
{
    /// <summary>
    /// The cars with their rates; a row's button toggles Car.ShowDetails, which shows that car's
    /// damages beneath it.
    /// </summary>
    [Route("/cars")]
    public partial class CarOverview : ComponentBase
    {
        [Inject]
        private ICarService CarService { get; set; }
        [Inject]
        private ISnackbar Snackbar { get; set; }

        private IEnumerable<Car> _cars = new List<Car>();
        private bool _isLoaderVisible;

        protected override async Task OnInitializedAsync()
        {
            await LoadData();
        }

        private async Task LoadData()
        {
            try
            {
                _isLoaderVisible = true;
                _cars = await CarService.GetAllAsync();
            }
            catch (Exception ex)
            {
                // The error is only shown; _cars keeps its previous value.
                Utility.ShowNotificationException(Snackbar, ex);
            }
            finally
            {
                // This sits in finally so the loader also disappears after a failed request.
                _isLoaderVisible = false;
            }
        }
    }
}
