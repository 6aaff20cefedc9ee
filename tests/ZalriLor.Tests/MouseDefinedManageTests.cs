/*
 * Checks the key-name tables of MouseDefinedManage. Names map to device codes with exact-case
 * matching, and modifier names in a combo are OR-ed together, so adding Shift turns 0x05 into
 * 0x07. Ids map back to names, with "" for an unknown id. The assembly attribute here turns off
 * parallel runs for all test classes, which share static device state and the current directory.
 */
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZalriLor.Tests
{
    public class MouseDefinedManageTests
    {
        [Fact]
        public void KeyNamesModifiersAndDeviceCodes()
        {
            Assert.Equal(0x29, MouseDefinedManage.getNormalData("Esc"));
            Assert.Equal(0x3E, MouseDefinedManage.getNormalData("F5"));
            Assert.Equal(0x00, MouseDefinedManage.getNormalData("esc"));
            Assert.Equal(0x29, MouseDefinedManage.getNormalData("Esc", new System.Collections.Generic.Dictionary<int, string> { { 13, "Esc" } }));
            Assert.Equal(0x05, MouseDefinedManage.getModifyData("Ctrl+Alt+Del"));
            Assert.Equal(0x07, MouseDefinedManage.getModifyData("Ctrl+Shift+Alt+A"));
            Assert.Equal(0x00, MouseDefinedManage.getModifyData("A"));
            Assert.Equal("Esc", MouseDefinedManage.getKeyName(13));
            Assert.Equal("F1", MouseDefinedManage.getKeyName(0x5A));
            Assert.Equal("", MouseDefinedManage.getKeyName(0xFFFF));
        }
    }
}
