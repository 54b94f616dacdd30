/*
 * Declares the domain module. DependsOn makes the framework start each listed module before this
 * one. Initialize registers this assembly's types with the IoC container by convention, so the
 * domain services and sessions in it can be resolved once startup finishes.
 */
using Abp.Modules;
using Abp.Reflection.Extensions;
using Saas.BillPushed;
using Saas.BillsForest;
using Saas.ExcelDataReader;
using Saas.InnerData;
using Saas.DbTables;
using Saas.Replenishment;
using Mirero.Saas.SameIdentitys;
using Saas.SerialNo;
using Saas.WeiXin;
using Saas.Draveza.OAuth2;
using Saas.Tenants.File;

namespace Saas.Domain
{
    [DependsOn(typeof(SaasCore.MireroSaasCoreModule)
      , typeof(SaasBillPushedModule)
      , typeof(SaasBillsForestModule)
      , typeof(SaasExcelDataModule)
      , typeof(SaasInnerDataModule)
      , typeof(MgfDbTableModule)
      , typeof(SaasReplenishmentModule)
      , typeof(MgfSameIdentityModule)
      , typeof(SaasSerialNoModule)
      , typeof(SaasWeixinModule)
      , typeof(SaasDravezaAuthorizeModule)
      , typeof(SaasTenantFileModule)
      )]
    public class MireroSaasCoreDomainModule : AbpModule
    {
        public override void Initialize()
        {
            IocManager.RegisterAssemblyByConvention(typeof(MireroSaasCoreDomainModule).GetAssembly());
        }
    }
}
