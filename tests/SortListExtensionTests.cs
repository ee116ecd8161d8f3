/*
 * Checks CustomSort and CustomSortDescending on a named string property and on comparable items.
 * Null and empty values go last in both directions, repeats are kept, and an unknown property name
 * leaves the list unchanged.
 */
using Swan.IPCAS.Server.Core.Utils;
using Xunit;

namespace Swan.IPCAS.Server.Core.Tests;

public class SortListExtensionTests
{
    private class Item
    {
        public string Name { get; set; }
    }

    private static List<Item> Items(params string[] names) => names.Select(n => new Item { Name = n }).ToList();

    [Fact]
    public void SortsByPropertyWithNullAndEmptyValuesLast()
    {
        // Eight items, with one null, one empty string and two pairs of repeats, so six non-empty
        // names come first and two empty values come last.
        var list = Items("c", "e", "d", "f", null, "", "d", "f");

        list.CustomSort("Name");
        Assert.Equal(new[] { "c", "d", "d", "e", "f", "f" }, list.Take(6).Select(i => i.Name));
        Assert.All(list.Skip(6), i => Assert.True(string.IsNullOrEmpty(i.Name)));

        list.CustomSortDescending("Name");
        Assert.Equal(new[] { "f", "f", "e", "d", "d", "c" }, list.Take(6).Select(i => i.Name));
        Assert.All(list.Skip(6), i => Assert.True(string.IsNullOrEmpty(i.Name)));
    }

    [Fact]
    public void SortsTwoItemsDescendingAndLeavesListAsItIsForAnUnknownField()
    {
        var list = Items("d", "e");

        // An unknown property name leaves the order as it is rather than throwing.
        list.CustomSort("Unknown");
        Assert.Equal(new[] { "d", "e" }, list.Select(i => i.Name));

        list.CustomSortDescending("Name");
        Assert.Equal(new[] { "e", "d" }, list.Select(i => i.Name));
    }

    [Fact]
    public void SortsComparableItemsWithRepeats()
    {
        var list = new List<int> { 5, 3, 9, 3, 1, 5, 0 };

        // Without a property name the items are compared directly, and repeated values stay side
        // by side.
        list.CustomSort();

        Assert.Equal(new[] { 0, 1, 3, 3, 5, 5, 9 }, list);
    }
}
