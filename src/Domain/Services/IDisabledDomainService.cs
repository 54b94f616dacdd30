using System.Threading.Tasks;

namespace Saas.Domain.Services
{
    /// <summary>
    /// Unlike the other service contracts, TEntityDo has no class constraint here.
    /// </summary>
    public interface IDisabledDomainService<TEntityDo, TPrimaryKey>
    {
        /// <summary>
        /// 设置禁用标识
        /// </summary>
        /// <param name="id"></param>
        /// <param name="isDisabled"></param>
        /// <returns></returns>
        Task<TEntityDo> SetDisabledAsync(TPrimaryKey id, bool isDisabled);
    }
}
