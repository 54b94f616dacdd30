/*
 * Boots an ABP application around ShopModule, signs in user 7 of tenant 1 through thread-principal
 * claims, and takes one bill with two lines through numbering, creation and approval inside one
 * unit of work, printing the result. ShopModule wires what this flow needs: AutoMapper maps the
 * Bill entities to their BillDo transfer objects and back, every IRepository<,> resolves to an
 * in-memory repository, and ShopAuthorizationProvider and ShopTexts supply the permissions and
 * Chinese texts read at the end. BillService inherits its create and approve logic and only turns
 * the audit hooks into no-ops.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using Abp;
using Abp.Authorization;
using Abp.AutoMapper;
using Abp.Dependency;
using Abp.Domain.Entities;
using Abp.Domain.Repositories;
using Abp.Domain.Uow;
using Abp.Localization;
using Abp.Localization.Dictionaries;
using Abp.MemoryDb;
using Abp.MemoryDb.Repositories;
using Abp.Modules;
using Abp.Runtime.Security;
using Castle.MicroKernel.Registration;
using Saas.Auditing;
using Saas.Dapper.Entities;
using Saas.Domain;
using Saas.Domain.Authorization;
using Saas.Domain.Services;
using Saas.Entities;
using Saas.Runtime.Session;
using Saas.Share;

namespace Saas.Example
{
    /// <summary>
    /// The host application's part: boots the library, signs a tenant's user in and runs one document
    /// through create, numbering and approval.
    /// </summary>
    public static class Program
    {
        public static async Task Main()
        {
            // Disposing the bootstrapper when Main ends shuts the modules down; Initialize must
            // run before IocManager can resolve anything below.
            using var bootstrapper = AbpBootstrapper.Create<ShopModule>();
            bootstrapper.Initialize();
            var ioc = bootstrapper.IocManager;

            // The claims give user id 7, tenant 1 and a name under the custom "UserChName" type;
            // the non-empty authentication type "Example" makes the identity count as
            // authenticated.
            Thread.CurrentPrincipal = new ClaimsPrincipal(new ClaimsIdentity(new[]
            {
                new Claim(AbpClaimTypes.UserId, "7"),
                new Claim(AbpClaimTypes.UserName, "zhangsan"),
                new Claim(AbpClaimTypes.TenantId, "1"),
                new Claim("UserChName", "张三"),
            }, "Example"));

            // Create and approve share this unit of work, which is only completed after both have
            // run and the output is printed.
            using (var uow = ioc.Resolve<IUnitOfWorkManager>().Begin())
            {
                var service = ioc.Resolve<BillService>();
                // The lines get no Id or FId here; the printout after CreateAsync shows what was
                // stored in them.
                var bill = new BillDo
                {
                    Name = "First bill",
                    Entities = new List<BillLineDo> { new BillLineDo { Item = "Pen", Qty = 2 }, new BillLineDo { Item = "Ink", Qty = 5 } },
                };
                // Numbering runs on the transfer object before CreateAsync, so the bill is saved
                // with its BillNo already set.
                await ioc.Resolve<IMgWorkSession>().SetEntityNoAsync(bill);
                bill = await service.CreateAsync(bill);
                // The lines are kept from the create result because the next line replaces bill
                // with the approval result.
                var lines = bill.Entities;
                // Approval goes by Id alone and returns the bill again, now carrying the State and
                // approver fields that BillDo has.
                bill = await service.ApprovedAsync(bill.Id);

                Console.WriteLine($"Bill {bill.Id} No. {bill.BillNo}: {bill.State}, approved by {bill.ApproverUserName} ({bill.ApproverUserId})");
                foreach (var line in lines)
                {
                    Console.WriteLine($"  line {line.Id} of bill {line.FId}: {line.Item} x {line.Qty}");
                }
                await uow.CompleteAsync();
            }

            var permissions = ioc.Resolve<IPermissionManager>();
            // Lists only names under the "Pages" root, which holds the Shop tree built by
            // ShopAuthorizationProvider.
            Console.WriteLine("Permissions: " + string.Join(", ", permissions.GetAllPermissions().Select(p => p.Name).Where(n => n.StartsWith("Pages"))));
            var approve = permissions.GetPermission("Pages.Shop.Bill.Approved").DisplayName;
            // The same display name is localized for zh-Hans explicitly, whatever the current UI
            // culture is.
            Console.WriteLine($"{approve} in zh-Hans: {approve.Localize(ioc.Resolve<ILocalizationContext>(), new CultureInfo("zh-Hans"))}");
        }
    }

    /// <summary>
    /// DependsOn makes ABP set up the core domain module, AutoMapper and the in-memory database
    /// before this module.
    /// </summary>
    [DependsOn(typeof(MireroSaasCoreDomainModule), typeof(AbpAutoMapperModule), typeof(AbpMemoryDbModule))]
    public class ShopModule : AbpModule
    {
        public override void PreInitialize()
        {
            Configuration.MultiTenancy.IsEnabled = true;
            Configuration.Modules.AbpAutoMapper().Configurators.Add(cfg =>
            {
                // ReverseMap adds the BillDo-to-entity direction, so the service can map either
                // way.
                cfg.CreateMap<Bill, BillDo>().ReverseMap();
                cfg.CreateMap<BillLine, BillLineDo>().ReverseMap();
            });
            Configuration.Authorization.Providers.Add<ShopAuthorizationProvider>();
            // Registered under "Shop", the same name ShopAuthorizationProvider passes to its base.
            Configuration.Localization.Sources.Add(new DictionaryBasedLocalizationSource("Shop", new ShopTexts()));
        }

        public override void Initialize()
        {
            IocManager.RegisterAssemblyByConvention(typeof(ShopModule).Assembly);
            // Binds the open generic IRepository<,> to MemoryRepository<,>, so both repositories
            // BillService takes are in-memory; transient gives each resolve its own instance.
            IocManager.IocContainer.Register(Component.For(typeof(IRepository<,>))
                .ImplementedBy(typeof(MemoryRepository<,>)).LifestyleTransient());
        }
    }

    /// <summary>
    /// State is read through IApproved and set through SetApproveState, while IFullApproved exposes
    /// the approver date and user.
    /// </summary>
    public class Bill : Entity<int>, IApproved, ISetCreateApproveState, IFullApproved, IMayAutoBillNo
    {
        public string Name { get; set; }
        public string BillNo { get; set; }
        public ApproveState State { get; set; }
        public DateTime? ApproverDate { get; set; }
        public long? ApproverUserId { get; set; }
        public string ApproverUserName { get; set; }

        public void SetApproveState(ApproveState state) => State = state;
    }

    public class BillLine : Entity<int>, IIsEntities<int>
    {
        public int FId { get; set; }
        public string Item { get; set; }
        public int Qty { get; set; }
    }

    /// <summary>
    /// Has no ApproverDate, so that entity field is not carried over to the transfer object.
    /// </summary>
    public class BillDo : Entity<int>, IHasEntities<BillLineDo>, IMayAutoBillNo
    {
        public string Name { get; set; }
        public string BillNo { get; set; }
        public ApproveState State { get; set; }
        public long? ApproverUserId { get; set; }
        public string ApproverUserName { get; set; }
        public List<BillLineDo> Entities { get; set; }
    }

    public class BillLineDo : Entity<int>, IIsEntities<int>
    {
        public int FId { get; set; }
        public string Item { get; set; }
        public int Qty { get; set; }
    }

    public class BillService : DomainServiceApprove<Bill, BillDo, BillLine, BillLineDo>
    {
        public BillService(IRepository<Bill, int> repository, IRepository<BillLine, int> entitiesRepository)
            : base(repository, entitiesRepository)
        {
        }

        /// <summary>
        /// Both audit hooks return a completed task, so approving and unapproving do no extra work
        /// for a bill.
        /// </summary>
        protected override Task AuditProcessAsync(Bill entity) => Task.CompletedTask;

        protected override Task UnAuditProcessAsync(Bill entity) => Task.CompletedTask;
    }

    public class ShopAuthorizationProvider : SaasAuthorizationProvider
    {
        public ShopAuthorizationProvider() : base("Shop")
        {
        }

        public override void SetModulePermissions(Permission modulePre)
        {
            // Adds a Bill node under the module permission, e.g. Pages.Shop.Bill, and hands it to
            // the base to add its CRUD and approve children.
            SetCrudWithApproveChildPermission(modulePre.CreateChildPermission(modulePre.Name + ".Bill", L("Bill")), "Bill");
        }
    }

    public class ShopTexts : LocalizationDictionaryProviderBase
    {
        protected override void InitializeDictionaries()
        {
            var zh = new LocalizationDictionary(new CultureInfo("zh-Hans"));
            zh["Bill"] = "单据";
            zh["Approved"] = "审核";
            // The true argument makes zh-Hans the default dictionary, so it answers for cultures
            // that have none of their own.
            InitializeDictionary(zh, true);
        }
    }
}
