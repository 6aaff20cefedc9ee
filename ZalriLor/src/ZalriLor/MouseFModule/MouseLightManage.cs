/*
 * Stores PolyChrome presets in the PloyChrome table, each row holding a PID, a name and the preset
 * as UTF-8 JSON bytes made by JsonHelper in Datas. Presets are listed, loaded, renamed and deleted
 * by PID, but savePloyChrome matches rows by name. newPloychrome reads back the largest PID under
 * the new name as the id of the inserted row. CreateName builds a numbered name that no stored row
 * has yet.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SQLite;

namespace ZalriLor.MouseFModule
{
    /// <summary>
    /// The PolyChrome presets in the PloyChrome table (PID, name, Datas as JSON), in the manner
    /// of SynProfile_Manage's profile store.
    /// </summary>
    public class MouseLightManage
    {
        /// <summary>
        /// Wraps a name, type and value into one SQLite parameter, so every query here passes
        /// values as parameters.
        /// </summary>
        private static SQLiteParameter Param(string name, DbType type, object value)
        {
            return new SQLiteParameter(name, type) { Value = value };
        }

        public static void GetPloyChromeNames(ref ObservableCollection<EmpPloychrome> names)
        {
            // The caller's collection is cleared and refilled in place, in ascending PID order, so
            // bound views keep the same instance.
            names.Clear();
            foreach (DataRow row in SQLiteHelper.ExecuteDataTable("select PID,name from PloyChrome order by PID", null).Rows)
            {
                names.Add(new EmpPloychrome() { EmpID = Convert.ToInt32(row["PID"]), Name = row["name"].ToString() });
            }
        }

        /// <summary>The stored preset, or a new empty one when the PID has none.</summary>
        public Ploychrome GetPloychromeObj(int empId)
        {
            DataTable dt = SQLiteHelper.ExecuteDataTable("select Datas from PloyChrome where PID=@PID", new[] { Param("@PID", DbType.Int32, empId) });
            if (dt.Rows.Count > 0)
            {
                // Datas is a blob: it is turned back into a UTF-8 string, then deserialized into a
                // Ploychrome.
                return JsonHelper.DeserializeJsonToObject<Ploychrome>(JsonHelper.DeSerializeDataToString((byte[])dt.Rows[0]["Datas"]));
            }
            // When no row has this PID, a fresh preset prepared by initHt is returned; it is not
            // written to the table.
            Ploychrome empty = new Ploychrome();
            empty.initHt();
            return empty;
        }

        public static bool savePloyChrome(Ploychrome ploy, string name)
        {
            // Every row with this name gets the new data, and nothing is written when no row has
            // it.
            return SQLiteHelper.UpdateData("update PloyChrome set Datas=@Datas where name=@name",
                Param("@Datas", DbType.Binary, JsonHelper.SerializeObjectToData(ploy)), Param("@name", DbType.String, name));
        }

        /// <summary>Stores a new preset; eid gets its PID.</summary>
        public static bool newPloychrome(Ploychrome ploy, string name, ref int eid)
        {
            if (!SQLiteHelper.UpdateData("insert into PloyChrome(name,Datas) values(@name,@Datas)",
                Param("@name", DbType.String, name), Param("@Datas", DbType.Binary, JsonHelper.SerializeObjectToData(ploy))))
            {
                return false;
            }
            // If the name was already taken, max(PID) still yields the largest PID under that
            // name.
            DataTable dt = SQLiteHelper.ExecuteDataTable("select max(PID) as PID from PloyChrome where name=@name", new[] { Param("@name", DbType.String, name) });
            eid = Convert.ToInt32(dt.Rows[0]["PID"]);
            return true;
        }

        public static bool DeletePloychrome(int empId)
        {
            return SQLiteHelper.UpdateData("delete from PloyChrome where PID=@PID", Param("@PID", DbType.Int32, empId));
        }

        public static bool UpdatePloyChromeName(int empId, string name)
        {
            return SQLiteHelper.UpdateData("update PloyChrome set name=@name where PID=@PID",
                Param("@name", DbType.String, name), Param("@PID", DbType.Int32, empId));
        }

        /// <summary>The base name ("灯效" when empty) with the lowest number from 1 not yet taken.</summary>
        public static string CreateName(string baseName)
        {
            if (baseName.Length == 0)
            {
                baseName = "灯效";
            }
            HashSet<string> taken = new HashSet<string>();
            foreach (DataRow row in SQLiteHelper.ExecuteDataTable("select name from PloyChrome", null).Rows)
            {
                taken.Add(row["name"].ToString());
            }
            // The suffix search is exact-string: with "灯效1" and "灯效3" taken, k stops at 2 and
            // "灯效2" comes back. The bare base name is never offered.
            int k = 1;
            while (taken.Contains(baseName + k))
            {
                k++;
            }
            return baseName + k;
        }
    }
}
