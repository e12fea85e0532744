/*
 * Checks two helpers: ConvertTo copies the matching members of a WatchDto into a new WatchHistory,
 * and ToInt32 parses text to an int. Null text gives 0, and text that is not a number or is beyond
 * the int range gives null.
 */
using Zalranix.Watchflix.Client.Xam.Helpers;
using Zalranix.Watchflix.Client.Xam.Models;
using Zalranix.Watchflix.Shared.Models.Dtos;
using Zalranix.Watchflix.Shared.Models.Helpers;

namespace Watchflix.Tests;

public class HelperTests
{
    [Fact]
    public void ConvertTo_MakesHistoryEntryFromWatchSkippingReadOnlyMembers()
    {
        var watch = new WatchDto { Id = 7, Title = "Glass Harbor", Sources = new[] { "//host/a" }, Categories = new[] { new CategoryDto(3, "Drama") } };
        var entry = watch.ConvertTo<WatchHistory>();
        Assert.Equal((7, "Glass Harbor", "Drama"), (entry.Id, entry.Title, entry.CategoriesSummary));
        // The same array instance is shared, not a copy of it.
        Assert.Same(watch.Sources, entry.Sources);
    }

    [Theory]
    [InlineData("12", 12)]
    [InlineData(null, 0)]
    [InlineData("twelve", null)]
    [InlineData("99999999999", null)]
    public void ToInt32_GivesNullForTextThatIsNoCategoryId(string? text, int? expected) =>
        Assert.Equal(expected, text.ToInt32());
}
