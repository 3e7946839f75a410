/*
 * Wraps one OleDb connection to the local Access database and offers insert, update, delete and
 * select helpers on it. The constructor builds the connection string from a template in
 * SQLConnect.xml beside the executable, placing the database file path into its placeholder. The
 * helpers open the shared Connection, run their command and close it again. Calls on one instance
 * therefore have to be made one at a time. Write helpers run inside a transaction and report
 * success as a bool, while the parameterised read and the row count turn errors into an empty
 * table or zero.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.Windows.Forms;


namespace DAL
{
    /// <summary>
    /// Access连接数据库基类
    /// </summary>
    public class ConnDbForAcccess
    {
        /// <summary>
        /// Built once by the constructor and exposed read-only through ConnectionString.
        /// </summary>
        string connectionString;
        /// <summary>
        /// Shared by every helper and by derived classes; it stays closed between calls and each
        /// helper opens it at its start, and opening a connection that is already open throws, so
        /// helpers cannot overlap on one instance. The private reader helper leaves it open until
        /// its reader is closed.
        /// </summary>
        protected System.Data.OleDb.OleDbConnection Connection;


        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public ConnDbForAcccess()
        {
            System.Data.DataSet s = new System.Data.DataSet();
            // The settings file must sit in the application folder, and the first row of its
            // systemParam table must carry a connData value.
            s.ReadXml(Application.StartupPath + "\\SQLConnect.xml");
            string conn = s.Tables["systemParam"].Rows[0]["connData"].ToString();
            // connData is a format template whose {0} placeholder receives the full path of
            // ElectronClock.accdb in the same folder.
            this.connectionString = string.Format(conn, Application.StartupPath + "\\ElectronClock.accdb");
            // Only created here; it is not opened until a helper runs.
            Connection = new System.Data.OleDb.OleDbConnection(connectionString);
        }
        #endregion


        #region 连接字符串属性

        /// <summary>
        /// 连接字符串
        /// </summary>
        public string ConnectionString
        {
            get
            {
                return connectionString;
            }
        }
        #endregion

        #region 执行sql语句 insert update delete

        /// <summary>
        /// 执行sql语句 insert update delete
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public bool ExeSQL(string strSQL)
        {
            bool result = false;
            // Open and BeginTransaction sit outside the try, so failures there reach the caller as
            // exceptions rather than as a false result.
            Connection.Open();
            System.Data.OleDb.OleDbTransaction DbTrans = Connection.BeginTransaction();
            System.Data.OleDb.OleDbCommand temCommand = new System.Data.OleDb.OleDbCommand(strSQL, Connection, DbTrans);
            try
            {
                temCommand.ExecuteNonQuery();
                DbTrans.Commit();
                result = true;
            }
            catch
            {
                // Any error from the statement undoes it and is reported only as false; the
                // exception itself is dropped.
                DbTrans.Rollback();
                result = false;
            }
            finally
            {
                Connection.Close();
            }
            return result;
        }

        /// <summary>
        /// 执行多个带参的sql语句 insert update delete
        /// </summary>
        /// <param name="strListSQL"></param>
        /// <param name="Listparam"></param>
        /// <returns></returns>
        public bool ExeListSQL(string[] strListSQL, System.Collections.Generic.List<System.Data.OleDb.OleDbParameter[]> Listparam)
        {
            // Stays false when strListSQL is empty, so an empty batch is rolled back and reported
            // as false.
            bool result = false;
            Connection.Open();

            System.Data.OleDb.OleDbTransaction DbTrans = Connection.BeginTransaction();

            for (int i = 0; i < strListSQL.Length; i++)
            {
                System.Data.OleDb.OleDbCommand temCommand = new System.Data.OleDb.OleDbCommand(strListSQL[i], Connection, DbTrans);
                // When given, Listparam is indexed in step with strListSQL and needs one array per
                // statement; names and values are copied into the fresh command in array order.
                if (Listparam != null)
                {
                    for (int j = 0; j < Listparam[i].Length; j++)
                    {
                        temCommand.Parameters.AddWithValue(Listparam[i][j].ParameterName, Listparam[i][j].Value);
                    }
                }
                try
                {
                    temCommand.ExecuteNonQuery();
                    result = true;
                    
                }
                catch
                {
                    result = false;
                    // Stops at the first failing statement so the rollback below also discards
                    // every earlier statement of the batch.
                    break;
                }
            }

            // Commit happens only when the last statement run succeeded, which with the break
            // above means all of them did.
            if (result)
            {
                DbTrans.Commit();
            }
            else
            {
                DbTrans.Rollback();
            }
            Connection.Close();
            return result;
        }
        #endregion

        #region 执行sql语句 insert update delete

        /// <summary>
        /// 执行sql语句 insert update delete
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public bool ExeSQL(string strSQL, System.Data.OleDb.OleDbParameter[] param)
        {
            bool result = false;
            Connection.Open();
            System.Data.OleDb.OleDbTransaction DbTrans = Connection.BeginTransaction();
            System.Data.OleDb.OleDbCommand temCommand = new System.Data.OleDb.OleDbCommand(strSQL, Connection, DbTrans);
            // A null param runs the statement without parameters; otherwise names and values are
            // copied in array order.
            if (param != null)
            {
                for (int i = 0; i < param.Length; i++)
                {
                    temCommand.Parameters.AddWithValue(param[i].ParameterName, param[i].Value);
                }
            }
            try
            {
                temCommand.ExecuteNonQuery();
                DbTrans.Commit();
                result = true;
            }
            catch
            {
                DbTrans.Rollback();
                result = false;
            }
            finally
            {
                Connection.Close();
            }
            return result;
        }
        #endregion

        #region 返回一个DataReader对象

        /// <summary>
        /// 返回一个DataReader对象
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        private System.Data.OleDb.OleDbDataReader ReturnDataReader(string strSQL)
        {
            Connection.Open();
            System.Data.OleDb.OleDbCommand SQLCommand = new System.Data.OleDb.OleDbCommand(strSQL, Connection);
            // The connection stays open for the reader and closes when the caller closes it.
            return SQLCommand.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
        }
        #endregion

        #region 返回一个DataSet对象

        /// <summary>
        /// Fills a new DataSet with the result as a table named objDataSet; errors propagate to the
        /// caller.
        /// </summary>
        public System.Data.DataSet ReturnDataSet(string strSQL)
        {
            Connection.Open();
            System.Data.DataSet DataSetObj = new System.Data.DataSet();
            System.Data.OleDb.OleDbDataAdapter ObjDataAdapter = new System.Data.OleDb.OleDbDataAdapter(strSQL, Connection);
            try
            {
                ObjDataAdapter.Fill(DataSetObj, "objDataSet");
            }
            finally
            {
                Connection.Close();
            }
            return DataSetObj;
        }
        #endregion

        #region 返回一个DataTable对象

        /// <summary>
        /// 返回一个DataTable对象
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public System.Data.DataTable ReturnDataTable(string strSQL)
        {
            // The DataSet holds only the table just filled, so Tables[0] is the objDataSet result.
            return ReturnDataSet(strSQL).Tables[0];

        }
        #endregion

        #region 返回一个DataTable对象(带参),select

        /// <summary>
        /// 返回一个DataTable对象(带参)
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public System.Data.DataTable ReturnDataSet(string strSQL, System.Data.OleDb.OleDbParameter[] param)
        {
            // This overload returns a DataTable despite its name, and it is the reader the clock
            // queries use; any exception makes it return the table as it stands, so callers see an
            // error the same way as no matching rows.
            System.Data.DataTable data = new System.Data.DataTable();
            try
            {
                Connection.Open();
                System.Data.OleDb.OleDbCommand sqlCom = new System.Data.OleDb.OleDbCommand(strSQL,Connection);
                if (param != null)
                {
                    for (int i = 0; i < param.Length; i++)
                    {
                        sqlCom.Parameters.AddWithValue(param[i].ParameterName, param[i].Value);
                    }
                }

                System.Data.OleDb.OleDbDataAdapter adapter = new System.Data.OleDb.OleDbDataAdapter(sqlCom);
                // Fill runs on the already open Connection and leaves it open, which is why it is
                // closed explicitly below.
                adapter.Fill(data);
                adapter.Dispose();
                Connection.Close();
                return data;
            }
            catch (Exception)
            {
                Connection.Close();
                return data;
            }
        }
        #endregion

        #region 返回sql语句查询的结果集

        /// <summary>
        /// 返回sql语句查询结果集的记录数
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public int ReturnSqlResultCount(string strSQL)
        {
            // The count comes from stepping through every returned row, not from any value
            // selected, e.g. a SELECT COUNT(*) query yields 1; any failure yields 0.
            int resultCount = 0;
            try
            {
                Connection.Open();
                System.Data.OleDb.OleDbCommand myCommandSel = new System.Data.OleDb.OleDbCommand(strSQL, Connection);
                System.Data.OleDb.OleDbDataReader objReader = myCommandSel.ExecuteReader();
                while (objReader.Read())
                {
                    resultCount++;
                }
                objReader.Close();
            }
            catch
            {
                resultCount = 0;
            }
            finally
            {
                Connection.Close();
            }
            return resultCount;
        }
        #endregion
    }
}
