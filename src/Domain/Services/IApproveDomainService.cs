using System.Threading.Tasks;

namespace Saas.Domain.Services
{
    /// <summary>
    /// 需要审核的功能
    /// </summary>
    /// <typeparam name="TEntityDo"></typeparam>
    /// <typeparam name="TPrimaryKey"></typeparam>
    public interface IApproveDomainService<TEntityDo,TPrimaryKey>
    where TEntityDo:class
    {
        /// <summary>
        /// 审核.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="enProcess"></param>
        /// <returns></returns>
        Task<TEntityDo> ApprovedAsync(TPrimaryKey id, bool enProcess = true);

        /// <summary>
        /// 反审核
        /// </summary>
        /// <param name="id"></param>
        /// <param name="enProcess"></param>
        /// <returns></returns>
        Task<TEntityDo> UnApprovedAsync(TPrimaryKey id, bool enProcess = true);
    }
}
