/*
 * Builds a table that describes a set of tab pages, one row per tab, with caption, width and
 * visibility columns. The caller passes a device kind and the name of the active top-level
 * section. MOUSE and KEYBOARD each contribute five tabs only when the section is DEVICE, while
 * STATS and COMMUNITY add five rows for any device. Every row gets width 100 and visibility True,
 * and the section can match only one branch, so the result holds either zero or five rows.
 */
using System;
using System.Windows.Forms;
using System.Data;

namespace M700Test
{
    public class TableManage
    {
        /// <summary>
        /// mCurBigTabpages is compared exactly, so "device" or "Stats" selects nothing.
        /// </summary>
        public static DataTable initTabpages(string mDevice,string mCurBigTabpages,string mLanguage)
        {
            // The columns are added without a type, so they hold strings; width and visibility are
            // stored as text and any consumer has to parse them.
            DataTable dtTabpages = new DataTable("ChineseTabPagesString");
            dtTabpages.Columns.Add("page_String");
            dtTabpages.Columns.Add("page_Width");
            dtTabpages.Columns.Add("page_isVisable");

            // Upper-casing makes the device match case-insensitive, so "mouse" and "Mouse" both
            // reach the MOUSE case; a null mDevice throws here.
            string device = mDevice.ToUpper();
            // Any other device value adds no device rows, and so does a known device when the
            // section is anything but DEVICE.
            switch(device)
            {
                case "MOUSE":
                    if (mCurBigTabpages == "DEVICE")
                    {
                        DataRow drMousedpi = dtTabpages.NewRow();
                        drMousedpi["page_String"] = "自定义";
                        drMousedpi["page_Width"] = "100";
                        drMousedpi["page_isVisable"] = "True";
                        DataRow drMouseParam = dtTabpages.NewRow();
                        drMouseParam["page_String"] = "性能参数";
                        drMouseParam["page_Width"] = "100";
                        drMouseParam["page_isVisable"] = "True";
                        DataRow drMouseAgilityzone = dtTabpages.NewRow();
                        drMouseAgilityzone["page_String"] = "原色地带";
                        drMouseAgilityzone["page_Width"] = "100";
                        drMouseAgilityzone["page_isVisable"] = "True";
                        DataRow drMouseLodLod = dtTabpages.NewRow();
                        drMouseLodLod["page_String"] = "表面适配";
                        drMouseLodLod["page_Width"] = "100";
                        drMouseLodLod["page_isVisable"] = "True";
                        DataRow drMouseSensor = dtTabpages.NewRow();
                        drMouseSensor["page_String"] = "指纹识别";
                        drMouseSensor["page_Width"] = "100";
                        drMouseSensor["page_isVisable"] = "True";
                        // The rows enter the table in the order of these Add calls, and that is
                        // the row order a consumer sees.
                        dtTabpages.Rows.Add(drMousedpi);
                        dtTabpages.Rows.Add(drMouseParam);
                        dtTabpages.Rows.Add(drMouseAgilityzone);
                        dtTabpages.Rows.Add(drMouseLodLod);
                        dtTabpages.Rows.Add(drMouseSensor);
                    }
                    break;
                case "KEYBOARD":
                    // Same DEVICE gate as the mouse case; the keyboard set has four captioned tabs
                    // and a fifth blank one.
                    if (mCurBigTabpages == "DEVICE")
                    {
                        DataRow drKeyboardcust = dtTabpages.NewRow();
                        drKeyboardcust["page_String"] = "自定义";
                        drKeyboardcust["page_Width"] = "100";
                        drKeyboardcust["page_isVisable"] = "True";
                        DataRow drKeyboardled = dtTabpages.NewRow();
                        drKeyboardled["page_String"] = "灯";
                        drKeyboardled["page_Width"] = "100";
                        drKeyboardled["page_isVisable"] = "True";
                        DataRow drKeyboardcombat = dtTabpages.NewRow();
                        drKeyboardcombat["page_String"] = "魂动系统";
                        drKeyboardcombat["page_Width"] = "100";
                        drKeyboardcombat["page_isVisable"] = "True";
                        DataRow drKeyboardgame = dtTabpages.NewRow();
                        drKeyboardgame["page_String"] = "游戏模式";
                        drKeyboardgame["page_Width"] = "100";
                        drKeyboardgame["page_isVisable"] = "True";
                        DataRow drKeyboardblank = dtTabpages.NewRow();
                        // The seven-space caption gives a slot with no visible text, keeping the
                        // keyboard set at five rows like the mouse set.
                        drKeyboardblank["page_String"] = "       ";
                        drKeyboardblank["page_Width"] = "100";
                        drKeyboardblank["page_isVisable"] = "True";
                        dtTabpages.Rows.Add(drKeyboardcust);
                        dtTabpages.Rows.Add(drKeyboardled);
                        dtTabpages.Rows.Add(drKeyboardcombat);
                        dtTabpages.Rows.Add(drKeyboardgame);
                        dtTabpages.Rows.Add(drKeyboardblank);
                    }
                    break;
            }          
            
            // Tested after the switch and independent of mDevice, so even an unrecognised device
            // gets these rows when the section is STATS; the data and settings entries sit second
            // and third, between blank captions.
            if (mCurBigTabpages == "STATS")
            {
                DataRow drStatsblank1 = dtTabpages.NewRow();
                drStatsblank1["page_String"] = "       ";
                drStatsblank1["page_Width"] = "100";
                drStatsblank1["page_isVisable"] = "True";
                DataRow drStatsdata = dtTabpages.NewRow();
                drStatsdata["page_String"] = "数据";
                drStatsdata["page_Width"] = "100";
                drStatsdata["page_isVisable"] = "True";
                DataRow drStatsset = dtTabpages.NewRow();
                drStatsset["page_String"] = "设置";
                drStatsset["page_Width"] = "100";
                drStatsset["page_isVisable"] = "True";
                DataRow drStatsblank2 = dtTabpages.NewRow();
                drStatsblank2["page_String"] = "       ";
                drStatsblank2["page_Width"] = "100";
                drStatsblank2["page_isVisable"] = "True";
                DataRow drStatsblank3 = dtTabpages.NewRow();
                drStatsblank3["page_String"] = "       ";
                drStatsblank3["page_Width"] = "100";
                drStatsblank3["page_isVisable"] = "True";
                dtTabpages.Rows.Add(drStatsblank1);
                dtTabpages.Rows.Add(drStatsdata);
                dtTabpages.Rows.Add(drStatsset);
                dtTabpages.Rows.Add(drStatsblank2);
                dtTabpages.Rows.Add(drStatsblank3);
            }

            // The community section is made only of blank-caption rows: five visible entries with
            // no text.
            if (mCurBigTabpages == "COMMUNITY")
            {
                DataRow drComblank1 = dtTabpages.NewRow();
                drComblank1["page_String"] = "       ";
                drComblank1["page_Width"] = "100";
                drComblank1["page_isVisable"] = "True";
                DataRow drComblank2 = dtTabpages.NewRow();
                drComblank2["page_String"] = "       ";
                drComblank2["page_Width"] = "100";
                drComblank2["page_isVisable"] = "True";
                DataRow drComblank3 = dtTabpages.NewRow();
                drComblank3["page_String"] = "       ";
                drComblank3["page_Width"] = "100";
                drComblank3["page_isVisable"] = "True";
                DataRow drComblank4 = dtTabpages.NewRow();
                drComblank4["page_String"] = "       ";
                drComblank4["page_Width"] = "100";
                drComblank4["page_isVisable"] = "True";
                DataRow drComblank5 = dtTabpages.NewRow();
                drComblank5["page_String"] = "       ";
                drComblank5["page_Width"] = "100";
                drComblank5["page_isVisable"] = "True";
                dtTabpages.Rows.Add(drComblank1);
                dtTabpages.Rows.Add(drComblank2);
                dtTabpages.Rows.Add(drComblank3);
                dtTabpages.Rows.Add(drComblank4);
                dtTabpages.Rows.Add(drComblank5);
            }

            // An unmatched section or device returns the table with its three columns and no rows,
            // never null.
            return dtTabpages;
        }
    } 


}
