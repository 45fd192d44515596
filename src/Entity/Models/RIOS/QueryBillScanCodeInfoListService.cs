/*
 * Batch code query: codes holds several codes in one string, separated by splitChar.
 */
namespace DrugSupervise.Entity.Models.RIOS
{
    /// <summary>
    /// 批量查询监管码信息
    /// </summary>
    public class QueryBillScanCodeInfoListService
    {
        public string codes { get; set; }
        public string splitChar { get; set; }
    }
}
