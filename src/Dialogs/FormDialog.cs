using SolveVel.BlazorApp.Helpers;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace SolveVel.BlazorApp.Dialogs;

/// <summary>
/// Base of the add and edit dialogs: Submit stores Item through SaveAsync, shows the message it
/// returns and closes the dialog with Ok(true); a failure is shown and keeps the dialog open with
/// what was typed.
/// </summary>
public abstract class FormDialog<TItem> : ComponentBase where TItem : new()
{
    [Inject]
    protected ISnackbar Snackbar { get; set; }

    [CascadingParameter]
    private MudDialogInstance MudDialog { get; set; }

    protected TItem Item { get; set; } = new TItem();

    /// <summary>
    /// Set by the dialogs whose required choices a MudForm checks, rather than the model's own
    /// validation attributes in an EditForm.
    /// </summary>
    protected MudForm Form { get; set; }

    /// <summary>
    /// Stores Item and returns the success message.
    /// </summary>
    protected abstract Task<string> SaveAsync();

    protected async Task Submit()
    {
        try
        {
            if (Form != null)
            {
                await Form.Validate();
                if (!Form.IsValid)
                {
                    return;
                }
            }

            Utility.ShowNotificationSuccesMessage(Snackbar, await SaveAsync());
            MudDialog.Close(DialogResult.Ok(true));
        }
        catch (Exception exception)
        {
            Utility.ShowNotificationException(Snackbar, exception);
        }
    }

    protected void Cancel()
    {
        MudDialog.Cancel();
    }
}
