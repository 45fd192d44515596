/*
 * Enumerates enterprise categories by name; member order sets their underlying integer values.
 */
namespace DrugSupervise.Entity
{
    /// <summary>
    /// 企业类型
    /// </summary>
    public enum EntType
    {
        全部被授权企业,
        生产企业,
        批发企业,
        医疗卫生机构,
        零售企业,
        物流企业
    }
}
