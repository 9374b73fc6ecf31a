/*
 * Declares an asynchronous store contract for items of type T, keyed by string ids, plus a
 * parameterless event for notifying subscribers of collection changes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EvriDor.ArtistGrid.Services
{
    // Generic interface to handle DB/table storage operations
    public interface IDataStore<T>
    {
        Task<int> AddItemAsync(T item);
        Task<int> UpdateItemAsync(T item);
        Task<int> DeleteItemAsync(string id);
        Task<T> GetItemAsync(string id);
        Task<List<T>> GetItemsAsync(bool forceRefresh = false);

        event PreviousArtWorkCollectionUpdatedHandler PreviousArtWorkCollectionUpdated;
        /// <summary>
        /// Handlers return Task, so whoever raises the event can await them.
        /// </summary>
        delegate Task PreviousArtWorkCollectionUpdatedHandler();
    }
}
