/*
 * Page number and page size for list queries.
 */
namespace DrugSupervise.Entity.Models
{
    /// <summary>
    /// 分页请求
    /// </summary>
    public class PageRequest
    {
        /// <summary>
        /// Sole constructor; with no parameterless one, XmlSerializer cannot handle this type.
        /// </summary>
        public PageRequest(int pageNo, int pageSize)
        {
            this.pageNo = pageNo;
            this.pageSize = pageSize;
        }

        public int pageNo { get; set; }
        public int pageSize { get; set; }
    }
}
