// Stand-in for the phone that hosts the app: the screen and the finger. It shows the top popup, else
// the top page under MainPage, sending Disappearing and Appearing when that page changes as a renderer
// would, prints what is shown, and carries out typed commands on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Phone
{
    public class Phone
    {
        readonly TextWriter output;
        readonly PhoneLoop loop;
        LorvoNia.App app;
        Page shownPage;
        VisualElement focused;
        static readonly TimeSpan QuietLimit = TimeSpan.FromSeconds(20);

        public Phone(TextWriter output)
        {
            this.output = output;
            loop = PhonePlatform.Init(output);
            loop.AfterEachItem = FollowShownPage;
        }

        /// <summary>Points the app at the server, creates it and sends it start, as the Android head does.</summary>
        public void Start(string serverUrl)
        {
            loop.Invoke(() =>
            {
                if (!string.IsNullOrEmpty(serverUrl))
                {
                    LorvoNia.Helpers.Settings.PortalUrl = serverUrl.TrimEnd('/');
                    LorvoNia.Helpers.Settings.ApiUrl = serverUrl.TrimEnd('/');
                }
                app = new LorvoNia.App();
                app.MainPage.IsPlatformEnabled = true;
                if (app.MainPage is MasterDetailPage root)
                    root.Master.IsPlatformEnabled = true;
                app.SendStart();
            });
            loop.RunUntilQuiet(QuietLimit);
            PrintScreen();
        }

        /// <summary>Carries out one typed command, waits until the app is quiet and prints the screen.</summary>
        public void Execute(string line)
        {
            var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                return;
            output.WriteLine("> " + line.Trim());
            var command = parts[0];
            var name = parts.Length > 1 ? parts[1] : null;
            var rest = parts.Length > 2 ? parts[2] : null;
            switch (command)
            {
                case "show":
                    break;
                case "menu":
                    loop.Invoke(() => PrintPage(((MasterDetailPage)app.MainPage).Master, "menu"));
                    break;
                case "type":
                    loop.Invoke(() => Type(name, rest ?? string.Empty));
                    break;
                case "focus":
                    loop.Invoke(() => Focus(name));
                    break;
                case "tap":
                    loop.Invoke(() => Tap(name + (rest == null ? "" : " " + rest)));
                    break;
                case "toggle":
                    loop.Invoke(() => Find<Switch>(name, s => s.IsToggled = !s.IsToggled));
                    break;
                case "pick":
                    loop.Invoke(() => Pick(name, int.Parse(rest ?? "0")));
                    break;
                case "scroll":
                    Scroll(name);
                    break;
                case "back":
                    loop.Invoke(Back);
                    break;
                case "wait":
                    loop.RunFor(TimeSpan.FromSeconds(double.Parse(name ?? "1", System.Globalization.CultureInfo.InvariantCulture)));
                    break;
                case "sleep":
                    loop.Invoke(() => app.SendSleep());
                    break;
                case "resume":
                    loop.Invoke(() => app.SendResume());
                    break;
                default:
                    output.WriteLine("[phone] unknown command: " + command);
                    return;
            }
            loop.RunUntilQuiet(QuietLimit);
            PrintScreen();
        }

        Page TopPage(Page page)
        {
            if (page.Navigation.ModalStack.Count > 0 && page == app.MainPage)
                return TopPage(page.Navigation.ModalStack.Last());
            if (page is MasterDetailPage master)
                return TopPage(master.Detail);
            if (page is NavigationPage navigation && navigation.CurrentPage != null)
                return TopPage(navigation.CurrentPage);
            return page;
        }

        Page Shown => (Page)PopupNavigation.Instance.PopupStack.LastOrDefault() ?? TopPage(app.MainPage);

        void FollowShownPage()
        {
            if (app?.MainPage == null)
                return;
            var top = TopPage(app.MainPage);
            if (top == shownPage)
                return;
            var old = shownPage;
            shownPage = top;
            old?.SendDisappearing();
            top.IsPlatformEnabled = true;
            top.SendAppearing();
        }

        void PrintScreen()
        {
            loop.Invoke(() => PrintPage(Shown, PopupNavigation.Instance.PopupStack.Count > 0 ? "popup" : "page"));
            loop.RunUntilQuiet(QuietLimit);
        }

        void PrintPage(Page page, string kind)
        {
            output.WriteLine($"[{kind}] {page.GetType().Name}: {page.Title}");
            foreach (var item in page.ToolbarItems)
                output.WriteLine($"  toolbar: {item.Text}");
            if (page is ContentPage content && content.Content != null)
                PrintView(content.Content);
            output.WriteLine();
        }

        void PrintView(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            switch (element)
            {
                case Label label:
                    if (!string.IsNullOrEmpty(label.Text))
                        output.WriteLine("  label: " + label.Text);
                    return;
                case Entry entry:
                    output.WriteLine($"  entry {entry.StyleId}: \"{entry.Text}\" ({entry.Placeholder}){(entry.IsEnabled ? "" : " disabled")}");
                    return;
                case Editor editor:
                    output.WriteLine($"  editor {editor.StyleId}: \"{editor.Text}\" ({editor.Placeholder})");
                    return;
                case SearchBar search:
                    output.WriteLine($"  search {search.StyleId}: \"{search.Text}\" ({search.Placeholder})");
                    return;
                case Button button:
                    output.WriteLine($"  button {button.StyleId}: {button.Text}{(button.IsEnabled ? "" : " (disabled)")}");
                    return;
                case Switch toggle:
                    output.WriteLine($"  switch {toggle.StyleId}: {(toggle.IsToggled ? "on" : "off")}");
                    return;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                        output.WriteLine("  (waiting)");
                    return;
                case WebView web:
                    output.WriteLine($"  webview {web.StyleId}: {(web.Source as UrlWebViewSource)?.Url}");
                    return;
                case ListView list:
                    if (list.HeaderElement is View header)
                        PrintView(header);
                    output.WriteLine($"  list {list.StyleId}:");
                    var rows = Rows(list);
                    for (var i = 0; i < rows.Count; i++)
                        output.WriteLine($"    {i}: {RowText(list, i)}");
                    return;
            }
            if (element is Layout layout && layout.StyleId != null && (layout.BackgroundColor == Color.Red || layout.BackgroundColor == Color.OrangeRed))
                output.WriteLine($"  marked red: {layout.StyleId}");
            foreach (var child in ((IElementController)element).LogicalChildren)
                PrintView(child);
        }

        static IList Rows(ListView list) => list.ItemsSource?.Cast<object>().ToList() ?? new List<object>();

        static Cell Cell(ListView list, int index) => list.TemplatedItems[index];

        string RowText(ListView list, int index)
        {
            if (!(Cell(list, index) is ViewCell cell))
                return string.Empty;
            return string.Join(" | ", Elements(cell.View).OfType<Label>()
                .Where(label => !string.IsNullOrWhiteSpace(label.Text)).Select(label => label.Text.Trim()));
        }

        IEnumerable<Element> Elements(Element root)
        {
            yield return root;
            foreach (var child in ((IElementController)root).LogicalChildren)
                foreach (var element in Elements(child))
                    yield return element;
        }

        void Find<T>(string name, Action<T> action, bool withMenu = false) where T : Element
        {
            var roots = new List<Element> { Shown };
            if (withMenu)
                roots.Add(((MasterDetailPage)app.MainPage).Master);
            var found = roots.SelectMany(Elements).OfType<T>().FirstOrDefault(e => e.StyleId == name
                && (!(e is VisualElement v) || v.IsVisible));
            if (found == null)
                output.WriteLine($"[phone] no {typeof(T).Name} {name} on the screen");
            else
                action(found);
        }

        void Type(string name, string text)
        {
            Find<InputView>(name, input =>
            {
                // Sets the whole text in one assignment, so TextChanged fires once. Typing on
                // Android changes the text key by key and raises TextChanged for each change.
                if (input.IsEnabled)
                    input.Text = text;
                else
                    output.WriteLine($"[phone] {name} is disabled");
            });
        }

        void Focus(string name)
        {
            Find<VisualElement>(name, element =>
            {
                if (focused != null && focused != element)
                    focused.SetValue(VisualElement.IsFocusedPropertyKey, false);
                focused = element;
                element.SetValue(VisualElement.IsFocusedPropertyKey, true);
            });
        }

        void Tap(string name)
        {
            var page = Shown;
            var item = page.ToolbarItems.FirstOrDefault(t => t.Text == name || t.StyleId == name);
            if (item != null)
            {
                ((IMenuItemController)item).Activate();
                return;
            }
            // Calls only SendClicked, so Pressed and Released never fire. A finger tap on Android
            // raises Pressed and Released before Clicked.
            var button = Elements(page).OfType<Button>().FirstOrDefault(b => (b.StyleId == name || b.Text == name) && b.IsVisible);
            if (button == null)
                output.WriteLine($"[phone] no button {name} on the screen");
            else if (!button.IsEnabled)
                output.WriteLine($"[phone] {name} is disabled");
            else
                button.SendClicked();
        }

        void Pick(string name, int index)
        {
            Find<ListView>(name, list =>
            {
                var rows = Rows(list);
                if (index < 0 || index >= rows.Count)
                    output.WriteLine($"[phone] {name} has no row {index}");
                else
                    list.SelectedItem = rows[index];
            }, true);
        }

        /// <summary>Each row comes into view in turn, going down, and leaves it again.</summary>
        void Scroll(string name)
        {
            ListView list = null;
            var count = 0;
            loop.Invoke(() => Find<ListView>(name, l => { list = l; count = Rows(l).Count; }));
            loop.RunUntilQuiet(QuietLimit);
            for (var i = 0; i < count; i++)
            {
                var index = i;
                loop.Invoke(() =>
                {
                    if (list is LorvoNia.Views.MyListView my)
                        my.LastScrollDirection = "Going down!";
                    list.SendCellAppearing(Cell(list, index));
                });
                loop.RunUntilQuiet(QuietLimit);
                loop.Invoke(() => list.SendCellDisappearing(Cell(list, index)));
                loop.RunUntilQuiet(QuietLimit);
            }
        }

        /// <summary>
        /// Never calls SendBackButtonPressed, so a page's OnBackButtonPressed override is never
        /// consulted, unlike the Android back button. With no popup and a stack depth of one,
        /// nothing happens, where Android would by default leave the app.
        /// </summary>
        async void Back()
        {
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (popup != null)
                await PopupNavigation.Instance.RemovePageAsync(popup);
            else if (app.MainPage is MasterDetailPage root && root.Detail is NavigationPage navigation && navigation.StackDepth > 1)
                await navigation.PopAsync();
        }
    }
}
