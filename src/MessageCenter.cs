/*
 * Static string-keyed event bus: each key holds a multicast delegate, and DispatchMessage calls
 * every handler for that key synchronously, in the order they were added.
 */
using System.Collections.Generic;
using UnityEngine;

public class MessageCenter:MonoBehaviour {
    public delegate void DelMessageDelivery(MessageEntity msgEntity);
    private static Dictionary<string, DelMessageDelivery>  _dicMessage = new Dictionary<string, DelMessageDelivery>();

    public static void AddMsgListener(string messageType, DelMessageDelivery handler)
    {
        if(!_dicMessage.ContainsKey(messageType))
        {
            // A null placeholder is stored first so that += can combine onto it.
            _dicMessage.Add(messageType,null);
        }
        // Adding the same handler twice makes it run twice per dispatch.
        _dicMessage[messageType] += handler;
    }

    public static void RemoveMsgListener(string messageType, DelMessageDelivery handler) 
    {
        if (_dicMessage.ContainsKey(messageType))
        {
            // Removing the last handler leaves the key holding a null delegate, which
            // DispatchMessage skips.
            _dicMessage[messageType] -= handler;
        }
    }

    public static void ClearMsgListener()
    {
        if(_dicMessage != null) _dicMessage.Clear();
    }

    public static void DispatchMessage(string messageType, MessageEntity msgEntity = null)
    {
        // Null or empty keys are ignored, as are keys that no handler has been registered for.
        if (string.IsNullOrEmpty(messageType)) return;
        DelMessageDelivery msgDelivery;
        if (_dicMessage.TryGetValue(messageType, out msgDelivery))
        {
            if (msgDelivery != null)
            {
                msgDelivery(msgEntity);
            }
        }
    }
}
