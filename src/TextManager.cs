using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The UI texts of one language, from the text asset Json/textData: an object per language code
/// (KO, EN) mapping each TextList name to its text. Languages without texts read the English.
/// </summary>
public class TextManager : MonoSingleton<TextManager>
{
    private const string TEXT_DATA_PATH = "Json/textData";
    private const string FALLBACK_LANGUAGE = "EN";

    private Dictionary<TextList, string> _textList = null;

    public void ReadTextData(Consts.LANGUAGE language)
    {
        JsonData data = JsonMapper.ToObject(Resources.Load<TextAsset>(TEXT_DATA_PATH).text);

        string code = language.ToString();
        JsonData texts = data.ContainsKey(code) ? data[code] : data[FALLBACK_LANGUAGE];

        _textList = new Dictionary<TextList, string>();
        foreach (TextList key in System.Enum.GetValues(typeof(TextList)))
        {
            _textList[key] = (string)texts[key.ToString()];
        }
    }

    public string GetText(TextList key)
    {
        // Before LocalizationText.InitText the texts of the current language are read here.
        if (_textList == null)
        {
            ReadTextData(MonoSingleton<MainManager>.Instance.language);
        }
        return _textList[key];
    }
}
