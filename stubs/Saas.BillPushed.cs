// Stand-in for the product's bill push-down part (Saas.BillPushed), which no registry serves: the
// contract the approve services call on create and delete, a null object that does nothing, and
// the module that the domain module depends on.
using System.Threading.Tasks;
using Abp.Modules;

namespace Saas.BillPushed
{
    /// <summary>
    /// 下推关系
    /// </summary>
    public interface IPushedLinkDown
    {
        Task LoadLinkDownAsync(object entityDo, bool isCreate);

        Task RemoveLinkDownAsync(object entity);
    }

    /// <summary>
    /// 不做任何处理的下推关系
    /// </summary>
    public sealed class NullPushedLinkDown : IPushedLinkDown
    {
        public static NullPushedLinkDown Instance { get; } = new NullPushedLinkDown();

        public Task LoadLinkDownAsync(object entityDo, bool isCreate)
        {
            return Task.CompletedTask;
        }

        public Task RemoveLinkDownAsync(object entity)
        {
            return Task.CompletedTask;
        }
    }

    public class SaasBillPushedModule : AbpModule
    {
    }
}
