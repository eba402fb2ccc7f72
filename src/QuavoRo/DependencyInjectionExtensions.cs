using QuavoRo;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace QuavoRo
{
    public static class DependencyInjectionExtensions
    {
        public static void AddRalrinorLogger(this IServiceCollection services, IConfiguration config)
        {
            // Binds the "QuavoRoConfig" configuration section to the options that RalrinorLogger
            // receives.
            services.Configure<QuavoRoConfig>(config.GetSection(nameof(QuavoRoConfig)));
            services.AddSingleton<IRalrinorLogger, RalrinorLogger>();
        }
    }
}
