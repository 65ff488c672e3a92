using AngleSharp.Dom;
using Api;
using Bunit;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.JSInterop;
using MudBlazor;
using SolveVel.BlazorApp;
using SolveVel.BlazorApp.Data;
using SolveVel.BlazorApp.Helpers;
using SolveVel.BlazorApp.Services.Interfaces;
using Xunit;

namespace BlazorApp.Tests;

/// <summary>
/// The app with its services joined as Program joins them, pointed through WebApiBaseAddress at a
/// backend stand-in of its own on a free loopback port. The browser's localStorage is Storage.
/// </summary>
public class TestApp : BunitContext, IAsyncLifetime
{
    private readonly WebApplication _api = ApiServer.Create(new[] { "--urls", "http://127.0.0.1:0" });

    public Dictionary<string, string> Storage { get; } = new();

    public TestApp()
    {
        DefaultWaitTimeout = TimeSpan.FromSeconds(10);
        _api.StartAsync().GetAwaiter().GetResult();
        Services.AddSingleton<IConfiguration>(new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string> { ["WebApiBaseAddress"] = _api.Urls.First() + "/api/" })
            .Build());
        // bUnit's stand-ins for authorization step aside for the app's own.
        Services.RemoveAll<IAuthorizationService>();
        Services.RemoveAll<IAuthorizationPolicyProvider>();
        Services.RemoveAll<AuthenticationStateProvider>();
        SolveVel.BlazorApp.Program.AddServices(Services);
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddSingleton<IJSRuntime>(new BrowserStorage(Storage, JSInterop.JSRuntime));
    }

    public T Get<T>() => Services.GetRequiredService<T>();

    public async Task SignInAsync(string password = "admin123")
    {
        var user = await Get<IUserService>().LoginAsync(new User { Name = "admin", Password = password });
        await Get<CustomAuthenticationStateProvider>().MarkUserAsAuthenticated(user);
    }

    /// <summary>
    /// Renders App.razor, with its router and layout, at the address.
    /// </summary>
    public IRenderedComponent<App> Open(string uri)
    {
        Get<NavigationManager>().NavigateTo(uri);
        return Render<App>();
    }

    public Task InitializeAsync() => Task.CompletedTask;

    async Task IAsyncLifetime.DisposeAsync()
    {
        await DisposeAsync();
        await _api.DisposeAsync();
    }

    /// <summary>
    /// localStorage for Blazored.LocalStorage; every other call goes to bUnit's JSInterop.
    /// </summary>
    private class BrowserStorage(Dictionary<string, string> items, IJSRuntime next) : IJSRuntime
    {
        public ValueTask<TValue> InvokeAsync<TValue>(string identifier, object[] args) =>
            InvokeAsync<TValue>(identifier, CancellationToken.None, args);

        public ValueTask<TValue> InvokeAsync<TValue>(string identifier, CancellationToken cancellationToken, object[] args)
        {
            switch (identifier)
            {
                case "localStorage.getItem":
                    return ValueTask.FromResult((TValue)(object)items.GetValueOrDefault((string)args[0]));
                case "localStorage.setItem":
                    items[(string)args[0]] = (string)args[1];
                    return default;
                case "localStorage.removeItem":
                    items.Remove((string)args[0]);
                    return default;
            }
            return next.InvokeAsync<TValue>(identifier, cancellationToken, args);
        }
    }
}

/// <summary>
/// What a user does on a rendered page: type in a labelled field, press a button, pick from a select.
/// </summary>
public static class UserActions
{
    public static void Type(this IRenderedComponent<IComponent> page, string label, string value) =>
        page.Find($"[id='{Element(page, "label", label).GetAttribute("for")}']").Change(value);

    public static void Press(this IRenderedComponent<IComponent> page, string text) => Element(page, "button", text).Click();

    /// <summary>
    /// The last element with this text, once it has rendered; a required field's label ends in *.
    /// </summary>
    private static IElement Element(IRenderedComponent<IComponent> page, string selector, string text)
    {
        IElement found = null;
        page.WaitForState(() => (found = page.FindAll(selector).LastOrDefault(e => e.TextContent.Trim().TrimEnd('*') == text)) != null);
        return found;
    }

    public static async Task Choose<T>(this IRenderedComponent<IComponent> page, string text)
    {
        var select = page.WaitForComponents<MudSelect<T>>().Last();
        await select.InvokeAsync(select.Instance.OpenMenu);
        page.WaitForElements(".mud-popover-open .mud-list-item").First(i => i.TextContent.Contains(text)).Click();
    }

    /// <summary>
    /// An ordinary camera photo's size, above the 512 KB that a browser file reads by default.
    /// </summary>
    public static readonly byte[] Photo = new byte[600_000];

    public static void Upload(this IRenderedComponent<IComponent> page, int index, string fileName) =>
        page.FindComponents<InputFile>()[index].UploadFiles(InputFileContent.CreateFromBinary(Photo, fileName));
}
