/*
 * Reads and writes HotkeyInfo rows through SQLiteHelper, keyed by a byte id. CreateHotkeyId picks
 * an id from MacroManage.AlloId over every stored id and inserts the row. SaveForDb only updates,
 * so it changes nothing for an id that has no row. IsExits reuses GetHotkeyIdInfo's query and
 * counts its rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;

namespace ZalriLor
{
    /// <summary>
    /// The custom key combinations in the HotkeyInfo table; a button code's byte 4 is the id
    /// (0 marks a built-in shortcut).
    /// </summary>
    public static class HotkeyManage
    {
        public static bool IsExits(byte id)
        {
            // True when at least one row carries this id; the selected columns are not looked at.
            return GetHotkeyIdInfo(id).Rows.Count > 0;
        }

        public static bool SaveForDb(byte id, string name, string hotkeyText)
        {
            // The byte id is widened into an Int32 parameter, so ids 0..255 map directly to the
            // stored integer.
            SQLiteParameter[] paras = { new SQLiteParameter("@HotkeyId", DbType.Int32) { Value = id },
                                        new SQLiteParameter("@HotkeyName", DbType.String) { Value = name },
                                        new SQLiteParameter("@HotkeyStr", DbType.String) { Value = hotkeyText } };
            return SQLiteHelper.UpdateData("update HotkeyInfo set HotkeyName=@HotkeyName,HotkeyStr=@HotkeyStr where HotkeyId=@HotkeyId", paras);
        }

        /// <summary>
        /// Stores the combination under the lowest free id from 1; false when ids 1..255 are used.
        /// </summary>
        public static bool CreateHotkeyId(ref byte id, string name, string hotkeyText)
        {
            List<int> ids = new List<int>();
            // Every stored id is read, whatever its order, so AlloId sees the whole set of taken
            // ids.
            foreach (DataRow row in SQLiteHelper.ExecuteDataTable("select HotkeyId from HotkeyInfo", null).Rows)
            {
                ids.Add(Convert.ToInt32(row["HotkeyId"]));
            }
            int free = MacroManage.AlloId(ids);
            // A result above 255 cannot fit the byte id, so nothing is inserted and false comes
            // back.
            if (free > 255)
            {
                return false;
            }
            SQLiteParameter[] paras = { new SQLiteParameter("@HotkeyId", DbType.Int32) { Value = free },
                                        new SQLiteParameter("@HotkeyName", DbType.String) { Value = name },
                                        new SQLiteParameter("@HotkeyStr", DbType.String) { Value = hotkeyText } };
            if (!SQLiteHelper.UpdateData("insert into HotkeyInfo(HotkeyId,HotkeyName,HotkeyStr) values(@HotkeyId,@HotkeyName,@HotkeyStr)", paras))
            {
                return false;
            }
            // The caller's id is written only after the insert succeeds; on any failure it keeps
            // its value.
            id = (byte)free;
            return true;
        }

        public static DataTable GetHotkeyIdInfo(byte id)
        {
            SQLiteParameter[] paras = { new SQLiteParameter("@HotkeyId", DbType.Int32) { Value = id } };
            return SQLiteHelper.ExecuteDataTable("select HotkeyName,HotkeyStr from HotkeyInfo where HotkeyId=@HotkeyId", paras);
        }
    }
}
