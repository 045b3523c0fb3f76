using System;
using AspNetCore.Security.CAS;
using Furion;
using Mapster;
using MapsterMapper;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Quartz;
using Quartz.Impl;
using TelteBex.Api.DockingHttpClient;
using TelteBex.Core.Works;
using TelteBex.Elasticsearch;

var builder = WebApplication.CreateBuilder(args);
var services = builder.Services;

services.AddMemoryCache();
services.AddHttpContextAccessor();
services.AddHttpClient();
services.AddTransient<IDockingHttpClient, DockingHttpClient>();
TypeAdapterConfig.GlobalSettings.Scan(typeof(Program).Assembly);
services.AddSingleton(TypeAdapterConfig.GlobalSettings);
services.AddSingleton<IMapper, MapsterMapper.Mapper>();
services.AddSingleton<ISchedulerFactory, StdSchedulerFactory>();
services.AddFurion(typeof(Program).Assembly);
services.AddHostedService<DockingWorks>();
services.AddHostedService<OrganizationLogWorks>();
services.AddElasticSearch(options => options.Uris = builder.Configuration.GetSection("ElasticClientOption:Uris").Get<string[]>());

// CAS 登录：CasAuthController 的 logout 从环境变量 CasBaseUrl 读取 CAS 地址
var casBaseUrl = builder.Configuration["CasBaseUrl"];
Environment.SetEnvironmentVariable("CasBaseUrl", casBaseUrl);
services.AddAuthentication(CookieAuthenticationDefaults.AuthenticationScheme)
    .AddCookie(CookieAuthenticationDefaults.AuthenticationScheme, options => options.LoginPath = "/docking/casauth/authorized")
    .AddCAS("CAS", options =>
    {
        options.CasServerUrlBase = casBaseUrl;
        options.SignInScheme = CookieAuthenticationDefaults.AuthenticationScheme;
    });

var app = builder.Build();
app.UseFurion();
app.UseStaticFiles();
app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();
app.Run();

/// <summary>
/// 对接服务入口（供测试的 WebApplicationFactory 使用）
/// </summary>
public partial class Program
{
}
