/*
 * Lists the kinds of stock in and out documents by name.
 */
namespace DrugSupervise.BLL
{
    /// <summary>
    /// 进销存单据类型
    /// </summary>
    public enum InOutTypeEnum
    {
        购进入库单,
        销货退回入库单,
        销货退回出库单,
        零售厂家药品销售出库单
    }
}
