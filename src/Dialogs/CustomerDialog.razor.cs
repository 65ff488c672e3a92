using SolveVel.BlazorApp.Data;
using SolveVel.BlazorApp.Services.Interfaces;
using Microsoft.AspNetCore.Components;

namespace SolveVel.BlazorApp.Dialogs;

/// <summary>
/// The customer form that AddCustomerDialog and EditCustomerDialog share; each stores it its own
/// way.
/// </summary>
public abstract partial class CustomerDialog : FormDialog<Customer>
{
    [Inject]
    protected ICustomerService CustomerService { get; set; }
}
