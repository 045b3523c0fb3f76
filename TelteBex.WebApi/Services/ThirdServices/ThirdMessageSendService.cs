/*
 * Client for an external to-do task system. It fetches a client token by posting a form, then
 * posts JSON to add, cancel or complete a pending task, each URL built from the base address plus
 * a fixed path. Callers pass the docking HTTP client on every call and must obtain the token
 * first, because each task call sends it as the Authorization header. Task calls catch any
 * exception and return code 500, the exception message and data false. The token call lets
 * exceptions propagate and returns an empty string when no token value comes back.
 */
using TelteBex.Api.DockingHttpClient;
using TelteBex.Core.CustomThird.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace TelteBex.WebApi.Services.ThirdServices
{
    using TelteBex.WebApi.CustomDto;

    public class ThirdMessageSendService
    {
        /// <summary>
        /// Default base address, replaced by the domain constructor; each request URL is this value
        /// with trailing slashes removed, followed by one of the paths below.
        /// </summary>
        private readonly string BaseUrl = "http://tasks.example:29080";
        private readonly string AddUrl = "/blue/task/add";
        private readonly string SearchUrl = "/blue/task/view";
        private readonly string RevokeUrl = "/blue/task/cancel";
        private readonly string HandleUrl = "/blue/task/complete";
        private readonly string GetTokenUrl = "/blue/oauth/token";
        public ThirdMessageSendService()
        {

        }
        public ThirdMessageSendService(string domain)
        {
            // Given a domain ending in '/', TrimEnd('/') strips it, so the add URL joins as domain
            // + '/blue/task/add' with exactly one slash.
            BaseUrl = domain;
        }

        /// <summary>
        /// 获取Token信息
        /// </summary>
        /// <returns></returns>
        public async Task<string> GetClientToken(IDockingHttpClient _dockingHttpClient, RequestTokenDto request)
        {
            // Form fields use the OAuth token-request names, filled from the request DTO.
            var formParam = new Dictionary<string, string>();
            formParam.Add("grant_type", request.GrantType);
            formParam.Add("client_id", request.ClientId);
            formParam.Add("client_secret", request.ClientSecret);

            var result = await _dockingHttpClient.PostEntityToFormAsync<ThirdTokenResultDto>(BaseUrl.TrimEnd('/') + GetTokenUrl, formParam);

            // Only a non-empty value field counts as a token; a null result or blank value yields
            // an empty string rather than an exception.
            if (result != null && !string.IsNullOrEmpty(result.value))
            {
                return result.value;
            }
            return "";
        }

        /// <summary>
        /// 发送待办消息给OA第三方系统
        /// </summary>
        /// <returns></returns>
        public async Task<CustomResultDto<bool>> SendMessageToThirdSystem(IDockingHttpClient _dockingHttpClient, ThirdAdditionTaskDto additionTaskDto, string clientToken)
        {
            try
            {
                // An anonymous object copies just these fields, so only they are serialized into
                // the JSON body, with these lower-case names as the keys.
                var oaPostContent = new
                {
                    appId = additionTaskDto.appId,
                    taskName = additionTaskDto.taskName,
                    appTaskId = additionTaskDto.appTaskId,
                    taskType = additionTaskDto.taskType,
                    appSendUid = additionTaskDto.appSendUid,
                    appReceiveUid = additionTaskDto.appReceiveUid,
                    sendTime = additionTaskDto.sendTime,
                    endTime = additionTaskDto.endTime,
                    url = additionTaskDto.url,
                    taskDesc = additionTaskDto.taskDesc,
                    priorityId = additionTaskDto.priorityId
                };
                HttpContent oaContent = new StringContent(JsonConvert.SerializeObject(oaPostContent), Encoding.UTF8, "application/json");
                var headers = new Dictionary<string, string>();
                // The token becomes the whole Authorization header value, with no scheme prefix
                // added here.
                headers.Add("Authorization", clientToken);
                var result = await _dockingHttpClient.PostEntityAsync<CustomResultDto<bool>>(BaseUrl.TrimEnd('/') + AddUrl, oaContent, headers);
                return result;
            }
            catch (Exception ex)
            {
                // Any exception in building the body or making the HTTP call becomes a code 500
                // result, so callers must check code or data rather than catch.
                var result = new CustomResultDto<bool>() { code = 500, message = ex.Message, data = false };
                return result;
            }

        }

        /// <summary>
        /// 发送撤销消息给OA第三方系统
        /// </summary>
        /// <returns></returns>
        public async Task<CustomResultDto<bool>> CancelSendMessageToThirdSystem(IDockingHttpClient _dockingHttpClient, ThirdRemoveTaskDto removeTaskDto, string clientToken)
        {
            try
            {
                // The cancel body carries the handling user and time and a nested messageDto
                // object serialized into the same JSON.
                var oaPostContent = new
                {
                    appId = removeTaskDto.appId,
                    appTaskId = removeTaskDto.appTaskId,
                    userId = removeTaskDto.userId,
                    handleTime = removeTaskDto.handleTime,
                    messageDto = removeTaskDto.messageDto
                };
                HttpContent oaContent = new StringContent(JsonConvert.SerializeObject(oaPostContent), Encoding.UTF8, "application/json");
                var headers = new Dictionary<string, string>();
                headers.Add("Authorization", clientToken);

                var result = await _dockingHttpClient.PostEntityAsync<CustomResultDto<bool>>(BaseUrl.TrimEnd('/') + RevokeUrl, oaContent, headers);
                return result;
            }
            catch (Exception ex)
            {
                var result = new CustomResultDto<bool>() { code = 500, message = ex.Message, data = false };
                return result;
            }

        }

        /// <summary>
        /// 发送结束消息给OA第三方系统
        /// </summary>
        /// <returns></returns>
        public async Task<CustomResultDto<bool>> CompleteSendMessageToThirdSystem(IDockingHttpClient _dockingHttpClient, ThirdCompleteTaskDto completeDto, string clientToken)
        {
            try
            {
                var oaPostContent = new
                {
                    appId = completeDto.appId,
                    appTaskId = completeDto.appTaskId,
                    handleTime = completeDto.handleTime
                };
                HttpContent oaContent = new StringContent(JsonConvert.SerializeObject(oaPostContent), Encoding.UTF8, "application/json");
                var headers = new Dictionary<string, string>();
                headers.Add("Authorization", clientToken);
                // Posted to the complete path with the same header and error handling as the add
                // and cancel calls.
                var result = await _dockingHttpClient.PostEntityAsync<CustomResultDto<bool>>(BaseUrl.TrimEnd('/') + HandleUrl, oaContent, headers);
                return result;
            }
            catch (Exception ex)
            {
                var result = new CustomResultDto<bool>() { code = 500, message = ex.Message, data = false };
                return result;
            }

        }
    }
}
