using SolveVel.BlazorApp.Data;
using Microsoft.AspNetCore.Components;

namespace SolveVel.BlazorApp.Dialogs;

public class EditCustomerDialog : CustomerDialog
{
    /// <summary>
    /// The customer of the row that was clicked; the form edits it in place.
    /// </summary>
    [Parameter]
    public Customer _customer { get; set; }

    protected override void OnParametersSet()
    {
        Item = _customer;
    }

    protected override async Task<string> SaveAsync()
    {
        await CustomerService.UpdateAsync(Item);
        return "Klant succesvol opgeslagen.";
    }
}
