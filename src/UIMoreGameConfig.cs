/*
 * Lazily loads the cross-promotion game list from a JSON config whose path is chosen by the store
 * channel in CurrentConfig. It keeps that list, so every later read returns the same instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMoreGameConfig : Singleton<UIMoreGameConfig> {

    public enum Config
    {
        Oppo,
        Vivo,
        XiaoMi
    }

    public Config CurrentConfig;

    string _configPath = "";
    private List<SpreadUINode> _spreadUIList;

    public List<SpreadUINode> SpreadUIList
    {
        get
        {
            // The list is built only on the first read, so CurrentConfig must be set before then,
            // and later changes are ignored; any unlisted value falls back to the first channel's
            // path.
            if (_spreadUIList == null)
            {
                switch (CurrentConfig)
                {
                    case Config.Oppo:
                        _configPath = "Config/Oppo/SpreadUIConfig";
                        break;
                    case Config.Vivo:
                        _configPath = "Config/Vivo/SpreadUIConfig";
                        break;
                    case Config.XiaoMi:
                        _configPath = "Config/XiaoMi/SpreadUIConfig";
                        break;
                    default:
                        _configPath = "Config/Oppo/SpreadUIConfig";
                        break;
                }
                _spreadUIList = new List<SpreadUINode>();
                SpreadUIData spreadUIData = ConfigManagerByJson.AnalysisJson<SpreadUIData>(_configPath);
                _spreadUIList = spreadUIData.SpreadUIList;
            }
            return _spreadUIList;
        }
    }
}
