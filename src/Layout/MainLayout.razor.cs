/*
 * Signs the user out on request: the provider forgets the session first, then the app navigates to
 * /login.
 */
using SolveVel.BlazorApp.Helpers;
using Microsoft.AspNetCore.Components;

namespace SolveVel.BlazorApp.Layout
{
    public partial class MainLayout : LayoutComponentBase
    {
        [Inject]
        private CustomAuthenticationStateProvider AuthStateProvider { get; set; }
        [Inject]
        private NavigationManager NavigationManager { get; set; }

        private async Task OnLogOutClicked()
        {
            await AuthStateProvider.MarkUserAsLoggedOut();
            NavigationManager.NavigateTo("/login");
        }
    }
}
