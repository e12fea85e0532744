/*
 * Contract for watch history storage: callers list stored WatchHistory entries, add one from a
 * WatchDto, or clear them all, and can subscribe to Added for new entries.
 */
using Zalranix.Watchflix.Client.Xam.Models;
using Zalranix.Watchflix.Shared.Models.Dtos;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Zalranix.Watchflix.Client.Xam.Services
{
    public interface IWatchHistoryRepository
    {
        event EventHandler<WatchHistory> Added;
        Task<IList<WatchHistory>> GetItemsAsync();

        Task<bool> AddItemAsync(WatchDto item);
        Task ClearAsync();
    }
}
