/*
 * Reads and writes clock records held in two Access tables: TElectronClockInfo for place, address
 * and display settings, and TElectronClockState for online, update and success flags, linked by
 * ClockId. Queries build their filter through GetCondition, which turns the set fields of a model
 * into a WHERE clause plus matching OleDb parameters, and run it through the base class's
 * parameterised read. Adds, deletes and edits write both tables through ExeListSQL so the paired
 * statements commit or roll back together. OleDb binds parameters by position, so each parameter
 * array is built in the same order as its placeholders.
 */
using System;
using System.Data.OleDb;
using System.Data;
using Model;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DAL
{
    /// <summary>
    /// Inherits the shared connection and helpers of ConnDbForAcccess, so each instance reads the
    /// settings file and owns its own connection.
    /// </summary>
    public class ElectronClockInfoDAL : ConnDbForAcccess
    {
        /// <summary>
        /// 查询电子钟信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable SelElectronClockInfo(ElectronClockInfoModel model)
        {
            DataTable dt = null;
            string strSql = "";
            string preId = "";
            // obj[0] is the WHERE text and obj[1] the List<OleDbParameter> in placeholder order.
            object[] obj = GetCondition(model);//找到分析的条件
            // The first pass finds where the page starts: with Ids in descending order it fetches
            // (PageNum - 1) * RowCount + 1 rows, e.g. PageNum 3 with RowCount 10 gives TOP 21,
            // whose last row is the first clock of page 3; PageNum 1 gives TOP 1, the highest Id.
            strSql = string.Format(@"SELECT TOP {0} TElectronClockInfo.Id,Place,IpAddress,EquState,ShowType,CustomInfo,IsUpdate,IsSuccess,
                                         IIf(EquState=0, '离线', '在线') as EquStateName, IIf(ShowType=0, '日期+时间', IIf(ShowType=1, '时间+文字',  IIf(ShowType=2, '自定义', IIf(ShowType=4, '时间+位置', '时间')))) as ShowTypeName
                                         ,IIf(IsUpdate=0, '未修改',IIf(IsUpdate=1, '修改中', '修改完成')) as IsUpdateName
                                         ,IIf(IsSuccess=0, '成功', '失败') as IsSuccessName
                                         FROM TElectronClockInfo,TElectronClockState {1} and TElectronClockInfo.Id =TElectronClockState.ClockId
                                       ORDER BY TElectronClockInfo.Id DESC",
                                       (model.PageNum - 1) * model.RowCount + 1, obj[0].ToString());
            dt = ReturnDataSet(strSql, ((List<OleDbParameter>)obj[1]).ToArray());
            // Only a non-empty first pass leads to the second query; otherwise the empty
            // first-pass table, lacking the second pass's extra columns, is returned.
            if (dt.Rows.Count > 0)
            {
                // preId goes into the SQL text as a quoted literal rather than a parameter, so
                // obj[1] still matches the second query's placeholders unchanged.
                preId = dt.Rows[dt.Rows.Count - 1]["Id"].ToString();
                // The second pass takes up to RowCount rows from that Id downward, e.g. ten rows
                // starting at the 21st. The IIf columns turn codes into display text: ShowType
                // values other than 0, 1, 2 and 4 fall to the last name, and IsSuccessName reports
                // failure for an offline clock whatever IsSuccess holds. rowId, hand, handInfo and
                // pingInfo come back as empty strings.
                strSql = string.Format(@"SELECT TOP {0} '' as rowId,TElectronClockInfo.Id,Place,IpAddress,EquState,ShowType,CustomInfo,IsUpdate,IsSuccess,
                                         IIf(EquState=0, '离线', '在线') as EquStateName, IIf(ShowType=0, '日期+时间', IIf(ShowType=1, '时间+文字',  IIf(ShowType=2, '自定义',IIf(ShowType=4, '时间+位置', '时间')))) as ShowTypeName
                                         ,IIf(IsUpdate=0, '未修改',IIf(IsUpdate=1, '修改中', '修改完成')) as IsUpdateName,ShowMode,RunSpeed,StopTime,UpTime
                                         ,IIf(EquState=0, '失败',IIf(IsSuccess=0, '成功', '失败')) as IsSuccessName,'' as hand,'' as handInfo,'' as pingInfo,IsUpdate as IsUpdateState
                                         FROM TElectronClockInfo ,TElectronClockState {1} and TElectronClockInfo.Id =TElectronClockState.ClockId AND TElectronClockInfo.Id<='{2}' ORDER BY TElectronClockInfo.Id DESC",
                                      model.RowCount, obj[0].ToString(), preId);
                dt = ReturnDataSet(strSql, ((List<OleDbParameter>)obj[1]).ToArray());
            }
            return dt;
        }
        /// <summary>
        /// 获取电子钟信息记录数
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public int SelElectronClockInfoCount(ElectronClockInfoModel model)
        {
            string strSql = "";
            object[] obj = GetCondition(model);//找到分析的条件
            // Uses the same WHERE and join as the list query, so the count covers exactly the rows
            // the pages are cut from.
            strSql = string.Format(@"SELECT count(TElectronClockInfo.Id)
                                         FROM TElectronClockInfo  ,TElectronClockState {0} and TElectronClockInfo.Id =TElectronClockState.ClockId ", obj[0].ToString());
            return Convert.ToInt32(ReturnDataSet(strSql, ((List<OleDbParameter>)obj[1]).ToArray()).Rows[0][0].ToString());
        }
        /// <summary>
        /// 查询条件
        /// </summary>
        /// <param name="Model"></param>
        /// <returns></returns>
        private object[] GetCondition(ElectronClockInfoModel Model)
        {
            StringBuilder QueryConditions = new StringBuilder();
            List<OleDbParameter> param = new List<OleDbParameter>();
            StringBuilder condition = new StringBuilder();
            // 1=1 lets every filter begin with AND, and keeps a WHERE in place for callers that
            // append their own AND join even when no filter is set.
            QueryConditions.Append(" WHERE 1=1 ");
            // Each filter applies only when its field is set (non-empty string or non-null value),
            // and its parameter is added as its placeholder is appended, keeping both in the
            // positional order OleDb needs.
            if (!string.IsNullOrEmpty(Model.Id))
            {
                QueryConditions.Append(" AND TElectronClockInfo.Id=@Id ");
                param.Add(new OleDbParameter("@Id", Model.Id));
            }
            if (!string.IsNullOrEmpty(Model.NotId))
            {
                QueryConditions.Append(" AND TElectronClockInfo.Id<>@NotId ");
                param.Add(new OleDbParameter("@NotId", Model.NotId));
            }
            if (!string.IsNullOrEmpty(Model.ArrayId))
            {
                // ArrayId expands into one placeholder per comma-separated item, added to param at
                // this point in the order.
                QueryConditions.Append(" AND TElectronClockInfo.Id IN (" + GetInParameters(Model.ArrayId, "@ArrayId", param) + ") ");
            }
            if (!string.IsNullOrEmpty(Model.Place))
            {
                QueryConditions.Append(" AND Place=@Place ");
                param.Add(new OleDbParameter("@Place", Model.Place));
            }
            if (!string.IsNullOrEmpty(Model.PlaceLike))
            {
                QueryConditions.Append(" AND Place like @PlaceLike ");
                // PlaceLike matches anywhere in Place because the value is wrapped in % on both
                // sides, e.g. Hall becomes %Hall%.
                param.Add(new OleDbParameter("@PlaceLike", "%" + Model.PlaceLike + "%"));
            }
            if (!string.IsNullOrEmpty(Model.IpAddress))
            {
                QueryConditions.Append(" AND IpAddress = @IpAddress ");
                param.Add(new OleDbParameter("@IpAddress", Model.IpAddress));
            }

            if (Model.ShowType != null)
            {
                QueryConditions.Append(" AND ShowType = @ShowType ");
                param.Add(new OleDbParameter("@ShowType", Model.ShowType));
            }

            if (Model.EquState != null)
            {
                QueryConditions.Append(" AND EquState = @EquState ");
                param.Add(new OleDbParameter("@EquState", Model.EquState));
            }
            if (condition.Length > 0)
            {
                QueryConditions.Append(" AND (1<>1 " + condition.ToString() + " )");
            }

            // Callers cast the second element back to List<OleDbParameter>.
            return new object[] { QueryConditions.ToString(), param };
        }
        /// <summary>
        /// 将逗号分隔的Id列表转换为参数占位符
        /// </summary>
        /// <param name="arrayId"></param>
        /// <param name="prefix"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        private string GetInParameters(string arrayId, string prefix, List<OleDbParameter> param)
        {
            List<string> names = new List<string>();
            // Null or empty input adds no parameters and returns an empty string.
            if (string.IsNullOrEmpty(arrayId))
            {
                return string.Empty;
            }
            // For example "'12', 13" gives two items, each trimmed and stripped of one pair of
            // enclosing single quotes, so values 12 and 13 go under @ArrayId0 and @ArrayId1 and
            // the result is "@ArrayId0,@ArrayId1"; an empty item, as from a trailing comma, still
            // gets a parameter.
            foreach (string item in arrayId.Split(','))
            {
                string value = item.Trim();
                if (value.Length >= 2 && value.StartsWith("'") && value.EndsWith("'"))
                {
                    value = value.Substring(1, value.Length - 2);
                }
                // Numbering from names.Count keeps names unique within one call; values are passed
                // as strings.
                string name = prefix + names.Count;
                names.Add(name);
                param.Add(new OleDbParameter(name, value));
            }
            return string.Join(",", names.ToArray());
        }
        /// <summary>
        /// 添加电子钟信息记录
        /// </summary>
        /// <param name="Listmodel"></param>
        /// <returns></returns>
        public bool InElectronClockInfo(List<ElectronClockInfoModel> Listmodel)
        {
            // Two statements per clock, the info row at even index i and the state row at i + 1,
            // both from Listmodel[i / 2]; three clocks give six statements and i = 4 reads the
            // third clock. An empty list gives no statements, which ExeListSQL reports as false.
            string[] strSql = new string[Listmodel.Count * 2];
            List<OleDbParameter[]> listParam = new List<OleDbParameter[]>();
            OleDbParameter[] param = null;
            for (int i = 0; i < Listmodel.Count * 2; i += 2)
            {
                strSql[i] = string.Format(@"INSERT INTO TElectronClockInfo([Id],[Place],[IpAddress],[ShowType],[CustomInfo],[ShowMode],[RunSpeed],[StopTime])
                            VALUES (@Id,@Place,@IpAddress,@ShowType,@CustomInfo,@ShowMode,@RunSpeed,@StopTime)");

                strSql[i + 1] = string.Format(@"INSERT INTO TElectronClockState([Id],[ClockId],[UpTime])
                            VALUES (@StateId,@ClockId,@UpTime)");

                param = new OleDbParameter[8];
                param[0] = new OleDbParameter("@Id", Listmodel[i / 2].Id);
                param[1] = new OleDbParameter("@Place", Listmodel[i / 2].Place);
                param[2] = new OleDbParameter("@IpAddress", Listmodel[i / 2].IpAddress);
                param[3] = new OleDbParameter("@ShowType", Listmodel[i / 2].ShowType);
                param[4] = new OleDbParameter("@CustomInfo", Listmodel[i / 2].CustomInfo);
                param[5] = new OleDbParameter("@ShowMode", Listmodel[i / 2].ShowMode);
                param[6] = new OleDbParameter("@RunSpeed", Listmodel[i / 2].RunSpeed);
                param[7] = new OleDbParameter("@StopTime", Listmodel[i / 2].StopTime);
                listParam.Add(param);
                param = new OleDbParameter[3];
                // The state row takes the clock's Id as its own Id, while ClockId comes from the
                // model's ClockId field.
                param[0] = new OleDbParameter("@StateId", Listmodel[i / 2].Id);
                param[1] = new OleDbParameter("@ClockId", Listmodel[i / 2].ClockId);
                param[2] = new OleDbParameter("@UpTime", DateTime.Now);
                listParam.Add(param);
            }
            // All inserts share one transaction, so a failure on any clock leaves none of the list
            // stored.
            return ExeListSQL(strSql, listParam);
        }
        /// <summary>
        /// 删除电子钟信息记录
        /// </summary>
        /// <param name="Model"></param>
        /// <returns></returns>
        public bool DelElectronClockInfo(ElectronClockInfoModel Model)
        {
            string[] strSql = new string[2];
            List<OleDbParameter> idParam = new List<OleDbParameter>();
            // Deletion goes by ArrayId alone; one parameter array serves both statements because
            // both carry the identical IN list.
            string inIds = GetInParameters(Model.ArrayId, "@ArrayId", idParam);
            strSql[0] = string.Format("DELETE FROM TElectronClockInfo WHERE Id IN ({0})", inIds);
            strSql[1] = string.Format("Delete FROM TElectronClockState WHERE ClockId IN ({0})", inIds);
            List<OleDbParameter[]> listParam = new List<OleDbParameter[]>();
            listParam.Add(idParam.ToArray());
            listParam.Add(idParam.ToArray());
            // Both deletes run in one transaction, so info and state rows are removed together or
            // not at all.
            return ExeListSQL(strSql, listParam);
        }
        /// <summary>
        /// 修改电子钟信息记录
        /// </summary>
        /// <param name="Model"></param>
        /// <returns></returns>
        public bool UElectronClockInfo(ElectronClockInfoModel Model)
        {
            string[] strSql = new string[2];
            // Besides saving the settings, the edit resets the clock's state to IsUpdate 1 and
            // IsSuccess 1, which the list shows as in progress and failed, and renews UpTime.
            strSql[0] = string.Format(@"UPDATE TElectronClockInfo SET [Place]=@Place,[IpAddress] =@IpAddress,[ShowType] =@ShowType,[CustomInfo]=@CustomInfo,[ShowMode]=@ShowMode,[RunSpeed]=@RunSpeed,[StopTime]=@StopTime
                           where [Id]=@Id");
            strSql[1] = string.Format(@"UPDATE TElectronClockState SET [IsUpdate]=1,[IsSuccess]=1,[UpTime]=@UpTime WHERE ClockId=@Id");

            List<OleDbParameter[]> listParam = new List<OleDbParameter[]>();
            OleDbParameter[] param = new OleDbParameter[8];
            // Parameters follow placeholder order, with @Id last because the WHERE clause comes
            // after SET.
            param[0] = new OleDbParameter("@Place", Model.Place);
            param[1] = new OleDbParameter("@IpAddress", Model.IpAddress);
            param[2] = new OleDbParameter("@ShowType", Model.ShowType);
            param[3] = new OleDbParameter("@CustomInfo", Model.CustomInfo);
            param[4] = new OleDbParameter("@ShowMode", Model.ShowMode);
            param[5] = new OleDbParameter("@RunSpeed", Model.RunSpeed);
            param[6] = new OleDbParameter("@StopTime", Model.StopTime);
            param[7] = new OleDbParameter("@Id", Model.Id);
            listParam.Add(param);

            param = new OleDbParameter[2];
            // UpTime is stored as formatted text; UpElectronClockState must be given this same
            // value to match the row later.
            param[0] = new OleDbParameter("@UpTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            param[1] = new OleDbParameter("@Id", Model.Id);
            listParam.Add(param);
            return ExeListSQL(strSql, listParam);
        }
        /// <summary>
        /// 修改多条件电子钟信息记录
        /// </summary>
        /// <param name="Model"></param>
        /// <returns></returns>
        public bool UMuchElectronClockInfo(ElectronClockInfoModel Model)
        {
            string[] strSql = new string[2];
            List<OleDbParameter> idParam = new List<OleDbParameter>();
            string inIds = GetInParameters(Model.ArrayId, "@ArrayId", idParam);
            // Applies the same display settings to every Id in ArrayId, leaving Place and
            // IpAddress unchanged.
            strSql[0] = string.Format(@"UPDATE TElectronClockInfo SET [ShowType] =@ShowType,[CustomInfo]=@CustomInfo,[ShowMode]=@ShowMode,[RunSpeed]=@RunSpeed,[StopTime]=@StopTime
                           where [Id] IN ({0})", inIds);
            strSql[1] = string.Format(@"UPDATE TElectronClockState SET [IsUpdate]=1,[IsSuccess]=1,[UpTime]=@UpTime WHERE ClockId IN ({0})", inIds);

            List<OleDbParameter[]> listParam = new List<OleDbParameter[]>();
            OleDbParameter[] param = new OleDbParameter[5];
            param[0] = new OleDbParameter("@ShowType", Model.ShowType);
            param[1] = new OleDbParameter("@CustomInfo", Model.CustomInfo);
            param[2] = new OleDbParameter("@ShowMode", Model.ShowMode);
            param[3] = new OleDbParameter("@RunSpeed", Model.RunSpeed);
            param[4] = new OleDbParameter("@StopTime", Model.StopTime);
            // The SET values come first and the ArrayId parameters last, matching the
            // placeholders' order in each statement.
            listParam.Add(param.Concat(idParam).ToArray());
            param = new OleDbParameter[1];
            param[0] = new OleDbParameter("@UpTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            listParam.Add(param.Concat(idParam).ToArray());
            return ExeListSQL(strSql, listParam);
        }

        /// <summary>
        /// 编辑电子钟状态信息
        /// </summary>
        /// <returns></returns>
        public bool UpElectronClockState(List<ElectronClockInfoModel> listModel)
        {
            // One update per model, all in one transaction; two models give two statements with
            // listParam[0] and listParam[1].
            string[] strSql = new string[listModel.Count];
            List<OleDbParameter[]> listParam = new List<OleDbParameter[]>();
            OleDbParameter[] param = null;
            for (int i = 0; i < listModel.Count; i++)
            {
                // Matching on UpTime as well as ClockId means a clock edited again after the
                // caller read it, which renews UpTime, matches no row; such a statement changes
                // nothing and raises no error, so the batch still returns true.
                strSql[i] = string.Format(@"UPDATE TElectronClockState SET [EquState]=@EquState,[IsUpdate]=@IsUpdate,[IsSuccess]=@IsSuccess
                                            where [ClockId]=@ClockId and [UpTime]=@UpTime");
                param = new OleDbParameter[5];
                param[0] = new OleDbParameter("@EquState", listModel[i].EquState);
                param[1] = new OleDbParameter("@IsUpdate", listModel[i].IsUpdate);
                param[2] = new OleDbParameter("@IsSuccess", listModel[i].IsSuccess);
                // ClockId is taken from the model's Id.
                param[3] = new OleDbParameter("@ClockId", listModel[i].Id);
                param[4] = new OleDbParameter("@UpTime", listModel[i].UpTime);
                listParam.Add(param);
            }
            return ExeListSQL(strSql, listParam);
        }
    }
}
