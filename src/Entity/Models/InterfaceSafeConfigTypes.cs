namespace DrugSupervise.Entity.Models
{
    /// <summary>
    /// 企业操作接口安全配置
    /// </summary>
    public class InterfaceSafeConfigTypes
    {
    }

    /// <summary>
    /// 条码前缀对应的药品类型
    /// </summary>
    public class CodePrefixProdType
    {
        public class CodePrefixProdTypeList
        {
        }
    }

    /// <summary>
    /// 查询消息总数返回对象
    /// </summary>
    public class QueryMessageCountResponse
    {
    }
}
