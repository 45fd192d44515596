namespace DrugSupervise.Core
{
    /// <summary>
    /// 系统数据设置
    /// </summary>
    public class SysDataSetting
    {
        /// <summary>
        /// 企业类型
        /// </summary>
        public static string EntType;

        /// <summary>
        /// 数据库名
        /// </summary>
        public static string DBName;
    }
}
