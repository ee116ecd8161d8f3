/*
 * Exposes fixed configuration keys from the injected IConfiguration as string properties, each
 * walking a two-level section path on every access instead of caching. Ports come back as raw
 * strings for callers to parse, and a missing key yields null.
 */
using Microsoft.Extensions.Configuration;

namespace Swan.IPCAS.Server.Core.Utils;

public class ConfigurantionHandler
{
    private IConfiguration Configuration;
    public ConfigurantionHandler(IConfiguration Configuration)
    {
        this.Configuration = Configuration;
    }
    /// <summary>
    /// Two GetSection calls read the same value as the single key "Authorization:GUID".
    /// </summary>
    public string GUID => Configuration.GetSection("Authorization").GetSection("GUID").Value;
    public string claim => Configuration.GetSection("Authorization").GetSection("claim").Value;

    public string ConnectionString1 => Configuration.GetSection("ConnectionStrings").GetSection("conn1").Value;
    public string ConnectionString2 => Configuration.GetSection("ConnectionStrings").GetSection("conn2").Value;

    public string MulticastAddress => Configuration.GetSection("IPAddress").GetSection("MulticastAddress").Value;
    public string CommandSendPort => Configuration.GetSection("Port").GetSection("CommandSend").Value;
    public string CommandRecivePort => Configuration.GetSection("Port").GetSection("CommandRecive").Value;
    public string CommandMulticastPort => Configuration.GetSection("Port").GetSection("CommandMulticast").Value;
    public string CommandServerEnumPort => Configuration.GetSection("Port").GetSection("CommandServerEnum").Value;
    public string GrpcPort => Configuration.GetSection("Port").GetSection("GrpcPort").Value;
}
