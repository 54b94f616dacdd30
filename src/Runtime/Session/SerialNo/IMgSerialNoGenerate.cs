using System.Threading.Tasks;
using Saas.Dapper.Entities;

namespace Saas.Runtime.Session.SerialNo
{
    /// <summary>
    /// 流水号生成器
    /// </summary>
    public interface IMgSerialNoGenerate
    {
        /// <summary>
        /// 为实体设置单据编号
        /// </summary>
        /// <param name="entity">实体</param>
        /// <returns></returns>
        Task SetSerialNoAsync<T>(T entity) where T : IMayAutoBillNo;
    }
}
