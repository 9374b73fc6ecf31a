using EvriDor.ArtistGrid.Services;
using Xunit;

namespace EvriDor.ArtistGrid.Tests
{
    public class ServiceRuleTests
    {
        [Theory]
        [InlineData(4000, 3000, 10, 8)]   // portrait: rows at the limit, ratio rounded to 1.3 first
        [InlineData(1500, 3000, 5, 10)]   // landscape: columns at the limit
        [InlineData(1000, 1000, 10, 10)]  // square falls to the landscape branch
        public void UtilityServiceSizesTheGridToTheImage(double height, double width, int rows, int columns)
        {
            new UtilityService().GetRowColForImageSize(height, width, 10, out var rowCount, out var colCount);

            Assert.Equal((rows, columns), (rowCount, colCount));
        }
    }
}
