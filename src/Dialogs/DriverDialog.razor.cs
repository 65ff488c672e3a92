using SolveVel.BlazorApp.Data;
using SolveVel.BlazorApp.Services.Interfaces;
using Microsoft.AspNetCore.Components;

namespace SolveVel.BlazorApp.Dialogs;

/// <summary>
/// The driver form that AddDriverDialog and EditDriverDialog share; each stores it its own way.
/// </summary>
public abstract partial class DriverDialog : FormDialog<Driver>
{
    [Inject]
    protected IDriverService DriverService { get; set; }

    private string FullName => Item.FirstName + " " + Item.Name;
}
