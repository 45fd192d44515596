/*
 * Outcome of a platform call; Common.Send sets retCode to "1" on any exception.
 */
namespace DrugSupervise.Entity.Models
{
    /// <summary>
    /// 服务调用结果
    /// </summary>
    public class ReturnResult
    {
        public string retCode { get; set; }
        public string retMessage { get; set; }
    }
}
