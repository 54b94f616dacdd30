/*
 * Test module and host that boot the domain module under test on in-memory storage. PreInitialize
 * turns on multi-tenancy, sets up a resolver that also serves as the tenant store, maps the
 * entities to their DTOs both ways, and adds two permission providers and a "Sales" localization
 * source. Initialize registers the test types by convention and an in-memory repository for every
 * IRepository<,>. TestHost gives each test its own container, and its static SignIn sets the
 * claims the sessions read, so tests sign in before reading any session value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Claims;
using System.Threading;
using Abp;
using Abp.AutoMapper;
using Abp.Authorization;
using Abp.Configuration.Startup;
using Abp.Dependency;
using Abp.Domain.Repositories;
using Abp.Domain.Uow;
using Abp.Localization.Dictionaries;
using Abp.MemoryDb;
using Abp.MemoryDb.Repositories;
using Abp.Modules;
using Abp.MultiTenancy;
using Abp.Runtime.Security;
using Castle.MicroKernel.Registration;
using Saas.Domain;
using Saas.Domain.Authorization;

// SaasAuthorizationProvider keeps the module name in a static field, so two hosts booting at once
// could build each other's trees: the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Saas.Domain.Tests
{
    /// <summary>
    /// The application's side: entity maps, in-memory repositories, permission providers and a
    /// localization source named as the module.
    /// </summary>
    [DependsOn(typeof(MireroSaasCoreDomainModule), typeof(AbpAutoMapperModule), typeof(AbpMemoryDbModule))]
    public class TestModule : AbpModule
    {
        public override void PreInitialize()
        {
            Configuration.MultiTenancy.IsEnabled = true;
            Configuration.MultiTenancy.Resolvers.Add<HeaderTenantResolveContributor>();
            // The same class answers tenant lookups, so every tenant id finds a TenantInfo.
            Configuration.ReplaceService<ITenantStore, HeaderTenantResolveContributor>();
            Configuration.Modules.AbpAutoMapper().Configurators.Add(cfg =>
            {
                // ReverseMap adds the DTO-to-entity direction that create and update need, besides
                // entity-to-DTO for results.
                cfg.CreateMap<Order, OrderDo>().ReverseMap();
                cfg.CreateMap<OrderLine, OrderLineDo>().ReverseMap();
            });
            Configuration.Authorization.Providers.Add<SalesAuthorizationProvider>();
            Configuration.Authorization.Providers.Add<StockAuthorizationProvider>();
            // The provider named "Sales" looks up its L(...) display names in this source.
            Configuration.Localization.Sources.Add(new DictionaryBasedLocalizationSource("Sales", new SalesTexts()));
        }

        public override void Initialize()
        {
            // Picks up the services, the resolver (an ITransientDependency) and the providers from
            // this assembly.
            IocManager.RegisterAssemblyByConvention(typeof(TestModule).Assembly);
            // Open generic registration: any IRepository<TEntity, TKey> resolves to a new
            // MemoryRepository each time.
            IocManager.IocContainer.Register(Component.For(typeof(IRepository<,>))
                .ImplementedBy(typeof(MemoryRepository<,>)).LifestyleTransient());
        }
    }

    /// <summary>
    /// Boots the test module in a container of its own, so each test has its own data and settings.
    /// </summary>
    public sealed class TestHost : IDisposable
    {
        /// <summary>
        /// A new IocManager per host instead of the shared static one, so registrations and data
        /// never cross between hosts.
        /// </summary>
        private readonly AbpBootstrapper _bootstrapper = AbpBootstrapper.Create<TestModule>(o => o.IocManager = new IocManager());

        public TestHost()
        {
            // Runs the module's PreInitialize and Initialize, so the host is ready once
            // construction returns.
            _bootstrapper.Initialize();
        }

        public T Resolve<T>() => _bootstrapper.IocManager.Resolve<T>();

        public object Resolve(Type type) => _bootstrapper.IocManager.Resolve(type);

        /// <summary>
        /// The handle is disposed by callers and never completed in these tests.
        /// </summary>
        public IUnitOfWorkCompleteHandle Begin() => Resolve<IUnitOfWorkManager>().Begin();

        /// <summary>
        /// Signs a user in as the host's principal accessor reads it: claims on the current principal.
        /// </summary>
        public static void SignIn(string userId, string tenantId, string chName = "张三", params Claim[] more)
        {
            var claims = new List<Claim>(more);
            // The account name is "user" plus the id, which is why the tests expect "user7" for
            // "7".
            if (userId != null) claims.AddRange(new[] { new Claim(AbpClaimTypes.UserId, userId), new Claim(AbpClaimTypes.UserName, "user" + userId) });
            // A null tenant leaves out the tenant claim, as for a host user; "0" still adds a
            // claim.
            if (tenantId != null) claims.Add(new Claim(AbpClaimTypes.TenantId, tenantId));
            if (chName != null) claims.Add(new Claim("UserChName", chName));
            Thread.CurrentPrincipal = new ClaimsPrincipal(new ClaimsIdentity(claims, "Test"));
        }

        public void Dispose() => _bootstrapper.Dispose();
    }

    /// <summary>
    /// Resolves the tenant of an anonymous request, as a web host would from a header, and knows
    /// every tenant as the application's tenant store.
    /// </summary>
    public class HeaderTenantResolveContributor : ITenantResolveContributor, ITenantStore, ITransientDependency
    {
        /// <summary>
        /// AsyncLocal, so the value follows the async flow of the test that set it.
        /// </summary>
        public static readonly AsyncLocal<int?> Header = new AsyncLocal<int?>();

        public int? ResolveTenantId() => Header.Value;

        /// <summary>
        /// Any id gives a tenant named "T" plus the id, while the lookup by name finds nothing.
        /// </summary>
        public TenantInfo Find(int tenantId) => new TenantInfo(tenantId, "T" + tenantId);

        public TenantInfo Find(string tenancyName) => null;
    }

    public class SalesTexts : LocalizationDictionaryProviderBase
    {
        protected override void InitializeDictionaries()
        {
            var en = new LocalizationDictionary(new CultureInfo("en"));
            en["Order"] = "Order ";
            en["Select"] = "query";
            en["Order.Select"] = "Order query (whole)";
            // True marks English as the default dictionary; only it holds the "Order.Select" key.
            InitializeDictionary(en, true);
            var zh = new LocalizationDictionary(new CultureInfo("zh-Hans"));
            zh["Order"] = "订单";
            zh["Select"] = "查询";
            InitializeDictionary(zh);
        }
    }

    public class SalesAuthorizationProvider : SaasAuthorizationProvider
    {
        public SalesAuthorizationProvider() : base("Sales")
        {
        }

        public override void SetModulePermissions(Permission modulePre)
        {
            // Each child permission is named after the module plus the entity, with its display
            // text from L; the helpers receive the bare entity name.
            SetCrudChildPermission(modulePre.CreateChildPermission(modulePre.Name + ".Order", L("Order")), "Order");
            SetCrudWithDisableChildPermission(modulePre.CreateChildPermission(modulePre.Name + ".Customer", L("Customer")), "Customer");
            SetCrudWithApproveChildPermission(modulePre.CreateChildPermission(modulePre.Name + ".Invoice", L("Invoice")), "Invoice");
            SetAllWithDisableChildPermission(modulePre.CreateChildPermission(modulePre.Name + ".Product", L("Product")), "Product");
            SetAllWithCloseChildPermission(modulePre.CreateChildPermission(modulePre.Name + ".Contract", L("Contract")), "Contract");
        }
    }

    public class StockAuthorizationProvider : SaasAuthorizationProvider
    {
        public StockAuthorizationProvider() : base("Stock")
        {
        }

        public override void SetModulePermissions(Permission modulePre)
        {
            // The Stock module has one entity, with the plain CRUD set of child permissions.
            SetCrudChildPermission(modulePre.CreateChildPermission(modulePre.Name + ".Transfer", L("Transfer")), "Transfer");
        }
    }
}
