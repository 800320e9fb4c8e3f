/*
 * Exercises the global FormatList through its static add, find, remove and clear calls, using
 * test-only group and item names so entries from the program's own list are not touched. Each test
 * adds entries through the Add helper and clears its group in finally. The FindSymbol test also
 * removes its Local entry, since only the test groups are cleared.
 */
using Alravio;
using Xunit;

namespace AlraVio.Tests
{
    /// <summary>
    /// FormatList's list rules. The list is global and may hold the program's FormatList.xml, so
    /// the tests use names of their own and remove them again.
    /// </summary>
    public class FormatListTests
    {
        /// <summary>
        /// Fixes every other AddFormat argument, so the tests differ only in group, name, enabled
        /// flag and places; the node that the list holds for that name is returned for inspection.
        /// </summary>
        static FormatNode Add(string group, string name, bool enabled, int places)
        {
            return FormatList.AddFormat(group, name, "test", enabled, DisplayMode.Fix, DisplaySubMode.Nil,
                places, "", "", Prefix.AutoPrefix, Prefix.Nil);
        }

        [Fact]
        public void AddedFormatIsFoundByGroupAndName()
        {
            try
            {
                Add("TestGroupA", "zq1", true, 3);
                FormatNode fn = FormatList.FindItem("TestGroupA", "zq1");
                Assert.NotNull(fn);
                Assert.Equal(3, fn.places);
                Assert.Equal("TestGroupA", fn.groupName);
                Assert.Null(FormatList.FindItem("TestGroupA", "zq2"));
                Assert.Null(FormatList.FindItem("NoSuchGroup", "zq1"));
            }
            finally
            {
                FormatList.ClearFormatList("TestGroupA");
            }
        }

        [Fact]
        public void AddingAnExistingNameOverwritesIt()
        {
            try
            {
                FormatNode first = Add("TestGroupB", "zq1", true, 3);
                FormatNode second = Add("TestGroupB", "zq1", true, 5);
                // Adding a name that already exists returns the existing node with its places
                // overwritten, so the group still holds a single item.
                Assert.Same(first, second);
                Assert.Equal(5, first.places);
                Assert.Single(FormatList.GetItemsList("TestGroupB"));
            }
            finally
            {
                FormatList.ClearFormatList("TestGroupB");
            }
        }

        [Fact]
        public void FindSymbolPrefersLocalAndSkipsDisabledItems()
        {
            try
            {
                Add("TestGroupC", "zq3", true, 3);
                Add("Local", "zq3", true, 7);
                // Local wins while it holds the name: 7 comes from Local, then 3 from TestGroupC
                // once the Local item is removed.
                Assert.Equal(7, FormatList.FindSymbol("zq3").places);

                FormatList.RemoveNode("Local", "zq3");
                Assert.Equal(3, FormatList.FindSymbol("zq3").places);

                Add("TestGroupC", "zq4", false, 3);
                // A disabled item is not returned, even though it is the only one with that name.
                Assert.Null(FormatList.FindSymbol("zq4"));
            }
            finally
            {
                // On the normal path this name was already removed above, so the test also relies
                // on RemoveNode accepting a missing name without throwing.
                FormatList.RemoveNode("Local", "zq3");
                FormatList.ClearFormatList("TestGroupC");
            }
        }

        [Fact]
        public void RemoveNodeKeepsTheOtherItemsInOrder()
        {
            try
            {
                Add("TestGroupD", "zq1", true, 1);
                Add("TestGroupD", "zq2", true, 2);
                Add("TestGroupD", "zq3", true, 3);
                FormatList.RemoveNode("TestGroupD", "zq2");
                Assert.Equal(new[] { "zq1", "zq3" }, FormatList.GetItemsNameList("TestGroupD"));

                FormatList.RemoveNode("TestGroupD", "zq3");
                Add("TestGroupD", "zq4", true, 4);
                // zq4 comes after zq1, so a new item goes to the end of its group even after
                // removals.
                Assert.Equal(new[] { "zq1", "zq4" }, FormatList.GetItemsNameList("TestGroupD"));
            }
            finally
            {
                FormatList.ClearFormatList("TestGroupD");
            }
        }

        [Fact]
        public void PackedIdFindsGroupAndItem()
        {
            try
            {
                Add("TestGroupE", "zq1", true, 1);
                FormatNode item = Add("TestGroupE", "zq2", true, 2);
                // The quantities table numbers the groups like this and tags each row with the
                // group bits ORed with the item's index.
                var groups = FormatList.GetGroupList();
                for (int i = 0; i < groups.Count; i++)
                {
                    // Each group's position is shifted into the upper 16 bits, for example the
                    // third group becomes 0x20000, which leaves the low 16 bits for the item
                    // index.
                    groups[i].index = i << 16;
                }
                FormatNode group = item.groupNode;
                // With a group index of 0x20000 and an item index of 1 the id is 0x20001, and the
                // two Find calls must split it back into the group and the item.
                int id = group.index | item.index;

                Assert.Same(group, FormatList.FindGroupIndex(id));
                Assert.Same(item, FormatList.FindItemIndex(id));
            }
            finally
            {
                FormatList.ClearFormatList("TestGroupE");
            }
        }
    }
}
