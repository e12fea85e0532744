// Stand-in for a phone's screen: prints the visible page as text, numbering list items and
// toolbar items so commands can name them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Plugin.InputKit.Shared.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Zalranix.Watchflix.Client.Xam;
using Zalranix.Watchflix.Client.Xam.Controls;

namespace Watchflix.Device
{
    public partial class ConsoleDevice
    {
        readonly List<Action> taps = new List<Action>();

        string Render(Page page)
        {
            taps.Clear();
            var text = new StringBuilder();
            var section = Shell.CurrentItem.CurrentItem;
            text.AppendLine("== " + string.Join(" | ", Shell.CurrentItem.Items.Select(t => t == section ? "[" + t.Title + "]" : t.Title))
                + (FullScreen ? " == FULL SCREEN" : "") + " ==");
            text.AppendLine("Title: " + page.Title);
            text.AppendLine("Theme: " + App.GetTheme() + ", background " + page.BackgroundColor.ToHex());
            for (var i = 0; i < page.ToolbarItems.Count; i++)
                text.AppendLine("Toolbar " + (i + 1) + ": " + page.ToolbarItems[i].Text);
            foreach (var note in notes)
                text.AppendLine("* " + note);
            text.AppendLine("--");
            Walk(page, text);
            if (alert != null)
                text.AppendLine("ALERT " + alert.Title + ": " + alert.Message + (alert.Accept != null ? "  [1] " + alert.Accept + "  [2] " + alert.Cancel : "  [" + alert.Cancel + "]"));
            return text.ToString().TrimEnd();
        }

        void Walk(Element element, StringBuilder text)
        {
            // A hidden WebView is still printed and marked hidden, though a phone's screen shows
            // nothing for it.
            if (element is VisualElement visual && !visual.IsVisible && !(element is WebView))
                return;
            switch (element)
            {
                case WebView webView:
                    webUrls.TryGetValue(webView, out var url);
                    text.AppendLine("web page: " + url + (webView.IsVisible ? " (shown)" : " (hidden)"));
                    return;
                case SelectionView selection:
                    text.AppendLine("Sources: " + string.Join("  ", (selection.ItemsSource ?? new object[0]).Cast<object>()
                        .Select((s, i) => (i + 1) + (Equals(s, selection.SelectedItem) ? ".(x) " : ".( ) ") + s)));
                    return;
                case SearchBar bar:
                    text.AppendLine("Search: [" + bar.Text + "]");
                    return;
                case ListView list:
                    foreach (var cell in ((ITemplatedItemsView<Cell>)list).TemplatedItems.ToList())
                        Item(((ViewCell)cell).View, text);
                    if (list.IsRefreshing) text.AppendLine("(refreshing)");
                    Walk(list.Footer as Element, text);
                    return;
                case CollectionView collection:
                    var items = (collection.ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
                    foreach (var item in items)
                    {
                        var view = (View)collection.ItemTemplate.CreateContent();
                        view.Parent = collection;
                        view.BindingContext = item;
                        Item(view, text);
                    }
                    if (items.Count == 0) Walk(collection.EmptyView as Element, text);
                    Walk(collection.Footer as Element, text);
                    return;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning) text.AppendLine("(busy)");
                    return;
                case Label label:
                    if (!string.IsNullOrEmpty(label.Text)) text.AppendLine(label.Text);
                    return;
                case Image image:
                    text.AppendLine("image: " + Source(image.Source));
                    return;
                case IconView icon:
                    text.AppendLine("icon: " + Source(icon.Source));
                    return;
                // An ad view prints only a placeholder here, whereas a phone loads and shows an
                // ad.
                case AdControlView _:
                    text.AppendLine("[ad]");
                    return;
            }
            foreach (var child in ((IElementController)element)?.LogicalChildren ?? Enumerable.Empty<Element>())
                Walk(child, text);
        }

        // A list item is each view that takes a tap; a row without one is one item.
        void Item(View view, StringBuilder text)
        {
            var tappable = Find<View>(view).Where(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any()).ToList();
            foreach (var item in tappable.Count > 0 ? tappable : new List<View> { view })
            {
                var parts = new StringBuilder();
                Walk(item, parts);
                taps.Add(() => item.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault()?.SendTapped(item));
                text.AppendLine(taps.Count + ". " + string.Join(" | ", parts.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim())));
            }
        }

        static string Source(ImageSource source) =>
            (source as UriImageSource)?.Uri?.ToString() ?? (source as FileImageSource)?.File;
    }
}
