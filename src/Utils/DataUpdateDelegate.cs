/*
 * Routes command status updates to one static callback, fanning a batch of protobuf messages out
 * as one call per message, in order, all tagged with the same ReplyType; nothing happens while no
 * callback is set.
 */
using System;
using Google.Protobuf;
using Swan.IPCAS.Protobuf;

namespace Swan.IPCAS.Server.Core.Utils;

public class DataUpdateDelegate
{
    /// <summary>
    /// 更新指令执行状态：区分不同ReplyType
    /// </summary>
    public static Action<ReplyType, IMessage> UpdateStatus = null;

    public static void InvokeStatus(ReplyType replyType, params IMessage[] messages)
    {
        if (UpdateStatus == null) return;

        foreach (var item in messages)
        {
            UpdateStatus?.Invoke(replyType, item);
        }
    }
}
