/*
 * Checks the profile store's behaviour through the SynProfile_Manage calls against a new database
 * for each test. The base class TempDatabase points the database setting at a new temp file, and
 * xUnit builds a fresh test class instance per test, so no test sees another's rows. The tests
 * cover stored profiles and their names, the saved "last choice" row, links from profiles to
 * programs, default profiles and the colour picker rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using UserControlEx;
using Xunit;

namespace ZalriLor.Tests
{
    public class SynProfileManageTests : TempDatabase
    {
        static byte[] Json(Entity_MouseProfile profile)
        {
            return JsonHelper.SerializeObjectToData(profile);
        }

        [Fact]
        public void LocalProfileLibrary()
        {
            // On an empty table, a prefix gets the number 1 appended.
            Assert.Equal("mine1", SynProfile_Manage.CreateProfileName("mine"));
            int pid = 0;
            Entity_MouseProfile profile = new Entity_MouseProfile();
            profile.setDPI(0, 9, 9);
            // The new id comes back through ref, so starting pid at 0 lets the next line prove it
            // was written.
            Assert.True(SynProfile_Manage.InsertProfile("配置文件1", Json(profile), ref pid));
            Assert.True(pid > 0);
            int pid2 = 0;
            Assert.True(SynProfile_Manage.InsertProfile("配置文件2", Json(new Entity_MouseProfile()), ref pid2));
            // With two default-named profiles stored, an empty prefix gives the default name
            // numbered 3.
            Assert.Equal("配置文件3", SynProfile_Manage.CreateProfileName(""));
            Assert.Equal("mine1", SynProfile_Manage.CreateProfileName("mine"));
            Assert.True(SynProfile_Manage.IsExits("配置文件2"));

            Assert.True(SynProfile_Manage.UpdateProfileName(pid2, "game "));
            ObservableCollection<EmpProfile> names = new ObservableCollection<EmpProfile>();
            // The collection is filled in insertion order, and EmpID carries the profile id.
            SynProfile_Manage.GetProfileNames(ref names);
            Assert.Equal(new[] { "配置文件1", "game" }, names.Select(n => n.Name));
            Assert.Equal(pid2, names[1].EmpID);

            Entity_MouseProfile back = SynProfile_Manage.GetEntity_Profile(pid);
            Assert.Equal(pid, back.mPid);
            Assert.Equal(new byte[] { 9, 9 }, back.gears_0);
            back.setDPI(1, 20, 21);
            // Overwrites the stored data; the re-read must show the new gear 1 values {20, 21}.
            Assert.True(SynProfile_Manage.SaveProfileData(pid, back));
            Assert.Equal(new byte[] { 20, 21 }, SynProfile_Manage.GetEntity_Profile(pid).gears_1);

            Assert.True(SynProfile_Manage.DeleteProfile(pid));
            Assert.False(SynProfile_Manage.IsExits("配置文件1"));
            // A missing id yields an entity whose mPid is 0 rather than null, and a second delete
            // reports false.
            Assert.Equal(0, SynProfile_Manage.GetEntity_Profile(pid).mPid);
            Assert.False(SynProfile_Manage.DeleteProfile(pid));
        }

        [Fact]
        public void LastValueKeepsTheChosenProfile()
        {
            // A new database already holds last-value row 1 with LastProfileType 1, and its
            // integers read back as long.
            Assert.Equal(1L, SynProfile_Manage.SelectLastValue().Rows[0]["LastProfileType"]);
            Assert.True(SynProfile_Manage.UpdateLastValue(1, 0, 3, 99));
            DataRow row = SynProfile_Manage.SelectLastValue().Rows[0];
            Assert.Equal(0L, row["LastProfileType"]);
            Assert.Equal(3L, row["OnboardIndex"]);
            Assert.Equal(0L, row["LocalPid"]);
            Assert.True(SynProfile_Manage.UpdateLastValue(1, 1, 4, 7));
            row = SynProfile_Manage.SelectLastValue().Rows[0];
            Assert.Equal(3L, row["OnboardIndex"]);
            Assert.Equal(7L, row["LocalPid"]);
            // The middle argument chooses the column in the same way: 0 sets OnboardIndex to 2,
            // and 1 sets LocalPid to 8.
            Assert.True(SynProfile_Manage.UpdateOnboardIndex(1, 0, 2));
            Assert.True(SynProfile_Manage.UpdateOnboardIndex(1, 1, 8));
            Assert.True(SynProfile_Manage.UpdateProfileType(0));
            Assert.True(SynProfile_Manage.UpdatePolyIndex(4));
            row = SynProfile_Manage.SelectLastValue().Rows[0];
            Assert.Equal(new object[] { 0L, 2L, 8L, 4L }, new[] { row["LastProfileType"], row["OnboardIndex"], row["LocalPid"], row["PolyIndex"] });
            // There is no row 2, so the update reports false.
            Assert.False(SynProfile_Manage.UpdateLastValue(2, 0, 1, 1));
        }

        [Fact]
        public void ProfilesLinkedToPrograms()
        {
            int a = 0, b = 0;
            SynProfile_Manage.InsertProfile("a", Json(new Entity_MouseProfile()), ref a);
            SynProfile_Manage.InsertProfile("b", Json(new Entity_MouseProfile()), ref b);
            Assert.Equal("", SynProfile_Manage.GetLinkName(a));
            Assert.Empty(SynProfile_Manage.GetLinkNameList().Rows);
            Assert.True(SynProfile_Manage.UpdateLinkName(b, "game.exe"));
            Assert.True(SynProfile_Manage.UpdateIschoose(b, true));
            Assert.Equal("game.exe", SynProfile_Manage.GetLinkName(b));
            // Only linked profiles are listed, so there is exactly one row here.
            DataRow linked = SynProfile_Manage.GetLinkNameList().Rows.Cast<DataRow>().Single();
            Assert.Equal((long)b, linked["PID"]);
            Assert.True(Convert.ToBoolean(linked["IsChooseLink"]));
            Entity_MouseProfile entity = SynProfile_Manage.GetEntity_Profile(b);
            Assert.Equal("game.exe", entity.LinkName);
            Assert.True(entity.IsChoose);
            Assert.Equal("", SynProfile_Manage.GetLinkName(999));
        }

        [Fact]
        public void DefaultProfile()
        {
            Entity_MouseProfile def = SynProfile_Manage.GetDefaultEntity_Profile(1);
            Assert.Equal(new byte[] { 3, 3 }, def.gears_0);
            def.gears_N_Report[0] = 8;
            Assert.True(SynProfile_Manage.SaveDefaultProfileData(def));
            Assert.Equal(8, SynProfile_Manage.GetDefaultEntity_Profile(1).gears_N_Report[0]);
            Assert.Equal(Json(def), SynProfile_Manage.GetDefaultProfileBytes(1));
            // The stored bytes for id 2 are 65 zeros, yet the entity for id 2 has 0xb0 as its
            // first left-button byte, so that entity is not read from those bytes.
            Assert.Equal(new byte[65], SynProfile_Manage.GetDefaultProfileBytes(2));
            Assert.Equal(0xb0, SynProfile_Manage.GetDefaultEntity_Profile(2).LeftBtn[0]);
        }

        [Fact]
        public void ColourPickerMemory()
        {
            List<string> row = SynProfile_Manage.GetAllRGB(6);
            Assert.Equal(11, row.Count);
            Assert.Equal(new[] { "6", "0", "0" }, row.Take(3));
            Assert.True(SynProfile_Manage.UpdateStart(6, 1));
            Assert.True(SynProfile_Manage.UpdateColorIndex(6, 2));
            // The colour lands at row[5], which is 3 leading fields + slot 2.
            Assert.True(SynProfile_Manage.UpdateRGB(6, 1, 2, "#FF112233"));
            row = SynProfile_Manage.GetAllRGB(6);
            Assert.Equal(new[] { "6", "1", "2" }, row.Take(3));
            Assert.Equal("#FF112233", row[5]);
            // Builds eight colours, "#FF000001" to "#FF000008".
            string[] all = Enumerable.Range(1, 8).Select(i => "#FF0000" + i.ToString("X2")).ToArray();
            // Replaces all eight colours and sets the colour index to 7, as row[2] shows.
            Assert.True(SynProfile_Manage.UpdateAllRGB(0, 7, 6, all));
            row = SynProfile_Manage.GetAllRGB(6);
            Assert.Equal(all, row.Skip(3));
            Assert.Equal("7", row[2]);
            // Adds a new row, which the test expects at id 11. A two-element array is refused.
            Assert.True(SynProfile_Manage.InsertRGB(all, 1, 3));
            Assert.Equal(new[] { "11", "1", "3" }, SynProfile_Manage.GetAllRGB(11).Take(3));
            Assert.False(SynProfile_Manage.InsertRGB(new string[2], 0, 0));
            // An unknown id gives an empty list, and updating it reports false.
            Assert.Empty(SynProfile_Manage.GetAllRGB(99));
            Assert.False(SynProfile_Manage.UpdateStart(99, 1));
        }
    }
}
