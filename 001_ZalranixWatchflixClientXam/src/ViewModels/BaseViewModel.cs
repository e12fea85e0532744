/*
 * Root view model. It raises change notifications through SetProperty, exposes busy and title
 * state, mirrors the device network state, and persists members through the SavableObject plugin.
 * CacheNamingRule turns the type name into a storage key, and subclasses replace it to keep
 * separate caches.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Plugin.SavableObject.Shared;
using Xamarin.Essentials;
using Xamarin.Forms;
using NetworkAccess = Xamarin.Essentials.NetworkAccess;

namespace Zalranix.Watchflix.Client.Xam.ViewModels
{
  public class BaseViewModel : BindableObject, ISavableObject
  {
    private bool isBusy;
    /// <summary>
    /// Identity by default, so the key is the bare type name.
    /// </summary>
    private protected Func<string, string> CacheNamingRule = (name) => name;
    private string title = string.Empty;

    public BaseViewModel()
    {
      // The handler holds the view model weakly and removes itself once the view model is gone,
      // so the static event keeps no view model alive.
      var model = new WeakReference<BaseViewModel>(this);
      EventHandler<ConnectivityChangedEventArgs> handler = null;
      handler = (s, e) =>
      {
        if (model.TryGetTarget(out var target)) target.OnConnectivityChanged();
        else Connectivity.ConnectivityChanged -= handler;
      };
      Connectivity.ConnectivityChanged += handler;
    }

    [SavableObject.IgnoreSave]
    public bool IsBusy
    {
      get => isBusy;
      set => SetProperty(ref isBusy, value);
    }

    [SavableObject.IgnoreSave]
    public string Title
    {
      get => title;
      set => SetProperty(ref title, value);
    }

    [SavableObject.IgnoreSave]
    public NetworkAccess NetworkAccess => Connectivity.NetworkAccess;

    [SavableObject.IgnoreSave]
    public bool HasInternetConnection => NetworkAccess == NetworkAccess.Internet;
    /// <summary>
    /// Both properties are computed rather than stored, so they are announced again for bindings to
    /// re-read; subclasses may override to react further.
    /// </summary>
    private protected virtual void OnConnectivityChanged()
    {
      OnPropertyChanged(nameof(NetworkAccess));
      OnPropertyChanged(nameof(HasInternetConnection));
    }

    /// <summary>
    /// Returns false and raises nothing when the new value equals the old by default equality.
    /// Otherwise it stores the value, runs onChanged before the notification, and returns true.
    /// </summary>
    protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "", Action onChanged = null)
    {
      if (EqualityComparer<T>.Default.Equals(backingStore, value))
        return false;

      backingStore = value;
      onChanged?.Invoke();

      OnPropertyChanged(propertyName);
      return true;
    }

    public virtual void Clear()
    {
      SavableObject.Clear(this, CacheNamingRule);
    }

    public virtual void Load()
    {
      SavableObject.Load(this, CacheNamingRule);
    }

    public virtual void Save()
    {
      SavableObject.Save(this, CacheNamingRule);
    }
  }
}
