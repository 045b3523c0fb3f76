using TelteBex.Api;
using TelteBex.Core;
using AuthenticationService = TelteBex.Core.AuthenticationService;
using TelteBex.Entity;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Security.Claims;
using System.Threading.Tasks;

namespace TelteBex.Controller
{
    [NonUnify]
    public class CasAuthController : BaseController
    {
        private readonly AppSettinsService _appSettinsService;
        private readonly UserService _userService;
        private readonly AuthenticationService _authenticationService;

        public CasAuthController(AppSettinsService appSettinsService, UserService userService, AuthenticationService authenticationService)
        {
            _appSettinsService = appSettinsService;
            _authenticationService = authenticationService;
            _userService = userService;
        }

        [Authorize(AuthenticationSchemes = "Cookies")]
        [HttpGet("/docking/casauth/login")]
        public async Task<object> LoginAsync(string returnUrl)
        {
            try
            {
                var casSetting = await _appSettinsService.GetAppStingsByKeyAsync(OptionType.CASLOGINSETTINGKEY);
                if (casSetting == null)
                {

                    return Error("未配置CAS集成认证");
                }

                var integrationStting = JsonConvert.DeserializeObject<IntegrationStting>(casSetting.ConfigJson);


                var claims = HttpContext.User;
                var loginName = claims.Identity.Name;
                var user = await _userService.GetEcmUserInfoByKeyAsync(loginName);
                if (user == null)
                {

                    return Error("用户信息不存在ECM系统中:" + loginName);
                }
                string token = "";

                Request.Cookies.TryGetValue("account_token" + user.UserAccount, out token);

                var uriEcm = new Uri(integrationStting.EcmUrl);

                string ecmUrl = "";
                if (Environment.GetEnvironmentVariable("DOCKINGISNGINX") == "false")
                {
                    ecmUrl = uriEcm.Scheme + "://" + uriEcm.Host;
                }

                var isLoginOK = false;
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
                string ip = "203.0.113.15";
                try
                {
                    ip = Request.HttpContext.Connection.RemoteIpAddress.MapToIPv4().ToString();
                }
                catch (Exception)
                {


                }
                if (!isLoginOK)
                {
                    //登录授权
                    var loginRes = await _authenticationService.UserLoginIntegrationByUserLoginNameAsync(user.UserAccount, ip, integrationStting.IntegrationKey, ecmUrl);
                    if (loginRes.Item1 == 0)
                    {
                        token = loginRes.Item2;
                        Response.Cookies.Append("account_token" + user.UserAccount, token);
                    }
                    else
                    {

                        return Error("集成登录失败:" + loginRes.Item3);
                    }
                }

                returnUrl = Request.Cookies.TryGetValue("returnUrl", out var cookieReturnUrl) ? cookieReturnUrl : returnUrl;
                returnUrl = string.IsNullOrWhiteSpace(returnUrl) ? integrationStting.EcmUrl : returnUrl;
                returnUrl = uriEcm.PathAndQuery.Length > 1 ? integrationStting.EcmUrl : returnUrl;
                return RedirectEcm(uriEcm, token, returnUrl);


            }
            catch (Exception ex)
            {

                return Error(string.Format("cas登录出错：{0}", ex));
            }
        }


        [AllowAnonymous]
        [HttpGet("/docking/casauth/authorized")]
        public async Task AuthorizedAsync(string returnUrl)
        {
            AuthenticationProperties authenticationProperties = new AuthenticationProperties
            {
                RedirectUri = Url.IsLocalUrl(returnUrl) ? returnUrl : "/docking/casauth/login",
            };
            await HttpContext.ChallengeAsync("CAS", authenticationProperties);
        }


        [HttpGet("/docking/casauth/logout")]
        [Authorize(AuthenticationSchemes = "Cookies")]
        public async Task<IActionResult> LogoutAsync()
        {
            await HttpContext.SignOutAsync(CookieAuthenticationDefaults.AuthenticationScheme);

            HostString host = Request.Host;
            string scheme = Request.Scheme;
            string returnUrl = scheme + "://" + host + "/docking/casauth/login";

            string backUrl = Environment.GetEnvironmentVariable("CasBaseUrl").TrimEnd('/')+ "/logout?service=" + returnUrl;
            return Redirect(backUrl);
        }
    }
}
