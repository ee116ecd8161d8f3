/*
 * Exercises the static helpers one by one: the interval checker, the memory cache, JSON files and
 * strings, password encoders, the string encrypter, property copying and the status-update
 * delegate. Each test uses fresh keys or values, so cached or timed state from other tests cannot
 * interfere.
 */
using Furion;
using Google.Protobuf;
using Google.Protobuf.WellKnownTypes;
using Microsoft.Extensions.DependencyInjection;
using Swan.IPCAS.Protobuf;
using Swan.IPCAS.Server.Core.Extensions;
using Swan.IPCAS.Server.Core.Objects;
using Swan.IPCAS.Server.Core.Utils;
using Xunit;

namespace Swan.IPCAS.Server.Core.Tests;

public class HelperTests
{
    /// <summary>
    /// Has the same IP and Port properties as ConnectInfo plus an extra one, which shows that
    /// copying works across types and leaves unmatched properties alone.
    /// </summary>
    private class Target
    {
        public string IP { get; set; }
        public int Port { get; set; }
        public string Extra { get; set; }
    }

    [Fact]
    public void TimeOverCheckerIsOverFirstThenOnlyAfterTheInterval()
    {
        var key = Guid.NewGuid().ToString();
        var interval = TimeSpan.FromMilliseconds(100);

        // The first call for a new key reports over. A second call within 100 ms does not, and
        // after sleeping 150 ms, which is longer than the interval, it reports over again.
        Assert.True(TimeOverChecker.IsOver(interval, key));
        Assert.False(TimeOverChecker.IsOver(interval, key));
        Thread.Sleep(150);
        Assert.True(TimeOverChecker.IsOver(interval, key));
    }

    [Fact]
    public void MemoryHandlerServesTheCachedValueForItsTime()
    {
        // Gives App.RootServices a provider holding a memory cache before MemoryHandler is used.
        App.RootServices = new ServiceCollection().AddMemoryCache().BuildServiceProvider();
        var key = Guid.NewGuid().ToString();
        var calls = 0;
        // The factory counts its own runs, so the returned number shows whether the value came
        // from the cache or was computed anew. Each entry lives 200 ms.
        int Find() => MemoryHandler.FindInMemory(() => ++calls, key, TimeSpan.FromMilliseconds(200));

        Assert.Equal(1, Find());
        Assert.Equal(1, Find());
        // After 300 ms the 200 ms entry has expired, so the factory runs a second time and returns
        // 2.
        Thread.Sleep(300);
        Assert.Equal(2, Find());

        // A value stored with Set is returned as it is, and the factory returning -1 is not
        // called.
        MemoryHandler.Set(42, key);
        Assert.Equal(42, MemoryHandler.FindInMemory(() => -1, key));
    }

    [Fact]
    public void JsonHandlerRoundTripsFilesAndStrings()
    {
        var info = new ConnectInfo { Database = DatabaseType.Sqlite, Port = 5 };

        Assert.True(JsonHandler.ToJsonFile(info, "json-handler-test.json"));
        Assert.True(File.Exists(Path.Combine(AppContext.BaseDirectory, "json-handler-test.json")));
        Assert.Equal(5, JsonHandler.FromJsonFile<ConnectInfo>("json-handler-test.json").Port);
        Assert.Equal(DatabaseType.Sqlite, JsonHandler.FromJson<ConnectInfo>(JsonHandler.ToJsonString(info)).Database);
        // A null object serializes to an empty string, and text that is not JSON deserializes to
        // null rather than throwing.
        Assert.Equal("", JsonHandler.ToJsonString(null));
        Assert.Null(JsonHandler.FromJson<ConnectInfo>("not json"));
        var members = JsonHandler.JsonToDictionary("{\"a\":1,\"b\":\"x\"}");
        // JSON integers come back in the dictionary as long, not int.
        Assert.Equal((1L, "x"), ((long)members["a"], (string)members["b"]));
    }

    [Fact]
    public void PasswordEncoderRoundTripsAndRefusesEmptyText()
    {
        // Non-ASCII text round-trips, and null passes through both ways, but AesEncrypt rejects an
        // empty string with ArgumentNullException.
        Assert.Equal("pässword", PasswordEncoder.Decode(PasswordEncoder.Encode("pässword")));
        Assert.Null(PasswordEncoder.Encode(null));
        Assert.Null(PasswordEncoder.Decode(null));
        Assert.Equal("secret", PasswordEncoder.AesDecrypt(PasswordEncoder.AesEncrypt("secret")));
        Assert.Throws<ArgumentNullException>(() => PasswordEncoder.AesEncrypt(""));
    }

    [Fact]
    public void CustomEncrypterRoundTripsAndLeavesOtherTextAsItIs()
    {
        var cipher = "x".Encrypt();

        Assert.NotEqual("x", cipher);
        Assert.Equal("x", cipher.Decrypt());
        // Decrypting text that was never encrypted returns it unchanged.
        Assert.Equal("not a cipher", "not a cipher".Decrypt());
    }

    [Fact]
    public void BeanCopyHelperCopiesSameNamedPropertiesAndUpdatesOnlyChangedValues()
    {
        var source = new ConnectInfo { IP = "host", Port = 1 };

        var copy = BeanCopyHelper.Copy<ConnectInfo, Target>(source);
        Assert.Equal(("host", 1), (copy.IP, copy.Port));
        var existing = new Target { Extra = "keep" };
        // The ref overload fills the existing object in place, so Extra keeps its value.
        BeanCopyHelper.Copy(source, ref existing);
        Assert.Equal(("host", 1, "keep"), (existing.IP, existing.Port, existing.Extra));

        var target = new ConnectInfo { IP = "old", UserName = "user" };
        // Returns true when a value changed. The source's null UserName does not overwrite "user",
        // and repeating the same update returns false because nothing changes.
        Assert.True(BeanCopyHelper.PropertiesUpdate(new ConnectInfo { IP = "new" }, ref target));
        Assert.Equal(("new", "user"), (target.IP, target.UserName));
        Assert.False(BeanCopyHelper.PropertiesUpdate(new ConnectInfo { IP = "new" }, ref target));
    }

    [Fact]
    public void DataUpdateDelegateHandsEachMessageOnWithItsReplyType()
    {
        var first = new StringValue { Value = "a" };
        var second = new StringValue { Value = "b" };
        var received = new List<(ReplyType, IMessage)>();

        // Invoking with no handler set must not throw, and that first call is not recorded
        // afterwards.
        DataUpdateDelegate.UpdateStatus = null;
        DataUpdateDelegate.InvokeStatus(ReplyType.Unspecified, first);
        DataUpdateDelegate.UpdateStatus = (type, message) => received.Add((type, message));
        // Each message passed in one call reaches the handler separately and in order, each with
        // the same reply type.
        DataUpdateDelegate.InvokeStatus(ReplyType.Unspecified, first, second);

        Assert.Equal(new (ReplyType, IMessage)[] { (ReplyType.Unspecified, first), (ReplyType.Unspecified, second) }, received);
    }
}
