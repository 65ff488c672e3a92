/*
 * Shows a JPEG, held as a byte array, in a MudBlazor dialog with a cancel button and a download
 * button, and builds that markup in code rather than from a Razor template. The image bytes and a
 * full name arrive as component parameters, and the bytes are Base64-encoded into a data URL for
 * the img element. Download encodes the bytes again and passes them, with a file name, to a
 * window-level JavaScript function. The component defines that function itself by rendering a
 * script element next to the dialog. Cancel closes the dialog through the cascaded dialog
 * instance.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace SolveVel.BlazorApp.Components
{
    public class ImagePreviewDialog : ComponentBase
    {
        [Inject]
        public IJSRuntime JSRuntime { get; set; }

        [CascadingParameter]
        private MudDialogInstance MudDialog { get; set; }

        [Parameter]
        public byte[] _imageBytes { get; set; }

        [Parameter]
        public string _fullName { get; set; }

        /// <summary>
        /// Returns an empty string when no bytes are set. The MIME type is always labelled JPEG,
        /// whatever the bytes hold.
        /// </summary>
        private string ImageDataURL => _imageBytes == null ? "" : $"data:image/jpeg;base64,{Convert.ToBase64String(_imageBytes)}";

        private void Cancel()
        {
            MudDialog.Cancel();
        }

        private async Task Download()
        {
            if (_imageBytes != null)
            {
                var base64Image = Convert.ToBase64String(_imageBytes);
                await Task.Delay(100);
                // The file name is the full name with its spaces removed plus ".jpg", so "Main
                // Office" becomes "MainOffice.jpg".
                await JSRuntime.InvokeVoidAsync("downloadFromByteArray", base64Image, _fullName.Replace(" ", "") + ".jpg");
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudBlazor.MudDialog>(0);
            builder.AddAttribute(1, "Width", "600px");
            builder.AddAttribute(2, "DialogContent", (RenderFragment)(content =>
            {
                // With null bytes no img element is emitted, and the dialog body stays empty.
                if (_imageBytes != null)
                {
                    content.OpenElement(3, "img");
                    content.AddAttribute(4, "src", ImageDataURL);
                    content.AddAttribute(5, "style", "max-width: 100%; max-height: 80vh;");
                    content.CloseElement();
                }
            }));
            builder.AddAttribute(6, "DialogActions", (RenderFragment)(actions =>
            {
                actions.OpenComponent<MudButton>(7);
                actions.AddAttribute(8, "Variant", Variant.Outlined);
                actions.AddAttribute(9, "Color", Color.Default);
                // The first button closes the dialog through Cancel without downloading anything.
                actions.AddAttribute(10, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                actions.AddAttribute(11, "ChildContent", (RenderFragment)(text => text.AddContent(12, "Annuleren")));
                actions.CloseComponent();

                actions.OpenComponent<MudButton>(14);
                actions.AddAttribute(15, "Variant", Variant.Filled);
                actions.AddAttribute(16, "Color", Color.Primary);
                actions.AddAttribute(17, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Download));
                actions.AddAttribute(18, "ChildContent", (RenderFragment)(text => text.AddContent(19, "Download")));
                actions.CloseComponent();
            }));
            builder.CloseComponent();

            // This script defines window.downloadFromByteArray when the component renders, and the
            // Download button relies on it. The script decodes the Base64 text to bytes, wraps
            // them in a Blob and clicks a temporary anchor whose download attribute sets the saved
            // file name.
            builder.OpenElement(21, "script");
            builder.AddMarkupContent(22, @"
    window.downloadFromByteArray = (base64String, fileName) => {
        const byteCharacters = atob(base64String);
        const byteNumbers = new Array(byteCharacters.length);
        for (let i = 0; i < byteCharacters.length; i++) {
            byteNumbers[i] = byteCharacters.charCodeAt(i);
        }
        const byteArray = new Uint8Array(byteNumbers);
        const blob = new Blob([byteArray], { type: 'application/octet-stream' });

        const anchor = document.createElement('a');
        anchor.href = URL.createObjectURL(blob);
        anchor.download = fileName;
        document.body.appendChild(anchor);
        anchor.click();
        document.body.removeChild(anchor);
    }
");
            builder.CloseElement();
        }
    }
}
