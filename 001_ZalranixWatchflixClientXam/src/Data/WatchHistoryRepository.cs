/*
 * Keeps watch history as one JSON array under a single Preferences key, newest first. Adding reads
 * the whole list, inserts the stamped item at the front, writes the whole array back and only then
 * raises Added. The DTO overload converts the item and delegates. Failures are reported to App
 * Center and become a false result, and reading deserializes on a worker thread, with an absent
 * key giving an empty list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Zalranix.Watchflix.Client.Xam.Models;
using Zalranix.Watchflix.Client.Xam.Services;
using Zalranix.Watchflix.Shared.Models.Dtos;
using Zalranix.Watchflix.Shared.Models.Helpers;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace Zalranix.Watchflix.Client.Xam.Data
{
  public class WatchHistoryRepository : IWatchHistoryRepository
  {
    public event EventHandler<WatchHistory> Added;
    /// <summary>
    /// Evaluates to "WatchHistory".
    /// </summary>
    public const string KEY = nameof(WatchHistory);
    public async Task<bool> AddItemAsync(WatchHistory item)
    {
      try
      {
        // Replaces the time set by the constructor, so the stored time is the moment of adding.
        item.CreatedAt = DateTime.UtcNow;
        var items = await GetItemsAsync();
        items.Insert(0, item);
        Preferences.Set(KEY, JsonConvert.SerializeObject(items));
        Added?.Invoke(this, item);
        return true;
      }
      catch (Exception e)
      {
        Crashes.TrackError(e);
        return false;
      }
    }

    public async Task<bool> AddItemAsync(WatchDto item)
    {
      try
      {
        return await AddItemAsync(item.ConvertTo<WatchHistory>());
      }
      catch (Exception e)
      {
        Crashes.TrackError(e);
        return false;
      }
    }

    public Task ClearAsync() 
    {
      Preferences.Remove(KEY);
      return Task.CompletedTask;
    }

    public async Task<IList<WatchHistory>> GetItemsAsync()
    {
      return await Task.Run(() =>
      {
        return JsonConvert.DeserializeObject<IList<WatchHistory>>(Preferences.Get(KEY, "[]"));
      });
    }
  }
}
