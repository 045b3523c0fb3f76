using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TelteBex.Core;
using TelteBex.Entity;
using Xunit;

namespace TelteBex.Tests
{
    /// <summary>
    /// CustomThirdService: the OA task routes against the "blue" portal stand-in, the client token and ECM impersonation.
    /// </summary>
    [Collection("docking")]
    public class CustomThirdTokenTests : DockingTests
    {
        private readonly HttpClient _outside = new HttpClient();

        public CustomThirdTokenTests(DockingFactory factory) : base(factory)
        {
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
            File.WriteAllText(StandInServer.OrgFile, JsonConvert.SerializeObject(new { appKey = "oa-client", appSecret = "oa-secret" }));
            await SaveClientAsync("oa-secret");
        }

        private Task SaveClientAsync(string secret) => _factory.Services.GetRequiredService<AppSettinsService>().SaveSttingAsync(OptionType.SYSTEMSETTINGKEY,
            "[{\"Key\":\"interfacedomain\",\"Value\":\"http://127.0.0.1\"},{\"Key\":\"clientid\",\"Value\":\"oa-client\"}," +
            "{\"Key\":\"clientsecret\",\"Value\":\"" + secret + "\"},{\"Key\":\"granttype\",\"Value\":\"client_credentials\"}]");

        /// <summary>
        /// The task as the portal keeps it.
        /// </summary>
        private async Task<string> PortalStateAsync(string appTaskId)
        {
            var token = await _client.GetStringAsync("/api/custom-third/client-token?GrantType=client_credentials&ClientId=oa-client&ClientSecret=oa-secret");
            using var view = new HttpRequestMessage(HttpMethod.Get, "http://127.0.0.1/blue/task/view?appTaskId=" + appTaskId);
            view.Headers.TryAddWithoutValidation("Authorization", "Bearer " + token);
            return (string)JObject.Parse(await (await _outside.SendAsync(view)).Content.ReadAsStringAsync())["data"]?["state"];
        }

        [Fact]
        public async Task TasksAreAddedCompletedAndCancelledInTheOaPortal()
        {
            var id = Guid.NewGuid().ToString("N");
            var added = JObject.Parse(await (await _client.PostAsJsonAsync("/docking/api/addtask", new { appId = "ecm", appTaskId = id, taskName = "审批合同", appReceiveUid = "admin" })).Content.ReadAsStringAsync());
            Assert.Equal((0, true), ((int)added["code"], (bool)added["data"]));
            Assert.Equal("todo", await PortalStateAsync(id));

            var completed = JObject.Parse(await (await _client.PostAsJsonAsync("/docking/api/completetask", new { appId = "ecm", appTaskId = id })).Content.ReadAsStringAsync());
            Assert.True((bool)completed["data"]);
            Assert.Equal("done", await PortalStateAsync(id));

            var cancelled = JObject.Parse(await (await _client.PostAsJsonAsync("/docking/api/removetask", new { appId = "ecm", appTaskId = id })).Content.ReadAsStringAsync());
            Assert.False((bool)cancelled["data"]);
            Assert.Equal("done", await PortalStateAsync(id));
        }

        [Fact]
        public async Task ABadClientSecretFailsTheTaskRoute()
        {
            await SaveClientAsync("wrong");

            var response = await _client.PostAsJsonAsync("/docking/api/addtask", new { appId = "ecm", appTaskId = Guid.NewGuid().ToString("N") });

            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            await SaveClientAsync("oa-secret");
        }

        [Fact]
        public async Task AnImpersonationTokenIsRefusedOnceCancelled()
        {
            // the ECM's protocol set to https: its host is still found
            Environment.SetEnvironmentVariable("HTTP_PROTOCOL_TYPE", "https");
            string token;
            try
            {
                token = await _client.GetStringAsync("/docking/api/gettokenbyname?account=admin&ip=127.0.0.1");
            }
            finally
            {
                Environment.SetEnvironmentVariable("HTTP_PROTOCOL_TYPE", null);
            }

            Assert.Contains("\"data\":true", await _outside.GetStringAsync("http://nginx/api/services/Org/CheckUserTokenValidity?token=" + token));

            Assert.Equal("true", await _client.GetStringAsync("/docking/api/cancellationbytoken?token=" + token));

            Assert.Contains("\"data\":false", await _outside.GetStringAsync("http://nginx/api/services/Org/CheckUserTokenValidity?token=" + token));
            Assert.Equal("", await _client.GetStringAsync("/docking/api/gettokenbyname?account=nobody&ip=127.0.0.1"));
        }
    }
}
