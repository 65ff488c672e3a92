using SolveVel.BlazorApp.Data;
using SolveVel.BlazorApp.Services.Interfaces;
using Microsoft.AspNetCore.Components;

namespace SolveVel.BlazorApp.Dialogs;

/// <summary>
/// Edits the status, the planned period, the price and the handover of a reservation; its customer
/// and car are only shown.
/// </summary>
public partial class EditReservationDialog : FormDialog<Reservation>
{
    [Inject]
    private IReservationService ReservationService { get; set; }

    /// <summary>
    /// The reservation of the row that was clicked; the form edits it in place.
    /// </summary>
    [Parameter]
    public Reservation _reservation { get; set; }

    protected override void OnParametersSet()
    {
        Item = _reservation;
    }

    protected override async Task<string> SaveAsync()
    {
        await ReservationService.UpdateAsync(Item);
        return "Reservatie succesvol opgeslagen.";
    }
}
