using System;

namespace EvriDor.ArtistGrid.Services
{
    public class UtilityService : IUtilityService
    {
        /// <summary>
        /// The longer side gets rowColMaxLimit cells, and the other side is scaled by the
        /// height/width ratio, which is first rounded to one decimal. For example, height 3000,
        /// width 2000 and limit 10 give a ratio of 1.5, so 10 rows and round(6.67) = 7 columns.
        /// </summary>
        public void GetRowColForImageSize(double imageHeight, double imageWidth, int rowColMaxLimit, out int rowCount, out int colCount)
        {
            var imgRatio = Math.Round(imageHeight / imageWidth, 1);

            if (imgRatio > 1)
            {
                rowCount = rowColMaxLimit;
                colCount = (int)Math.Round(rowColMaxLimit / imgRatio);
            }
            else
            {
                rowCount = (int)Math.Round(imgRatio * rowColMaxLimit);
                colCount = rowColMaxLimit;
            }
        }
    }
}
