/*
 * Popup content and style: subject and detail text, colour strings for background, text, button
 * and button text, and the button label.
 */
namespace LorvoNia.Helpers
{
    public class popupMessageDetails
    {
        public string Subject { get; set; }
        public string Detials { get; set; }
        public string BGcolor { get; set; }
        public string TXTColor { get; set; }
        public string BTNColor { get; set; }
        public string BTNText { get; set; }
        public string BTNTextColor { get; set; }
    }
}
