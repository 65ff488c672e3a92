/*
 * Saves the form's driver as a new one and returns the success message.
 */
namespace SolveVel.BlazorApp.Dialogs;

public class AddDriverDialog : DriverDialog
{
    protected override async Task<string> SaveAsync()
    {
        await DriverService.AddAsync(Item);
        return "Bestuurder succesvol aangemaakt.";
    }
}
