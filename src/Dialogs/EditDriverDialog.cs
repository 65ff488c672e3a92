using SolveVel.BlazorApp.Data;
using Microsoft.AspNetCore.Components;

namespace SolveVel.BlazorApp.Dialogs;

public class EditDriverDialog : DriverDialog
{
    /// <summary>
    /// The driver of the row that was clicked; the form edits it in place.
    /// </summary>
    [Parameter]
    public Driver _driver { get; set; }

    protected override void OnParametersSet()
    {
        Item = _driver;
    }

    protected override async Task<string> SaveAsync()
    {
        await DriverService.UpdateAsync(Item);
        return "Bestuurder succesvol opgeslagen.";
    }
}
