/*
 * A SearchBar subclass that adds no members and behaves as SearchBar.
 */
using Xamarin.Forms;

namespace LorvoNia.Views
{
    public class RoundedSearch : SearchBar
    {
        public RoundedSearch()
        {
        }
    }
}
