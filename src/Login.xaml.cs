/*
 * Runs the login window: it checks a password against a dongle (or follows a fixed debug path),
 * runs a multi-step single sign-on over HTTP, and loads the account and company profile into
 * static settings. Submit_Click copies the password on the UI thread and starts a
 * BackgroundWorker. Its DoWork picks LoginInDebug or LoginByDongle, and those set IsLoginSucceed
 * and errMessage. bgWorker_Completed reads both back on the UI thread to save preferences or show
 * the error. The HTTP steps depend on their order: sendWorkFlag creates the static cookie
 * container, and sendHello, both sendSSO overloads and sendTicket reuse it, so the session from
 * the first request carries through.
 */
using System;
using System.Text;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System.Security.Principal;
using CATools;
using System.Security.AccessControl;
using DrugSupervise.AppCode;
using DrugSupervise.Entity;
using System.ComponentModel;
using DrugSupervise.Entity.Models.Login;
using DrugSupervise.BLL;
using DrugSupervise.Core;
using Newtonsoft.Json;
using System.Data;
using DrugSupervise.Entity.Models;

namespace DrugSupervise
{
    /// <summary>
    /// Login.xaml 的交互逻辑
    /// </summary>
    public partial class Login : Window
    {
        /// <summary>
        /// A new worker is created on every accepted submit; this field holds only the latest one.
        /// </summary>
        private BackgroundWorker bgWorker = null;
        /// <summary>
        /// Used only to check that the dongle can be opened; a separate instance performs the
        /// actual login.
        /// </summary>
        CAManagedDll caLoginCheck = new CAManagedDll();
        /// <summary>
        /// Common.GetEntity fills this through ref; a retCode of "0" is the only value treated as
        /// success.
        /// </summary>
        ReturnResult rr = new ReturnResult();
        /// <summary>
        /// 不允许登录
        /// </summary>
        private bool IsDenyLogin = false;
        /// <summary>
        /// 密码，登录前在界面线程读取
        /// </summary>
        private string cardPassword = "";
        /// <summary>
        /// Builds the title from Constant.GetTitle with the software version appended.
        /// </summary>
        public Login()
        {
            InitializeComponent();

            Title = Constant.GetTitle("登录 - Ver" + Constant.SoftVersion);
            
		}
        /// <summary>
        /// Restores both checkboxes from the "public" section of the ini file. The saved password
        /// is filled in only when remember-password is on.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtCardPassword.Focus();
            cbAutoRun.IsChecked = IniHelper.Instance.GetBool("public", "IsAutoRun");
            cbRememberPassword.IsChecked = IniHelper.Instance.GetBool("public", "IsRememberPassword");

            if (cbRememberPassword.IsChecked.Value)
            {
                txtCardPassword.Password = IniHelper.Instance.GetString("public", "UserPassword");
            }
        }
        /// <summary>
        /// Enter takes the same path as a click; Submit_Click ignores the call while a login is
        /// already running.
        /// </summary>
        private void txtCardPassword_KeyDown(object sender, KeyEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.Return))
            {
                Submit_Click(null, null);
            }
        }
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            // The button text doubles as a busy flag. While it shows the in-progress text set
            // below, clicks and Enter presses return here, so only one worker runs at a time.
            if (Submit.Content.ToString() != "登录") return;

            this.Cursor = Cursors.Wait;

            bgWorker = new BackgroundWorker();
            bgWorker.WorkerReportsProgress = true;

            bgWorker.DoWork += new DoWorkEventHandler(bgWorker_DoWork);
            bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgWorker_Completed);

            // The PasswordBox belongs to the UI thread, so its value is copied before the worker
            // starts; the worker reads only cardPassword.
            cardPassword = txtCardPassword.Password;
            bgWorker.RunWorkerAsync();

            Submit.Content = "正在登录...";
        }
        /// <summary>
        /// Runs on a worker thread. Results go back through IsLoginSucceed and errMessage rather
        /// than e.Result; any exception thrown here reaches the completion handler as e.Error.
        /// </summary>
        private void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (Constant.IsDebug)
            {
                IsLoginSucceed = LoginInDebug();
            }
            else
            {
                IsLoginSucceed = LoginByDongle();
            }
        }

        /// <summary>
        /// 登录是否成功
        /// </summary>
        private bool IsLoginSucceed = false;
        /// <summary>
        /// Holds the message shown on failure. The login routines set it, or the completion handler
        /// builds it from e.Error.
        /// </summary>
        private string errMessage = "";
        /// <summary>
        /// Collects a step-by-step trace of the debug login, including each server reply.
        /// </summary>
        private string msg = "";
        /// <summary>
        /// urlplatform is the SSO base and urlCenter the application server base. Later paths are
        /// appended to them with no separator.
        /// </summary>
        private string urlplatform = Setting.SSOLoginUrl;
        private string urlCenter = Setting.ServerUrl;
        private string urlCookie = Setting.SSOLoginUrl;
        /// <summary>
        /// Runs on the UI thread after DoWork finishes, so it may touch controls and the ini
        /// settings.
        /// </summary>
        private void bgWorker_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
            if (IsLoginSucceed)
            {
                bool isAutoRun = cbAutoRun.IsChecked.Value;
                // The registry is changed only when the checkbox differs from the saved setting,
                // but the ini value is written every time.
                if (IniHelper.Instance.GetBool("public", "IsAutoRun") != isAutoRun)
                {
                    this.SetAutoRun(Process.GetCurrentProcess().MainModule.FileName, isAutoRun);
                }
                IniHelper.Instance.SetValue("public", "IsAutoRun", isAutoRun);

                bool isRemember = cbRememberPassword.IsChecked.Value;
                // When remember is off, the stored password is blanked so the next Window_Loaded
                // has nothing to fill in.
                if (!isRemember)
                {
                    IniHelper.Instance.SetValue("public", "UserPassword", "");
                }
                else
                {
                    IniHelper.Instance.SetValue("public", "UserPassword", txtCardPassword.Password);
                }
                IniHelper.Instance.SetValue("public", "IsRememberPassword", isRemember);

                if (Constant.InterfaceType == "0")
                {
                    Constant.ResetDataConfig();
                }

                // Gives the caller a true result from ShowDialog.
                this.DialogResult = true;
                this.Close();
            }
            else
            {
                Submit.Content = "登录";
                // e.Error is set only when DoWork threw outside the routines' own catch blocks,
                // e.g. from the dongle probe in LoginByDongle.
                if (e.Error != null)
                {
                    errMessage = "登陆出现其它异常，请联系技术支持。" + e.Error.Message;
                }
                MessageBox.Show(errMessage, "提示");

                // IsDenyLogin is set only for a non-retail account. In that case the window closes
                // with a false result instead of letting the user retry.
                if (IsDenyLogin)
                {
                    this.DialogResult = false;
                    this.Close();
                }
            }
        }

        #region 登陆 CA
        /// <summary>
        /// Serializes the body of the debug login.
        /// </summary>
        private string lockObj = "locked";
        /// <summary>
        /// Follows the same step order as LoginByDongle but uses no dongle: the device number is
        /// fixed and the client hello is empty. When the work flag is true, the hello exchange runs
        /// but no SSO call is made, so ssoResult stays empty and the ticket step follows directly.
        /// </summary>
        private bool LoginInDebug()
        {
            string pwd;
            string deviceNo;
            int ret;
            string clientHello;
            bool isSucceed = true;
            // A password made only of spaces counts as empty.
            if (string.IsNullOrEmpty(cardPassword.Trim()))
            {
                errMessage = "请输入密码！";
                isSucceed = false;
            }
            else
            {
                try
                {
                    lock (lockObj)
                    {
                        pwd = cardPassword.Trim();
                        msg = "pwd:" + pwd;
                        ret = 0;
                        if (ret == 0)
                        {
                            deviceNo = "";

                            try
                            {
                                deviceNo = "210039659";
                                // Keeps the first 9 characters, e.g. "ABCDEFGHIJK" becomes
                                // "ABCDEFGHI"; shorter values are kept whole.
                                if (!string.IsNullOrEmpty(deviceNo) && deviceNo.Length >= 9)
                                {
                                    deviceNo = deviceNo.Substring(0, 9);
                                }
                                msg += "  deviceNo:" + deviceNo;
                            }
                            catch (Exception ex)
                            {
                                errMessage = "未插证书或其它错误。错误信息：" + ex.Message;
                                isSucceed = false;
                                return isSucceed;
                            }

                            clientHello = "";
                            msg += "  clientHello:" + clientHello;
                            string workFlagResult = sendWorkFlag();
                            msg += "  workFlagResult:" + workFlagResult;
                            // The reply is split on ';'. Part 0 becomes the execution value for
                            // sendSSO, and a part 1 starting with "true" picks the hello path. A
                            // reply with no ';' makes workFlags[1] throw, and the generic handler
                            // below catches it.
                            string[] workFlags = workFlagResult.Split(';');
                            String ssoResult = "";
                            if (workFlags[1].StartsWith("true"))
                            {
                                String clientHelloResult = sendHello(clientHello);
                                msg += "  clientHelloResult:" + clientHelloResult;

                                clientHelloResult = clientHelloResult.ToUpper();
                                // Fields are split on ':'; field 2 is the server hello and field 4
                                // the server random, matching how LoginByDongle uses them.
                                String[] helloReply = clientHelloResult.Split(':');

                                String serverHello = helloReply[2];
                                String serverRandom = helloReply[4];
                            }
                            else
                            {
                                ssoResult = sendSSO(workFlags[0], deviceNo);
                                msg += "  ssoResult:" + ssoResult;
                            }

                            // An empty SSO reply means success. Otherwise the text after the last
                            // ';' is shown, e.g. "E01;Bad password" shows "Bad password". If
                            // nothing follows the last ';', the whole reply is shown after an
                            // error-code prefix.
                            if (!string.IsNullOrEmpty(ssoResult))
                            {
                                int length = ssoResult.LastIndexOf(";") + 1;

                                errMessage = ssoResult.Substring(length, ssoResult.Length - length);

                                if (string.IsNullOrEmpty(errMessage))
                                {
                                    errMessage = "登录异常。错误码：" + ssoResult;
                                }
                                isSucceed = false;
                            }
                            else
                            {
                                string ticketResult = sendTicket();
                                msg += "  ticketResult:" + ticketResult;
                                // sendTicket returns the HTTP status name, so only a 200 response
                                // gives "OK". Other statuses throw a WebException from GetResponse
                                // instead.
                                if (ticketResult.ToUpper() == "OK")
                                {
                                    rr = new ReturnResult();
                                    #region login interface
                                    Setting.StatisticsLoginTime.loginInterface_time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                                    // The login time is recorded before the call. GetEntity fills
                                    // rr by reference, and any retCode other than "0" ends the
                                    // login with its code and message.
                                    Setting.LoginInterfaceServiceObj = DrugSupervise.BLL.Common.GetEntity<LoginInterfaceServiceObj>(new LoginInterfaceService { entSeqNo = "" }, ref rr);
                                    if (rr.retCode != "0")
                                    {
                                        errMessage = "登录获取信息失败。错误码：" + rr.retCode + "\r\n" + rr.retMessage;
                                        isSucceed = false;
                                        return isSucceed;
                                    }
                                    #endregion
                                    #region user info

                                    SynUserResponse synUserResponse = Setting.LoginInterfaceServiceObj.synUserResponse;
                                    if (rr.retCode != "0")
                                    {
                                        errMessage = "登录获取信息失败。错误码：" + rr.retCode;
                                        isSucceed = false;
                                        return isSucceed;
                                    }

                                    // When synUserResponse is null, no profile fields are set, yet
                                    // the login still counts as a success.
                                    if (rr.retCode == "0" && synUserResponse != null)
                                    {
                                        DrugSupervise.Entity.Models.EntInfo.QueryEntInfoService query = new DrugSupervise.Entity.Models.EntInfo.QueryEntInfoService();
                                        // The company type comes from a fixed mapping. If both
                                        // authEntName and authRefSeqNo are non-empty, the
                                        // all-authorized type wins. Otherwise codes "1" to "5" map
                                        // to the EntType names, and any other code gives "".
                                        query.entSeqNo = synUserResponse.UserEntInfoId;
                                        query.refEntSeqNo = synUserResponse.RefEntSeqNo;

                                        //EntSeqType  企业类型
                                        Setting.EntSeqType =
                                            !string.IsNullOrEmpty(synUserResponse.authEntName) && !string.IsNullOrEmpty(synUserResponse.authRefSeqNo)
                                            ? EntType.全部被授权企业.ToString()
                                            : synUserResponse.EntType == "1" ? EntType.生产企业.ToString() : synUserResponse.EntType == "2" ? EntType.批发企业.ToString() : synUserResponse.EntType == "3" ? EntType.医疗卫生机构.ToString() : synUserResponse.EntType == "4" ? EntType.零售企业.ToString() : synUserResponse.EntType == "5" ? EntType.物流企业.ToString() : "";

                                        // Only EntType "4" may continue, even when the
                                        // authorized-company type was chosen above. IsDenyLogin
                                        // makes the completion handler close the window.
                                        if (synUserResponse.EntType != "4")
                                        {
                                            errMessage = "此软件只支持零售企业登陆";
                                            IsDenyLogin = true;
                                            isSucceed = false;
                                            return isSucceed;
                                        }

                                        //EntSeqName  企业名称
                                        Constant.UserName = synUserResponse.OrgName;
                                        // Stores the profile in static Setting, SysDataSetting and
                                        // Constant members so it outlives this window.
                                        SysDataSetting.EntType = Setting.EntSeqType;
                                        Setting.SysPassword = pwd;
                                        Setting.RefEntSeqNo = synUserResponse.RefEntSeqNo;
                                        Setting.EntSeqNo = synUserResponse.UserEntInfoId;
                                        Setting.EntSeqName = synUserResponse.OrgName;
                                        Setting.AuthRefEntSeqNo = synUserResponse.authRefSeqNo;
                                        Setting.AuthEntSeqNo = synUserResponse.authEntId;
                                        Setting.AuthEntSeqName = synUserResponse.authEntName;
                                        Setting.OperIcCode = synUserResponse.IcCode;
                                        Setting.OperUserName = synUserResponse.UserName;
                                        Setting.DictRegionCode = synUserResponse.dictRegionCode;
                                        Setting.StatisticsLoginTime.login_ic_code = synUserResponse.IcCode;
                                        Setting.InterfaceSafes = Setting.LoginInterfaceServiceObj.queryInterfaceSafeConfigResponse.interfaceSafeConfigTypes;

                                    }
                                    #endregion

                                    isSucceed = true;
                                }
                                else
                                {
                                    errMessage = "登录获取信息失败。错误信息：" + ticketResult;
                                    isSucceed = false;
                                }
                            }
                        }
                        else
                        {
                            errMessage = "密码错误或登录异常。错误码：" + ret;
                            isSucceed = false;
                        }
                    }
                }
                catch (WebException ex_1)
                {
                    errMessage = "连接服务器错误，请联系技术支持。" + ex_1.Message;
                    isSucceed = false;
                }
                catch (Exception ex2)
                {
                    errMessage = "登陆出现其它异常，请联系技术支持。" + ex2.Message;
                    isSucceed = false;
                }
            }
            return isSucceed;
        }
        #endregion

        #region login 加密狗
        /// <summary>
        /// 加密狗登录
        /// </summary>
        /// <returns></returns>
        private bool LoginByDongle()
        {
            // The dongle is first opened and closed just to confirm it is present; a non-zero
            // return means it is absent.
            int ret = caLoginCheck.Open();
            if (ret == 0)
            {
                caLoginCheck.Close();
            }
            else
            {
                errMessage = "请插入加密狗！";
                return false;
            }


            // Blank or whitespace-only passwords are rejected before the device is opened a second
            // time.
            if (string.IsNullOrEmpty(cardPassword.Trim()))
            {
                errMessage = "请输入密码！";
                return false;
            }
            else
            {
                CAManagedDll caManagedDll = new CAManagedDll();
                try
                {
                    caManagedDll.Open();
                    string password = cardPassword.Trim();

                    // A non-zero return from Login is reported with its code; nothing is sent to
                    // the server in that case.
                    ret = caManagedDll.Login(password);
                    if (ret != 0)
                    {
                        errMessage = "密码错误或登录异常。错误码：" + ret;
                        return false;
                    }
                    string deviceNo = "";
                    try
                    {
                        // Certificate info field 70 supplies the device number, which is then cut
                        // to its first 9 characters.
                        deviceNo = caManagedDll.GetCertInfoStr(70);

                        if (!string.IsNullOrEmpty(deviceNo) && deviceNo.Length >= 9)
                        {
                            deviceNo = deviceNo.Substring(0, 9);
                        }
                    }
                    catch (Exception ex)
                    {
                        errMessage = "未插加密狗或其它错误。错误信息：" + ex.Message;
                        return false;
                    }
                    // The work-flag reply uses the same ';' layout as in LoginInDebug: part 0 is
                    // the execution value and part 1 chooses the authentication path.
                    string[] workFlags = sendWorkFlag().Split(';');

                    String clientAuth = "";
                    string ssoResult;
                    // CA path: the device makes a client hello, and the server hello (reply field
                    // 2) is turned into clientAuth. That is sent together with the server random
                    // (field 4) through the three-argument sendSSO.
                    if (workFlags[1].StartsWith("true"))//IsUseCa
                    {
                        String clientHello = caManagedDll.GetClientHelloStr();
                        String[] helloReply = sendHello(clientHello).ToUpper().Split(':');
                        clientAuth = caManagedDll.GetClientAuthStr(helloReply[2]);
                        ssoResult = sendSSO(workFlags[0], clientAuth, helloReply[4]);
                    }
                    else
                    {
                        
                        // Non-CA path: the device number alone identifies the user, and this
                        // sendSSO overload also sets Constant.UserID.
                        ssoResult = sendSSO(workFlags[0], deviceNo);
                    }

                    // Same rule as in LoginInDebug: any non-empty SSO reply is a failure, and the
                    // text after its last ';' becomes the message.
                    if (!string.IsNullOrEmpty(ssoResult))
                    {
                        int length = ssoResult.LastIndexOf(";") + 1;

                        errMessage = ssoResult.Substring(length, ssoResult.Length - length);

                        if (string.IsNullOrEmpty(errMessage))
                        {
                            errMessage = "登录异常。错误码：" + ssoResult;
                        }
                        return false;
                    }

                    string ticketResult = sendTicket();
                    if (ticketResult.ToUpper() != "OK")
                    {
                        errMessage = "登录获取信息失败。错误信息：" + ticketResult;
                        return false;
                    }
                    #region query interface

                    rr = new ReturnResult();
                    #region login interface
                    Setting.StatisticsLoginTime.loginInterface_time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    Setting.LoginInterfaceServiceObj = DrugSupervise.BLL.Common.GetEntity<LoginInterfaceServiceObj>(new LoginInterfaceService { entSeqNo = "" }, ref rr);
                    if (rr.retCode != "0")
                    {
                        errMessage = "登录获取信息失败。错误码：" + rr.retCode + "\r\n" + rr.retMessage;
                        return false;
                    }
                    #endregion
                    #region user info

                    SynUserResponse synUserResponse = Setting.LoginInterfaceServiceObj.synUserResponse;
                    if (rr.retCode != "0")
                    {
                        errMessage = "登录获取信息失败。错误码：" + rr.retCode;
                        return false;
                    }

                    if (rr.retCode == "0" && synUserResponse != null)
                    {
                        Setting.EntSeqType = !string.IsNullOrEmpty(synUserResponse.authEntName) && !string.IsNullOrEmpty(synUserResponse.authRefSeqNo)
                            ? EntType.全部被授权企业.ToString()
                            : synUserResponse.EntType == "1" ? EntType.生产企业.ToString() : synUserResponse.EntType == "2" ? EntType.批发企业.ToString() : synUserResponse.EntType == "3" ? EntType.医疗卫生机构.ToString() : synUserResponse.EntType == "4" ? EntType.零售企业.ToString() : synUserResponse.EntType == "5" ? EntType.物流企业.ToString() : "";

                        if (synUserResponse.EntType != "4")
                        {
                            errMessage = "此软件只支持零售企业登陆";
                            IsDenyLogin = true;
                            return false;
                        }

                        Constant.UserName = synUserResponse.OrgName;
                        // Of the two login paths, only this one sets SysDataSetting.DBName.
                        SysDataSetting.DBName = "xxxx";
                        SysDataSetting.EntType = Setting.EntSeqType;
                        Setting.SysPassword = password;
                        Setting.RefEntSeqNo = synUserResponse.RefEntSeqNo;
                        Setting.EntSeqNo = synUserResponse.UserEntInfoId;
                        Setting.EntSeqName = synUserResponse.OrgName;
                        Setting.AuthRefEntSeqNo = synUserResponse.authRefSeqNo;
                        Setting.AuthEntSeqNo = synUserResponse.authEntId;
                        Setting.AuthEntSeqName = synUserResponse.authEntName;
                        Setting.OperIcCode = synUserResponse.IcCode;
                        Setting.OperUserName = synUserResponse.UserName;
                        Setting.DictRegionCode = synUserResponse.dictRegionCode;

                        Setting.StatisticsLoginTime.login_ic_code = synUserResponse.IcCode;
                        Setting.InterfaceSafes = Setting.LoginInterfaceServiceObj.queryInterfaceSafeConfigResponse.interfaceSafeConfigTypes;
                    }

                    #endregion
                    #endregion
                    return true;
                }
                catch (WebException ex)
                {
                    errMessage = "连接服务器错误，请联系技术支持。" + ex.Message;
                    return false;
                }
                catch (Exception ex)
                {
                    errMessage = "登陆出现其它异常，请联系技术支持。" + ex.Message;
                    return false;
                }
                finally
                {
                    // Runs on every exit from the try, including the early returns, so the device
                    // session is logged out and closed each time.
                    caManagedDll.LoginOut();
                    caManagedDll.Close();
                }
            }
        }
        #endregion

        #region 同步
        /// <summary>
        /// 用户登录
        /// </summary>
        /// <returns></returns>
        private string sendWorkFlag()
        {

            // Only ':' and '/' are percent-encoded, e.g. "a:b/c" becomes "a%3Ab%2Fc".
            string encServerstr = urlCenter.Replace(":", "%3A").Replace("/", "%2F");
            string urlstr = urlplatform + "login?isCS=true&service=" + encServerstr + "ssoAction!getUserInfo.action";
            string strUnew = "";
            HttpWebRequest unewrequest = (HttpWebRequest)HttpWebRequest.Create(urlstr);
            unewrequest.Method = "GET";
            // Each login replaces the static container with a fresh one, so every attempt starts a
            // new SSO session. The later steps rely on this call running first.
            unewrequest.CookieContainer = new CookieContainer();
            cookie = unewrequest.CookieContainer;
            HttpWebResponse unewresponse = (HttpWebResponse)unewrequest.GetResponse();
            StreamReader unewsr = new StreamReader(unewresponse.GetResponseStream());
            strUnew = unewsr.ReadToEnd();
            unewsr.Close();
            unewresponse.Close();
            return strUnew;
        }

        /// <summary>
        /// 第二步
        /// </summary>
        /// <param name="flag"></param>
        /// <param name="deviceno"></param>
        /// <returns></returns>
        private string sendSSO(string flag, string deviceno)
        {
            // As a side effect, sets Constant.UserID to the device number plus ".top"; WriteUserIP
            // later sends that value.
            Constant.UserID = deviceno + ".top";
            string encServerstr = urlCenter.Replace(":", "%3A").Replace("/", "%2F");
            string urlreq = urlplatform + "login?isCS=true&service=" + encServerstr + "ssoAction!getUserInfo.action&deviceNo=" + deviceno + "&execution=" + flag + "&_eventId=submit";
            string strrloc = "";
            HttpWebRequest reqloc = (HttpWebRequest)HttpWebRequest.Create(urlreq);
            // Redirects are not followed, so this returns the body of the login response itself;
            // callers treat an empty body as success.
            reqloc.AllowAutoRedirect = false;
            reqloc.Method = "GET";
            reqloc.CookieContainer = cookie;
            HttpWebResponse resp = (HttpWebResponse)reqloc.GetResponse();
            StreamReader sloc = new StreamReader(resp.GetResponseStream());
            strrloc = sloc.ReadToEnd();
            sloc.Close();
            resp.Close();
            // Stores JSESSIONID or CASTGC from the platform cookies; if both are present,
            // whichever comes later in the collection wins.
            CookieCollection cs = cookie.GetCookies(new Uri(urlplatform));
            for (int i = 0; i < cs.Count; i++)
            {
                if (cs[i].Name == "JSESSIONID" || cs[i].Name == "CASTGC")
                {
                    ServerCookie.ssosessionID = cs[i].Value;
                }
            }
            return strrloc;       
        }

        /// <summary>
        /// 第三步
        /// </summary>
        /// <returns></returns>
        private string sendTicket()
        {
            // Sends the cookies from the SSO step, so that session covers this request. The new
            // server session id and the whole container are then kept in ServerCookie.
            string address = urlCenter + "ssoAction!getUserInfo.action?clientType=4";
            HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(address);
            req.Method = "GET";
            req.CookieContainer = cookie;
            HttpWebResponse response = (HttpWebResponse)req.GetResponse();
            response.Close();
            CookieCollection cs = cookie.GetCookies(new Uri(urlCenter));
            for (int i = 0; i < cs.Count; i++)
            {
                if (cs[i].Name == "JSESSIONID")
                {
                    ServerCookie.ticketsessionID = cs[i].Value;
                }
            }
            ServerCookie.Scookie = cookie;
            // Gives the status name, e.g. "OK" for 200.
            return response.StatusCode.ToString();

        }

        /// <summary>
        /// 第一步 密钥协商
        /// </summary>
        /// <param name="hello"></param>
        /// <returns></returns>
        private string sendHello(string hello)
        {
            // Posts a form-encoded CLIENT-HELLO with the hello value inserted unencoded; the
            // timeout is 5 minutes (5 × 60 × 1000 ms). The reply is a ':'-separated string that
            // callers split.
            string urlstr = urlplatform + "verify.jsp";
            string postData = "type=CLIENT-HELLO&clientHello=" + hello;
            byte[] byteData = System.Text.Encoding.UTF8.GetBytes(postData);
            HttpWebRequest wbreq = (HttpWebRequest)HttpWebRequest.Create(urlstr);
            wbreq.Method = "POST";
            wbreq.CookieContainer = cookie;
            wbreq.ContentLength = byteData.Length;
            wbreq.ContentType = "application/x-www-form-urlencoded";
            wbreq.Timeout = 5 * 60 * 1000;
            Stream outStream = wbreq.GetRequestStream();
            outStream.Write(byteData, 0, byteData.Length);
            outStream.Close();
            HttpWebResponse wbresponse = (HttpWebResponse)wbreq.GetResponse();
            StreamReader sr = new StreamReader(wbresponse.GetResponseStream());
            String backstr = sr.ReadToEnd();
            sr.Close();
            wbresponse.Close();
            return backstr;
        }

        /// <summary>
        /// 第二步 密文认证
        /// </summary>
        /// <param name="flag"></param>
        /// <param name="clientAuth"></param>
        /// <param name="serverRandom"></param>
        /// <returns></returns>
        private string sendSSO(string flag, string clientAuth, string serverRandom)
        {

            // serverRandom is lowercased because the caller upper-cased the whole hello reply.
            // Unlike the two-argument overload, redirects are followed here.
            string urlreq = urlplatform + "login?clientAuthCode=" + clientAuth + "&serverRandom=" + serverRandom.ToLower() + "&execution=" + flag + "&_eventId=submit";
            Uri _url = new Uri(urlreq);
            HttpWebRequest reqloc = (HttpWebRequest)HttpWebRequest.Create(_url);
            reqloc.Method = "GET";
            reqloc.CookieContainer = cookie;
            HttpWebResponse resp = (HttpWebResponse)reqloc.GetResponse();
            StreamReader sloc = new StreamReader(resp.GetResponseStream());
            String strrloc = sloc.ReadToEnd();
            sloc.Close();
            resp.Close();
            return strrloc;

        }

        //Cookie
        static CookieContainer cookie = null;
        #endregion
        /// <summary>
        /// Adds or removes a value named after the executable under the current user's Run key. A
        /// missing file changes nothing, and any registry error is rethrown as a new Exception
        /// carrying the full original text.
        /// </summary>
        private void SetAutoRun(string fileName, bool isAutoRun)
        {
            RegistryKey reg = null;
            try
            {
                if (!System.IO.File.Exists(fileName))
                {
                    return;
                }
                // Keeps only the file name, e.g. "C:\app\Drug.exe" gives "Drug.exe".
                string name = fileName.Substring(fileName.LastIndexOf(@"\") + 1);
                reg = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
                if (reg == null)
                {
                    reg = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run");
                }
                if (isAutoRun)
                {
                    reg.SetValue(name, fileName);
                }
                else
                {
                    // Passing false means no exception is thrown when the value is already absent.
                    reg.DeleteValue(name, false);

                }
            }
            catch (Exception e)
            {
                throw new Exception(e.ToString());
            }
            finally
            {
                if (reg != null)
                {
                    reg.Close();
                }
            }
        }     

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+S anywhere in the window calls Constant.GetDrugSuperviseFile.
            if ((e.KeyboardDevice.Modifiers & ModifierKeys.Control) == ModifierKeys.Control && e.Key == Key.S)
            {
                Constant.GetDrugSuperviseFile();
            }
        }     
    }
}
