/*
 * Login request by enterprise sequence number, and its reply combining the user record with the
 * interface safety settings.
 */
using System.Collections.Generic;

namespace DrugSupervise.Entity.Models.Login
{
    /// <summary>
    /// 登录接口
    /// </summary>
    public class LoginInterfaceService
    {
        public string entSeqNo { get; set; }
    }

    /// <summary>
    /// 登录接口返回
    /// </summary>
    public class LoginInterfaceServiceObj
    {
        public SynUserResponse synUserResponse { get; set; }
        /// <summary>
        /// Null when the reply omits it, and the list inside may likewise be null.
        /// </summary>
        public QueryInterfaceSafeConfigResponse queryInterfaceSafeConfigResponse { get; set; }
    }

    public class QueryInterfaceSafeConfigResponse
    {
        public List<InterfaceSafeConfigTypes> interfaceSafeConfigTypes { get; set; }
    }

    /// <summary>
    /// 登录用户信息
    /// </summary>
    public class SynUserResponse
    {
        /// <summary>
        /// Json.NET falls back to case-insensitive name matching when reading, so the mix of
        /// capitalised and lower-case property names here still binds.
        /// </summary>
        public string UserEntInfoId { get; set; }
        public string RefEntSeqNo { get; set; }
        public string authEntName { get; set; }
        public string authRefSeqNo { get; set; }
        public string EntType { get; set; }
        public string OrgName { get; set; }
        public string authEntId { get; set; }
        public string IcCode { get; set; }
        public string UserName { get; set; }
        public string dictRegionCode { get; set; }
    }
}
