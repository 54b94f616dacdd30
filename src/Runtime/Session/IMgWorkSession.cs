using System.Collections.Generic;
using System.Threading.Tasks;
using Abp.Runtime.Session;
using Saas.Dapper.Entities;
using Saas.InnerData;
using Saas.Runtime.Session.InnerData;
using Saas.Runtime.Session.SerialNo;
using Saas.Tenants;

namespace Saas.Runtime.Session 
{
    /// <summary>
    /// 扩展自己,访问相关信息
    /// </summary>
    public interface IMgWorkSession :
        ISaasSession
    {
        #region 过程定义相关的属性 和 方法

        /// <summary>
        /// 获取过程配置
        /// </summary>
        IMgProcessConf ProcessConf { get; }

        /// <summary>
        /// 获取所有的工作域
        /// </summary>
        IReadOnlyDictionary<string, IMgConf> MgWorkConfs { get; }

        /// <summary>
        /// 返回配置的各个工作域
        /// </summary>
        /// <param name="entity">获取某个实体工作域的数据库表信息</param>
        /// <returns></returns>
        IBillInfo GetBillTableInfo<T>(T entity) where T : IHasBillType;

        /// <summary>
        /// 获取流水账生成器
        /// </summary>
        IMgSerialNoGenerate SerialNoGenerate { get; }

        /// <summary>
        /// 为实体设置单据编号
        /// </summary>
        /// <returns></returns>
        Task<T> SetEntityNoAsync<T>(T entity) where T : IMayAutoBillNo;

        /// <summary>
        /// 为实体设置单据编号
        /// </summary>
        T SetEntityNo<T>(T entity) where T : IMayAutoBillNo;

        #endregion

        /// <summary>
        /// 内部数据获取辅助类,单例
        /// </summary>
        IInnerDataSingle InnerDataSingle { get; }
        
    }
}
