/*
 * Checks that a shape point written with a dot decimal parses to the same pixel when the current
 * culture uses a comma decimal.
 */
using System.Globalization;
using Next.Net;
using ViewModel.Profiles;
using Xunit;

namespace beldeVan.Tests
{
    public class ProfileRecipeTests
    {
        [Fact]
        public void ShapePointIsReadTheSameUnderACommaCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                var point = XmlGenerator.NodeToShapePoint("12.5,50", new Surface(9, 5));

                Assert.Equal(1, point.X);
                Assert.Equal(2, point.Y);
            }
            finally
            {
                // Restores the culture even when an assertion fails, so later tests run under the
                // original culture.
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
