/*
 * Code-behind for the drivers page. It loads every driver from the injected driver service into a
 * list, which the markup filters by a search string. The user can add, edit or delete a driver
 * through dialogs, and each action then reloads the whole list through LoadData. Errors are caught
 * and shown as snackbar notifications instead of propagating, and the loader flag is switched on
 * and off around service calls.
 */
using SolveVel.BlazorApp.Data;
using SolveVel.BlazorApp.Dialogs;
using SolveVel.BlazorApp.Helpers;
using SolveVel.BlazorApp.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace SolveVel.BlazorApp.Pages.Drivers
{
    [Route("/drivers")]
    public partial class DriverOverview : ComponentBase
    {
        [Inject]
        private IDriverService DriverService { get; set; }
        [Inject]
        private IDialogService DialogService { get; set; }
        [Inject]
        private ISnackbar Snackbar { get; set; }
        private IEnumerable<Driver> _drivers;
        private Driver _selectedDriver;
        private bool _isLoaderVisible;
        private string _searchString;
        /// <summary>
        /// The setter calls StateHasChanged, so the spinner appears or disappears at once, even
        /// partway through an awaited handler.
        /// </summary>
        private bool IsLoaderVisible
        {
            get { return _isLoaderVisible; }
            set
            {
                _isLoaderVisible = value;
                StateHasChanged();
            }
        }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // An empty list keeps _drivers non-null while the first GetAllAsync call is still
                // pending.
                _drivers = new List<Driver>();

                await LoadData();
            }
            catch (Exception ex)
            {
                Utility.ShowNotificationException(Snackbar, ex);
            }
            finally
            {
                IsLoaderVisible = false;
            }
        }

        private async Task OnAddClicked()
        {
            try
            {
                var options = new DialogOptions() { BackdropClick = false };

                await Utility.OpenAddDialog<AddDriverDialog>(DialogService, "Bestuurder aanmaken", options);
                await LoadData();
            }
            catch (Exception ex)
            {
                Utility.ShowNotificationException(Snackbar, ex);
            }
        }
        private async Task OnDeleteRowClicked(Driver driver)
        {
            try
            {
                var result = await Utility.OpenDeleteDialog(DialogService, "Weet u zeker dat u deze bestuurder wilt verwijderen?");

                // Only an explicit true confirmation deletes; any other result skips both the
                // delete and the reload.
                if (result == true)
                {
                    IsLoaderVisible = true;
                    await DriverService.DeleteAsync(driver);
                    Utility.ShowNotificationSuccesMessage(Snackbar, "Bestuurder succesvol verwijderd.");
                    await LoadData();
                }
            }
            catch (Exception ex)
            {
                Utility.ShowNotificationException(Snackbar, ex);
            }
            finally
            {
                IsLoaderVisible = false;
            }
        }

        private async void OnEditRowClicked(Driver driver)
        {
            try
            {
                // The key is matched by name to a parameter of EditDriverDialog, so renaming
                // either side breaks the hand-off of the driver.
                var parameters = new DialogParameters<EditDriverDialog>()
                {
                    { "_driver", driver },
                };

                await Utility.OpenAddDialog<EditDriverDialog>(DialogService, "Bestuurder bewerken", parameters);
                // The list is reloaded once the dialog closes, whether or not anything was saved.
                await LoadData();
            }
            catch (Exception ex)
            {
                Utility.ShowNotificationException(Snackbar, ex);
            }
        }

        private async Task LoadData()
        {
            try
            {
                IsLoaderVisible = true;
                // The whole collection is replaced; if the call throws, the previous list stays on
                // screen.
                _drivers = await DriverService.GetAllAsync();
            }
            catch (Exception ex)
            {
                Utility.ShowNotificationException(Snackbar, ex);
            }
            finally
            {
                // This runs even after a failed load, so the spinner never stays stuck on.
                IsLoaderVisible = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Binds the current search string, giving the one-argument predicate the table filter
        /// calls for each row.
        /// </summary>
        private bool FilterFunc1(Driver driver) => FilterFunc(driver, _searchString);

        private bool FilterFunc(Driver driver, string searchString)
        {
            // A blank search matches every driver; otherwise a case-insensitive substring match on
            // Name or FirstName is used, so "jan" matches a Name of "Jansen".
            if (string.IsNullOrWhiteSpace(searchString))
                return true;
            if (driver.Name.Contains(searchString, StringComparison.OrdinalIgnoreCase))
                return true;
            if (driver.FirstName.Contains(searchString, StringComparison.OrdinalIgnoreCase))
                return true;
            return false;
        }
    }
}
