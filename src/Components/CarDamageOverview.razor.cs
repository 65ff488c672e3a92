/*
 * Shows the damage records of one car and lets the user add, delete and edit them inline, all
 * through the injected damage service. Every change ends by calling LoadData, which replaces the
 * whole list from the service. The shared _isLoaderVisible flag is raised before service calls and
 * lowered in finally blocks. Inline editing depends on BackupItem storing a copy of the row first,
 * so that a failed save can restore its fields through OnResetItemToOriginalValues.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SolveVel.BlazorApp.Data;
using SolveVel.BlazorApp.Dialogs;
using SolveVel.BlazorApp.Helpers;
using SolveVel.BlazorApp.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace SolveVel.BlazorApp.Components
{
    public partial class CarDamageOverview : ComponentBase
    {
        [Inject] private ICarDamageService CarDamageService { get; set; }
        [Inject] public IDialogService DialogService { get; set; }
        [Inject] private ISnackbar Snackbar { get; set; }

        /// <summary>
        /// Must be set before initialization, because LoadData reads Car.Id to fetch the damages.
        /// </summary>
        [Parameter] public Car Car { get; set; }
        [Parameter] public EventCallback OnChangeNeeded { get; set; }

        /// <summary>
        /// Stays null until the first successful load. If a load fails, it keeps its previous
        /// value.
        /// </summary>
        private IEnumerable<CarDamage> _carDamages;
        private CarDamage _selectedCarDamage;
        /// <summary>
        /// Filled by BackupItem and read by OnResetItemToOriginalValues. It is null until a row has
        /// been backed up.
        /// </summary>
        private CarDamage _selectedCarDamageBeforeEdit;
        private bool _isLoaderVisible;
        private string _searchString;

        protected override async Task OnInitializedAsync()
        {
            try
            {
                await LoadData();
            }
            catch (Exception e)
            {
                Utility.ShowNotificationException(Snackbar, e);
            }
            finally
            {
                _isLoaderVisible = false;
            }
        }

        /// <summary>
        ///     Opent de aanmaak popup voor schade registreren
        /// </summary>
        private async Task OnAddClicked()
        {
            try
            {
                var parameters = new DialogParameters<AddCarDamageDialog>
                {
                    { x => x.Car, Car }
                };

                // The list is reloaded once the dialog call returns, so a newly saved damage
                // appears without a manual refresh.
                await Utility.OpenAddDialog<AddCarDamageDialog>(DialogService, "Schade aanmaken", parameters);
                await LoadData();
            }
            catch (Exception e)
            {
                Utility.ShowNotificationException(Snackbar, e);
            }
        }

        /// <summary>
        ///     Deze methode wordt uitgevoerd wanneer de delete knop voor een schade is geklikt
        /// </summary>
        /// <param name="carDamage">De te verwijderen schade</param>
        private async Task OnDeleteRowClicked(CarDamage carDamage)
        {
            try
            {
                var dialogResult = await Utility.OpenDeleteDialog(DialogService,
                    "Weet u zeker dat u deze schade wilt verwijderen?");

                // Only an explicit true result deletes the damage. A null or false result leaves
                // everything unchanged.
                if (dialogResult != null && (bool)dialogResult)
                {
                    // LoadData lowers the flag in its own finally block, and this method's finally
                    // block lowers it again.
                    _isLoaderVisible = true;
                    await CarDamageService.DeleteAsync(carDamage);
                    Utility.ShowNotificationSuccesMessage(Snackbar, "Schade succesvol verwijderd.");
                    await LoadData();
                }
            }
            catch (Exception e)
            {
                Utility.ShowNotificationException(Snackbar, e);
            }
            finally
            {
                _isLoaderVisible = false;
            }
        }

        /// <summary>
        ///     Deze methode wordt uitgevoerd wanneer de schade is aangepast in de table en wordt bewaard
        /// </summary>
        private async void OnEditRowClicked(object model)
        {
            // Because the method is async void, nothing awaits it, so this try/catch is the only
            // place its failures are handled.
            try
            {
                _isLoaderVisible = true;
                // The model is the table row object itself, so its fields already hold the edited
                // values being saved.
                await CarDamageService.UpdateAsync((CarDamage)model);

                await LoadData();
                Utility.ShowNotificationSuccesMessage(Snackbar, "Schade succesvol opgeslagen.");
            }
            catch (Exception e)
            {
                Utility.ShowNotificationException(Snackbar, e);
                // LoadData catches its own errors, so a failed reload does not reach this reset. A
                // failed update does, and the row gets its pre-edit values back.
                OnResetItemToOriginalValues(model);
            }
            finally
            {
                _isLoaderVisible = false;
            }
        }

        /// <summary>
        ///     Zet de geselecteerde schade terug naar de originele waarden, wanneer het wijzigen is gecanceled
        /// </summary>
        private void OnResetItemToOriginalValues(object model)
        {
            ((CarDamage)model).Id = _selectedCarDamageBeforeEdit.Id;
            ((CarDamage)model).CarId = _selectedCarDamageBeforeEdit.CarId;
            ((CarDamage)model).CarDamagePictures = _selectedCarDamageBeforeEdit.CarDamagePictures;
            ((CarDamage)model).LocationType = _selectedCarDamageBeforeEdit.LocationType;
            ((CarDamage)model).Description = _selectedCarDamageBeforeEdit.Description;
        }

        /// <summary>
        ///     Haalt de schades op
        /// </summary>
        private async Task LoadData()
        {
            try
            {
                _isLoaderVisible = true;
                // The result replaces the whole list rather than merging into it.
                _carDamages = await CarDamageService.GetAllByCarIdAsync(Car.Id);
            }
            catch (Exception e)
            {
                Utility.ShowNotificationException(Snackbar, e);
            }
            finally
            {
                _isLoaderVisible = false;
            }
        }

        /// <summary>
        /// Takes a snapshot of the row before it is edited, so that a failed save can put the old
        /// values back.
        /// </summary>
        private void BackupItem(object model)
        {
            // Five fields are copied by value. CarDamagePictures copies only the reference, so
            // changes made inside that collection are not undone on reset.
            _selectedCarDamageBeforeEdit = new CarDamage
            {
                Id = ((CarDamage)model).Id,
                CarId = ((CarDamage)model).CarId,
                CarDamagePictures = ((CarDamage)model).CarDamagePictures,
                LocationType = ((CarDamage)model).LocationType,
                Description = ((CarDamage)model).Description
            };
        }
    }
}
