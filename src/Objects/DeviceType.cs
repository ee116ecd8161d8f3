/*
 * Maps device model names to integer codes; each code is the numeric part of its field name.
 */
namespace Swan.IPCAS.Server.Core.Objects;

public class DeviceType
{
    public static int MCS1010 = 1010;
    public static int MCS1020 = 1020;
    public static int MCS1030 = 1030;
    public static int MCS1040 = 1040;
    public static int MCS1050 = 1050;
    public static int MCS1060 = 1060;
    public static int MCS1070 = 1070;
    public static int MCS1090 = 1090;
}
