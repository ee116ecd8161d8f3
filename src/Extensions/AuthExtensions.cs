/*
 * Registers the dongle service and JWT bearer authentication. It takes the token signing key and
 * the issuer, audience and required claim from either the hardware dongle or configuration.
 * AddCore calls AddDongle first, which probes the dongle and may set the static
 * DongleService.DogEnable flag. AddCore then reads that flag to choose where the key and claim
 * come from. Both strings are captured by the authentication and authorization lambdas, so they
 * must be filled before those registrations.
 */
using System.Diagnostics;
using System.Security.Claims;
using System.Text;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.IdentityModel.Tokens;
using Swan.IPCAS.Server.Core.Service;
using Swan.IPCAS.Server.Core.Utils;

namespace Swan.IPCAS.Server.Core.Extensions
{
    public static class AuthExtensions
    {

        /// <summary>
        /// Resolves the service from a temporary provider and scope, and both are disposed when
        /// this method returns; the only effect kept beyond that is the static flag set by
        /// SetDogEnable.
        /// </summary>
        public static IDongleService AddDongle(this IServiceCollection services)
        {
            services.AddScoped<IDongleService, DongleService>();
            using var provider = services.BuildServiceProvider();
            using var scope = provider.CreateScope();
            var dongle = scope.ServiceProvider.GetRequiredService<IDongleService>();
            if (dongle is not null) dongle.SetDogEnable();
            return dongle;
        }
        public static void AddCore(this IServiceCollection services)
        {

            services.AddSingleton<ConfigurantionHandler>();


            var dongle = services.AddDongle();
            string claim = string.Empty;
            string guidString = string.Empty;

            // With the dongle present, a new GUID is generated, written to the dongle and used as
            // the signing key, and then the claim is read; if either step fails the current
            // process is killed.
            if (DongleService.DogEnable)
            {
                var getguid = dongle.GetGUID(ref guidString, true);
                if (getguid) getguid = dongle.ReadCLAIM(ref claim);
                if (!getguid)
                {
                    Process process = Process.GetCurrentProcess();
                    process.Kill();
                }
            }
            else
            {
                // Without a dongle, the key and claim come from the configuration handler
                // registered as a singleton above.
                var configuration = services.BuildServiceProvider().CreateScope().ServiceProvider.GetRequiredService<ConfigurantionHandler>();
                guidString = configuration.GUID;
                claim = configuration.claim;
            }

            services.AddAuthentication()
            .AddJwtBearer(option =>
                option.TokenValidationParameters = new TokenValidationParameters()
                {
                    ValidateActor = false,
                    ValidateLifetime = true,

                    ValidIssuer = claim,
                    ValidAudience = claim,
                    IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(guidString))
                }
            );


            services.AddAuthorization(options =>
            {
                options.AddPolicy("Bearer", policy =>
                {
                    policy.AddAuthenticationSchemes("Bearer");
                    policy.RequireClaim(claim);
                });
            });

        }

    }
}
