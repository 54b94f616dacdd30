namespace Saas.Domain.Services
{
    using Abp;
    using Saas.Runtime.Session;

    /// <summary>
    /// 领域服务的基类
    /// </summary>
    public abstract class SaasDomainServiceBase : AbpServiceBase, ISaasDomainServiceBase
    {
        /// <summary>
        /// 工作时相关的会话
        /// </summary>
        public IMgWorkSession WorkSession { get; set; }

        /// <summary>
        /// 初始化实例
        /// </summary>
        public SaasDomainServiceBase()
        {
            // Null-object session so UserName and UserId can be read without a null check when no
            // real session is injected.
            WorkSession = NullMgWorkSession.Instance;
        }
        /// <summary>
        /// 映射对象
        /// </summary>
        /// <typeparam name="TSource">源对象</typeparam>
        /// <typeparam name="TDestination">目标对象</typeparam>
        /// <param name="source">源对象</param>
        /// <param name="destination">目标对象</param>
        protected virtual void MapToUp<TSource, TDestination>(TSource source, TDestination destination)
        {
            // Maps onto the existing destination instance instead of creating a new one, so
            // tracked entities keep their identity and fields not mapped are kept.
            base.ObjectMapper.Map(source, destination);
        }
    }
}
