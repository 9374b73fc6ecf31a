/*
 * Holds one artwork's settings as a SQLite row keyed by a string Id: the source image path and
 * size, grid line thicknesses, colors stored as hex strings, label and inner-grid toggles, grid
 * dimensions and a modification time. Each construction takes the next number from a persisted
 * preference counter as its Id. Creating an instance therefore advances the counter even if the
 * instance is never saved.
 */
using System;
using SQLite;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace EvriDor.ArtistGrid.Models
{
    public class GridPhoto : BaseModelSQLite
    {
        const string NEXT_FILE_ID_PREF_KEY = "next_file_id";

        [PrimaryKey]
        public string Id { get; set; }
        public string ImageFilePath { get; set; }
        public double ImageHeight { get; set; }
        public double ImageWidth { get; set; }
        public int OuterGridLineThickness { get; set; }
        public int InnerGridLineThickness { get; set; }
        public string OuterGridColor { get; set; }
        public string InnerGridColor { get; set; }
        public string TextLabelColor { get; set; }
        public bool ShowInnerGrid { get; set; }
        public bool ShowTextLabels { get; set; }
        public int ColumnCount { get; set; }
        public int RowCount { get; set; }
        public DateTime LastModified { get; set; }


        public GridPhoto()
        {
            var currentId = 1;
            if (Preferences.ContainsKey(NEXT_FILE_ID_PREF_KEY))
            {
                currentId = Preferences.Get(NEXT_FILE_ID_PREF_KEY, currentId);
            }
            // The stored value is the next Id to hand out. On a fresh install, two constructions
            // in a row get Ids "1" and "2" and leave the counter at 3.
            Preferences.Set(NEXT_FILE_ID_PREF_KEY, currentId + 1);
            Id = currentId.ToString();
            
            LastModified = DateTime.Now;

            ColumnCount = 7;
            RowCount = 7;

            OuterGridLineThickness = 2;
            InnerGridLineThickness = 1;

            OuterGridColor = Color.LightGreen.ToHex();
            InnerGridColor = Color.Yellow.ToHex();
            TextLabelColor = Color.Red.ToHex();

            ShowInnerGrid = false;
            ShowTextLabels = true;
        }

        /// <summary>
        /// The export name embeds the Id; for example, Id "3" gives AG_Art_3.png.
        /// </summary>
        public static string GenerateOutputFileName(string id)
        {
            return String.Format("AG_Art_{0}.png", id);
        }
    }
}
