/*
 * Replaces the paged watches refresh with one fetch of the first 15 featured watches, filtered by
 * the inherited search text. Any parameter is ignored. On success the list is cleared or replaced,
 * and on failure it is left as it was. Errors go to App Center and IsBusy is reset in finally.
 */
using System;
using Zalranix.Watchflix.Client.Xam.Views;
using Zalranix.Watchflix.Shared.Models.Dtos;
using Zalranix.Watchflix.Shared.ServiceClient.Abstraction;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace Zalranix.Watchflix.Client.Xam.ViewModels
{
  public class FeaturedWatchesViewModel : WatchesViewModel
  {
    /// <summary>
    /// Resolved separately from the inherited Client property.
    /// </summary>
    IWatchflixClient client = DependencyService.Resolve<IWatchflixClient>();
    public FeaturedWatchesViewModel()
    {
    }

    public override async void RefreshAsync(object param = null)
    {
      try
      {
        IsBusy = true;

        var featuredWatchesResult = await client.GetFeaturedWatchesAsync(new FeaturedWatchFilterDto { Page = 1, PerPage = 15, Search = SearchText });
        if (featuredWatchesResult.Success)
        {
          if (!(Items is System.Collections.Specialized.INotifyCollectionChanged))
          {
            Items = new System.Collections.ObjectModel.ObservableCollection<WatchDto>();
          }
          else Items.Clear();

          foreach (var item in featuredWatchesResult.Data)
          {
            Items.Add(item);
          }
        }
      }
      catch (Exception e)
      {
        Crashes.TrackError(e);
      }
      finally
      {
        IsBusy = false;
      }
    }
  }
}
