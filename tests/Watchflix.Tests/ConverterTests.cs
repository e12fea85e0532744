/*
 * Checks CollectionEmptyToBooleanConverter: a list gives true only when it has at least one item,
 * and a value that is not a collection gives true.
 */
using System.Globalization;
using Zalranix.Watchflix.Client.Xam.Helpers.Converters;

namespace Watchflix.Tests;

public class ConverterTests
{
    static object Convert(object value) =>
        new CollectionEmptyToBooleanConverter().Convert(value, typeof(bool), null, CultureInfo.InvariantCulture);

    [Theory]
    [InlineData(0, false)]
    [InlineData(1, true)]
    public void CollectionIsTrueOnlyWhenItHasAnItem(int count, bool expected) =>
        Assert.Equal(expected, Convert(Enumerable.Range(0, count).ToList()));

    [Fact]
    public void NonCollectionIsTrue() => Assert.Equal(true, Convert(42));
}
