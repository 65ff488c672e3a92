/*
 * Drives a reservation form in three dependent steps: the customers load once, a chosen period
 * loads the cars free in it, and a chosen car loads its exemptions. A new period clears the car,
 * and a new car clears the exemption, so the saved car and exemption belong to the current period
 * and car. SaveAsync copies the choices into Item and adds it.
 */
using SolveVel.BlazorApp.Data;
using SolveVel.BlazorApp.Helpers;
using SolveVel.BlazorApp.Services.Interfaces;
using Microsoft.AspNetCore.Components;

namespace SolveVel.BlazorApp.Dialogs;

/// <summary>
/// A new reservation: first the customer and the planned period, then a car that is free in that
/// period, then one of that car's exemptions. The status stays at its default, Requested.
/// </summary>
public partial class AddReservationDialog : FormDialog<Reservation>
{
    [Inject]
    private IReservationService ReservationService { get; set; }
    [Inject]
    private ICustomerService CustomerService { get; set; }
    [Inject]
    private ICarService CarService { get; set; }
    [Inject]
    private ICarExemptionService CarExemptionService { get; set; }

    private IEnumerable<Customer> _customers = new List<Customer>();
    private IEnumerable<Car> _cars = new List<Car>();
    private IEnumerable<CarExemption> _carExemptions = new List<CarExemption>();
    private Customer _customer;
    private DateTime? _pickUp;
    private DateTime? _dropOff;
    private Car _car;
    private CarExemption _carExemption;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            _customers = await CustomerService.GetAllAsync();
        }
        catch (Exception exception)
        {
            Utility.ShowNotificationException(Snackbar, exception);
        }
    }

    /// <summary>
    /// A new period empties the car and exemption choices; once both dates are set, the cars free
    /// in it are fetched.
    /// </summary>
    private async Task OnPeriodChanged(DateTime? pickUp, DateTime? dropOff)
    {
        _pickUp = pickUp;
        _dropOff = dropOff;
        _cars = new List<Car>();
        // Clearing the car through OnCarChanged also drops the exemption and its list, so nothing
        // picked for the old period survives.
        await OnCarChanged(null);

        try
        {
            // While one date is still empty, the car list stays empty and no request is made.
            if (pickUp != null && dropOff != null)
            {
                _cars = await CarService.GetAvailableCarsByPickupAndDropoffDate(pickUp.Value, dropOff.Value);
            }
        }
        catch (Exception exception)
        {
            Utility.ShowNotificationException(Snackbar, exception);
        }
    }

    private async Task OnCarChanged(Car car)
    {
        _car = car;
        // The exemption is cleared before the fetch, so a failed fetch leaves no exemption of
        // another car selected.
        _carExemption = null;
        _carExemptions = new List<CarExemption>();

        try
        {
            if (car != null)
            {
                _carExemptions = await CarExemptionService.GetAllByCarIdAsync(car.Id);
            }
        }
        catch (Exception exception)
        {
            Utility.ShowNotificationException(Snackbar, exception);
        }
    }

    private static string ExemptionText(CarExemption carExemption)
    {
        // For example, Amount 500 and DailyRate 10 give the type followed by ": 500 euro, 10 euro
        // per dag"; a null exemption gives null.
        return carExemption == null ? null : $"{carExemption.ExemptionType}: {carExemption.Amount} euro, {carExemption.DailyRate} euro per dag";
    }

    protected override async Task<string> SaveAsync()
    {
        // These .Value and member accesses assume every choice was made; a missing one throws
        // here, and Submit shows the error and keeps the dialog open.
        Item.CustomerId = _customer.Id;
        Item.ReservationPickUpDateTime = _pickUp.Value;
        Item.ReservationDropOffDateTime = _dropOff.Value;
        Item.CarId = _car.Id;
        Item.CarExemptionId = _carExemption.Id;

        await ReservationService.AddAsync(Item);
        return "Reservatie succesvol aangemaakt.";
    }
}
