/*
 * Declares an Editor subclass whose constructor adds no behaviour.
 */
using Xamarin.Forms;

namespace LorvoNia
{
    public class RoundedEditor : Editor
    {
        public RoundedEditor()
        {
           
        }
    }
}
