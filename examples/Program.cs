/*
 * Example caller: runs each call of ElectronClockInfoBLL once on the ElectronClock.accdb
 * beside this program, packs an LED display area, and prints every result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BLL;
using ElectronClockSetUp;
using Model;

namespace Example
{
    class Program
    {
        /// <summary>
        /// One BLL instance, created once with the class, serves every call in Main.
        /// </summary>
        static readonly ElectronClockInfoBLL bll = new ElectronClockInfoBLL();

        static ElectronClockInfoModel Clock(string id, string place)
        {
            return new ElectronClockInfoModel { Id = id, ClockId = id, Place = place, IpAddress = "127.0.0." + id, ShowType = 1, CustomInfo = "Welcome", ShowMode = 0, RunSpeed = 3, StopTime = 5 };
        }

        /// <summary>
        /// Prints seven columns of each row on the page that the filter's PageNum and RowCount
        /// pick. The table is returned so that Main can read further columns from it, such as
        /// UpTime.
        /// </summary>
        static DataTable Print(ElectronClockInfoModel filter)
        {
            DataTable page = bll.SelElectronClockInfo(filter);
            foreach (DataRow row in page.Rows)
            {
                Console.WriteLine("  {0} | {1} | {2} | {3} | {4} | {5} | {6}", row["Id"], row["Place"], row["IpAddress"], row["ShowTypeName"], row["CustomInfo"], row["EquStateName"], row["IsUpdateName"]);
            }
            return page;
        }

        static void Main()
        {
            // The tests expect a batch that holds an Id already stored to return False and add
            // none of its clocks. Running this again before the delete at the end would therefore
            // print False.
            Console.WriteLine("Add 3 clocks: " + bll.InElectronClockInfo(new List<ElectronClockInfoModel> { Clock("11", "Hall A"), Clock("12", "Gate"), Clock("13", "Hall B") }));
            Console.WriteLine("Page 1 of 'Hall' clocks, 10 a page:");
            // PlaceLike "Hall" matches "Hall A" and "Hall B" but not "Gate". The tests show that
            // this match ignores case.
            Print(new ElectronClockInfoModel { PlaceLike = "Hall", PageNum = 1, RowCount = 10 });
            Console.WriteLine("Count of 'Hall' clocks: " + bll.SelElectronClockInfoCount(new ElectronClockInfoModel { PlaceLike = "Hall" }));

            ElectronClockInfoModel edit = Clock("12", "Lobby");
            edit.ShowType = 2;
            edit.CustomInfo = "Open 8-18";
            Console.WriteLine("Edit clock 12: " + bll.UElectronClockInfo(edit));
            // Only the display settings of the clocks listed in ArrayId change. Their place and IP
            // address stay as they are.
            Console.WriteLine("Edit display of clocks 11,13: " + bll.UMuchElectronClockInfo(new ElectronClockInfoModel { ArrayId = "11,13", ShowType = 4, CustomInfo = "Hello", ShowMode = 1, RunSpeed = 8, StopTime = 9 }));
            Console.WriteLine("Clocks 11,12,13:");
            DataTable all = Print(new ElectronClockInfoModel { ArrayId = "11,12,13", PageNum = 1, RowCount = 10 });

            // the state update matches the UpTime that the list gave
            string upTime = all.Rows[0]["UpTime"].ToString();
            // Rows[0] is clock 13, because the tests show the list comes in descending Id order
            // (13, 12, 11). Only a row whose Id and UpTime both match is changed, so a stale
            // UpTime would leave the clock offline.
            Console.WriteLine("Clock 13 online and updated: " + bll.UpElectronClockState(new List<ElectronClockInfoModel> {
                new ElectronClockInfoModel { Id = "13", UpTime = upTime, EquState = 1, IsUpdate = 2, IsSuccess = 0 } }));
            Console.WriteLine("Online clocks:");
            Print(new ElectronClockInfoModel { EquState = 1, PageNum = 1, RowCount = 10 });

            // State rows are removed along with their clocks, so the count printed next should be
            // 0.
            Console.WriteLine("Delete clocks 11,12,13: " + bll.DelElectronClockInfo(new ElectronClockInfoModel { ArrayId = "11,12,13" }));
            Console.WriteLine("Count left: " + bll.SelElectronClockInfoCount(new ElectronClockInfoModel { ArrayId = "11,12,13" }));

            // The escaped literal is the text Hi\FK001AB\nC.
            Led5kstaticArea area = new Led5kstaticArea { text = "Hi\\FK001AB\\nC" };
            // Prints 8 header bytes holding 24 and 16, then the 16 content bytes. getAreaLen()
            // returns 24.
            Console.WriteLine("LED area: " + BitConverter.ToString(area.AreaToByteArray()) + ", getAreaLen() = " + area.getAreaLen());
        }
    }
}
