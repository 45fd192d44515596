/*
 * Holds the application's settings in one shared object that Load builds when the class is first
 * touched. Only ServerUrl, SSOLoginUrl, PageSize and Version come from the appSettings section of
 * the config file. Every other member starts at its type's default (null, 0 or false), except
 * StatisticsLoginTime, which starts as an empty object. Setting is a public, writable static field
 * and every member has a public setter, so any code holding it can change the values that the rest
 * of the program reads.
 */
using DrugSupervise.Entity.Models;
using DrugSupervise.Entity.Models.Login;
using System.Collections.Generic;
using System.Configuration;

namespace DrugSupervise.Entity
{
    /// <summary>
    /// 系统设置，首次取值来自App.config的appSettings
    /// </summary>
    public class SettingModel
    {
        /// <summary>
        /// 唯一实例
        /// </summary>
        public static SettingModel Setting = Load();

        /// <summary>
        /// Runs once, from the static field initializer, so an exception thrown here reaches
        /// callers as a TypeInitializationException the first time SettingModel is used.
        /// </summary>
        private static SettingModel Load()
        {
            int pageSize;
            // A missing or non-numeric PageSize is not an error: TryParse fails and sets pageSize
            // to 0, and its result is ignored, so PageSize becomes 0; "20" gives 20.
            int.TryParse(ConfigurationManager.AppSettings["PageSize"], out pageSize);
            // The AppSettings indexer gives null for an absent key, so ServerUrl, SSOLoginUrl and
            // Version can be null here.
            return new SettingModel
            {
                ServerUrl = ConfigurationManager.AppSettings["ServerUrl"],
                SSOLoginUrl = ConfigurationManager.AppSettings["SSOLoginUrl"],
                PageSize = pageSize,
                Version = ConfigurationManager.AppSettings["Version"]
            };
        }

        public string DataValidateVersion { get; set; }
        public string sysPassword { get; set; }
        public string SSOLoginUrl { get; set; }
        public string ServerUrl { get; set; }
        public int PageSize { get; set; }
        public bool IsEnterCertInfo { get; set; }
        public string EntSeqNo { get; set; }
        public string AuthEntSeqNo { get; set; }
        public string AuthRefEntSeqNo { get; set; }
        public string AuthEntSeqName { get; set; }
        public string RefEntSeqNo { get; set; }
        public string EntSeqName { get; set; }
        public string EntSeqType { get; set; }
        public string OperIcCode { get; set; }
        public string OperUserName { get; set; }
        public int RefreshFrequency { get; set; }
        public int AnalyzeInterval { get; set; }
        public string AnalyzeCompletedDirectory { get; set; }
        public string AnalyzeExceptionDirectory { get; set; }
        public string UploadedSucceedDirectory { get; set; }
        public string OldFilesDirectory { get; set; }
        public string SftpIPAddress { get; set; }
        public int SftpPort { get; set; }
        public string SftpUserName { get; set; }
        public string SftpPassword { get; set; }
        public string DeletedDirectory { get; set; }
        public string RelationImportDirectory { get; set; }
        public string InOrOutTicketImportDirectory { get; set; }
        public string ExportDirectory { get; set; }
        public string AppDomainPath { get; set; }
        public string DictRegionCode { get; set; }
        public string Version { get; set; }
        public string IsRealTimeChoose { get; set; }
        public string BILoginBeginTime { get; set; }
        public string BILoginSuccessTime { get; set; }
        public List<InterfaceSafeConfigTypes> InterfaceSafes { get; set; }
        public List<CodePrefixProdType.CodePrefixProdTypeList> codePrefixProdTypeList { get; set; }
        public QueryMessageCountResponse QueryMessageCountResponse { get; set; }
        /// <summary>
        /// This initializer also runs for the object built in Load, so StatisticsLoginTime is not
        /// null at start and its fields can be set without creating it first.
        /// </summary>
        public StatisticsLoginTime StatisticsLoginTime { get; set; } = new StatisticsLoginTime();
        public LoginInterfaceServiceObj LoginInterfaceServiceObj { get; set; }
        public string RetailImportDirectory { get; set; }
        public string RetailImportErrorDirectory { get; set; }
        public string RetailImportSuccessDirectory { get; set; }
        public string RetailAlreadyExitsFilesDirectory { get; set; }
    }
}
