/*
 * Backs a MudBlazor dialog that builds a new damage record for a car, with pictures, and saves it
 * through the injected damage service. OnInitialized prepares the record: the location defaults to
 * front, the picture list starts empty, and the record is linked to the Car parameter's Id when
 * one is passed. UploadFiles and the delete handler change that same list, so the pictures go with
 * the record when Submit saves it. A successful save closes the dialog with Ok(true), and Cancel
 * closes it with no result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using SolveVel.BlazorApp.Data;
using SolveVel.BlazorApp.Data.Enums;
using SolveVel.BlazorApp.Helpers;
using SolveVel.BlazorApp.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;

namespace SolveVel.BlazorApp.Dialogs;

public partial class AddCarDamageDialog : ComponentBase
{
    [Inject]
    private ICarDamageService CarDamageService { get; set; }
    [Inject]
    private IDialogService DialogService { get; set; }
    [Inject]
    private ISnackbar Snackbar { get; set; }

    [Parameter]
    public Car Car { get; set; }

    [CascadingParameter]
    private MudDialogInstance MudDialog { get; set; }

    private CarDamage _carDamage = new CarDamage();
    private bool _isSpinLoaderVisible;
    private bool _isSubmitSpinLoaderVisible;

    protected override void OnInitialized()
    {
        try
        {
            base.OnInitialized();

            _isSpinLoaderVisible = false;
            _isSubmitSpinLoaderVisible = false;

            _carDamage.LocationType = CarDamageLocationType.Front;
            // The list must exist before UploadFiles or the delete handler touch it.
            _carDamage.CarDamagePictures = new List<CarDamagePicture>();

            if (Car != null)
            {
                _carDamage.CarId = Car.Id;
            }
        }
        catch (Exception exception)
        {
            Utility.ShowNotificationException(Snackbar, exception);
        }
        finally
        {
            _isSpinLoaderVisible = false;
        }
    }

    /// <summary>
    /// The caller cannot await this async void method, so every error is caught here, and the
    /// finally block turns both spinners off and re-renders after success or failure.
    /// </summary>
    protected async void Submit()
    {
        try
        {
            _isSubmitSpinLoaderVisible = true;

            await CarDamageService.AddAsync(_carDamage);

            Utility.ShowNotificationSuccesMessage(Snackbar, "Schade succesvol opgeslagen.");
            MudDialog.Close(DialogResult.Ok(true));
        }
        catch (Exception exception)
        {
            Utility.ShowNotificationException(Snackbar, exception);
        }
        finally
        {
            _isSubmitSpinLoaderVisible = false;
            _isSpinLoaderVisible = false;
            StateHasChanged();
        }
    }

    public void Cancel()
    {
        MudDialog.Cancel();
    }

    public async Task UploadFiles(IBrowserFile file)
    {
        var memoryStream = new MemoryStream();
        // Reading fails for files over Utility.MaxPictureSize bytes, and nothing here catches
        // that.
        await using var stream = file.OpenReadStream(Utility.MaxPictureSize);
        await stream.CopyToAsync(memoryStream);
        _carDamage.CarDamagePictures.Add(new CarDamagePicture()
        {
            Bytes = memoryStream.ToArray(),
            FileName = file.Name
        });

    }

    private async Task OnDeleteCarDamagePictureClicked(CarDamagePicture carDamagePicture)
    {
        try
        {
            var deleteResult = await Utility.OpenDeleteDialog(DialogService,
                "Weet u zeker dat u deze afbeelding wilt verwijderen?");

            // A null result, such as a dismissed dialog, or false keeps the picture.
            if (deleteResult != null && deleteResult.Value)
            {
                _carDamage.CarDamagePictures.Remove(carDamagePicture);
            }
        }
        catch (Exception exception)
        {
            Utility.ShowNotificationException(Snackbar, exception);
        }
    }
}
