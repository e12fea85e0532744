/*
 * Pages watches from the Watchflix client, optionally by category and search text, and opens a
 * tapped watch. Construction wires the commands, takes the category and loads any cached list
 * under a key joining type name, CategoryId and SearchText. RefreshAsync with true or null
 * restarts at page 1 and replaces the list. False appends the next page of 18 unless an empty page
 * marked the list Completed. Clearing the search text triggers a clean refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Zalranix.Watchflix.Client.Xam.Services;
using Zalranix.Watchflix.Client.Xam.Views;
using Zalranix.Watchflix.Shared.Globalization.Resources;
using Zalranix.Watchflix.Shared.Models.Dtos;
using Zalranix.Watchflix.Shared.ServiceClient;
using Zalranix.Watchflix.Shared.ServiceClient.Abstraction;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.SavableObject.Shared;
using Xamarin.Forms;
using static Zalranix.Watchflix.Client.Xam.Helpers.ConversionExtensions;

namespace Zalranix.Watchflix.Client.Xam.ViewModels
{
  /// <summary>
  /// Shell sets CategoryId from the query after construction, so the constructor's Load used the
  /// key built before it was set.
  /// </summary>
  [QueryProperty("CategoryId", "CategoryId")]
  public class WatchesViewModel : BaseCollectionViewModel<WatchDto>
  {
    private string searchText;

    public WatchesViewModel() : this(null)
    { }

    public WatchesViewModel(string categoryId)
    {
      ItemTappedCommand = new Command<WatchDto>(ItemTapped);
      // Search always starts over at page 1 with the current SearchText.
      SearchCommand = new Command(() => { RefreshAsync(true); }, () => !IsBusy);
      CategoryId = categoryId;
      // Evaluated each time a key is built. For example, type "WatchesViewModel", category "5" and
      // search "cat" give "WatchesViewModel5cat", while null parts add nothing.
      CacheNamingRule = (name) => name + CategoryId + SearchText;
      // Load is virtual, so a subclass override runs here before that subclass's constructor body.
      Load();
    }

    [SavableObject.IgnoreSave]
    public IWatchflixClient Client { get; set; } = DependencyService.Resolve<IWatchflixClient>();

    [SavableObject.IgnoreSave]
    public ICommand ItemTappedCommand { get; set; }

    [SavableObject.IgnoreSave]
    public ICommand SearchCommand { get; set; }
    [SavableObject.IgnoreSave]
    public ICommand FilterCommand { get; set; }

    public string SearchText
    {
      get => searchText;
      // onChanged runs only on an actual change and before the notification, so emptying the text
      // refreshes once, not on every repeated empty set.
      set => SetProperty(ref searchText, value, onChanged: () =>
      {
        if (string.IsNullOrEmpty(value))
        {
          RefreshAsync(true);
        }
      });
    }

    public bool IgnoreCategories { get; set; } = true;

    public string CategoryId { get; set; }

    public override async void RefreshAsync(object param = null)
    {
      // A null parameter, as from a command invoked without one, means a clean refresh.
      if (param == null) param = true;
      DidInitialized = true;
      try
      {
        if (param is bool clean)
        {

          if (clean)
          {
            Page = 1;
            IsRefreshing = true;
            Completed = false;
          }
          else if (!Completed)
          {
            Page++;
            IsBusy = true;
            OnPropertyChanged(nameof(IsBusy));
          }
          else return;

          // CategoryId is parsed on each request: "12" gives 12, and text that fails conversion
          // gives null.
          var result = await Client.GetWatchesAsync(new WatchFilterDto(Page, 18) { CategoryId = CategoryId?.ToInt32() , Search = SearchText, IgnoreCategories = IgnoreCategories });
          IsRefreshing = false;
          IsBusy = false;
          if (result.Success)
          {
            if (clean)
            {
              // A list without change notifications is replaced so bound views see the new items;
              // an observable one is cleared in place.
              if (!(Items is System.Collections.Specialized.INotifyCollectionChanged))
              {
                Items = new System.Collections.ObjectModel.ObservableCollection<WatchDto>();
              }
              else Items.Clear();
            }

            foreach (var item in result.Data)
            {
              Items.Add(item);
            }

            // Only a clean load without a search is cached, under the key of type name plus
            // category.
            if (clean && string.IsNullOrEmpty(SearchText))
            {
              Save();
            }

            // An empty page ends paging, so later false requests return early.
            if (result.Data?.Count == 0) Completed = true;
          }
        }
      }
      catch (Exception e)
      {
        Crashes.TrackError(e);
      }
      finally
      {
        IsRefreshing = false;
        IsBusy = false;
      }
    }

    public async void ItemTapped(WatchDto parameter)
    {
      try
      {
        // Offline taps show an alert and stop before any ad, history entry or navigation.
        if (!HasInternetConnection)
        {
          await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(Texts.Error, Texts.NoInternet, "OK");
          return;
        }

        await ItemTappedAsync(parameter);
      }
      catch (Exception e)
      {
        Crashes.TrackError(e);
      }
    }

    /// <summary>
    /// Static, so it can be used without an instance. It shows an ad, starts the history write
    /// without awaiting it, opens the watch page modally, and then logs an analytics event with the
    /// title.
    /// </summary>
    public static async Task ItemTappedAsync(WatchDto parameter)
    {
      DependencyService.Get<IAdInterstitial>().ShowAd();
      DependencyService.Get<IWatchHistoryRepository>().AddItemAsync(parameter);
      await Shell.Current.Navigation.PushModalAsync(new WatchPage(parameter));
      Analytics.TrackEvent("Movie", new Dictionary<string, string> { { "Title", parameter.Title } });
    }
  }
}
