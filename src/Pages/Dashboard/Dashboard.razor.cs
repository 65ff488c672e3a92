/*
 * A Blazor page at the site root that shows a card with a date-range picker and a car autocomplete
 * next to a donut chart of available versus reserved cars. On initialization it checks
 * authentication, sends anonymous users to the login page, and for signed-in users loads the
 * reservation summary into the chart data before adding the counts to the chart labels. The render
 * tree is built by hand in BuildRenderTree, which delegates the card content and the chart to two
 * helper methods. The picker and autocomplete write their selections back into fields, and
 * SearchCars reads the chosen date range to query available cars.
 */
using SolveVel.BlazorApp.Data;
using SolveVel.BlazorApp.Helpers;
using SolveVel.BlazorApp.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SolveVel.BlazorApp.Pages.Dashboard
{
    [Route("/")]
    public class Dashboard : ComponentBase
    {
        /// <summary>
        /// Holds the most recent unfiltered result of SearchCars, replaced on every search.
        /// </summary>
        private List<Car> Cars { get; set; }
        /// <summary>
        /// Filled by the component reference capture in BuildAvailabilityForm, so it is null until
        /// the picker has rendered once; the picker's action buttons call into it.
        /// </summary>
        private MudDateRangePicker _picker;
        /// <summary>
        /// Bound two-way to the date-range picker, and SearchCars reads it to decide which period
        /// to query.
        /// </summary>
        private DateRange _dateRange;
        private List<string> _pickupTimes;
        private List<string> _returnTimes;
        /// <summary>
        /// Bound two-way to the car autocomplete through Value and ValueChanged.
        /// </summary>
        private Car SelectedCar;

        /// <summary>
        /// Index 0 holds the number of available cars and index 1 the number of reserved cars, in
        /// the same order as labels; both stay 0 unless LoadData succeeds.
        /// </summary>
        public double[] data { get; set; } = { 0D, 0D};
        /// <summary>
        /// Changed in place by OnInitializedAsync, which appends each count to its label.
        /// </summary>
        public string[] labels = { "Beschikbare wagens", "Bezette wagens" };

        [Inject]
        private ICarService CarService { get; set; }

        [Inject]
        private ISnackbar Snackbar { get; set; }
        private bool isAuthenticated;

        protected override async Task OnInitializedAsync()
        {
            // Check whether the user is already authenticated and navigate to the dashboard if authenticated
            var authState = await AuthStateProvider.GetAuthenticationStateAsync();
            // A missing identity counts as not authenticated.
            isAuthenticated = authState.User.Identity?.IsAuthenticated ?? false;
            if (!isAuthenticated || authState.User.Identity == null)
            {
                // If the user isn't authenticated the navigate to the Login page
                NavigationManager.NavigateTo("/login", false, false);
            }
            else
            {
                // If the user is authenticated then navigate to the Dashboard page
                NavigationManager.NavigateTo("/", false, false);
                // Awaited before the label loop below, so the labels show the loaded counts; for
                // anonymous users data keeps its zeros.
                await LoadData();
            }
            // Add count to labels
            for (int x = 0; x < labels.Length; x++)
            {
                // With 7 available and 3 reserved cars this gives "Beschikbare wagens (7)" and
                // "Bezette wagens (3)".
                labels[x] = labels[x].Trim() + " (" + data[x].ToString() + ")";
            }
        }
        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private AuthenticationStateProvider AuthStateProvider { get; set; }

        private async Task LoadData()
        {
            try
            {
                // The service supplies only totals, and the number of available cars is derived
                // from them.
                CarReservationSummary summaryData = await CarService.GetCarReservationSummary();
                // For example, TotalCars 10 and ReservedCars 3 give 7 available cars.
                data[0] = summaryData.TotalCars - summaryData.ReservedCars;
                data[1] = summaryData.ReservedCars;
            }
            catch (Exception exp)
            {
                // On failure a notification is shown and data keeps its previous values, zeros on
                // first load.
                Utility.ShowNotificationException(Snackbar, exp);
            }
            finally
            {
                // Runs on success and on failure so the chart re-renders with whatever values data
                // now holds.
                StateHasChanged();
            }
        }

        private async Task<IEnumerable<Car>> SearchCars(string value)
        {
            // Until both dates of the range are picked there is no period to search in, so no cars
            // are listed. Each keystroke calls the service again.
            if (_dateRange?.Start == null || _dateRange.End == null)
            {
                return new List<Car>();
            }
            // Both dates were checked above, so .Value reads a set date.
            var carSearch = await CarService.GetAvailableCarsByBetweenTwoDates(_dateRange.Start.Value, _dateRange.End.Value);
            this.Cars = new List<Car>(carSearch);
            // A separate list is returned so that filtering does not touch Cars.
            var cars = new List<Car>(carSearch);

            // if text is null or empty, show complete list
            if (string.IsNullOrEmpty(value))
                return cars;
            // Matches against the same "plate, two spaces, name" text that ToStringFunc displays,
            // so typing "ab" finds "AB-123  Polo" regardless of case.
            return cars.Where(x => (x.LicensePlate + "  " + x.Name).Contains(value, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Sequence numbers are fixed per source position and are used by the renderer to diff
        /// frames, so each one must stay unique and unchanged across renders, including those in
        /// the two helper methods.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(0);
            builder.AddAttribute(1, "Spacing", 7);
            builder.AddAttribute(2, "Justify", Justify.FlexStart);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudItem>(4);
                grid.AddAttribute(5, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudCard>(6);
                    item.AddAttribute(7, "ChildContent", (RenderFragment)(card =>
                    {
                        card.OpenComponent<MudCardContent>(8);
                        // The helper continues the numbering from 10 to 45.
                        card.AddAttribute(9, "ChildContent", (RenderFragment)BuildAvailabilityForm);
                        card.CloseComponent();
                    }));
                    item.CloseComponent();
                }));
                grid.CloseComponent();
                // Numbering resumes at 46 after the range used by BuildAvailabilityForm.
                grid.AddMarkupContent(46, "\n");
                grid.OpenComponent<MudItem>(47);
                grid.AddAttribute(48, "ChildContent", (RenderFragment)BuildReservationChart);
                grid.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildAvailabilityForm(RenderTreeBuilder form)
        {
            form.OpenComponent<MudText>(10);
            form.AddAttribute(11, "Typo", Typo.h4);
            form.AddAttribute(12, "ChildContent", (RenderFragment)(title => title.AddContent(13, "Check beschikbaarheid")));
            form.CloseComponent();
            form.AddMarkupContent(14, "\n");

            form.OpenComponent<MudDateRangePicker>(15);
            form.AddAttribute(16, "Label", "Ophaaldatum - inleverdatum");
            form.AddAttribute(17, "PlaceholderStart", "Ophaaldatum");
            form.AddAttribute(18, "PlaceholderEnd", "Inleverdatum");
            form.AddAttribute(19, "DateRange", _dateRange);
            // Only stores the range; the callback's receiver is this component, so a re-render
            // follows.
            form.AddAttribute(20, "DateRangeChanged", EventCallback.Factory.Create<DateRange>(this, range =>
            {
                _dateRange = range;
            }));
            // The picker argument of the template is not used, and the buttons act on the captured
            // _picker instead.
            form.AddAttribute(21, "PickerActions", (RenderFragment<MudPicker<DateTime?>>)(picker => actions =>
            {
                actions.OpenComponent<MudButton>(22);
                actions.AddAttribute(23, "Class", "mr-auto align-self-start");
                // Clears the selected range, and the true argument also closes the picker.
                actions.AddAttribute(24, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _picker.ClearAsync(true)));
                actions.AddAttribute(25, "ChildContent", (RenderFragment)(text => text.AddContent(26, "Reset")));
                actions.CloseComponent();
                actions.AddMarkupContent(27, "\n");

                actions.OpenComponent<MudButton>(28);
                // Closing with false discards the pending selection, while the Kiezen button below
                // closes with true to submit it.
                actions.AddAttribute(29, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _picker.CloseAsync(false)));
                actions.AddAttribute(30, "ChildContent", (RenderFragment)(text => text.AddContent(31, "Annuleren")));
                actions.CloseComponent();
                actions.AddMarkupContent(32, "\n");

                actions.OpenComponent<MudButton>(33);
                actions.AddAttribute(34, "Color", Color.Primary);
                actions.AddAttribute(35, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _picker.CloseAsync(true)));
                actions.AddAttribute(36, "ChildContent", (RenderFragment)(text => text.AddContent(37, "Kiezen")));
                actions.CloseComponent();
            }));
            // Assigns _picker after the picker has rendered, which lets the action buttons above
            // reach the picker instance.
            form.AddComponentReferenceCapture(38, reference => _picker = (MudDateRangePicker)reference);
            form.CloseComponent();
            form.AddMarkupContent(39, "\n");

            form.OpenComponent<MudAutocomplete<Car>>(40);
            form.AddAttribute(41, "Label", "Wagen");
            // The cancellation token is not passed on, so each search runs to completion.
            form.AddAttribute(42, "SearchFunc", new Func<string, CancellationToken, Task<IEnumerable<Car>>>((value, token) => SearchCars(value)));
            form.AddAttribute(43, "ToStringFunc", new Func<Car, string>(c => c.LicensePlate + "  " + c.Name));
            form.AddAttribute(44, "Value", SelectedCar);
            form.AddAttribute(45, "ValueChanged", EventCallback.Factory.Create<Car>(this, car =>
            {
                SelectedCar = car;
            }));
            form.CloseComponent();
        }

        private void BuildReservationChart(RenderTreeBuilder item)
        {
            item.OpenComponent<MudChart>(49);
            item.AddAttribute(50, "ChartType", ChartType.Donut);
            item.AddAttribute(51, "Width", "400px");
            item.AddAttribute(52, "Height", "400px");
            // The arrays are passed as they are, so updates that LoadData and OnInitializedAsync
            // make to data and labels appear on the next render.
            item.AddAttribute(53, "InputData", data);
            item.AddAttribute(54, "InputLabels", labels);
            item.AddAttribute(55, "CustomGraphics", (RenderFragment)(graphics =>
            {
                // Static caption drawn above the total in the centre of the donut.
                graphics.AddMarkupContent(56, "<text class=\"donut-inner-text\" x=\"47%\" y=\"35%\" dominant-baseline=\"middle\" text-anchor=\"middle\" fill=\"black\" font-family=\"Helvetica\" font-size=\"2\">Wagens</text>\n");
                graphics.OpenElement(57, "text");
                graphics.AddAttribute(58, "class", "donut-inner-text");
                graphics.AddAttribute(59, "x", "47%");
                graphics.AddAttribute(60, "y", "50%");
                graphics.AddAttribute(61, "dominant-baseline", "middle");
                graphics.AddAttribute(62, "text-anchor", "middle");
                graphics.AddAttribute(63, "fill", "black");
                graphics.AddAttribute(64, "font-family", "Helvetica");
                graphics.AddAttribute(65, "font-size", "5");
                // The available and reserved counts added together, which after a successful load
                // equals TotalCars, for example 7 + 3 = 10.
                graphics.AddContent(66, data.Sum().ToString());
                graphics.CloseElement();
            }));
            item.CloseComponent();
        }
    }
}
