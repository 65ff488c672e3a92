using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using MudBlazor.Services;
using SolveVel.BlazorApp.Helpers;
using SolveVel.BlazorApp.Layout;
using SolveVel.BlazorApp.Services;
using SolveVel.BlazorApp.Services.Interfaces;

namespace SolveVel.BlazorApp
{
    public class Program
    {
        public static async Task Main(string[] args)
        {
            var builder = WebAssemblyHostBuilder.CreateDefault(args);
            builder.RootComponents.Add<App>("#app");
            builder.RootComponents.Add<HeadOutlet>("head::after");

            AddServices(builder.Services);

            await builder.Build().RunAsync();
        }

        /// <summary>
        /// Everything the pages inject, besides the IConfiguration that the host registers with
        /// wwwroot/appsettings.json in it.
        /// </summary>
        public static void AddServices(IServiceCollection services)
        {
            services.AddMudServices();
            services.AddBlazoredLocalStorage();
            services.AddAuthorizationCore();

            // One provider serves both as the app's AuthenticationStateProvider and as itself, so
            // signing in or out notifies the same instance that the services ask.
            services.AddScoped<CustomAuthenticationStateProvider>();
            services.AddScoped<AuthenticationStateProvider>(provider => provider.GetRequiredService<CustomAuthenticationStateProvider>());

            services.AddScoped<IUserService, UserService>();
            services.AddScoped<ICarService, CarService>();
            services.AddScoped<ICarDamageService, CarDamageService>();
            services.AddScoped<ICarExemptionService, CarExemptionService>();
            services.AddScoped<ICustomerService, CustomerService>();
            services.AddScoped<IDriverService, DriverService>();
            services.AddScoped<IReservationService, ReservationService>();
        }
    }
}
