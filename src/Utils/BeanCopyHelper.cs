/*
 * Copies values between objects of possibly different types by matching public property names
 * through reflection. For each public property of the output's runtime type, a same-named property
 * is looked up on the input's runtime type and its value copied; unmatched properties keep what
 * the output already held. Both Copy overloads overwrite unconditionally, while PropertiesUpdate
 * writes only non-null source values that differ from the target and reports whether anything
 * changed. A failing assignment, such as a type mismatch or a property without a setter, is
 * swallowed and that property is skipped.
 */
using System;
using System.Linq;

namespace Swan.IPCAS.Server.Core.Utils;

/// <summary>
/// 对象拷贝辅助类
/// </summary>
public static class BeanCopyHelper
{
    /// <summary>
    /// 拷贝对象，返回新的实例
    /// </summary>
    /// <param name="tIn">要拷贝的对象</param>
    /// <returns></returns>
    public static TOut Copy<TIn, TOut>(TIn tIn)
    {
        // A null input yields default(TOut), which is null for reference types, not an empty
        // instance.
        if (tIn == null) return default;

        // TOut needs a public parameterless constructor; otherwise CreateInstance throws, and that
        // is not caught here.
        var tOut = Activator.CreateInstance<TOut>();

        var propertiesOut = tOut.GetType().GetProperties();
        foreach (var itemOut in propertiesOut)
        {
            var itemIn = tIn.GetType().GetProperties().Where(i => i.Name == itemOut.Name).FirstOrDefault();
            if (itemIn != null)
            {
                try
                {
                    itemOut.SetValue(tOut, itemIn.GetValue(tIn));
                }
                catch
                {
                }
            }
        }

        return tOut;
    }

    /// <summary>
    /// 拷贝对象，修改原实例
    /// </summary>
    /// <param name="in">要拷贝的对象</param>
    /// <param name="out">被拷贝对象</param>
    public static void Copy<TIn, TOut>(TIn @in, ref TOut @out)
    {
        // A null @out is replaced by a new TOut, which reaches the caller through the ref
        // parameter; @in must not be null because its GetType is called for every property.
        if (@out == null) @out = Activator.CreateInstance<TOut>();
        var propertiesOut = @out.GetType().GetProperties();
        foreach (var itemOut in propertiesOut)
        {
            var itemIn = @in.GetType().GetProperties().Where(i => i.Name == itemOut.Name).FirstOrDefault();
            if (itemIn != null)
            {
                try
                {
                    itemOut.SetValue(@out, itemIn.GetValue(@in));
                }
                catch
                {
                }
            }
        }
    }


    /// <summary>
    /// 将src中不为空的字段赋值值dst
    /// </summary>
    /// <typeparam name="TIn"></typeparam>
    /// <typeparam name="TOut"></typeparam>
    /// <param name="src"></param>
    /// <param name="dst"></param>
    public static bool PropertiesUpdate<TIn, TOut>(TIn src, ref TOut dst)
    {
        if (src == null) return false;
        if (dst == null) dst = Activator.CreateInstance<TOut>();

        var flag = false;

        var propertiesOut = dst.GetType().GetProperties();
        foreach (var dstProperty in propertiesOut)
        {
            var srcProperty = src.GetType().GetProperties().Where(p => p.Name == dstProperty.Name).FirstOrDefault();
            if (srcProperty == null)
            {
                continue;
            }
            // These reads sit outside the try, so a getter that throws aborts the whole update
            // instead of skipping one property.
            var dstValue = dstProperty.GetValue(dst);
            var srcValue = srcProperty.GetValue(src);
            if (srcValue == null)
            {
                continue;
            }
            // Only values that differ by Equals are written, so flag is true only if some property
            // really changed; copying Name "A" onto a target whose Name is already "A" leaves it
            // false.
            if (srcProperty != null && (dstValue == null || !dstValue.Equals(srcValue)))
            {
                try
                {
                    dstProperty.SetValue(dst, srcProperty.GetValue(src));
                    flag = true;
                }
                catch
                {
                }
            }
        }

        return flag;
    }
}
