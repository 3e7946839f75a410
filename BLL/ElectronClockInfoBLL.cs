/*
 * Passes each board request straight to the data layer and returns its result unchanged. No method
 * adds checks, caching or extra logic, so what is filtered, counted or written is decided entirely
 * by ElectronClockInfoDAL.
 */
using System.Collections.Generic;
using System.Data;
using DAL;
using Model;
namespace BLL
{
    /// <summary>
    /// Has no fields, so instances carry no state. Each method builds a fresh ElectronClockInfoDAL
    /// for its call, and the class itself sets no call order.
    /// </summary>
    public class ElectronClockInfoBLL
    {
        /// <summary>
        /// 查看班牌信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable SelElectronClockInfo(ElectronClockInfoModel model)
        {
            // The model is handed over untouched, so any filtering by its fields happens in the
            // data layer.
            return new ElectronClockInfoDAL().SelElectronClockInfo(model);
        }

        /// <summary>
        /// 查看班牌记录数
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public int SelElectronClockInfoCount(ElectronClockInfoModel model)
        {
            return new ElectronClockInfoDAL().SelElectronClockInfoCount(model);
        }

        /// <summary>
        /// 删除班牌信息
        /// </summary>
        /// <param name="Model"></param>
        /// <returns></returns>
        public bool DelElectronClockInfo(ElectronClockInfoModel Model)
        {
            return new ElectronClockInfoDAL().DelElectronClockInfo(Model);
        }

        /// <summary>
        /// 修改班牌信息
        /// </summary>
        /// <param name="Model"></param>
        /// <returns></returns>
        public bool UElectronClockInfo(ElectronClockInfoModel Model)
        {
            return new ElectronClockInfoDAL().UElectronClockInfo(Model);
        }
        /// <summary>
        /// 新加班牌（多条）
        /// </summary>
        /// <param name="Listmodel"></param>
        /// <returns></returns>
        public bool InElectronClockInfo(List<ElectronClockInfoModel> Listmodel)
        {
            // The whole list goes to the data layer in one call, and it is not checked here for
            // null or emptiness first.
            return new ElectronClockInfoDAL().InElectronClockInfo(Listmodel);
        }

        /// <summary>
        /// 修改班牌的启用状态
        /// </summary>
        /// <param name="listModel"></param>
        /// <returns></returns>
        public bool UpElectronClockState(List<ElectronClockInfoModel> listModel)
        {
            // The list is handed over unchanged, with no check here for null, empty or duplicate
            // entries.
            return new ElectronClockInfoDAL().UpElectronClockState(listModel);
        }

        /// <summary>
        /// 修改班牌信息
        /// </summary>
        /// <param name="Model"></param>
        /// <returns></returns>
        public bool UMuchElectronClockInfo(ElectronClockInfoModel Model)
        {
            // Like UElectronClockInfo, this takes a single model but calls a separate DAL method,
            // so pick whichever matches the update wanted.
            return new ElectronClockInfoDAL().UMuchElectronClockInfo(Model);
        }
    }
}
