using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using TelteBex.Core;
using TelteBex.Entity;
using Xunit;

namespace TelteBex.Tests
{
    /// <summary>
    /// CAS login into the ECM through /docking/casauth/*, with the CAS and ECM stand-ins.
    /// </summary>
    [Collection("docking")]
    public class CasLoginTests : DockingTests
    {
        private readonly HttpClient _docking;
        private readonly HttpClient _cas = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });

        public CasLoginTests(DockingFactory factory) : base(factory)
        {
            _docking = factory.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false, HandleCookies = true, BaseAddress = new Uri("https://localhost") });
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
            await SaveCasSettingAsync(true);
        }

        private async Task SaveCasSettingAsync(bool present)
        {
            var settings = _factory.Services.GetRequiredService<AppSettinsService>();
            await DockingFactory.SqlAsync("delete from docking_appsetting where config_key = @p0", OptionType.CASLOGINSETTINGKEY);
            await settings.RemoveCacheByKeyAsync(OptionType.CASLOGINSETTINGKEY);
            if (present)
            {
                await settings.SaveSttingAsync(OptionType.CASLOGINSETTINGKEY, "{\"EcmUrl\":\"http://nginx/\",\"IntegrationKey\":\"" + StandInServer.IntegrationKey + "\"}");
            }
        }

        /// <summary>
        /// authorized (or the start given) → CAS login as the user → signin-cas → /docking/casauth/login; the Location it ends on.
        /// </summary>
        private async Task<Uri> SignInAsync(string user, string start = "/docking/casauth/authorized?returnUrl=/docking/casauth/login")
        {
            var challenge = await _docking.GetAsync(start);
            Assert.StartsWith("http://127.0.0.1/cas/login?service=", challenge.Headers.Location.ToString());

            var casLogin = await _cas.GetAsync(challenge.Headers.Location + "&username=" + user);
            var signin = await _docking.GetAsync(casLogin.Headers.Location.PathAndQuery);
            Assert.Equal("/docking/casauth/login", signin.Headers.Location.OriginalString);

            return new Uri(_docking.BaseAddress, (await _docking.GetAsync(signin.Headers.Location)).Headers.Location);
        }

        [Fact]
        public async Task AKnownUserEndsOnTheEcmWithAnIntegrationToken()
        {
            var ecm = await SignInAsync("admin");

            Assert.Equal("http://nginx/docking/ipvalidate.html", ecm.GetLeftPart(UriPartial.Path));
            var token = System.Web.HttpUtility.ParseQueryString(ecm.Query)["token"];
            Assert.Contains("jump.html?token=" + token, System.Web.HttpUtility.ParseQueryString(ecm.Query)["url"]);
            Assert.Contains("\"data\":true", await _cas.GetStringAsync("http://nginx/api/services/Org/CheckUserTokenValidity?token=" + token));
        }

        [Fact]
        public async Task LoginWithoutASessionSignsInAtCasFirst()
        {
            var authorized = (await _docking.GetAsync("/docking/casauth/login")).Headers.Location;
            Assert.Equal("/docking/casauth/authorized", authorized.AbsolutePath);

            Assert.Equal("/docking/ipvalidate.html", (await SignInAsync("admin", authorized.PathAndQuery)).AbsolutePath);
        }

        [Fact]
        public async Task AReturnAddressOutsideTheDockingEndsOnTheLoginInstead()
        {
            Assert.Equal("/docking/ipvalidate.html", (await SignInAsync("admin", "/docking/casauth/authorized?returnUrl=http://outside.example/")).AbsolutePath);
        }

        [Fact]
        public async Task AnUnknownUserOrAMissingSettingEndsOnTheErrorPage()
        {
            var unknown = await SignInAsync("nobody");
            Assert.Equal("/docking/admin/error.html", unknown.AbsolutePath);
            Assert.Contains("nobody", Uri.UnescapeDataString(unknown.Query));

            await SaveCasSettingAsync(false);
            var missing = await SignInAsync("admin");
            Assert.Contains("未配置CAS集成认证", Uri.UnescapeDataString(missing.Query));
        }

        [Fact]
        public async Task LogoutGoesToTheCasLogout()
        {
            await SignInAsync("admin");

            var logout = await _docking.GetAsync("/docking/casauth/logout");

            Assert.Equal("http://127.0.0.1/cas/logout?service=https://localhost/docking/casauth/login", logout.Headers.Location.ToString());
        }
    }
}
