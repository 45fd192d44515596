/*
 * Pairs a numeric code with a message as the outcome of a call; both stay settable after
 * construction.
 */
namespace DrugSupervise.AppCode
{
    /// <summary>
    /// IP服务DoAction调用的返回
    /// </summary>
    public class Result
    {
        public Result(int code, string message)
        {
            Code = code;
            Message = message;
        }

        public int Code { get; set; }

        public string Message { get; set; }
    }
}
