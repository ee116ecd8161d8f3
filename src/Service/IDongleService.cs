/*
 * Lists the dongle operations the server uses. All but SetDogEnable return a bool for success, and
 * reads hand their results back through ref parameters.
 */
namespace Swan.IPCAS.Server.Core.Service
{
    public interface IDongleService
    {
        bool ReadMaxUsers(ref int count);
        bool CheckKey();
        bool CheckSuperAdmin();
        bool ReadCLAIM(ref string claim);
        bool GetGUID(ref string guidString, bool IsInit = false);
        bool Encrypt(ref string adminPassword);
        void SetDogEnable();
    }
}
