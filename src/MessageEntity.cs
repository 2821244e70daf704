/*
 * Message payload with a key and optional values; Value stays null when no extra arguments are
 * passed.
 */
using UnityEngine;

public class MessageEntity
{
    public string Key = null;
    public object[] Value = null;

    public MessageEntity(string key=null, params object[] obj)
    {
        Key = key;
        if (obj.Length > 0)
        {
            Value = obj;
        }

    }
}
