/*
 * Wraps Newtonsoft.Json for reading and writing JSON files under the application base directory
 * and for string conversions. File paths are joined to basePath by plain concatenation, so callers
 * pass paths relative to it. Parse helpers swallow errors and return a default, while failures
 * opening a file still reach the caller.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Swan.IPCAS.Server.Core.Utils;

public static class JsonHandler
{
    public static readonly string basePath = AppDomain.CurrentDomain.BaseDirectory;

    public static T FromJsonFile<T>(string path)
    {
        string filePath = (basePath + path);
        // Replace makes deserialization overwrite collections created by a constructor rather than
        // append to them; unknown JSON members are ignored.
        var ser = new JsonSerializer()
        {
            NullValueHandling = NullValueHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        // Opened outside the try, so a missing file throws FileNotFoundException to the caller;
        // only parse errors return default.
        using var sr = new StreamReader(filePath);
        using var jsonTextReader = new JsonTextReader(sr);
        try
        {
            return (T)ser.Deserialize(jsonTextReader, typeof(T));
        }
        catch
        {
            return default;
        }
    }

    public static bool ToJsonFile(object value, string path)
    {
        string filePath = (basePath + path);
        // value must be non-null; GetType throws before the file is touched.
        var type = value.GetType();
        var ser = new JsonSerializer()
        {
            NullValueHandling = NullValueHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        // Creating the writer truncates an existing file, so a serialization failure leaves it
        // empty or partial while returning false.
        using var sw = new StreamWriter(filePath);
        using var jt = new JsonTextWriter(sw);
        try
        {
            jt.Formatting = Formatting.None;
            jt.QuoteChar = '\"';
            ser.Serialize(jt, value);
        }
        catch
        {
            return false;
        }

        return true;
    }

    public static Dictionary<string, object> JsonToDictionary(string json)
    {
        var dictionary = new Dictionary<string, object>();
        try
        {
            // On invalid JSON the empty dictionary created above is returned and the message goes
            // to debug output.
            dictionary = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
        }
        catch (Exception exp)
        {
            Debug.WriteLine(exp.Message);
        }

        return dictionary;
    }

    /// <summary>
    /// 将值转为json字符串
    /// </summary>
    /// <param name="value">任意值</param>
    /// <returns></returns>
    public static string ToJsonString(object value)
    {
        if (value == null)
        {
            // Null becomes an empty string rather than the JSON text null.
            return "";
        }

        return JsonConvert.SerializeObject(value);
    }

    public static T FromJson<T>(string input)
    {
        try
        {
            // Null input makes JsonConvert throw, which the catch turns into default(T) like any
            // parse error.
            return JsonConvert.DeserializeObject<T>(input);
        }
        catch
        {
            return default;
        }
    }
}
