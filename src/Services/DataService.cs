using System.Threading.Tasks;
using EvriDor.ArtistGrid.Models;
using SQLite;

namespace EvriDor.ArtistGrid.Services
{
    /// <summary>
    /// Saves records in the app's local database, the one MasterDataStore opens.
    /// </summary>
    public static class DataService
    {
        public static async Task AddOrUpdateRecordAsync(BaseModelSQLite record)
        {
            var database = new SQLiteAsyncConnection(MasterDataStore.DatabasePath, storeDateTimeAsTicks: true);
            await database.CreateTableAsync(record.GetType());
            await database.InsertOrReplaceAsync(record);
        }
    }
}
