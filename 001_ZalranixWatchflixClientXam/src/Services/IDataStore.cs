/*
 * Generic async contract for adding, updating, deleting, fetching by string id and listing items
 * of one type.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Zalranix.Watchflix.Client.Xam.Services
{
  public interface IDataStore<T>
  {
    Task<bool> AddItemAsync(T item);
    Task<bool> UpdateItemAsync(T item);
    Task<bool> DeleteItemAsync(string id);
    Task<T> GetItemAsync(string id);
    Task<IList<T>> GetItemsAsync(bool forceRefresh = false);
  }
}
