/*
 * Loads categories from the Watchflix client into Items. A true or null parameter starts over at
 * page 1 and clears the list. False advances the page unless an empty page already marked the list
 * Completed. Only categories with a positive Count are kept, and a clean load without search text
 * is cached through Save. Errors go to App Center.
 */
using System;
using Zalranix.Watchflix.Shared.Models.Dtos;
using Zalranix.Watchflix.Shared.ServiceClient.Abstraction;
using FFImageLoading.Work;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace Zalranix.Watchflix.Client.Xam.ViewModels
{
  public class CategoriesViewModel : BaseCollectionViewModel<CategoryDto>
  {
    private CategoryDto selectedItem;
    private readonly IWatchflixClient client = DependencyService.Resolve<IWatchflixClient>();
    private string searchText;
    public CategoriesViewModel()
    {
    }

    public CategoryDto SelectedItem
    {
      get => selectedItem;
      set => SetProperty(ref selectedItem, value);
    }

    public string SearchText
    {
      get => searchText;
      set => SetProperty(ref searchText, value);
    }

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
          else
          {
            // Returning here still runs the finally block, which resets both flags.
            if (Completed) return;
            Page++;
            IsBusy = true;
          }

          var searchFilter = new SearchFilterDto {Search = SearchText};
          var result = await client.GetCategoriesAsync(searchFilter);
          if (result.Success)
          {
            if (clean)
            {
              // A list without change notifications is replaced so bound views see the new items;
              // an observable one is cleared in place.
              if (!(Items is System.Collections.Specialized.INotifyCollectionChanged))
              {
                Items = new System.Collections.ObjectModel.ObservableCollection<CategoryDto>();
              }
              else Items.Clear();
            }

            foreach (var value in result.Data)
            {
              // Empty categories are skipped, so a page can add fewer items than it returned.
              if (value.Count > 0) 
              {
                Items.Add(value);
              }
            }

            if (clean && string.IsNullOrEmpty(SearchText))
            {
              Save();
            }

            // An empty page ends paging, so later false requests return early.
            Completed = result.Data?.Count == 0;
          }
        }
      }
      catch (Exception e)
      {
        Crashes.TrackError(e);
      }
      finally
      {
        // Runs on every path, including early return and failure, so the command can run again.
        IsRefreshing = false;
        IsBusy = false;
      }
    }
  }
}
