/*
 * Login timing record whose four fields are strings, so the time format is set by whoever fills
 * them.
 */
namespace DrugSupervise.Entity.Models
{
    /// <summary>
    /// 平台登录时间统计
    /// </summary>
    public class StatisticsLoginTime
    {
        public string loginInterface_time { get; set; }
        public string login_ic_code { get; set; }
        public string start_time { get; set; }
        public string ent_time { get; set; }
    }
}
