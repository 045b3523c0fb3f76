using Furion;
using TelteBex.Core;
using TelteBex.Entity;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace TelteBex.Controller
{
    public class BaseController : ControllerBase
    {

        public IActionResult Error(string message)
        {
            message = System.Web.HttpUtility.UrlEncode(message);
            return Redirect("/docking/admin/error.html?status="+message);
        }

        /// <summary>
        /// unicode编码
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public string String2Unicode(string source)
        {
            byte[] bytes = Encoding.Unicode.GetBytes(source);
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < bytes.Length; i += 2)
            {
                stringBuilder.AppendFormat("\\u{0}{1}", bytes[i + 1].ToString("x").PadLeft(2, '0'), bytes[i].ToString("x").PadLeft(2, '0'));
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// 重定向到ecm方法
        /// </summary>
        /// <param name="uri">ecm地址</param>
        /// <param name="token">token</param>
        /// <param name="returnUrl">跳转地址</param>
        /// <param name="isValidateIP">是否验证ip</param>
        /// <returns></returns>
        public IActionResult RedirectEcm(Uri uri, string token, string returnUrl,bool isValidateIP=false)
        {
            string urlEcm = uri.Scheme + "://" + uri.Host;
            urlEcm += (uri.Port != 80 && uri.Port != 443) ? (":" + uri.Port.ToString()) : "";
            string reurl = urlEcm + "/jump.html?token=" + token + "&returnUrl=" + HttpUtility.UrlEncode(HttpUtility.UrlDecode(returnUrl));
            reurl = HttpUtility.UrlEncode(reurl);
            string url = urlEcm + "/docking/ipvalidate.html?url=" + reurl + "&token=" + token;
            Response.Cookies.Delete("returnUrl");
            return Redirect(url);
        }

        /// <summary>
        /// 判断是否为ecm
        /// </summary>
        /// <param name="instantMessaging"></param>
        /// <param name="_authenticationService"></param>
        /// <returns></returns>
        internal async Task<(object,bool)> IsEcmLoginAsync(InstantMessagingAuthSetting instantMessaging, AuthenticationService _authenticationService)
        {
            string token;
            bool boolToken = Request.Cookies.TryGetValue("token", out token);
            if (boolToken)
            {
                string returnUrl = Request.Query["returnUrl"];
                string ecmUrl = "";
                System.Uri uriEcm = new System.Uri(instantMessaging.EcmUrl);
                if (System.Environment.GetEnvironmentVariable("DOCKINGISNGINX") == "false")
                {
                    ecmUrl = uriEcm.Scheme + "://" + uriEcm.Host;
                }
                bool isLoginOK = false;
                if (!string.IsNullOrWhiteSpace(token))
                {
                    string checkToken;
                    Request.Cookies.TryGetValue("checkToken", out checkToken);
                    isLoginOK = await _authenticationService.CheckUserTokenValidity(token, checkToken, ecmUrl);//检测token是否有效
                    if (!isLoginOK)
                    {
                        Response.Cookies.Delete("checkToken");
                        Response.Cookies.Delete("token");
                    }
                }
                if (isLoginOK)
                {
                    returnUrl = uriEcm.PathAndQuery.Length > 1 ? instantMessaging.EcmUrl : returnUrl;
                    return (RedirectEcm(uriEcm, token, returnUrl), true);
                }
            }
            return ("",false);
        }

        internal string GetRequestIP()
        {
            string ip = "";
            try
            {
                if (Request.HttpContext != null)
                {
                    ip = Request.Headers["X-Origin-Request-IP"].FirstOrDefault();
                    if (string.IsNullOrEmpty(ip))
                    {
                        ip = Request.Headers["X-Forwarded-For"].FirstOrDefault();
                    }
                    if (string.IsNullOrEmpty(ip))
                    {
                        ip = Request.Headers["X-Real-IP"].FirstOrDefault();
                    }

                    if (string.IsNullOrEmpty(ip))
                    {
                        ip = Request.HttpContext.Connection.RemoteIpAddress.ToString();
                    }
                }
            }
            catch
            {

            }

            return ip;
        }
    }
}
