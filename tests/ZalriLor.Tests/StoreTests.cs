/*
 * Checks the SQLite-backed stores on a fresh database from TempDatabase: the seeded rows, the
 * macro and hotkey tables with their id allocation, and the JSON form of Entity_MouseProfile.
 * Default profile and light values are stored as bytes holding JSON. Reading them therefore takes
 * DeSerializeDataToString followed by DeserializeJsonToObject. Macro and hotkey ids start at 1,
 * and a deleted id is reused before a higher one.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using ZalriLor.Model;
using Xunit;

namespace ZalriLor.Tests
{
    public class StoreTests : TempDatabase
    {
        [Fact]
        public void NewDatabaseHasItsSchemaAndSeeds()
        {
            // A new database comes with the LastValue row for PID 1 and ten ColorPickers rows.
            Assert.Single(SQLiteHelper.ExecuteDataTable("select * from LastValue where PID=1", null).Rows);
            Assert.Equal(10, SQLiteHelper.ExecuteDataTable("select * from ColorPickers", null).Rows.Count);
            DataTable def = SQLiteHelper.ExecuteDataTable("select Datas from DefaultMouseProfileValue where PID=1", null);
            Entity_MouseProfile profile = JsonHelper.DeserializeJsonToObject<Entity_MouseProfile>(
                JsonHelper.DeSerializeDataToString((byte[])def.Rows[0]["Datas"]));
            Assert.Equal(0xb0, profile.LeftBtn[0]);
            DefaultValue_MouseLight light = JsonHelper.DeserializeJsonToObject<DefaultValue_MouseLight>(
                JsonHelper.DeSerializeDataToString(DefaultManager.QueryMouseSLDefault()));
            Assert.Equal(1003, light.LightType);
            // UpdateData reports false when the statement matches no row, as here with the missing
            // PID 2.
            Assert.False(SQLiteHelper.UpdateData("update LastValue set PolyIndex=1 where PID=2"));
            Assert.True(SQLiteHelper.UpdateData("update LastValue set PolyIndex=1 where PID=1"));
        }

        [Fact]
        public void MacroIdsNamesAndDelete()
        {
            byte id = 0;
            Assert.True(MacroManage.CreateMarcoId("宏命令1", ref id, "rd_MarkDelay", 50));
            Assert.Equal(1, id);
            Assert.True(MacroManage.CreateMarcoId("宏命令2", ref id, "rd_NullDelay", 0));
            Assert.Equal(2, id);
            Assert.False(MacroManage.CreateMarcoId("宏命令1", ref id, "rd_MarkDelay", 50));
            Assert.Equal(2, MacroManage.GetMarcoId("宏命令2"));
            // Unlike UCXML, MacroManage answers -1 for an unknown name.
            Assert.Equal(-1, MacroManage.GetMarcoId("none"));
            Assert.Equal("宏命令1", MacroManage.GetMarcoName(1));
            Assert.True(MacroManage.IsExits("宏命令2"));
            Assert.True(MacroManage.SaveForDb(2, "rd_DefineDelay", 80));
            // SaveForDb only updates existing rows, so it fails for id 9, which has no row yet.
            Assert.False(MacroManage.SaveForDb(9, "rd_DefineDelay", 80));
            // An upload names the row of its id, new or not; SaveForDb then finds it.
            Assert.True(MacroManage.SaveName(9, "宏命令9"));
            Assert.True(MacroManage.SaveName(9, "fire"));
            Assert.Equal("fire", MacroManage.GetMarcoName(9));
            Assert.True(MacroManage.SaveForDb(9, "rd_DefineDelay", 80));
            // SQLite returns integers as 64-bit values, so the expected value is 80L.
            Assert.Equal(80L, MacroManage.GetMarcoNames().Rows.Cast<DataRow>().Single(r => r["name"].ToString() == "宏命令2")["delayTime"]);
            int mId = 0;
            Assert.True(MacroManage.DeleteMarco("宏命令1", ref mId));
            Assert.Equal(1, mId);
            Assert.False(MacroManage.IsExits("宏命令1"));
            Assert.True(MacroManage.CreateMarcoId("new", ref id, "rd_MarkDelay", 50));
            Assert.Equal(1, id);
            // The smallest positive id missing from 1, 2 and 4 is 3.
            Assert.Equal(3, MacroManage.AlloId(new System.Collections.Generic.List<int> { 1, 2, 4 }));

            ObservableCollection<EmpMarco> names = new ObservableCollection<EmpMarco>
            {
                new EmpMarco { Name = "宏命令1" }, new EmpMarco { Name = "宏命令3" }
            };
            // CreateName picks the first unused number after the default prefix: with 1 and 3
            // taken it gives 2, and an empty list gives 1.
            Assert.Equal("宏命令2", MacroManage.CreateName("", names));
            Assert.Equal("宏命令1", MacroManage.CreateName("", new ObservableCollection<EmpMarco>()));
        }

        [Fact]
        public void HotkeysAreCreatedReusedAndRead()
        {
            byte id = 0;
            Assert.False(HotkeyManage.IsExits(1));
            Assert.True(HotkeyManage.CreateHotkeyId(ref id, "copy", "Ctrl + C"));
            Assert.Equal(1, id);
            Assert.True(HotkeyManage.CreateHotkeyId(ref id, "paste", "Ctrl + V"));
            Assert.Equal(2, id);
            Assert.True(HotkeyManage.IsExits(2));
            Assert.True(HotkeyManage.SaveForDb(1, "cut", "Ctrl + X"));
            DataTable info = HotkeyManage.GetHotkeyIdInfo(1);
            Assert.Equal("cut", info.Rows[0]["HotkeyName"]);
            Assert.Equal("Ctrl + X", info.Rows[0]["HotkeyStr"]);
            // Deleting id 1 lets the next hotkey reuse it.
            SQLiteHelper.UpdateData("delete from HotkeyInfo where HotkeyId=1");
            Assert.True(HotkeyManage.CreateHotkeyId(ref id, "again", "Alt + A"));
            Assert.Equal(1, id);
            // With 1 and 2 taken, inserting 3 to 255 fills every nonzero id a byte can hold, so
            // creation fails and id stays 0.
            for (int i = 3; i <= 255; i++) SQLiteHelper.UpdateData("insert into HotkeyInfo(HotkeyId) values(" + i + ")");
            id = 0;
            Assert.False(HotkeyManage.CreateHotkeyId(ref id, "full", "Alt + B"));
            Assert.Equal(0, id);
        }

        [Fact]
        public void ProfileSurvivesJsonWithButtonsDpiAndLight()
        {
            Entity_MouseProfile profile = new Entity_MouseProfile { mPid = 4, LinkName = "game.exe" };
            byte[] code = { 0xf2, 7, 0, 0, 0 };
            // setBtnData copies the code, so changing code[1] afterwards leaves K4Btn[1] at 7.
            profile.setBtnData(SetMouseBtn.SwitchFront, code);
            code[1] = 9;
            Assert.Equal(7, profile.K4Btn[1]);
            profile.setDPI(2, 11, 12);
            profile.setDefaultDPI(3);
            byte[] block = { 5, 100, 1, 20, 0, 0, 1, 2, 3, 4, 5, 6 };
            profile.SetLightData(1, 6, block);
            profile.SetLightData(2, 0, block);

            // Serializes to bytes and back along the same path the stored defaults use.
            Entity_MouseProfile back = JsonHelper.DeserializeJsonToObject<Entity_MouseProfile>(
                JsonHelper.DeSerializeDataToString(JsonHelper.SerializeObjectToData(profile)));
            Assert.Equal(new byte[] { 0xf2, 7, 0, 0, 0 }, back.K4Btn);
            Assert.Equal(new byte[] { 11, 12 }, back.gears_2);
            Assert.Equal(3, back.dpi_default[0]);
            Assert.Equal("game.exe", back.LinkName);
            byte[] light = back.GetAllLightData();
            Assert.Equal(84, light.Length);
            Assert.Equal(block, light.Skip(72).ToArray());
            Assert.Equal(3, light[0]);

            // getData flattens the profile: the K4 code is expected at 30 + 5 * 5, gear 2's first
            // byte at 30 + 40 + 3 + 2 * 2, and the light block as the last 12 bytes.
            byte[] data = back.getData();
            Assert.Equal(0xf2, data[30 + 5 * 5]);
            Assert.Equal(11, data[30 + 40 + 3 + 2 * 2]);
            Assert.Equal(block, data.Skip(data.Length - 12).ToArray());
        }
    }
}
