/*
 * Drives the /time endpoint through WebApplicationFactory to check which Bearer tokens pass the
 * policy, and checks that the dongle service answers false to every key query when no key is
 * attached while passwords still encrypt and decrypt. Test parallelization is off for the whole
 * assembly, so tests that set App.RootServices or change the working directory never run at the
 * same time.
 */
using System.Net;
using System.Text;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using Swan.IPCAS.Server.Core.Extensions;
using Swan.IPCAS.Server.Core.Service;
using Swan.IPCAS.Server.Core.Utils;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Swan.IPCAS.Server.Core.Tests;

public class AuthExtensionsTests
{
    [Fact]
    public async Task BearerPolicyAcceptsOnlyTokensSignedWithTheGuidThatCarryTheClaim()
    {
        using var factory = new WebApplicationFactory<Program>();
        var client = factory.CreateClient();
        var settings = factory.Services.GetRequiredService<ConfigurantionHandler>();

        // Builds a token with issuer, audience and claim name all taken from settings.claim,
        // signed with HMAC-SHA256 over the UTF-8 bytes of key. With the default of 10 minutes it
        // is valid from 10 minutes ago to 10 minutes ahead; with -10 the window runs from 30 to 10
        // minutes ago, so it has already expired.
        string Token(string key, bool withClaim = true, int expiresInMinutes = 10) => new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
        {
            Issuer = settings.claim,
            Audience = settings.claim,
            NotBefore = DateTime.UtcNow.AddMinutes(expiresInMinutes - 20),
            Expires = DateTime.UtcNow.AddMinutes(expiresInMinutes),
            Claims = withClaim ? new Dictionary<string, object> { [settings.claim] = "true" } : null,
            SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(Encoding.UTF8.GetBytes(key)), SecurityAlgorithms.HmacSha256)
        });
        async Task<HttpStatusCode> Get(string token)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, "/time");
            if (token != null) request.Headers.Authorization = new("Bearer", token);
            return (await client.SendAsync(request)).StatusCode;
        }

        // No token, a token signed with a different key, or an expired one is not authenticated
        // (401). A valid token without the claim is authenticated but fails the policy (403).
        Assert.Equal(HttpStatusCode.Unauthorized, await Get(null));
        Assert.Equal(HttpStatusCode.OK, await Get(Token(settings.GUID)));
        Assert.Equal(HttpStatusCode.Unauthorized, await Get(Token(Guid.NewGuid().ToString())));
        Assert.Equal(HttpStatusCode.Unauthorized, await Get(Token(settings.GUID, expiresInMinutes: -10)));
        Assert.Equal(HttpStatusCode.Forbidden, await Get(Token(settings.GUID, withClaim: false)));
    }

    [Fact]
    public void WithNoKeyEveryKeyCallAnswersFalseAndPasswordsStillRoundTrip()
    {
        var dongle = new ServiceCollection().AddDongle();
        string guid = null, claim = null;
        // Starts at 7 rather than 0, so the later check proves that ReadMaxUsers writes 0 even
        // when it fails.
        var count = 7;

        Assert.False(DongleService.DogEnable);
        Assert.False(dongle.CheckKey());
        Assert.False(dongle.CheckSuperAdmin());
        Assert.False(dongle.GetGUID(ref guid));
        Assert.False(dongle.GetGUID(ref guid, true));
        Assert.False(dongle.ReadCLAIM(ref claim));
        Assert.False(dongle.ReadMaxUsers(ref count));
        Assert.Equal(0, count);

        var password = "secret";
        // Encrypt succeeds without a key. Decrypt is reached through a cast to DongleService,
        // because the value returned by AddDongle is not typed as DongleService.
        Assert.True(dongle.Encrypt(ref password));
        Assert.NotEqual("secret", password);
        Assert.True(((DongleService)dongle).Decrypt(ref password));
        Assert.Equal("secret", password);
    }
}
