// Stand-in for the product's source-tracking part (Saas.BillsForest), which no registry serves: the
// contract the approve services call on create and delete, a null object that does nothing, and
// the module that the domain module depends on.
using System.Threading.Tasks;
using Abp.Modules;

namespace Saas.BillsForest
{
    /// <summary>
    /// 源头关联追踪
    /// </summary>
    public interface ILinkTargetRelationForest
    {
        Task PushLinkAsync(object entityDo);

        Task RemoveLinkAsync(object entity);
    }

    /// <summary>
    /// 不做任何处理的源头关联追踪
    /// </summary>
    public sealed class NullLinkTargetRelationForest : ILinkTargetRelationForest
    {
        public static NullLinkTargetRelationForest Instance { get; } = new NullLinkTargetRelationForest();

        public Task PushLinkAsync(object entityDo)
        {
            return Task.CompletedTask;
        }

        public Task RemoveLinkAsync(object entity)
        {
            return Task.CompletedTask;
        }
    }

    public class SaasBillsForestModule : AbpModule
    {
    }
}
