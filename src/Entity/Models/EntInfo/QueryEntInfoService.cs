/*
 * Request object carrying two enterprise sequence numbers, both as strings.
 */
namespace DrugSupervise.Entity.Models.EntInfo
{
    /// <summary>
    /// 企业信息查询
    /// </summary>
    public class QueryEntInfoService
    {
        public string entSeqNo { get; set; }
        public string refEntSeqNo { get; set; }
    }
}
