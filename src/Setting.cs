/*
 * Exposes the program settings as static properties, each reading or writing the matching member
 * of one shared SettingModel object. The static constructor points the field at the Entity type's
 * static Setting instance before any property is used, so every caller sees and changes that same
 * object. The properties hold no logic, validation or saving of their own.
 */
using DrugSupervise.Entity;
using DrugSupervise.Entity.Models;
using DrugSupervise.Entity.Models.Login;
using System;
using System.Collections.Generic;

namespace DrugSupervise
{
    public static class Setting
    {
        /// <summary>
        /// The field initializer below runs before this body, so the null check passes and the
        /// assignment happens once, on first use of any member.
        /// </summary>
        static Setting()
        {
            if (SettingModel == null)
            {
                // Fully qualified because the field has the same name as its type; this reaches
                // the type's static Setting member.
                SettingModel = DrugSupervise.Entity.SettingModel.Setting;
            }
        }

        /// <summary>
        /// Public and writable, so assigning another model redirects every property at once;
        /// setting it to null makes every accessor throw NullReferenceException.
        /// </summary>
        public static SettingModel SettingModel = null;



        /// <summary>
        /// 数据校验版本号
        /// </summary>
        public static string DataValidateVersion
        {
            // Read-only through this class; only the model itself can change it.
            get
            {
                return SettingModel.DataValidateVersion;
            }
        }

        /// <summary>
        /// 系统密码
        /// </summary>
        public static string SysPassword
        {
            get
            {
                // Stored and returned exactly as given; nothing here hashes or checks it.
                return SettingModel.sysPassword;
            }
            set
            {
                SettingModel.sysPassword = value;
            }
        }

        /// <summary>
        /// SSO地址
        /// </summary>
        public static string SSOLoginUrl
        {
            get { return SettingModel.SSOLoginUrl; }
            set { SettingModel.SSOLoginUrl = value; }
        }

        /// <summary>
        /// 服务器地址
        /// </summary>
        public static string ServerUrl
        {
            // Addresses are kept as raw strings; nothing here checks their format.
            get { return SettingModel.ServerUrl; }
            set { SettingModel.ServerUrl = value; }
        }

        /// <summary>
        /// 每页显示记录条数
        /// </summary>
        public static int PageSize
        {
            // No range check, so zero or negative values reach the model; Constant.ResetDataConfig
            // writes this value into data1.xml as text.
            get { return SettingModel.PageSize; }
            set { SettingModel.PageSize = value; }
        }

        /// <summary>
        /// 是否已输入备案编号
        /// </summary>
        public static bool isEnterCertInfo
        {
            // Backed by the model's IsEnterCertInfo; the two names differ only in casing.
            get { return SettingModel.IsEnterCertInfo; }
            set { SettingModel.IsEnterCertInfo = value; }
        }

        #region 权限相关

        /// <summary>
        /// 当前企业Seqno号
        ///UDI上报中会用到
        /// </summary>
        public static string EntSeqNo
        {
            get { return SettingModel.EntSeqNo; }
            set { SettingModel.EntSeqNo = value; }
        }

        /// <summary>
        /// 当前企业权限Seqno号
        /// </summary>
        public static string AuthEntSeqNo
        {
            // Each sequence number here is an independent string; nothing ties AuthEntSeqNo to
            // EntSeqNo.
            get { return SettingModel.AuthEntSeqNo; }
            set { SettingModel.AuthEntSeqNo = value; }
        }

        /// <summary>
        /// 当前企业权限推单Seqno号
        /// </summary>
        public static string AuthRefEntSeqNo
        {
            get { return SettingModel.AuthRefEntSeqNo; }
            set { SettingModel.AuthRefEntSeqNo = value; }
        }

        /// <summary>
        /// 当前企业权限名称
        /// </summary>
        public static string AuthEntSeqName
        {
            get { return SettingModel.AuthEntSeqName; }
            set { SettingModel.AuthEntSeqName = value; }
        }



        /// <summary>
        /// 当前企业推单Seqno号
        /// </summary>
        public static string RefEntSeqNo
        {
            get { return SettingModel.RefEntSeqNo; }
            set { SettingModel.RefEntSeqNo = value; }
        }
        #endregion

        #region 企业信息

        /// <summary>
        /// 企业名称
        /// </summary>
        public static string EntSeqName
        {
            // Constant.ResetDataConfig treats a non-empty value here as the cue to write the
            // enterprise type into data1.xml.
            get { return SettingModel.EntSeqName; }
            set { SettingModel.EntSeqName = value; }
        }

        /// <summary>
        /// 企业类型
        /// </summary>
        public static string EntSeqType
        {
            // Stored as given; Constant.ResetDataConfig passes it through ChineseToPinYin before
            // writing data1.xml.
            get { return SettingModel.EntSeqType; }
            set { SettingModel.EntSeqType = value; }
        }

        /// <summary>
        /// 操作员电子监管平台的IC卡Code
        /// </summary>
        public static string OperIcCode
        {
            // Copied into the operIcCode field of data1.xml by Constant.ResetDataConfig.
            get { return SettingModel.OperIcCode; }
            set { SettingModel.OperIcCode = value; }
        }

        /// <summary>
        /// 操作人员名字
        /// </summary>
        public static string OperUserName
        {
            get { return SettingModel.OperUserName; }
            set { SettingModel.OperUserName = value; }
        }
        #endregion

        #region 后台操作处理

        /// <summary>
        /// 表结果文件扫描间隔时间
        /// </summary>
        public static int RefreshFrequency
        {
            // The unit is not fixed here; the block setter stores the value unchanged, like every
            // other property.
            get { return SettingModel.RefreshFrequency; }
            set
            {
                SettingModel.RefreshFrequency = value;
            }
        }

        /// <summary>
        /// 关联关系扫描间隔时间
        /// </summary>
        public static int AnalyzeInterval
        {
            get { return SettingModel.AnalyzeInterval; }
            set { SettingModel.AnalyzeInterval = value; }
        }


        /// <summary>
        /// 解析完成的目录
        /// </summary>
        public static string AnalyzeCompletedDirectory
        {
            // Directory paths are stored as given; none of these setters creates or checks the
            // folder.
            get { return SettingModel.AnalyzeCompletedDirectory; }
            set { SettingModel.AnalyzeCompletedDirectory = value; }
        }

        /// <summary>
        /// 解析异常的目录
        /// </summary>
        public static string AnalyzeExceptionDirectory
        {
            get { return SettingModel.AnalyzeExceptionDirectory; }
            set { SettingModel.AnalyzeExceptionDirectory = value; }
        }

        /// <summary>
        /// 表成功记录目录
        /// </summary>
        public static string UploadedSucceedDirectory
        {
            get { return SettingModel.UploadedSucceedDirectory; }
            set { SettingModel.UploadedSucceedDirectory = value; }
        }

        /// <summary>
        /// 已解析过文件存放
        /// </summary>
        public static string OldFilesDirectory
        {
            get { return SettingModel.OldFilesDirectory; }
            set { SettingModel.OldFilesDirectory = value; }
        }


        #endregion

        #region 上传至服务器需要用到的设置

        /// <summary>
        /// Sftp服务IP
        /// </summary>
        public static string SftpIPAddress
        {
            get { return SettingModel.SftpIPAddress; }
            set { SettingModel.SftpIPAddress = value; }

        }

        /// <summary>
        /// 服务端口
        /// </summary>
        public static int SftpPort
        {
            // An int with no range check; values outside 0 to 65535 are stored as given.
            get { return SettingModel.SftpPort; }
            set { SettingModel.SftpPort = value; }

        }

        /// <summary>
        /// 服务用户名
        /// </summary>
        public static string SftpUserName
        {
            get { return SettingModel.SftpUserName; }
            set { SettingModel.SftpUserName = value; }

        }

        /// <summary>
        /// 登记密码
        /// </summary>
        public static string SftpPassword
        {
            get { return SettingModel.SftpPassword; }
            set { SettingModel.SftpPassword = value; }

        }

        /// <summary>
        /// 已删除文件目录
        /// </summary>
        public static string DeletedDirectory
        {
            get { return SettingModel.DeletedDirectory; }
            set { SettingModel.DeletedDirectory = value; }
        }

        #endregion

        /// <summary>
        /// 关联关系导入目录
        /// </summary>
        public static string RelationImportDirectory
        {
            // Import and export directories follow the same pass-through pattern; nothing trims or
            // normalizes the path.
            get { return SettingModel.RelationImportDirectory; }
            set { SettingModel.RelationImportDirectory = value; }
        }

        /// <summary>
        /// 进销存单据导入目录
        /// </summary>
        public static string InOrOutTicketImportDirectory
        {
            get { return SettingModel.InOrOutTicketImportDirectory; }
            set { SettingModel.InOrOutTicketImportDirectory = value; }
        }

        /// <summary>
        /// 输出文件目录
        /// </summary>
        public static string ExportDirectory
        {
            get { return SettingModel.ExportDirectory; }
            set { SettingModel.ExportDirectory = value; }
        }

        /// <summary>
        /// DrugStat数据执行目录
        /// </summary>
        public static string AppDomainPath
        {
            get { return SettingModel.AppDomainPath; }
            set { SettingModel.AppDomainPath = value; }
        }

        /// <summary>
        /// 区域
        /// </summary>
        public static string DictRegionCode
        {
            // Stored as given, with no lookup against any list of regions.
            get { return SettingModel.DictRegionCode; }
            set { SettingModel.DictRegionCode = value; }
        }

        /// <summary>
        ///  当前版本号
        /// </summary>
        public static string Version
        {
            // Separate from Constant.SoftVersion; this one lives on the model and can change at
            // run time.
            get { return SettingModel.Version; }
            set { SettingModel.Version = value; }
        }

        /// <summary>
        ///  实时采集复选框 是否选中
        /// </summary>
        public static string IsRealTimeChoose
        {
            // Held as a string rather than a bool and copied unchanged into data1.xml by
            // Constant.ResetDataConfig.
            get { return SettingModel.IsRealTimeChoose; }
            set { SettingModel.IsRealTimeChoose = value; }
        }

        /// <summary>
        /// 后台登录操作记录类
        /// </summary>
        public static string BILoginBeginTime { get => SettingModel.BILoginBeginTime; set => SettingModel.BILoginBeginTime = value; }

        /// <summary>
        /// Login times are kept as strings; no parsing or format check is applied.
        /// </summary>
        public static string BILoginSuccessTime { get => SettingModel.BILoginSuccessTime; set => SettingModel.BILoginSuccessTime = value; }


        /// <summary>
        /// 获取企业操作接口安全配置
        /// </summary>
        public static List<InterfaceSafeConfigTypes> InterfaceSafes { get => SettingModel.InterfaceSafes; set => SettingModel.InterfaceSafes = value; }


        /// <summary>
        /// 获取条码前缀对应的药品类型,三流合一
        /// </summary>
        public static List<CodePrefixProdType.CodePrefixProdTypeList> codePrefixProdTypeList
        {
            // The list object is shared, so callers that add to it change the model without going
            // through the setter.
            get => SettingModel.codePrefixProdTypeList;
            set => SettingModel.codePrefixProdTypeList = value;
        }

        /// <summary>
        /// 查询消息总数查询返回对象
        /// </summary>
        public static QueryMessageCountResponse QueryMessageCountResponse { get => SettingModel.QueryMessageCountResponse; set => SettingModel.QueryMessageCountResponse = value; }

        /// <summary>
        /// 平台登录时间统计
        /// </summary>
        public static StatisticsLoginTime StatisticsLoginTime { get => SettingModel.StatisticsLoginTime; set => SettingModel.StatisticsLoginTime = value; }

        /// <summary>
        /// 登录接口数据接收处理
        /// </summary>
        public static LoginInterfaceServiceObj LoginInterfaceServiceObj { get => SettingModel.LoginInterfaceServiceObj; set => SettingModel.LoginInterfaceServiceObj = value; }

        #region 零售药店
        /// <summary>
        /// 销售数据文件上传目录
        ///当前程序目录+RetailImport
        /// </summary>
        public static string RetailImportDirectory { get => SettingModel.RetailImportDirectory; set => SettingModel.RetailImportDirectory = value; }

        /// <summary>
        /// 销售数据错误文件上传目录
        ///当前程序目录+RetailImport+ImportError
        /// </summary>
        public static string RetailImportErrorDirectory { get => SettingModel.RetailImportErrorDirectory; set => SettingModel.RetailImportErrorDirectory = value; }

        /// <summary>
        /// 销售数据成功文件上传目录
        ///当前程序目录+RetailImport+ImportSuccess
        /// </summary>
        public static string RetailImportSuccessDirectory { get => SettingModel.RetailImportSuccessDirectory; set => SettingModel.RetailImportSuccessDirectory = value; }

        /// <summary>
        /// 销售数据历史文件目录
        ///当前程序目录+RetailImport+IGNORE
        /// </summary>
        public static string RetailAlreadyExitsFilesDirectory { get => SettingModel.RetailAlreadyExitsFilesDirectory; set => SettingModel.RetailAlreadyExitsFilesDirectory = value; }
        #endregion
    }
}
