/*
 * Describes one network address as text, as raw bytes and with a description; ToString joins
 * description and address with a semicolon.
 */
namespace Swan.IPCAS.Server.Core.Objects
{
    public class NetworkInfo
    {
        public string IpAddress { get; set; }

        public string Description { get; set; }

        public byte[] IpAdressByte { get; set; }

        public override string ToString()
        {
            return this.Description + ";" + this.IpAddress;
        }
    }
}
