/*
 * Checks the permission trees the test host's providers build, the names of child permissions, and
 * how SaasLocalizableString localizes a dotted name part by part. The tree test reads each node's
 * children by their last name segment, so the expected arrays also fix the order in which children
 * are added.
 */
using System;
using System.Globalization;
using System.Linq;
using Abp.Authorization;
using Abp.Localization;
using Saas.Domain.Authorization;
using Saas.Domain.Localization;
using Xunit;

namespace Saas.Domain.Tests
{
    public class AuthorizationTests
    {
        [Fact]
        public void Providers_build_their_module_trees_under_one_Pages_root()
        {
            using var host = new TestHost();
            var manager = host.Resolve<IPermissionManager>();
            // Strips the parent name and its dot, e.g. "Pages.Sales.Order.Select" under
            // "Pages.Sales.Order" gives "Select".
            string[] Children(string name) => manager.GetPermission(name).Children.Select(c => c.Name.Substring(name.Length + 1)).ToArray();
            var crud = new[] { "Select", "Create", "Update", "Delete" };
            // Approve nodes add Approved and Unapproved after the four CRUD children; Disable or
            // Close come last where present.
            var approve = crud.Concat(new[] { "Approved", "Unapproved" }).ToArray();

            Assert.Equal(new[] { "Sales", "Stock" }, Children("Pages"));
            Assert.Equal(new[] { "Order", "Customer", "Invoice", "Product", "Contract" }, Children("Pages.Sales"));
            Assert.Equal(crud, Children("Pages.Sales.Order"));
            Assert.Equal(crud.Append("Disable"), Children("Pages.Sales.Customer"));
            Assert.Equal(approve, Children("Pages.Sales.Invoice"));
            Assert.Equal(approve.Append("Disable"), Children("Pages.Sales.Product"));
            Assert.Equal(approve.Append("Close"), Children("Pages.Sales.Contract"));
            Assert.Equal(crud, Children("Pages.Stock.Transfer"));
        }

        [Fact]
        public void Child_permission_names_come_without_and_with_the_dot_and_unlisted_values_give_null()
        {
            var names = new[] { "Select", "Create", "Update", "Delete", "Unapproved", "Approved", "Disable", "Close", "EditOrder", "Upload" };
            for (var i = 0; i < names.Length; i++)
            {
                // Enum values 1 to 10 map in order to these names; the underscore form adds a
                // leading dot.
                Assert.Equal(names[i], SaaChildPersHelp.GetChildPer((SaaChildPersEnum)(i + 1)));
                Assert.Equal("." + names[i], SaaChildPersHelp.GetChildPer_((SaaChildPersEnum)(i + 1)));
            }
            // The default value 0 maps to no name, so both forms give null.
            Assert.Null(SaaChildPersHelp.GetChildPer(default));
            Assert.Null(SaaChildPersHelp.GetChildPer_(default));
        }

        [Fact]
        public void A_multi_node_name_localizes_to_the_texts_of_its_parts_in_turn()
        {
            using var host = new TestHost();
            var context = host.Resolve<ILocalizationContext>();
            var en = new CultureInfo("en");
            // Sets the UI culture used by the Localize overloads that take no culture.
            CultureInfo.CurrentUICulture = new CultureInfo("zh-Hans");

            var name = new SaasLocalizableString("Order.Select", "Sales");
            // Looked up part by part, "Order.Select" gives 订单查询 under zh-Hans and "Order query" in
            // English.
            Assert.Equal("订单查询", name.Localize(context));
            Assert.Equal("Order query", name.Localize(context, en));

            // The false argument localizes the name as one key; the test expects the same English
            // text under zh-Hans as under en.
            var whole = new SaasLocalizableString("Order.Select", "Sales", false);
            Assert.Equal("Order query (whole)", whole.Localize(context, en));
            Assert.Equal("Order query (whole)", whole.Localize(context));
        }

        [Fact]
        public void Permission_display_names_localize_by_parts_where_ABP_reads_them()
        {
            using var host = new TestHost();
            // Read through ABP's ILocalizableString, showing the part-wise lookup also holds where
            // ABP localizes permission names.
            ILocalizableString display = host.Resolve<IPermissionManager>().GetPermission("Pages.Sales.Order.Select").DisplayName;

            Assert.Equal("Order query", display.Localize(host.Resolve<ILocalizationContext>(), new CultureInfo("en")));
        }
    }
}
