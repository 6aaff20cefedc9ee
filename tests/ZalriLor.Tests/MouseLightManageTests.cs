/*
 * Runs MouseLightManage against a fresh database from TempDatabase. Loading the names replaces the
 * collection's stale item with the single seeded preset. CreateName numbers a prefix from its
 * first free suffix, so renaming the preset to game1 makes the next name game2. Deleting the last
 * preset restarts the default numbering at 1.
 */
using System.Collections.ObjectModel;
using ZalriLor.MouseFModule;
using Xunit;

namespace ZalriLor.Tests
{
    public class MouseLightManageTests : TempDatabase
    {
        [Fact]
        public void PresetNamesRenameAndDelete()
        {
            ObservableCollection<EmpPloychrome> names = new ObservableCollection<EmpPloychrome> { new EmpPloychrome { Name = "stale" } };
            MouseLightManage.GetPloyChromeNames(ref names);
            Assert.Equal("灯效1", Assert.Single(names).Name);
            Assert.Equal("灯效2", MouseLightManage.CreateName(""));
            Assert.Equal("game1", MouseLightManage.CreateName("game"));
            Assert.True(MouseLightManage.UpdatePloyChromeName(names[0].EmpID, "game1"));
            Assert.Equal("game2", MouseLightManage.CreateName("game"));
            Assert.False(MouseLightManage.UpdatePloyChromeName(99, "x"));
            Assert.True(MouseLightManage.DeletePloychrome(names[0].EmpID));
            MouseLightManage.GetPloyChromeNames(ref names);
            Assert.Empty(names);
            Assert.Equal("灯效1", MouseLightManage.CreateName(""));
        }
    }
}
