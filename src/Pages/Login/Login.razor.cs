using SolveVel.BlazorApp.Data;
using SolveVel.BlazorApp.Helpers;
using SolveVel.BlazorApp.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace SolveVel.BlazorApp.Pages.Login
{
    [Route("/login")]
    public partial class Login : ComponentBase
    {
        [Inject]
        private IUserService UserService { get; set; }
        [Inject]
        private CustomAuthenticationStateProvider AuthStateProvider { get; set; }
        [Inject]
        private NavigationManager NavigationManager { get; set; }
        [Inject]
        private ISnackbar Snackbar { get; set; }

        private readonly User _user = new User();
        private MudForm _form;

        /// <summary>
        /// Signs in with the typed name and password; the tokens that come back are stored by the
        /// provider, which keeps the user signed in after a reload.
        /// </summary>
        private async Task OnLoginClicked()
        {
            try
            {
                await _form.Validate();
                if (!_form.IsValid)
                {
                    return;
                }

                var user = await UserService.LoginAsync(_user);
                await AuthStateProvider.MarkUserAsAuthenticated(user);
                NavigationManager.NavigateTo("/");
            }
            catch (Exception ex)
            {
                Utility.ShowNotificationException(Snackbar, ex);
            }
        }
    }
}
