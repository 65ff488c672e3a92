/*
 * Saves the form's customer as a new one and returns the success message.
 */
namespace SolveVel.BlazorApp.Dialogs;

public class AddCustomerDialog : CustomerDialog
{
    protected override async Task<string> SaveAsync()
    {
        await CustomerService.AddAsync(Item);
        return "Klant succesvol aangemaakt.";
    }
}
