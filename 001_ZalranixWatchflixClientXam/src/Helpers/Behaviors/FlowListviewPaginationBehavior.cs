/*
 * Asks a FlowListView's refresh command for the next page when an item near the end of its items
 * source appears. Attaching subscribes to ItemAppearing and detaching unsubscribes. The count
 * check runs on a worker thread, and the command is then invoked back on the main thread.
 */
using Xamarin.Forms;
using System.Threading.Tasks;
using DLToolkit.Forms.Controls;
using Xamarin.Forms.Internals;

namespace Zalranix.Watchflix.Client.Xam.Helpers.Behaviors
{
  public class FlowListviewPaginationBehavior : Behavior<FlowListView>
  {
    /// <summary>
    /// How many items from the end start loading; 1 means only the last item does.
    /// </summary>
    public int Threshold { get; set; } = 1;

    protected override void OnAttachedTo(FlowListView bindable)
    {
      bindable.ItemAppearing += Bindable_ItemAppearing;
    }

    private async void Bindable_ItemAppearing(object sender, ItemVisibilityEventArgs e)
    {
      if (sender is FlowListView listView)
      {
        // Lists without a refresh command are ignored, as there is nothing to call.
        if (listView.RefreshCommand == null)
          return;

        await Task.Run(() =>
        {
          // Count is found by reflection, so any collection type exposing a public Count property
          // works.
          object itemSource = listView.GetValue(FlowListView.ItemsSourceProperty);
          int listViewCount = (int)itemSource.GetType().GetProperty("Count").GetValue(itemSource);
          // With 20 items and Threshold 3 the bound is 17, so indices 17 to 19 trigger. The clamp
          // keeps the bound at 0 when Threshold exceeds the count.
          if (e.ItemIndex >= (listViewCount - Threshold).Clamp(0, listViewCount))
          {
            // False requests the next page instead of a clean refresh; the command runs on the
            // main thread, as it updates bound properties and the list.
            Device.BeginInvokeOnMainThread(() =>
            {
              if (listView.RefreshCommand.CanExecute(false))
                listView.RefreshCommand.Execute(false);
            });
          }
        });
      }
    }
    protected override void OnDetachingFrom(FlowListView bindable)
    {
      // The list holds the handler and with it this behavior until it is removed here.
      bindable.ItemAppearing -= Bindable_ItemAppearing;
      base.OnDetachingFrom(bindable);
    }
  }
}
