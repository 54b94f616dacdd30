using System.Threading.Tasks;

namespace Saas.Domain.Services
{
    /// <summary>
    /// 增删改的基本功能
    /// </summary>
    /// <typeparam name="TEntityDo"></typeparam>
    /// <typeparam name="TPrimaryKey"></typeparam>
    public interface ICudDomainService<TEntityDo, TPrimaryKey>
        where TEntityDo : class
    {
        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="entityDo"></param>
        /// <returns></returns>
        Task<TEntityDo> CreateAsync(TEntityDo entityDo);

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="entityDo"></param>
        /// <returns></returns>
        Task<TEntityDo> UpdateAsync(TEntityDo entityDo);

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Task DeleteAsync(TPrimaryKey id);
    }
}
