/*
 * Blazor page at /reservations that lists reservations from the reservation service and lets the
 * user add, edit and delete them through MudBlazor dialogs, reloading the list after each action.
 * Each action catches its exceptions and shows them in a snackbar instead of rethrowing. LoadData
 * is the one path that refills _reservations, and it raises the loader flag while it runs. A
 * search string filters rows by customer name.
 */
using SolveVel.BlazorApp.Data;
using SolveVel.BlazorApp.Dialogs;
using SolveVel.BlazorApp.Helpers;
using SolveVel.BlazorApp.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace SolveVel.BlazorApp.Pages.Reservations;

[Route("/reservations")]
public partial class ReservationOverview : ComponentBase
{
    [Inject]
    private IReservationService ReservationService { get; set; }
    [Inject]
    private IDialogService DialogService { get; set; }
    [Inject]
    private ISnackbar Snackbar { get; set; }

    private IEnumerable<Reservation> _reservations;

    private Reservation _selectedReservation;
    private bool _isLoaderVisible;
    /// <summary>
    /// The setter re-renders at once, so the spinner appears or disappears in the middle of an
    /// await rather than only when the handler finishes.
    /// </summary>
    private bool IsLoaderVisible
    {
        get => _isLoaderVisible;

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
            // Starts with an empty list so the table has a non-null source even when GetAllAsync
            // throws, because LoadData then leaves this value in place.
            _reservations = new List<Reservation>();
            await LoadData();
        }
        catch (Exception e)
        {
            Utility.ShowNotificationException(Snackbar, e);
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
            var options = new DialogOptions { BackdropClick = false };
            // The list is reloaded once the dialog call returns, without checking its outcome.
            await Utility.OpenAddDialog<AddReservationDialog>(DialogService, "Reservatie aanmaken", options);
            await LoadData();
        }
        catch (Exception e)
        {
            Utility.ShowNotificationException(Snackbar, e);
        }
    }

    private async Task OnDeleteRowClicked(Reservation reservation)
    {
        try
        {
            bool? result = await Utility.OpenDeleteDialog(DialogService, "Weet u zeker dat u deze reservatie wilt verwijderen?");

            // A null result from a dismissed dialog and a false result both skip the deletion.
            if (result.HasValue && result.Value)
            {
                IsLoaderVisible = true;
                await ReservationService.DeleteAsync(reservation);
                Utility.ShowNotificationSuccesMessage(Snackbar, "Reservatie succesvol verwijderd.");
                await LoadData();
            }
        }
        catch (Exception e)
        {
            Utility.ShowNotificationException(Snackbar, e);
        }
        finally { IsLoaderVisible = false; }
    }

    private async void OnEditRowClicked(Reservation reservation)
    {
        try
        {
            // The key must match the name of the edit dialog's parameter, because MudBlazor
            // assigns dialog parameters by name.
            var parameters = new DialogParameters<EditReservationDialog>()
            {
                { "_reservation", reservation }
            };
            await Utility.OpenAddDialog<EditReservationDialog>(DialogService, "Reservatie bewerken", parameters);
            await LoadData();
        }
        catch (Exception e)
        {
            Utility.ShowNotificationException(Snackbar, e);
        }
    }

    private async Task LoadData()
    {
        try
        {
            IsLoaderVisible = true;

            // On failure the previous collection is kept, because the assignment only happens when
            // the call succeeds.
            _reservations = await ReservationService.GetAllAsync();
        }
        catch (Exception e)
        {
            Utility.ShowNotificationException(Snackbar, e);
        }
        finally
        {
            IsLoaderVisible = false;
            // Renders again explicitly so the table shows the new data.
            StateHasChanged();
        }
    }

    #region Filter users

    private string _searchString;
    /// <summary>
    /// Has a single-argument signature so it can be passed as a row filter while it reads the
    /// current _searchString.
    /// </summary>
    private bool FilterFunc1(Reservation reservation)
        => FilterFunc(reservation, _searchString);

    private bool FilterFunc(Reservation reservation, string searchString)
    {
        // An empty or whitespace search shows every row. For example, "jan" matches the last name
        // "Jansen" through the OrdinalIgnoreCase comparison.
        if (string.IsNullOrWhiteSpace(searchString))
            return true;
        // Matching is case-insensitive against last name, first name and company name; a private
        // customer has no company name, which then matches nothing.
        if (reservation.Customer.Name.Contains(searchString, StringComparison.OrdinalIgnoreCase))
            return true;
        if (reservation.Customer.FirstName.Contains(searchString, StringComparison.OrdinalIgnoreCase))
            return true;
        if (reservation.Customer.CompanyName?.Contains(searchString, StringComparison.OrdinalIgnoreCase) == true)
            return true;
        return false;
    }

    private string DateToString(DateTime date)
    {
        // Writes day-month-year with leading zeros and a four-digit year. MM means month, whereas
        // mm would mean minutes.
        return date.ToString("dd-MM-yyyy");
    }
    #endregion
}
