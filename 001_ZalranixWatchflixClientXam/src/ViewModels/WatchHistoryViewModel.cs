/*
 * Shows the locally stored watch history. Refresh reloads the whole list from the repository, and
 * the repository's Added event puts each newly recorded entry at the top. ClearCommand asks the
 * user to confirm, then empties both storage and the list. Errors go to App Center, and IsBusy is
 * reset in finally.
 */
using System;
using System.Windows.Input;
using Zalranix.Watchflix.Client.Xam.Models;
using Zalranix.Watchflix.Client.Xam.Services;
using Zalranix.Watchflix.Shared.Globalization.Resources;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace Zalranix.Watchflix.Client.Xam.ViewModels
{
  public class WatchHistoryViewModel : BaseCollectionViewModel<WatchHistory>
  {
    private IWatchHistoryRepository repository = DependencyService.Resolve<IWatchHistoryRepository>();
    public WatchHistoryViewModel()
    {
      // Subscribing makes the repository hold a reference to this view model for as long as the
      // handler stays attached.
      repository.Added += Repository_Added;
      ClearCommand = new Command(ClearAllHistory);
    }

    public ICommand ClearCommand{ get; set; }

    private void Repository_Added(object sender, WatchHistory e)
    {
      // Index 0 matches the repository's newest-first order.
      Items?.Insert(0, e);
    }

    public override async void RefreshAsync(object param = null)
    {
      DidInitialized = true;
      try
      {
        IsBusy = true;

        var result = await repository.GetItemsAsync();
        if (Items == null)
        {
          // Items can be null only if it was set to null, since the base initializes it.
          Items = new System.Collections.ObjectModel.ObservableCollection<WatchHistory>(result);
        }
        else
        {
          Items.Clear();
          foreach (var item in result)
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

    private async void ClearAllHistory(object parameter)
    {
      try
      {
        IsBusy = true;
        
        // The dialog has no title and returns true only when the Clear button is chosen.
        bool answer = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(null, Texts.DialogClearHistory, Texts.Clear, Texts.Cancel);
        if( answer == true)
        {
          // Storage is cleared first, so if that throws, the list keeps its items.
          await repository.ClearAsync();
          Items.Clear();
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
