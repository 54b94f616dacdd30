// Stand-ins for the other modules of the product, which no registry serves: empty ABP modules that
// only the domain module's [DependsOn] names.
using Abp.Modules;

namespace SaasCore
{
    public class MireroSaasCoreModule : AbpModule
    {
    }
}

namespace Saas.ExcelDataReader
{
    public class SaasExcelDataModule : AbpModule
    {
    }
}

namespace Saas.DbTables
{
    public class MgfDbTableModule : AbpModule
    {
    }
}

namespace Saas.Replenishment
{
    public class SaasReplenishmentModule : AbpModule
    {
    }
}

namespace Mirero.Saas.SameIdentitys
{
    public class MgfSameIdentityModule : AbpModule
    {
    }
}

namespace Saas.WeiXin
{
    public class SaasWeixinModule : AbpModule
    {
    }
}

namespace Saas.Draveza.OAuth2
{
    public class SaasDravezaAuthorizeModule : AbpModule
    {
    }
}

namespace Saas.Tenants.File
{
    public class SaasTenantFileModule : AbpModule
    {
    }
}
