/*
 * Persists GridPhoto records in a SQLite file in local application data through one async
 * connection. It raises PreviousArtWorkCollectionUpdated after each add or update, and after
 * deleting a record that existed, so listeners can reload. Deleting a row also asks the image file
 * manager to remove that artwork's image files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EvriDor.ArtistGrid.Models;
using SQLite;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace EvriDor.ArtistGrid.Services
{
    public class MasterDataStore : IDataStore<GridPhoto>
    {
        public event IDataStore<GridPhoto>.PreviousArtWorkCollectionUpdatedHandler PreviousArtWorkCollectionUpdated;

        readonly SQLiteAsyncConnection _DatabaseHandle;

        /// <summary>
        /// The app's local database file.
        /// </summary>
        internal static string DatabasePath => Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "ArtWorkDB.db3");

        public MasterDataStore()
        {
            _DatabaseHandle = new SQLiteAsyncConnection(DatabasePath, storeDateTimeAsTicks: true);
            // Blocks the constructor until the table exists, so no query can run against a missing
            // table.
            _DatabaseHandle.CreateTableAsync<GridPhoto>().Wait();
        }

        public async Task<int> AddItemAsync(GridPhoto item)
        {
            var rowCount = await _DatabaseHandle.InsertAsync(item);
            NotifyArtWorkCollectionUpdated();
            return rowCount;
        }

        public async Task<int> UpdateItemAsync(GridPhoto item)
        {
            // Refreshing the timestamp moves the edited artwork to the top of GetItemsAsync's
            // newest-first list.
            item.LastModified = DateTime.Now;
            var rowCount = await _DatabaseHandle.UpdateAsync(item);
            NotifyArtWorkCollectionUpdated();
            return rowCount;
        }

        public async Task<int> DeleteItemAsync(string id)
        {
            int result = 0;
            // The record is loaded before deletion so its image path is still known once the row
            // is gone. An unknown Id returns 0 without notifying.
            var gridPhoto = await GetItemAsync(id);
            if (gridPhoto != null)
            {
                result = await _DatabaseHandle.DeleteAsync<GridPhoto>(id);
                // Files are removed only when a row was actually deleted, but listeners are
                // notified in either case.
                if(result != 0)
                {
                    //delete image also
                    IImageFileManager imgFileManager = DependencyService.Get<IImageFileManager>();
                    if (imgFileManager != null)
                    {
                        imgFileManager.DeleteImageFiles(gridPhoto);
                    }
                }
                NotifyArtWorkCollectionUpdated();
            }

            return result;
        }

        public Task<GridPhoto> GetItemAsync(string id)
        {
            return _DatabaseHandle.Table<GridPhoto>().Where(i => i.Id == id).FirstOrDefaultAsync();
        }

        public Task<List<GridPhoto>> GetItemsAsync(bool forceRefresh = false)
        {
            // Results are sorted newest LastModified first.
            return _DatabaseHandle.Table<GridPhoto>().OrderByDescending(gp => gp.LastModified).ToListAsync();
        }

        private void NotifyArtWorkCollectionUpdated()
        {
            if(PreviousArtWorkCollectionUpdated != null)
            {
                PreviousArtWorkCollectionUpdated();
            }
        }
    }
}
