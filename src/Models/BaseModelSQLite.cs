namespace EvriDor.ArtistGrid.Models
{
    /// <summary>
    /// A record kept in the local SQLite database; DataService stores it in the table of its type.
    /// </summary>
    public abstract class BaseModelSQLite
    {
    }
}
