/*
 * Holds one electronic clock's record as plain auto-properties with no logic or validation, so
 * each value is whatever the caller last set. Nullable integers stay null until assigned, while
 * the int paging fields start at zero. Upgrade flags, display settings and query filters sit side
 * by side, and nothing here keeps them consistent with each other.
 */
namespace Model
{
    using System;

    /// <summary>
    /// 电子钟信息表
    /// </summary>
    public class ElectronClockInfoModel
    {
        /// <summary>
        /// 主键Id
        /// </summary>
        public string Id
        {
            get;
            set;
        }

        /// <summary>
        /// ClockId is a separate string from Id; this class neither links nor compares the two.
        /// </summary>
        public string ClockId
        {
            get;
            set;
        }

        /// <summary>
        /// ROWNUM is a plain int, so it reads 0 on a new instance until set.
        /// </summary>
        public int ROWNUM
        {
            get;
            set;
        }

        /// <summary>
        /// 所属台站Id
        /// </summary>
        public string NotId
        {
            get;
            set;
        }

        /// <summary>
        /// 所属阵列Id集合
        /// </summary>
        public string ArrayId
        {
            get;
            set;
        }

        /// <summary>
        /// 安装位置
        /// </summary>
        public string Place
        {
            get;
            set;
        }

        /// <summary>
        /// 显示模式 0：倒计时；1：实时；2：数字；
        /// </summary>
        public Nullable<int> ShowType
        {
            get;
            set;
        }

        /// <summary>
        /// 界面更新频率(多少秒更新一次)
        /// </summary>
        public string UpTime
        {
            // The update interval is kept as text, so the code that reads it must turn it into a
            // number of seconds.
            get;
            set;
        }

        /// <summary>
        /// 字符形式
        /// </summary>
        public Nullable<int> ShowMode
        {
            get;
            set;
        }

        /// <summary>
        /// 手动停车时间（秒）
        /// </summary>
        public Nullable<int> RunSpeed
        {
            get;
            set;
        }

        /// <summary>
        /// 自复位时间（秒）
        /// </summary>
        public Nullable<int> StopTime
        {
            get;
            set;
        }

        /// <summary>
        /// 工作状态
        /// </summary>
        public Nullable<int> EquState
        {
            get;
            set;
        }

        /// <summary>
        /// hand is an unsigned nullable value; null means it has not been assigned.
        /// </summary>
        public Nullable<uint> hand
        {
            get;
            set;
        }

        /// <summary>
        /// 是否需要升级 0否，1是，2设置升级文件状态
        /// </summary>
        public Nullable<int> IsUpdate
        {
            get;
            set;
        }

        /// <summary>
        /// 升级是否成功 0未升级，1升级中,2升级成功,-1升级失败
        /// </summary>
        public Nullable<int> IsSuccess
        {
            // Together with IsUpdate this gives the upgrade progress; any int is accepted,
            // including codes outside those listed.
            get;
            set;
        }

        /// <summary>
        /// 自定义显示内容
        /// </summary>
        public string CustomInfo
        {
            get;
            set;
        }

        /// <summary>
        /// 用于模糊查询从表连接时
        /// </summary>
        public string PlaceLike
        {
            get;
            set;
        }

        /// <summary>
        /// 用于模糊查询从表连接时
        /// </summary>
        public string IpAddress
        {
            get;
            set;
        }

        /// <summary>
        /// 当前页码
        /// </summary>
        public int PageNum
        {
            // A new instance has PageNum and RowCount both 0, and nothing here checks that they
            // are positive.
            get;
            set;
        }

        /// <summary>
        /// 每页显示条数
        /// </summary>
        public int RowCount
        {
            get;
            set;
        }
    }
}
