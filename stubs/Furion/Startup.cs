// Stand-in for Furion (not served here): the DI scan, dynamic API controllers, model validation and the exception results.
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Furion.DependencyInjection;
using Furion.DynamicApiController;
using Furion.FriendlyException;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ActionConstraints;
using Microsoft.AspNetCore.Mvc.ApplicationModels;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Extensions.DependencyInjection;

namespace Furion
{
    public static class FurionStartup
    {
        /// <summary>
        /// 扫描程序集：ITransient/ISingleton 注册为自身及本程序集的接口；IDynamicApiController 成为控制器
        /// </summary>
        public static IMvcBuilder AddFurion(this IServiceCollection services, Assembly assembly)
        {
            foreach (var type in assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition))
            {
                var lifetime = typeof(ISingleton).IsAssignableFrom(type) ? ServiceLifetime.Singleton
                    : typeof(ITransient).IsAssignableFrom(type) ? ServiceLifetime.Transient : (ServiceLifetime?)null;
                if (lifetime == null)
                {
                    continue;
                }

                services.Add(new ServiceDescriptor(type, type, lifetime.Value));
                foreach (var contract in type.GetInterfaces().Where(i => i.Assembly == assembly))
                {
                    services.Add(lifetime == ServiceLifetime.Singleton
                        ? new ServiceDescriptor(contract, sp => sp.GetRequiredService(type), lifetime.Value)
                        : new ServiceDescriptor(contract, type, lifetime.Value));
                }
            }

            // 按类名解析 ITransient 服务，未知时为 null
            services.AddTransient<Func<string, ITransient, object>>(sp => (name, _) =>
            {
                var type = assembly.GetTypes().FirstOrDefault(t => t.Name == name && typeof(ITransient).IsAssignableFrom(t) && !t.IsAbstract);
                return type == null ? null : sp.GetService(type);
            });

            return services.AddControllers(options =>
                {
                    options.Conventions.Add(new DynamicApiConvention());
                    options.Filters.Add(new FriendlyExceptionFilter());
                    options.Filters.Add(new DataValidationFilter());
                })
                .ConfigureApplicationPartManager(manager =>
                {
                    if (!manager.ApplicationParts.OfType<AssemblyPart>().Any(p => p.Assembly == assembly))
                    {
                        manager.ApplicationParts.Add(new AssemblyPart(assembly));
                    }

                    manager.FeatureProviders.Add(new DynamicApiFeatureProvider());
                });
        }

        /// <summary>
        /// 记下根服务提供器，供 App.GetService 使用
        /// </summary>
        public static WebApplication UseFurion(this WebApplication app)
        {
            App.RootServices = app.Services;
            return app;
        }
    }

    internal class DynamicApiFeatureProvider : ControllerFeatureProvider
    {
        protected override bool IsController(TypeInfo typeInfo)
        {
            return typeof(IDynamicApiController).IsAssignableFrom(typeInfo) && typeInfo.IsPublic && !typeInfo.IsAbstract && !typeInfo.IsGenericType;
        }
    }

    /// <summary>
    /// 动态 API 路由：api/{控制器}/{动作}，动词取自动作名前缀
    /// </summary>
    internal class DynamicApiConvention : IApplicationModelConvention
    {
        private static readonly (string Prefix, string Verb)[] Verbs =
        {
            ("Get", "GET"), ("Create", "POST"), ("Add", "POST"), ("Insert", "POST"), ("Post", "POST"),
            ("Update", "PUT"), ("Change", "PUT"), ("Put", "PUT"), ("Delete", "DELETE"), ("Remove", "DELETE")
        };

        public void Apply(ApplicationModel application)
        {
            foreach (var controller in application.Controllers.Where(c => typeof(IDynamicApiController).IsAssignableFrom(c.ControllerType)))
            {
                var controllerName = Kebab(Regex.Replace(controller.ControllerType.Name, "(AppService|Service)$", ""));
                foreach (var action in controller.Actions)
                {
                    var name = action.ActionMethod.Name;
                    var verb = Verbs.FirstOrDefault(v => name.StartsWith(v.Prefix, StringComparison.Ordinal) && name.Length > v.Prefix.Length);
                    var selector = action.Selectors[0];
                    if (selector.AttributeRouteModel == null)
                    {
                        var actionName = Kebab(Regex.Replace(name.Substring(verb.Prefix?.Length ?? 0), "Async$", ""));
                        selector.AttributeRouteModel = new AttributeRouteModel(new RouteAttribute($"api/{controllerName}/{actionName}"));
                        if (!selector.ActionConstraints.OfType<HttpMethodActionConstraint>().Any())
                        {
                            selector.ActionConstraints.Add(new HttpMethodActionConstraint(new[] { verb.Verb ?? "POST" }));
                        }
                    }

                    var isGet = selector.ActionConstraints.OfType<HttpMethodActionConstraint>().Any(c => c.HttpMethods.Contains("GET"));
                    foreach (var parameter in action.Parameters.Where(p => p.BindingInfo?.BindingSource == null && !isGet && IsComplex(p.ParameterType)))
                    {
                        parameter.BindingInfo = BindingInfo.GetBindingInfo(new object[] { new FromBodyAttribute() });
                    }
                }
            }
        }

        private static bool IsComplex(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return !(type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(Guid));
        }

        private static string Kebab(string name)
        {
            return Regex.Replace(name, "(?<=[a-z0-9])([A-Z])", "-$1").ToLowerInvariant();
        }
    }

    /// <summary>
    /// 未捕获的友好异常 → HTTP 400 { code, message }；其它异常 → HTTP 500 { code, message }
    /// </summary>
    internal class FriendlyExceptionFilter : IExceptionFilter
    {
        public void OnException(ExceptionContext context)
        {
            context.Result = context.Exception is AppFriendlyException exception
                ? new BadRequestObjectResult(new { code = exception.ErrorCode, message = exception.Message })
                : new ObjectResult(new { code = 500, message = context.Exception.Message }) { StatusCode = 500 };
            context.ExceptionHandled = true;
        }
    }

    /// <summary>
    /// 模型验证不通过 → 动作执行前答 HTTP 400 与各字段的验证消息
    /// </summary>
    internal class DataValidationFilter : IActionFilter
    {
        public void OnActionExecuting(ActionExecutingContext context)
        {
            if (!context.ModelState.IsValid)
            {
                context.Result = new BadRequestObjectResult(context.ModelState);
            }
        }

        public void OnActionExecuted(ActionExecutedContext context)
        {
        }
    }
}
