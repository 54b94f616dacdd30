// Stand-in for the product's data-access entity contracts (Saas.Dapper.Entities), which no
// registry serves: detail lines, bill types and bill numbers as the services and sessions use them.
using System.Collections.Generic;

namespace Saas.Dapper.Entities
{
    /// <summary>
    /// 带明细的单据
    /// </summary>
    public interface IHasEntities<TEntitiesDo>
    {
        List<TEntitiesDo> Entities { get; set; }
    }

    /// <summary>
    /// 明细,FId为主表Id
    /// </summary>
    public interface IIsEntities<TKey>
    {
        TKey FId { get; set; }
    }

    /// <summary>
    /// 有单据类型
    /// </summary>
    public interface IHasBillType
    {
        string BillType();
    }

    /// <summary>
    /// 可自动生成单据编号
    /// </summary>
    public interface IMayAutoBillNo
    {
        string BillNo { get; set; }
    }
}
