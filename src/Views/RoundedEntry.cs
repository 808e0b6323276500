/*
 * An Entry subclass that adds no members and behaves as Entry.
 */
using Xamarin.Forms;

namespace LorvoNia.Views
{
    public class RoundedEntry : Entry
    {
        public RoundedEntry()
        {
        }
    }
}
