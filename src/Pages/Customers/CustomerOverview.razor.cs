/*
 * Drives the customer list page: it loads every customer through the customer service, shows them
 * in a sortable, filterable, paged MudTable, and lets the user add, edit or delete a customer
 * through dialogs. The render tree is written by hand, and the helper render methods use fixed
 * sequence ranges: toolbar 14–35, header 36–95, row 96–151, pager and inline edit button 152–160.
 * Each action reloads the full list through LoadData once its dialog or delete completes. The
 * loader flag is shared state: LoadData and the delete handler raise and lower it, and the table
 * reads it for its Loading bar.
 */
using SolveVel.BlazorApp.Data;
using SolveVel.BlazorApp.Helpers;
using SolveVel.BlazorApp.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using MudBlazorFix;
using SolveVel.BlazorApp.Dialogs;

namespace SolveVel.BlazorApp.Pages.Customers;

[Route("/customers")]
public class CustomerOverview : ComponentBase
{
    #region Private fields

    /// <summary>
    /// Bound to the table's Items. It keeps its previous contents when a reload fails.
    /// </summary>
    private IEnumerable<Customer> _customers;
    private Customer _selectedCustomer;
    private bool _isLoaderVisible;
    /// <summary>
    /// The setter calls StateHasChanged so the table's Loading bar, which reads the backing field,
    /// updates at once, even in the middle of an async handler.
    /// </summary>
    private bool IsLoaderVisible
    {
        get => _isLoaderVisible;
        set
        {
            _isLoaderVisible = value;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Set by the search field's ValueChanged callback. Because that callback is created with this
    /// component as receiver, the page re-renders and the table reruns FilterFunc1 with the new
    /// text.
    /// </summary>
    private string _searchString;

    #endregion

    #region Injected services

    [Inject]
    private ICustomerService CustomerService { get; set; }

    [Inject]
    private IDialogService DialogService { get; set; }

    [Inject]
    private ISnackbar Snackbar { get; set; }

    #endregion

    #region Lifecycle methods

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // An empty list is assigned first so the table has non-null Items if it renders before
            // GetAllAsync finishes.
            _customers = new List<Customer>();
            // LoadData catches and reports its own exceptions, so this catch only sees failures
            // from outside that call.
            await LoadData();
        }
        catch (Exception ex)
        {
            Utility.ShowNotificationException(Snackbar, ex);
        }
        finally
        {
            // Makes sure the loader is hidden even when loading ends on an error path.
            IsLoaderVisible = false;
        }
    }

    #endregion

    #region Control methods

    /// <summary>
    /// Add clicked event.
    /// </summary>
    private async Task OnAddClicked()
    {
        try
        {
            // Clicking the backdrop cannot close the add dialog, so it closes only through its own
            // controls.
            var options = new DialogOptions
            {
                BackdropClick = false
            };

            // Open the dialog.
            await Utility.OpenAddDialog<AddCustomerDialog>(DialogService, "Klant aanmaken", options);

            // Load the data again.
            await LoadData();
        }
        catch (Exception ex)
        {
            Utility.ShowNotificationException(Snackbar, ex);
        }
    }

    /// <summary>
    /// Delete row clicked event.
    /// </summary>
    /// <param name="customer">Highlighted customer.</param>
    private async Task OnDeleteRowClicked(Customer customer)
    {
        try
        {
            // Show a dialog to prompt if the user really wants to delete the record.
            bool? result = await Utility.OpenDeleteDialog(DialogService, "Weet u zeker dat u deze klant wilt verwijderen?");

            // Check if the user has made his choice.
            if (result is not null && result.Value)
            {
                // Shows the loader during the delete call. LoadData later hides it, and the
                // finally block hides it again if DeleteAsync throws before the reload.
                IsLoaderVisible = true;
                
                await CustomerService.DeleteAsync(customer);
                
                Utility.ShowNotificationSuccesMessage(Snackbar, "Klant succesvol verwijderd.");
                
                // Load the data again.
                await LoadData();
            }
        }
        catch (Exception ex)
        {
            Utility.ShowNotificationException(Snackbar, ex);
        }
        finally
        {
            IsLoaderVisible = false;
        }
    }

    /// <summary>
    /// Edit row clicked event.
    /// </summary>
    /// <param name="customer">Highlighted customer.</param>
    private async void OnEditRowClicked(Customer customer)
    {
        try
        {
            // Set the dialog parameters and pass the hightlighted customer.
            var parameters = new DialogParameters<EditCustomerDialog>
            {
                { "_customer", customer }
            };

            // Open the dialog
            await Utility.OpenAddDialog<EditCustomerDialog>(DialogService, "Klant bewerken", parameters);

            // Load the data again.
            await LoadData();
        }
        catch (Exception ex)
        {
            Utility.ShowNotificationException(Snackbar, ex);
        }
    }

    /// <summary>
    /// Get all the customers
    /// </summary>
    private async Task LoadData()
    {
        try
        {
            // The setter already re-renders, so the table shows its progress bar while the request
            // is pending.
            IsLoaderVisible = true;
            
            _customers = await CustomerService.GetAllAsync();
        }
        catch (Exception ex)
        {
            Utility.ShowNotificationException(Snackbar, ex);
        }
        finally
        {
            IsLoaderVisible = false;
            
            // Forces a render after the new list is assigned, including when the call came from an
            // event callback that would otherwise render only once.
            StateHasChanged();
        }
    }

    /// <summary>
    /// Execute a filter action for mudTable.
    /// </summary>
    private bool FilterFunc1(Customer customer) => FilterFunc(customer, _searchString);

    /// <summary>
    /// Returns true when the customer should be shown. It matches only Name or FirstName,
    /// case-insensitively, by substring. For example, the search "jan" keeps a customer named
    /// "Janssens", and a blank or whitespace-only search keeps every row.
    /// </summary>
    private bool FilterFunc(Customer customer, string searchString)
    {

        if (string.IsNullOrWhiteSpace(searchString))
        {
            return true;
        }

        if (customer.Name.Contains(searchString, StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        if (customer.FirstName.Contains(searchString, StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        return false;
    }

    #endregion

    #region Render methods

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers here and in the helpers are constants, not counters, so the Blazor diff
        // can match frames across renders.
        builder.OpenComponent<MudCard>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(cardBuilder =>
        {
            cardBuilder.OpenComponent<MudTable<Customer>>(2);
            cardBuilder.AddAttribute(3, "Items", _customers);
            cardBuilder.AddAttribute(4, "Dense", false);
            cardBuilder.AddAttribute(5, "Hover", true);
            cardBuilder.AddAttribute(6, "Filter", new Func<Customer, bool>(FilterFunc1));
            cardBuilder.AddAttribute(7, "SortLabel", "Sort By");
            cardBuilder.AddAttribute(8, "RowClass", "cursor-pointer");
            cardBuilder.AddAttribute(9, "Loading", _isLoaderVisible);
            cardBuilder.AddAttribute(10, "LoadingProgressColor", Color.Primary);
            // SelectedItem and SelectedItemChanged together form a two-way binding, so the
            // selection survives re-renders.
            cardBuilder.AddAttribute(11, "SelectedItem", _selectedCustomer);
            cardBuilder.AddAttribute(12, "SelectedItemChanged", EventCallback.Factory.Create<Customer>(this, value => _selectedCustomer = value));
            cardBuilder.AddAttribute(13, "ToolBarContent", (RenderFragment)RenderToolBar);
            cardBuilder.AddAttribute(36, "HeaderContent", (RenderFragment)RenderHeader);
            // For each customer row, MudTable invokes this fragment, which hands the row's
            // customer to RenderRow.
            cardBuilder.AddAttribute(96, "RowTemplate", (RenderFragment<Customer>)(context => rowBuilder => RenderRow(rowBuilder, context)));
            cardBuilder.AddAttribute(152, "PagerContent", (RenderFragment)(pagerBuilder =>
            {
                pagerBuilder.OpenComponent<MudTablePager>(153);
                pagerBuilder.CloseComponent();
            }));
            // Template for the table's built-in edit button. The click and disabled state come
            // from the table's EditButtonContext rather than from this page.
            cardBuilder.AddAttribute(154, "EditButtonContent", (RenderFragment<EditButtonContext>)(button => buttonBuilder =>
            {
                buttonBuilder.OpenComponent<MudIconButton>(155);
                buttonBuilder.AddAttribute(156, "Size", Size.Small);
                buttonBuilder.AddAttribute(157, "Icon", Icons.Material.Filled.Edit);
                buttonBuilder.AddAttribute(158, "Class", "pa-0");
                buttonBuilder.AddAttribute(159, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, button.ButtonAction));
                buttonBuilder.AddAttribute(160, "Disabled", button.ButtonDisabled);
                buttonBuilder.CloseComponent();
            }));
            cardBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Render the toolbar with the title, add button and search field.
    /// </summary>
    private void RenderToolBar(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(14);
        builder.AddAttribute(15, "Typo", Typo.h6);
        builder.AddAttribute(16, "Class", "mt-5");
        builder.AddAttribute(17, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(18, "Klanten")));
        builder.CloseComponent();

        builder.OpenComponent<MudIconButton>(20);
        builder.AddAttribute(21, "Size", Size.Medium);
        builder.AddAttribute(22, "Icon", Icons.Material.Filled.AddCircle);
        // OnAddClicked catches its own errors, so a failed dialog or reload shows a notification
        // instead of escaping the click handler.
        builder.AddAttribute(23, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnAddClicked));
        builder.AddAttribute(24, "Class", "ml-3 mt-5");
        builder.CloseComponent();

        builder.OpenComponent<MudSpacer>(26);
        builder.CloseComponent();

        builder.OpenComponent<MudTextField<string>>(28);
        builder.AddAttribute(29, "Placeholder", "Zoeken");
        builder.AddAttribute(30, "Adornment", Adornment.Start);
        builder.AddAttribute(31, "AdornmentIcon", Icons.Material.Filled.Search);
        builder.AddAttribute(32, "IconSize", Size.Medium);
        builder.AddAttribute(33, "Class", "mt-0");
        // Value and ValueChanged bind the text field both ways to _searchString.
        builder.AddAttribute(34, "Value", _searchString);
        builder.AddAttribute(35, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _searchString = value));
        builder.CloseComponent();
    }

    /// <summary>
    /// Render the table header with the sortable columns.
    /// </summary>
    private void RenderHeader(RenderTreeBuilder builder)
    {
        // Empty header cell that lines up with the edit-button column in each row.
        builder.OpenComponent<MudTh>(37);
        builder.CloseComponent();

        // Each sortable header takes seven sequence numbers (start through start+5, plus one
        // spare), so consecutive start values step by 7: 39, 46, … 88.
        AddSortableHeader(builder, 39, x => x.Name, "Naam");
        AddSortableHeader(builder, 46, x => x.FirstName, "Voornaam");
        AddSortableHeader(builder, 53, x => x.PhoneNumber, "GSM");
        AddSortableHeader(builder, 60, x => x.Address, "Adres");
        AddSortableHeader(builder, 67, x => x.HouseNumber, "Nr");
        AddSortableHeader(builder, 74, x => x.ZipCode, "Postcode");
        AddSortableHeader(builder, 81, x => x.City, "Gemeente");
        AddSortableHeader(builder, 88, x => x.Email, "E-mail");

        // Empty header cell that lines up with the delete-button column in each row.
        builder.OpenComponent<MudTh>(95);
        builder.CloseComponent();
    }

    /// <summary>
    /// Emits a header cell wrapping a MudTableSortLabel. The table sorts rows by the value that
    /// sortBy returns for each customer.
    /// </summary>
    private static void AddSortableHeader(RenderTreeBuilder builder, int sequence, Func<Customer, object> sortBy, string text)
    {
        builder.OpenComponent<MudTh>(sequence);
        builder.AddAttribute(sequence + 1, "ChildContent", (RenderFragment)(headerBuilder =>
        {
            headerBuilder.OpenComponent<MudTableSortLabel<Customer>>(sequence + 2);
            headerBuilder.AddAttribute(sequence + 3, "SortBy", sortBy);
            headerBuilder.AddAttribute(sequence + 4, "ChildContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(sequence + 5, text)));
            headerBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Render a table row for a customer.
    /// </summary>
    private void RenderRow(RenderTreeBuilder builder, Customer context)
    {
        // The edit button sits in the first cell. Its lambda captures this row's customer, so
        // clicking it opens the editor for that customer.
        builder.OpenComponent<MudTd>(97);
        builder.AddAttribute(98, "ChildContent", (RenderFragment)(cellBuilder =>
        {
            cellBuilder.OpenComponent<MudIconButton>(99);
            cellBuilder.AddAttribute(100, "Size", Size.Small);
            cellBuilder.AddAttribute(101, "Icon", Icons.Material.Filled.Edit);
            cellBuilder.AddAttribute(102, "Class", "pa-0");
            cellBuilder.AddAttribute(103, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs args) => OnEditRowClicked(context)));
            cellBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        // Cells step by 5 because AddCell uses sequence through sequence+3. The header column
        // order must match this order.
        AddCell(builder, 105, "Naam", context.Name);
        AddCell(builder, 110, "Voornaam", context.FirstName);
        AddCell(builder, 115, "GSM", context.PhoneNumber);
        AddCell(builder, 120, "Adres", context.Address);
        AddCell(builder, 125, "Nr", context.HouseNumber);
        AddCell(builder, 130, "Postcode", context.ZipCode);
        AddCell(builder, 135, "Gemeente", context.City);
        AddCell(builder, 140, "E-mail", context.Email);

        // The delete button sits in the last cell and passes the captured row customer to
        // OnDeleteRowClicked, which confirms before deleting.
        builder.OpenComponent<MudTd>(145);
        builder.AddAttribute(146, "ChildContent", (RenderFragment)(cellBuilder =>
        {
            cellBuilder.OpenComponent<MudIconButton>(147);
            cellBuilder.AddAttribute(148, "Size", Size.Small);
            cellBuilder.AddAttribute(149, "Icon", Icons.Material.Filled.Delete);
            cellBuilder.AddAttribute(150, "Class", "pa-0");
            cellBuilder.AddAttribute(151, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs args) => OnDeleteRowClicked(context)));
            cellBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Emits one data cell. DataLabel names the column for the cell, and AddContent renders the
    /// value as text whatever its type.
    /// </summary>
    private static void AddCell(RenderTreeBuilder builder, int sequence, string label, object value)
    {
        builder.OpenComponent<MudTd>(sequence);
        builder.AddAttribute(sequence + 1, "DataLabel", label);
        builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(cellBuilder => cellBuilder.AddContent(sequence + 3, value)));
        builder.CloseComponent();
    }

    #endregion
}
