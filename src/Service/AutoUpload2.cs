/*
 * Sends commands through the native flgsplib library at the loopback address and reshapes its JSON
 * replies. Send initializes the library, sets the system code, then runs one named command; the
 * public methods build a request, call Send, and then check the reply's own retCode, where "100"
 * marks success. Results travel in the shared rr field, which every call overwrites and returns,
 * so a result must be read before the same instance makes its next call.
 */
using DrugSupervise.BLL;
using DrugSupervise.Entity;
using DrugSupervise.Entity.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace DrugSupervise.Service
{
    class AutoUpload2
    {
        /// <summary>
        /// Starts with whatever defaults ReturnResult sets; Send assigns both fields on every path.
        /// </summary>
        ReturnResult rr = new ReturnResult();

        #region 外部接口

        [DllImport("dll\\flgsplib.dll")]
        private static extern void FL_Init(String ip);

        [DllImport("dll\\flgsplib.dll")]
        private static extern void FL_InitServer(String ip, Int32 port);

        [DllImport("dll\\flgsplib.dll")]
        private static extern Int32 FL_GetError(StringBuilder errortext, Int32 buffsize);

        [DllImport("dll\\flgsplib.dll")]
        private static extern Int32 FL_Command(String tradecode, String request, StringBuilder response, Int32 buffsize);

        #endregion




        public string uploadInOutBillBarcode(string param)
        {
            rr = Send("uploadInOutBillBarcode", param);
            // Two levels of result: "0" means Send got a reply, then the reply's own retCode must
            // be "100"; success returns an empty string, any failure its message.
            if (rr.retCode == "0")
            {
                var outStr = JObject.Parse(rr.retMessage);
                rr.retCode = outStr["retCode"].ToString();
                rr.retMessage = outStr["retMessage"].ToString();
                if (rr.retCode == "100")
                {
                    return "";
                }
                else
                {
                    return rr.retMessage;
                }
            }
            else
            {
                return rr.retMessage;
            }
        }


        /// <summary>
        /// 三流合一的追溯码查询
        /// </summary>
        /// <param name="drugCode"></param>
        /// <returns></returns>
        public ReturnResult GetCodeInfo(string drugCode)
        {
            var inStrRe = new JObject();
            inStrRe.Add("drugCode", drugCode);
            rr = Send("QueryDrugCodeEntireInfo", inStrRe.ToString());
            if (rr.retCode != "0") { return rr; }
            var outStr = JObject.Parse(rr.retMessage);
            rr.retCode = outStr["retCode"].ToString();
            rr.retMessage = outStr["retMessage"].ToString();
            if (rr.retCode != "100") { return rr; }
            // Only the first entry of propertys supplies batch and dates; an empty array or a
            // missing key throws, since this parsing is outside Send's try.
            var retObj = (JObject)outStr["retObj"];
            var property = (JObject)retObj["propertys"][0];

            // The reply object is cleared and refilled with fixed keys, three of them always
            // empty, and its text becomes retMessage with retCode reset to "0".
            outStr.RemoveAll();
            outStr.Add("ypmc", "");
            outStr.Add("tymc", retObj["physicName"].ToString());
            outStr.Add("ypgg", retObj["packageSpec"].ToString());
            outStr.Add("jxmc", "");
            outStr.Add("sccj", retObj["produceEntName"].ToString());
            outStr.Add("pzwh", retObj["approvalNo"].ToString());
            outStr.Add("jldw", "");
            outStr.Add("scph", property["produceBatchNo"].ToString());
            outStr.Add("scrq", property["produceDate"].ToString());
            outStr.Add("yxqz", property["validEndDate"].ToString());
            
            rr.retCode = "0";
            rr.retMessage = outStr.ToString();
            return rr;
        }

        /// <summary>
        /// 根据往来单位的名称 获取往来单位的Seq号
        /// </summary>
        /// <param name="PartnerName">往来单位的名称</param>
        /// <returns></returns>
        public ReturnResult GetPartnerSeqNo(string PartnerName)
        {
            // Asks for the partner list with an empty request and scans it here.
            rr = Send("QueryMyEntPartner", "");
            if (rr.retCode != "0") { return rr; }
            var outStr = JObject.Parse(rr.retMessage);
            rr.retCode = outStr["retCode"].ToString();
            rr.retMessage = outStr["retMessage"].ToString();
            if (rr.retCode != "100") { return rr; }
            // The list is read from resObj, names must match exactly, case and spacing included,
            // and the first match wins.
            foreach (JObject partner in (JArray)outStr["resObj"]["entPartnerList"])
            {
                if (partner["partnerName"].ToString() == PartnerName)
                {
                    rr.retCode = "0";
                    rr.retMessage = partner["partnerSeqNo"].ToString();
                    return rr;
                }
            }
            // Not found is reported as retCode "1", the same code Send uses for caught exceptions.
            rr.retCode = "1";
            rr.retMessage = "没有在监管平台中找到相应的往来单位";
            return rr;
        }




        /// <summary>
        /// 发送请求，并得到响应报文
        /// </summary>
        /// <param name="tradecode">接口名</param>
        /// <param name="request">请求报文</param>
        /// <returns></returns>
        private ReturnResult Send(string tradecode, string request)
        {
            try
            {
                // Initialization and the system code are repeated before every command, so each
                // Send stands on its own.
                FL_Init("127.0.0.1");
                // Capacity of 20480 characters, passed as the size for both commands that share
                // this builder.
                StringBuilder sRes = new StringBuilder(20480);

                Int32 iRet = FL_Command("SetSystemCode", "{\"systemCode\":\"g229\",\"systemVersion\":\"Ver15.0\"}", sRes, 20480);
                if (iRet != 0)
                {
                    // The error number becomes retCode, and the builder, passed with a size of
                    // 100, becomes retMessage.
                    rr.retCode = FL_GetError(sRes, 100).ToString();
                    rr.retMessage = sRes.ToString();
                    return rr;
                }
                iRet = FL_Command(tradecode, request, sRes, 20480);
                if (iRet == 0)
                {
                    rr.retCode = "0";
                    rr.retMessage = sRes.ToString();
                }
                else
                {
                    rr.retCode = FL_GetError(sRes, 100).ToString();
                }
                rr.retMessage = sRes.ToString();
            }
            catch (Exception ex)
            {
                // Any managed exception, including a failure to load the library, becomes retCode
                // "1" with its message.
                rr.retCode = "1";
                rr.retMessage = ex.Message;
            }
            return rr;
        }

        #region 异常日志记录
        /// <summary>
        /// Appends a blank line, a timestamped header and the text to ErrorLog.txt; failures to
        /// write are ignored.
        /// </summary>
        private void SaveErrorToLog(string error)
        {
            string logFile = AppDomain.CurrentDomain.BaseDirectory + @"\ErrorLog.txt";
            try
            {
                StreamWriter sr = new StreamWriter(logFile, true, Encoding.GetEncoding("UTF-8"));
                sr.WriteLine("");
                sr.WriteLine("◆ " + DateTime.Now.ToString() + ":");
                sr.WriteLine(error);
                sr.Close();
            }
            catch
            { }


        }
        #endregion



    }



}
