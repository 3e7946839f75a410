/*
 * Tests the clock business layer and the DAL connection helpers against the database file beside
 * the test program. The constructor empties both tables, and xUnit builds a new instance for each
 * test, so every test starts from no rows. Helpers add five known clocks, fetch a page of the list
 * with default paging, and read back the Ids or a single clock's row. The dal alias gives the
 * tests DAL's connection class and the OleDbParameter type that DAL is built with. Other tests
 * check that the helpers report failed SQL with false, an empty result or an exception, and that a
 * failed batch keeps none of its rows.
 */
extern alias dal;

using System.Collections.Generic;
using System.Data;
using System.Linq;
using BLL;
using Model;
using Xunit;
using ConnDbForAcccess = dal::DAL.ConnDbForAcccess;
using OleDbParameter = dal::System.Data.OleDb.OleDbParameter;

namespace Tests
{
    /// <summary>
    /// Runs on the ElectronClock.accdb beside the test .exe, emptied before each test.
    /// </summary>
    public class ElectronClockTests
    {
        readonly ElectronClockInfoBLL bll = new ElectronClockInfoBLL();

        /// <summary>
        /// State rows are cleared along with clock rows, so counts and state columns never carry
        /// over from an earlier test.
        /// </summary>
        public ElectronClockTests()
        {
            ConnDbForAcccess db = new ConnDbForAcccess();
            Assert.True(db.ExeSQL("DELETE FROM TElectronClockState"));
            Assert.True(db.ExeSQL("DELETE FROM TElectronClockInfo"));
        }

        static ElectronClockInfoModel Clock(string id, string place)
        {
            // CustomInfo "c" + id shows whose text survives an edit; for example, clock 03 keeps
            // "c03" after a batch edit of clocks 01 and 02.
            return new ElectronClockInfoModel { Id = id, ClockId = id, Place = place, IpAddress = "127.0.0." + id, ShowType = 1, CustomInfo = "c" + id, ShowMode = 0, RunSpeed = 3, StopTime = 5 };
        }

        void AddFive()
        {
            // Three of the places contain "Hall" (01, 03, 04) and two are "Gate" (02, 05), which
            // the filter tests count on.
            Assert.True(bll.InElectronClockInfo(new List<ElectronClockInfoModel> {
                Clock("01", "Hall A"), Clock("02", "Gate"), Clock("03", "Hall B"), Clock("04", "Hall C"), Clock("05", "Gate") }));
        }

        /// <summary>
        /// Paging is written into the caller's filter itself. The defaults, page 1 of 10 rows, are
        /// enough to hold all five clocks.
        /// </summary>
        DataTable List(ElectronClockInfoModel filter, int pageNum = 1, int rowCount = 10)
        {
            filter.PageNum = pageNum;
            filter.RowCount = rowCount;
            return bll.SelElectronClockInfo(filter);
        }

        static string[] Ids(DataTable table)
        {
            return table.Rows.Cast<DataRow>().Select(r => r["Id"].ToString()).ToArray();
        }

        DataRow Row(string id)
        {
            // Rows[0] throws IndexOutOfRangeException when no clock has the id.
            return List(new ElectronClockInfoModel { Id = id }).Rows[0];
        }

        [Fact]
        public void AddStoresClocksWithFreshState()
        {
            AddFive();
            DataRow row = Row("03");
            // A new clock starts offline ("离线"), not modified ("未修改") and failed ("失败"). ShowType
            // 1 gives the name "时间+文字". Numbers come back as long, so 3L rather than 3.
            Assert.Equal(new object[] { "Hall B", "127.0.0.03", "c03", "时间+文字", "离线", "未修改", "失败", 3L, 5L },
                new[] { "Place", "IpAddress", "CustomInfo", "ShowTypeName", "EquStateName", "IsUpdateName", "IsSuccessName", "RunSpeed", "StopTime" }.Select(c => row[c]).ToArray());
            // Clock 06 comes before the duplicate 01 in the batch. The next line checks that 06
            // was not kept either, so the batch is all or nothing.
            Assert.False(bll.InElectronClockInfo(new List<ElectronClockInfoModel> { Clock("06", "New"), Clock("01", "Duplicate") }));
            Assert.Empty(List(new ElectronClockInfoModel { Id = "06" }).Rows);
        }

        [Fact]
        public void ListPagesWithFilter()
        {
            AddFive();
            // "hall" matches Hall A, B and C in any case. At 2 rows a page in descending Id order,
            // page 1 is 04, 03 and page 2 is 01.
            Assert.Equal(new[] { "04", "03" }, Ids(List(new ElectronClockInfoModel { PlaceLike = "hall" }, 1, 2)));
            Assert.Equal(new[] { "01" }, Ids(List(new ElectronClockInfoModel { PlaceLike = "hall" }, 2, 2)));
            // An id with no clock, such as 09, is skipped, and the order stays descending whatever
            // order ArrayId gives.
            Assert.Equal(new[] { "05", "01" }, Ids(List(new ElectronClockInfoModel { ArrayId = "01,05,09" })));
        }

        [Fact]
        public void CountUsesSameFilters()
        {
            AddFive();
            Assert.Equal(3, bll.SelElectronClockInfoCount(new ElectronClockInfoModel { PlaceLike = "Hall" }));
            // NotId removes one id from the three Hall clocks, so 3 - 1 = 2.
            Assert.Equal(2, bll.SelElectronClockInfoCount(new ElectronClockInfoModel { PlaceLike = "Hall", NotId = "03" }));
            // No clock is online until its state is updated.
            Assert.Equal(0, bll.SelElectronClockInfoCount(new ElectronClockInfoModel { EquState = 1 }));
        }

        [Fact]
        public void DeleteRemovesClocksAndStatesById()
        {
            AddFive();
            // ArrayId may mix quoted and bare ids; both 02 and 03 go.
            Assert.True(bll.DelElectronClockInfo(new ElectronClockInfoModel { ArrayId = "'02', 03" }));
            Assert.Equal(new[] { "05", "04", "01" }, Ids(List(new ElectronClockInfoModel())));
            // State rows are deleted with their clocks: 5 - 2 = 3.
            Assert.Equal(3, new ConnDbForAcccess().ReturnSqlResultCount("SELECT * FROM TElectronClockState"));
        }

        [Fact]
        public void EditOneSavesSettingsAndMarksUpdating()
        {
            AddFive();
            ElectronClockInfoModel edit = Clock("03", "Lobby");
            edit.ShowType = 7;
            Assert.True(bll.UElectronClockInfo(edit));
            DataRow row = Row("03");
            // ShowType 7 shows "时间". A single edit sets IsUpdateState and IsSuccess to 1 and the
            // status to "修改中".
            Assert.Equal(new object[] { "Lobby", "时间", "修改中", 1L, 1L },
                new[] { "Place", "ShowTypeName", "IsUpdateName", "IsUpdateState", "IsSuccess" }.Select(c => row[c]).ToArray());
            // The edit touches only the clock with the edited Id.
            Assert.Equal("Hall C", Row("04")["Place"]);
        }

        [Fact]
        public void EditManyChangesDisplaySettingsOnly()
        {
            AddFive();
            Assert.True(bll.UMuchElectronClockInfo(new ElectronClockInfoModel { ArrayId = "01,02", ShowType = 4, CustomInfo = "x", ShowMode = 1, RunSpeed = 8, StopTime = 9 }));
            foreach (string id in new[] { "01", "02" })
            {
                DataRow row = Row(id);
                // ShowType 4 shows "时间+位置". Each listed clock keeps its own IP address while every
                // display field takes the batch values.
                Assert.Equal(new object[] { "时间+位置", "x", 1L, 8L, 9L, "修改中", "127.0.0." + id },
                    new[] { "ShowTypeName", "CustomInfo", "ShowMode", "RunSpeed", "StopTime", "IsUpdateName", "IpAddress" }.Select(c => row[c]).ToArray());
            }
            // Clock 03 is not in ArrayId, so it keeps its own text.
            Assert.Equal("c03", Row("03")["CustomInfo"]);
        }

        [Fact]
        public void UpdateStateMatchesClockAndUpTime()
        {
            AddFive();
            // UpTime is read back exactly as the list shows it, so that it matches the stored
            // value.
            string upTime = Row("01")["UpTime"].ToString();
            Assert.True(bll.UpElectronClockState(new List<ElectronClockInfoModel> {
                new ElectronClockInfoModel { Id = "01", UpTime = upTime, EquState = 1, IsUpdate = 2, IsSuccess = 0 },
                new ElectronClockInfoModel { Id = "02", UpTime = "stale", EquState = 1, IsUpdate = 2, IsSuccess = 0 } }));
            Assert.Equal(new[] { "在线", "修改完成", "成功" }, new[] { "EquStateName", "IsUpdateName", "IsSuccessName" }.Select(c => Row("01")[c]).ToArray());
            Assert.Equal("离线", Row("02")["EquStateName"]);
            Assert.Equal(new[] { "01" }, Ids(List(new ElectronClockInfoModel { EquState = 1 })));
        }

        [Fact]
        public void ConnectionHelpersRunSql()
        {
            ConnDbForAcccess db = new ConnDbForAcccess();
            Assert.True(db.ExeSQL("INSERT INTO TElectronClockInfo (Id, Place) VALUES ('a', 'One')"));
            Assert.True(db.ExeSQL("INSERT INTO TElectronClockInfo (Id, Place) VALUES (@Id, @Place)",
                new[] { new OleDbParameter("@Id", "b"), new OleDbParameter("@Place", "Two") }));
            // Each statement is paired with its own parameter array; the DELETE takes an empty
            // one. Both run together, so clock b ends up as "Three" and clock a is gone.
            Assert.True(db.ExeListSQL(new[] { "UPDATE TElectronClockInfo SET Place=@Place WHERE Id=@Id", "DELETE FROM TElectronClockInfo WHERE Id='a'" },
                new List<OleDbParameter[]> { new[] { new OleDbParameter("@Place", "Three"), new OleDbParameter("@Id", "b") }, new OleDbParameter[0] }));
            DataSet set = db.ReturnDataSet("SELECT Id, Place FROM TElectronClockInfo");
            // The overload without parameters returns a DataSet whose table is named "objDataSet".
            Assert.Equal("Three", set.Tables["objDataSet"].Rows.Cast<DataRow>().Single()["Place"]);
            // A ShowType never set by the insert reads back as 0.
            Assert.Equal(0L, db.ReturnDataTable("SELECT ShowType FROM TElectronClockInfo").Rows[0][0]);
            // The overload with parameters returns a table directly; "%hr%" matches "Three".
            Assert.Equal("b", db.ReturnDataSet("SELECT Id FROM TElectronClockInfo WHERE Place LIKE @P", new[] { new OleDbParameter("@P", "%hr%") }).Rows[0][0]);
            Assert.Equal(1, db.ReturnSqlResultCount("SELECT COUNT(*) FROM TElectronClockInfo"));
        }

        [Fact]
        public void ConnectionHelpersReportFailures()
        {
            ConnDbForAcccess db = new ConnDbForAcccess();
            // An empty statement list counts as a failure.
            Assert.False(db.ExeListSQL(new string[0], null));
            // The second insert repeats Id 'a' and fails. The next line shows that the first
            // insert was rolled back too, leaving 0 rows.
            Assert.False(db.ExeListSQL(new[] { "INSERT INTO TElectronClockInfo (Id) VALUES ('a')", "INSERT INTO TElectronClockInfo (Id) VALUES ('a')", "INSERT INTO TElectronClockInfo (Id) VALUES ('c')" }, null));
            Assert.Equal(0, db.ReturnSqlResultCount("SELECT * FROM TElectronClockInfo"));
            Assert.False(db.ExeSQL("INSERT INTO NoSuchTable VALUES (1)"));
            // With a null parameter array, a bad query gives an empty table rather than throwing.
            Assert.Empty(db.ReturnDataSet("SELECT * FROM NoSuchTable", null).Rows);
            Assert.Equal(0, db.ReturnSqlResultCount("SELECT * FROM NoSuchTable"));
            // ReturnDataTable, and below it ReturnDataSet without parameters, let the error
            // through instead.
            Assert.ThrowsAny<System.Exception>(() => db.ReturnDataTable("SELECT * FROM NoSuchTable"));
            // After these failures the helper still runs SQL.
            Assert.True(db.ExeSQL("INSERT INTO TElectronClockInfo (Id) VALUES ('b')"));
            Assert.ThrowsAny<System.Exception>(() => db.ReturnDataSet("SELECT * FROM NoSuchTable"));
            Assert.Equal("b", db.ReturnDataTable("SELECT Id FROM TElectronClockInfo").Rows[0][0]);
        }
    }
}
