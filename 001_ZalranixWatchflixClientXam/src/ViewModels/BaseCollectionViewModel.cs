/*
 * Base for pageable list view models. It holds an observable Items collection, paging state and a
 * RefreshCommand that subclasses drive by overriding RefreshAsync. Save and Load persist only
 * Items, as JSON in Preferences, under a key that CacheNamingRule builds from the runtime type
 * name. This replaces the savable-object storage of the base class.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Zalranix.Watchflix.Shared.Models.Dtos;
using Zalranix.Watchflix.Shared.ServiceClient.Helpers;
using Plugin.SavableObject.Shared;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Zalranix.Watchflix.Client.Xam.ViewModels
{
  public class BaseCollectionViewModel<TModel> : BaseViewModel, IRefreshable
  {
    private bool isRefreshing;
    private IList<TModel> items = new System.Collections.ObjectModel.ObservableCollection<TModel>();

    public BaseCollectionViewModel()
    {
      // The command can run only when neither IsRefreshing nor IsBusy is set; callers such as the
      // pagination behavior check this before executing.
      RefreshCommand = new Command(RefreshAsync, (x) => !IsRefreshing && !IsBusy);
    }

    public virtual IList<TModel> Items
    {
      get => items;
      set => SetProperty(ref items, value);
    }

    [SavableObject.IgnoreSave]
    public virtual bool IsRefreshing
    {
      get => isRefreshing;
      set => SetProperty(ref isRefreshing, value);
    }

    public virtual int Page { get; set; }

    [SavableObject.IgnoreSave]
    public virtual bool Completed { get; set; }

    [SavableObject.IgnoreSave]
    public ICommand RefreshCommand { get; set; }

    [SavableObject.IgnoreSave]
    public virtual bool DidInitialized { get; private protected set; }

    /// <summary>
    /// The default refresh only marks the model initialized and holds IsBusy for one second.
    /// </summary>
    public virtual async void RefreshAsync(object param = null)
    {
      IsBusy = true;
      DidInitialized = true;

      await System.Threading.Tasks.Task.Delay(1000);
      IsBusy = false;
    }

    private string GetKey()
    {
      // Subclasses can extend the key, for example with category and search text, so each
      // combination has its own cache.
      return CacheNamingRule.Invoke(GetType().Name);
    }

    public override void Save()
    {
      Preferences.Set(GetKey(), JsonExtensions.ToJson(Items, true));
    }

    public override void Load()
    {
      var data = Preferences.Get(GetKey(), string.Empty);
      if (!string.IsNullOrEmpty(data))
      {
        // Rebuilt as an ObservableCollection so later Add and Clear calls notify bound lists.
        var dataItems = JsonExtensions.FromJson<IList<TModel>>(data, true, true);
        Items = new System.Collections.ObjectModel.ObservableCollection<TModel>(dataItems);
      }
    }
  }
}
