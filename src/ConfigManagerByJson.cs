/*
 * Reads a Resources text asset and fills a new T from it with JsonUtility. An empty path returns
 * null. Any failure, including a missing asset, is replaced by a plain Exception carrying only a
 * fixed message.
 */
using UnityEngine;

/// 类  名：ConfigManagerByJson
///
/// 上级类：无
///
/// 作  用：用于加载并解析Json格式的数据
public static class ConfigManagerByJson
{
    public static T AnalysisJson<T>(string jsonPath) where T : class
    {
        if (string.IsNullOrEmpty(jsonPath))
        {
            Debug.LogWarning("jsonPath IsNullOrEmpty");
            return null;
        }

        T result = null;
        try
        {
            TextAsset tex= Resources.Load<TextAsset>(jsonPath);
            result = JsonUtility.FromJson<T>(tex.text);
        }
        catch
        {
            throw new System.Exception("JSon解析出错！ConfigManagerByJson/AnalysisJson");
        }

        return result;
    }
}
