/*
 * A Picker subclass that adds no members and behaves as Picker.
 */
using Xamarin.Forms;

namespace LorvoNia.Views
{
    public class RoundedPicker : Picker
    {
        public RoundedPicker()
        {
        }
    }
}
