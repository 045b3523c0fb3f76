using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using TelteBex.Core;
using TelteBex.Entity;
using Xunit;

namespace TelteBex.Tests
{
    /// <summary>
    /// The settings routes of AppSettingAppService and AppSettinsService, on MariaDB.
    /// </summary>
    [Collection("docking")]
    public class SettingsTests
    {
        private readonly DockingFactory _factory;

        public SettingsTests(DockingFactory factory)
        {
            _factory = factory;
        }

        private static FormUrlEncodedContent Form(params (string Key, string Value)[] fields)
        {
            var list = new List<KeyValuePair<string, string>>();
            foreach (var (key, value) in fields)
            {
                list.Add(new KeyValuePair<string, string>(key, value));
            }

            return new FormUrlEncodedContent(list);
        }

        [Fact]
        public async Task SavedSettingsAreReadBackThroughTheRoutes()
        {
            var client = _factory.CreateClient();

            var saved = await client.PostAsync("/docking/api/savesetting", Form(("data", "[{\"Key\":\"clientid\",\"Value\":\"c-1\"}]")));
            Assert.Equal("true", await saved.Content.ReadAsStringAsync());
            var list = JObject.Parse(await client.GetStringAsync("/docking/api/getsettings?page=1&limit=10"));
            Assert.Equal(1, (int)list["count"]);
            Assert.Equal("c-1", (string)list["data"][0]["value"]);

            await client.PostAsync("/docking/api/saveintegrationsetting", Form(("key", "IntegrationTest"), ("data", "{\"Secret\":\"abc\",\"AuthType\":\"2\"}")));
            var integration = JObject.Parse(await client.GetStringAsync("/docking/api/getintegrationsetting?key=IntegrationTest"));
            Assert.Equal(("abc", "2"), ((string)integration["secret"], (string)integration["authType"]));
        }

        [Fact]
        public async Task AbsentSettingsGiveG30001OrTheirDefaults()
        {
            await DockingFactory.SqlAsync("delete from docking_appsetting where config_key in (@p0, @p1)", OptionType.LOGININTEGRATIONKEY, "NoIntegration");
            var client = _factory.CreateClient();

            var absent = await client.GetAsync("/docking/api/getdiyloginsetting");
            Assert.Equal(HttpStatusCode.BadRequest, absent.StatusCode);
            Assert.Equal("G30001", (string)JObject.Parse(await absent.Content.ReadAsStringAsync())["code"]);

            var defaults = JObject.Parse(await client.GetStringAsync("/docking/api/getintegrationsetting?key=NoIntegration"));
            Assert.Equal("1", (string)defaults["authType"]);
            Assert.Equal(32, ((string)defaults["secret"]).Length);

            await client.PostAsync("/docking/api/saveloginintegrationsetting", Form(("key", OptionType.LOGININTEGRATIONKEY), ("data", "{\"Secret\":\"s\",\"AuthType\":\"3\"}")));
            var present = JObject.Parse(await client.GetStringAsync("/docking/api/getdiyloginsetting"));
            Assert.Equal("3", (string)present["authType"]);
            Assert.Null(present["secret"]);
        }

        [Fact]
        public async Task TheCachedSettingIsReadAgainOnlyAfterRemoveCacheByKey()
        {
            var service = _factory.Services.GetRequiredService<AppSettinsService>();
            await service.SaveSttingAsync("CacheTest", "{\"v\":1}");
            Assert.Equal("{\"v\":1}", (await service.GetAppStingsByKeyAsync("CacheTest")).ConfigJson);

            await DockingFactory.SqlAsync("update docking_appsetting set config_json = @p0 where config_key = 'CacheTest'", "{\"v\":2}");
            Assert.Equal("{\"v\":1}", (await service.GetAppStingsByKeyAsync("CacheTest")).ConfigJson);

            await service.RemoveCacheByKeyAsync("CacheTest");
            Assert.Equal("{\"v\":2}", (await service.GetAppStingsByKeyAsync("CacheTest")).ConfigJson);
        }
    }
}
