/*
 * Wraps one Item for a detail view, titled by its Text, and a null item leaves both null.
 */
using LorvoNia.Models;

namespace LorvoNia.ViewModels
{
    public class ItemDetailViewModel : BaseViewModel
    {
        public Item Item { get; set; }
        public ItemDetailViewModel(Item item = null)
        {
            Title = item?.Text;
            Item = item;
        }
    }
}
