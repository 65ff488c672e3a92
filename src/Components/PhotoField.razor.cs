/*
 * Shows one photo field. An upload reads the chosen file into memory and hands the bytes up
 * through BytesChanged, leaving Bytes itself to the parent's binding. A preview button opens
 * ImagePreviewDialog with Bytes and FullName. Read or callback errors become a snackbar
 * notification and leave Bytes as it was.
 */
using SolveVel.BlazorApp.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;

namespace SolveVel.BlazorApp.Components
{
    /// <summary>
    /// One photo of a person: an upload that replaces Bytes and, once set, a button that opens
    /// ImagePreviewDialog to see and download it.
    /// </summary>
    public partial class PhotoField : ComponentBase
    {
        [Inject]
        private IDialogService DialogService { get; set; }
        [Inject]
        private ISnackbar Snackbar { get; set; }

        [Parameter]
        public string Label { get; set; }
        [Parameter]
        public byte[] Bytes { get; set; }
        [Parameter]
        public EventCallback<byte[]> BytesChanged { get; set; }
        [Parameter]
        public string FullName { get; set; }

        private async Task UploadFile(IBrowserFile file)
        {
            try
            {
                var memoryStream = new MemoryStream();
                // OpenReadStream throws when the file exceeds Utility.MaxPictureSize, so a picture
                // that is too large ends in the catch below.
                await using var stream = file.OpenReadStream(Utility.MaxPictureSize);
                await stream.CopyToAsync(memoryStream);
                await BytesChanged.InvokeAsync(memoryStream.ToArray());
            }
            catch (Exception exception)
            {
                Utility.ShowNotificationException(Snackbar, exception);
            }
        }

        private async Task OpenPreview()
        {
            // The dialog gets the current Bytes, so it shows whatever the parent last bound.
            var parameters = new DialogParameters<ImagePreviewDialog>
            {
                { x => x._imageBytes, Bytes },
                { x => x._fullName, FullName }
            };

            await Utility.OpenAddDialog<ImagePreviewDialog>(DialogService, Label, parameters);
        }
    }
}
