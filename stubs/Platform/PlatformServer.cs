// Stand-in for the drug supervision platform, its single sign-on server and the IP service, none of
// which can be had here. It answers the requests the client sends from what platform-data.json
// holds and from what it was sent: uploaded bills and acknowledged notices are kept in memory.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace Platform
{
    /// <summary>
    /// A bill the platform holds: the document's type, its bill no and its codes.
    /// </summary>
    public class HeldBill
    {
        public string Type;
        public string BillNo;
        public List<string> Codes;
    }

    public class PlatformServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly JObject data;
        private readonly object sync = new object();

        /// <summary>
        /// Uploaded bills by bill no.
        /// </summary>
        public readonly Dictionary<string, HeldBill> Bills = new Dictionary<string, HeldBill>();

        public readonly HashSet<string> AcknowledgedNotices = new HashSet<string>();

        /// <summary>
        /// Users' IPs written through the IP service: userId, userName, ip.
        /// </summary>
        public readonly List<string[]> UserIPs = new List<string[]>();

        // Sign-on: the sign-on server's sessions (execution flag and server random), its tickets
        // (CASTGC to device) and the platform's sessions (JSESSIONID to device).
        private readonly Dictionary<string, string[]> ssoSessions = new Dictionary<string, string[]>();
        private readonly Dictionary<string, JObject> tickets = new Dictionary<string, JObject>();
        private readonly Dictionary<string, JObject> sessions = new Dictionary<string, JObject>();

        public PlatformServer(string dataFile)
        {
            data = JObject.Parse(File.ReadAllText(dataFile, Encoding.UTF8));
        }

        public void Start(int port)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            string[] path = request.Url.AbsolutePath.Split('/');
            string name = path[path.Length - 1];
            string reply;
            try
            {
                lock (sync)
                {
                    if (path.Length > 1 && path[path.Length - 2] == "flgsp")
                    {
                        reply = Flgsp(name, body);
                    }
                    else if (name == "login" || name == "verify.jsp" || name == "ssoAction!getUserInfo.action")
                    {
                        reply = SignOn(name, context, body);
                    }
                    else if (name == "IpWaiterService.ashx")
                    {
                        reply = IpService(request);
                    }
                    else
                    {
                        reply = Service(name, body == "" ? new JObject() : JObject.Parse(body), request).ToString(Formatting.None);
                    }
                }
            }
            catch (Exception ex)
            {
                context.Response.StatusCode = 500;
                reply = ex.Message;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply ?? "");
            context.Response.ContentType = "text/plain;charset=UTF-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        #region 单点登录

        private string SignOn(string name, HttpListenerContext context, string body)
        {
            HttpListenerRequest request = context.Request;
            string dir = request.Url.AbsolutePath.Substring(0, request.Url.AbsolutePath.LastIndexOf('/') + 1);
            Cookie sessionCookie = request.Cookies["JSESSIONID"];
            string[] ssoSession = null;
            if (sessionCookie != null)
            {
                ssoSessions.TryGetValue(sessionCookie.Value, out ssoSession);
            }

            if (name == "ssoAction!getUserInfo.action")
            {
                Cookie tgt = request.Cookies["CASTGC"];
                if (tgt == null || !tickets.ContainsKey(tgt.Value))
                {
                    context.Response.StatusCode = 403;
                    return "未登录";
                }
                string sid = NewId();
                sessions[sid] = tickets[tgt.Value];
                SetCookie(context, "JSESSIONID", sid, dir);
                return "OK";
            }

            if (name == "verify.jsp")
            {
                if (ssoSession == null || !body.Contains("type=CLIENT-HELLO"))
                {
                    return "1:未开始登录";
                }
                ssoSession[1] = NewId();
                return "0:SERVER-HELLO:" + ssoSession[1] + ":SERVER-RANDOM:" + ssoSession[1];
            }

            string execution = request.QueryString["execution"];
            if (execution == null)
            {
                // First step: a new sign-on session with its execution flag, and whether the
                // certificate handshake is used.
                string sid = NewId();
                ssoSessions[sid] = new[] { "e" + sid.Substring(0, 8), null };
                SetCookie(context, "JSESSIONID", sid, dir);
                return ssoSessions[sid][0] + ";" + ((bool)data["useCa"] ? "true" : "false");
            }
            if (ssoSession == null || ssoSession[0] != execution)
            {
                return "1;登录已失效，请重新登录";
            }

            string deviceNo = request.QueryString["deviceNo"];
            string clientAuth = request.QueryString["clientAuthCode"];
            if (clientAuth != null)
            {
                // Certificate form: the auth code is certificate number and MD5(number:server random).
                string serverRandom = request.QueryString["serverRandom"];
                int dash = clientAuth.LastIndexOf('-');
                deviceNo = dash < 0 ? "" : clientAuth.Substring(0, dash);
                if (ssoSession[1] == null || serverRandom != ssoSession[1] || clientAuth.Substring(dash + 1) != Md5(deviceNo + ":" + serverRandom).ToLower())
                {
                    return "1;证书认证失败";
                }
            }
            JObject device = data["devices"].Children<JObject>().FirstOrDefault(d => deviceNo != null && deviceNo.StartsWith((string)d["deviceNo"]));
            if (device == null)
            {
                return "1;设备未注册：" + deviceNo;
            }
            string ticket = NewId();
            tickets[ticket] = device;
            SetCookie(context, "CASTGC", ticket, "/");
            return "";
        }

        private static void SetCookie(HttpListenerContext context, string name, string value, string path)
        {
            context.Response.AddHeader("Set-Cookie", name + "=" + value + "; Path=" + path);
        }

        private static string NewId()
        {
            return Guid.NewGuid().ToString("N");
        }

        #endregion

        #region 平台服务

        private JObject Service(string name, JObject req, HttpListenerRequest request)
        {
            switch (name)
            {
                case "LoginInterfaceService":
                    {
                        Cookie sid = request.Cookies["JSESSIONID"];
                        JObject device;
                        if (sid == null || !sessions.TryGetValue(sid.Value, out device))
                        {
                            return Reply("1", "未登录", null);
                        }
                        JObject user = (JObject)data["enterprise"].DeepClone();
                        user["IcCode"] = device["IcCode"];
                        user["UserName"] = device["UserName"];
                        user["authEntName"] = user["authRefSeqNo"] = user["authEntId"] = "";
                        return Reply("0", "成功", new JObject
                        {
                            ["synUserResponse"] = user,
                            ["queryInterfaceSafeConfigResponse"] = new JObject { ["interfaceSafeConfigTypes"] = new JArray() }
                        });
                    }
                case "QueryBillScanCodeInfoListService":
                    return Reply("0", "成功", new JObject { ["codeProduceInfoList"] = CodeGroups(((string)req["codes"]).Split(new[] { (string)req["splitChar"] }, StringSplitOptions.RemoveEmptyEntries)) });
                case "QueryBillScanCodeInfoService":
                    {
                        JObject drug = FindDrug((string)req["code"]);
                        JArray products = drug == null ? new JArray() : new JArray(Product(drug));
                        return Reply("0", "成功", new JObject { ["codeInfoToClientDTO"] = new JObject { ["codeProduceInfo"] = products } });
                    }
                case "QueryEntPartnerListService":
                    {
                        string partnerName = (string)req["partnerName"] ?? "";
                        int pageNo = (int?)req["pageResquest"]?["pageNo"] ?? 1;
                        int pageSize = (int?)req["pageResquest"]?["pageSize"] ?? 20;
                        List<JToken> hits = data["partners"].Where(p => ((string)p["partnerName"]).Contains(partnerName)).ToList();
                        return Reply("0", "成功", new JObject
                        {
                            ["entPartnerList"] = new JArray(hits.Skip((pageNo - 1) * pageSize).Take(pageSize)),
                            ["total"] = hits.Count
                        });
                    }
                case "QueryNoticeInfoService":
                    return Reply("0", "成功", new JObject
                    {
                        ["noticeInfoList"] = new JArray(data["notices"].Where(n => (string)n["regionCode"] == (string)req["receiverRegionCode"] && !AcknowledgedNotices.Contains((string)n["noticeId"])))
                    });
                case "PostMesageService":
                    AcknowledgedNotices.UnionWith(JArray.Parse((string)req["noticeIdList"]).Values<string>());
                    return Reply("0", "成功", null);
                case "PhoneUploadInBillInfoService":
                    return UploadBill(req);
            }
            return Reply("1", "未知服务：" + name, null);
        }

        /// <summary>
        /// Codes grouped by product in the order they first come; unknown codes form one group
        /// with no product and status "1".
        /// </summary>
        private JArray CodeGroups(string[] codes)
        {
            JArray groups = new JArray();
            Dictionary<string, JArray> lists = new Dictionary<string, JArray>();
            for (int i = 0; i < codes.Length; i++)
            {
                JObject drug = FindDrug(codes[i]);
                JToken entry = drug?["codes"].First(c => (string)c["code"] == codes[i]);
                string drugId = drug == null ? "" : (string)drug["drugId"];
                JArray list;
                if (!lists.TryGetValue(drugId, out list))
                {
                    lists[drugId] = list = new JArray();
                    groups.Add(new JObject { ["codeList"] = list, ["codeProduceInfo"] = drug == null ? null : Product(drug) });
                }
                list.Add(new JObject
                {
                    ["code"] = codes[i],
                    ["status"] = entry == null ? "1" : (string)entry["status"],
                    ["packageLevel"] = entry == null ? "" : (string)entry["packageLevel"],
                    ["isMix"] = "0",
                    ["index"] = (i + 1).ToString()
                });
            }
            return groups;
        }

        private JObject FindDrug(string code)
        {
            return data["drugs"].Children<JObject>().FirstOrDefault(d => d["codes"].Any(c => (string)c["code"] == code));
        }

        /// <summary>
        /// A drug's product data as the services send it.
        /// </summary>
        private static JObject Product(JObject drug)
        {
            JObject product = (JObject)drug.DeepClone();
            product.Remove("codes");
            product["status"] = "0";
            product["noteinfo"] = "";
            product["isMix"] = "0";
            return product;
        }

        private JObject UploadBill(JObject req)
        {
            XDocument document = XDocument.Parse(Encoding.UTF8.GetString(Convert.FromBase64String((string)req["fileContent"])));
            JToken info = req["uploadInBillInfo"][0];
            string billNo = document.Descendants("BillID").First().Value;
            if (Md5(Md5(billNo) + (string)info["version"]) != (string)info["checkValue"])
            {
                return Reply("2", "单据校验值错误：" + billNo, null);
            }
            if (!Keep(document.Root.Name.LocalName, billNo, document.Descendants("Code").Select(c => c.Value).ToList()))
            {
                return Reply("3", "单据已上传：" + billNo, null);
            }
            return Reply("0", "上传成功", null);
        }

        /// <summary>
        /// Keeps a bill and prints it; false when its bill no is held already.
        /// </summary>
        private bool Keep(string type, string billNo, List<string> codes)
        {
            if (Bills.ContainsKey(billNo))
            {
                return false;
            }
            Bills[billNo] = new HeldBill { Type = type, BillNo = billNo, Codes = codes };
            Console.WriteLine("bill {0} {1}: {2}", type, billNo, string.Join(",", codes));
            return true;
        }

        private static JObject Reply(string retCode, string retMessage, JObject retObj)
        {
            return Native(retCode, retMessage, "retObj", retObj);
        }

        private static string Md5(string source)
        {
            byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(source));
            return BitConverter.ToString(hash).Replace("-", "");
        }

        #endregion

        #region IP服务

        /// <summary>
        /// GetString/GetUserInternetIP answers the caller's address; DoAction/WriteUserInternetIP
        /// records userId, userName and ip. Anything else answers an error Result.
        /// </summary>
        private string IpService(HttpListenerRequest request)
        {
            string call = request.QueryString["method"] + "/" + request.QueryString["action"];
            if (call == "GetString/GetUserInternetIP")
            {
                return request.RemoteEndPoint.Address.ToString();
            }
            if (call == "DoAction/WriteUserInternetIP")
            {
                UserIPs.Add(new[] { request.QueryString["userId"], request.QueryString["userName"], request.QueryString["ip"] });
                return new JObject { ["Code"] = 1, ["Message"] = "成功" }.ToString(Formatting.None);
            }
            return new JObject { ["Code"] = 0, ["Message"] = "未知操作：" + call }.ToString(Formatting.None);
        }

        #endregion

        #region 本地库接口

        /// <summary>
        /// The native library's commands; success is retCode "100".
        /// </summary>
        private string Flgsp(string tradecode, string body)
        {
            JObject req;
            try
            {
                req = body == "" ? new JObject() : JObject.Parse(body);
            }
            catch (JsonException)
            {
                return Native("400", "请求报文错误", null, null).ToString(Formatting.None);
            }
            return Native(tradecode, req).ToString(Formatting.None);
        }

        private JObject Native(string tradecode, JObject req)
        {
            switch (tradecode)
            {
                case "SetSystemCode":
                    return string.IsNullOrEmpty((string)req["systemCode"]) ? Native("401", "缺少系统编码", null, null) : Native("100", "成功", null, null);
                case "QueryDrugCodeEntireInfo":
                    {
                        JObject drug = FindDrug((string)req["drugCode"]);
                        if (drug == null)
                        {
                            return Native("201", "追溯码不存在：" + req["drugCode"], null, null);
                        }
                        return Native("100", "成功", "retObj", new JObject
                        {
                            ["physicName"] = drug["drugPhysicName"],
                            ["packageSpec"] = drug["pkgSpec"],
                            ["produceEntName"] = drug["entName"],
                            ["approvalNo"] = drug["authorizedNo"],
                            ["propertys"] = new JArray(new JObject
                            {
                                ["produceBatchNo"] = drug["productBatchNo"],
                                ["produceDate"] = drug["productDateStr"],
                                ["validEndDate"] = drug["exprieDate"]
                            })
                        });
                    }
                case "QueryMyEntPartner":
                    return Native("100", "成功", "resObj", new JObject { ["entPartnerList"] = data["partners"] });
                case "uploadInOutBillBarcode":
                    {
                        // {"billNo": ..., "billType": ..., "codeList": [codes]}
                        string billNo = (string)req["billNo"];
                        List<string> codes = req["codeList"]?.Values<string>().ToList();
                        if (string.IsNullOrEmpty(billNo) || codes == null || codes.Count == 0)
                        {
                            return Native("402", "单据号或追溯码为空", null, null);
                        }
                        string unknown = codes.FirstOrDefault(c => FindDrug(c) == null);
                        if (unknown != null)
                        {
                            return Native("201", "追溯码不存在：" + unknown, null, null);
                        }
                        return Keep((string)req["billType"], billNo, codes) ? Native("100", "上传成功", null, null) : Native("403", "单据已上传：" + billNo, null, null);
                    }
            }
            return Native("404", "未知接口：" + tradecode, null, null);
        }

        private static JObject Native(string retCode, string retMessage, string objName, JObject obj)
        {
            JObject reply = new JObject { ["retCode"] = retCode, ["retMessage"] = retMessage };
            if (objName != null)
            {
                reply[objName] = obj;
            }
            return reply;
        }

        #endregion
    }
}
