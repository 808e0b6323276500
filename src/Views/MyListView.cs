/*
 * Extends the Xamarin.Forms list view with two bindable properties, a text last scroll direction
 * and an at-start-of-list flag. Nothing here sets either one, so they hold whatever callers or
 * bindings write.
 */
using Xamarin.Forms;

namespace LorvoNia.Views
{
    public class MyListView : ListView
    {
        /// <summary>
        /// Defaults to null, so LastScrollDirection reads null until set; bindings default to
        /// OneWay.
        /// </summary>
        public static readonly BindableProperty LastScrollDirectionProperty =
               BindableProperty.Create("LastScrollDirection", typeof(string),
               typeof(MyListView), null, BindingMode.OneWay);

        public string LastScrollDirection
        {
            get { return (string)GetValue(LastScrollDirectionProperty); }
            set { SetValue(LastScrollDirectionProperty, value); }
        }

        /// <summary>
        /// Defaults to false, so the getter's cast to bool always has a value.
        /// </summary>
        public static readonly BindableProperty AtStartOfListProperty =
               BindableProperty.Create("AtStartOfList", typeof(bool),
               typeof(MyListView), false, BindingMode.OneWay);
        public bool AtStartOfList
        {
            get { return (bool)GetValue(AtStartOfListProperty); }
            set { SetValue(AtStartOfListProperty, value); }
        }
    }
}
