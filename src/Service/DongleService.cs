/*
 * Wraps the SuperDog dongle API. Each file read or write logs in with the vendor code, opens a
 * numbered data file on the dongle, logs out and reports success as a bool. Three file ids hold
 * the signing GUID, the claim string and a one-byte user limit. SetDogEnable sets the static
 * DogEnable flag after a successful login check, and AuthExtensions reads that flag to choose
 * between dongle and configuration. The dog and status fields are instance state, so
 * CheckSuperAdmin temporarily replaces dog.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Primitives;
using Swan.IPCAS.Server.Core.Utils;
using SuperDog;

namespace Swan.IPCAS.Server.Core.Service;

/// <summary>
/// .NET 封装的加密锁接口
/// 此类中所有函数均返回true值以指示操作成功。
/// </summary>
public class DongleService : IDongleService
{
    /// <summary>
    /// 产品特征
    /// </summary>
    private static readonly int DEFAULT_FEATURE = 50912; //产品特征
    private static readonly int SUPER_ADMIN = 50913; //管理员身份

    /// <summary>
    /// Static, so it is shared by all instances; it is set to true only when a SetDogEnable call
    /// sees a successful login.
    /// </summary>
    public static bool DogEnable { get; set; } = false;
    private static readonly byte[] byteVendorCode = new byte[] { 0x00 }; //VENDOR_CODE_PLACEHOLDER

    private readonly string strVendorCode;    //软件厂商密钥


    private Dog dog;    //加密锁
    private DogStatus status;    //加密锁状态
    private static readonly int GUID_ID = 1002;
    private static readonly int CLAIM_ID = 1003;
    private static readonly int MAXUSERS_ID = 1004;

    public DongleService()
    {

        dog = new Dog(new DogFeature(DEFAULT_FEATURE));
        //将byte型数组转换为String
        this.strVendorCode = Convert.ToBase64String(byteVendorCode);

    }
    public void SetDogEnable()
    {
        if (this.CheckKey())
        {
            DongleService.DogEnable = true;
        }
    }
    /// <summary>
    /// 登录加密锁
    /// </summary>
    /// <returns></returns>
    private bool Login()
    {
        status = dog.Login(strVendorCode);

        return status == DogStatus.StatusOk;
    }


    /// <summary>
    /// Swaps in a dog for the admin feature, runs CheckKey and restores the default feature, so the
    /// result reflects only the admin feature.
    /// </summary>
    public bool CheckSuperAdmin()
    {
        dog = new Dog(new DogFeature(SUPER_ADMIN));
        var flag = this.CheckKey();
        dog = new Dog(new DogFeature(DEFAULT_FEATURE));
        return flag;
    }
    /// <summary>
    /// 查询指定特征的授权
    /// </summary>
    /// <returns></returns>
    public bool CheckKey()
    {
        // Logout runs whether or not the login succeeded.
        bool bResult = false;

        if (Login() == true)
            bResult = true;
        else
            bResult = false;
        dog.Logout();
        return bResult;
    }
    /// <summary>
    /// 加密
    /// </summary>
    /// <param name="sourceString"></param>
    /// <returns></returns>
    public bool Encrypt(ref string sourceString)
    {
        // On a null result from PasswordEncoder, the method returns false and sourceString is left
        // unchanged.
        var str = PasswordEncoder.Encode(sourceString);
        if (str == null) return false;
        sourceString = str;
        return true;
    }
    /// <summary>
    /// 解密
    /// </summary>
    /// <param name="encryptedString"></param>
    /// <returns></returns>
    public bool Decrypt(ref string encryptedString)
    {
        // On a null result, the method returns false and encryptedString keeps its original value.
        var str = PasswordEncoder.Decode(encryptedString);
        if (str == null) return false;
        encryptedString = str;
        return true;
    }

    /// <summary>
    /// 从加密钥中读取字符串。
    /// </summary>
    /// <returns></returns>
    private bool ReadString(int fileId, ref string targetString)
    {
        // Each file access needs its own login, and logout follows whatever the read returns.
        if (!Login()) return false;
        bool bResult = false;
        DogFile dogFile = new DogFile(fileId, dog);
        status = dogFile.Read(ref targetString);
        bResult = (status == DogStatus.StatusOk);
        this.dog.Logout();
        return bResult;
    }

    /// <summary>
    /// 将字符串写入加密钥。
    /// </summary>
    /// <returns></returns>
    private bool WriteString(int fileId, String sourceString)
    {
        if (!Login()) return false;
        bool bResult = false;

        DogFile dogFile = new DogFile(fileId, dog);
        status = dogFile.Write(sourceString);
        bResult = (status == DogStatus.StatusOk);
        dog.Logout();
        return bResult;
    }

    private bool ReadBytes(byte[] buffer, int index, int count, int fileId)
    {
        if (!Login()) return false;
        bool bResult = false;

        DogFile dogFile = new DogFile(fileId, dog);
        status = dogFile.Read(buffer, index, count);
        bResult = (status == DogStatus.StatusOk);
        this.dog.Logout();
        return bResult;
    }

    public bool ReadCLAIM(ref string Claim)
    {
        // The claim is always read as exactly 10 bytes and decoded as UTF-8, so every one of those
        // bytes ends up in the string.
        byte[] byteArray = new byte[10];
        var flag = this.ReadBytes(byteArray, 0, 10, CLAIM_ID);
        if (flag) Claim = System.Text.Encoding.UTF8.GetString(byteArray);
        return flag;
    }

    public bool GetGUID(ref string GUID, bool isInit = false)
    {
        // With isInit, a new GUID is created and handed back through GUID even if writing it to
        // the dongle fails; the return value reports only the write.
        if (isInit)
        {
            Guid guid = Guid.NewGuid();
            GUID = guid.ToString();
            return this.WriteString(GUID_ID, guid.ToString());
        }
        else
        {
            return this.ReadString(GUID_ID, ref GUID);
        }
    }

    public bool ReadMaxUsers(ref int count)
    {
        byte[] byteArray = new byte[1];
        var flag = this.ReadBytes(byteArray, 0, 1, MAXUSERS_ID);
        // count takes the single byte, giving a limit from 0 to 255, and it is assigned even when
        // the read fails.
        count = byteArray[0];
        dog.Logout();
        return flag;
    }
}
