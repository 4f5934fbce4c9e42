/*
 * Loads one language's id-to-text table from an XML resource into a dictionary, chooses matching
 * fonts, and applies the text to UILabels while handling the {E} and {B} markers inside strings.
 * It is a singleton that survives scene loads. LoadText must run first: until then, lookups find
 * nothing, so GetScript returns an empty string and labels stay unchanged. The language index
 * chosen there decides the file name, the regular and bold fonts, and which labels get bold
 * treatment.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using ArabicSupport;

public class LocalizationManager : MonoBehaviour 
{
	private static LocalizationManager _sharedInstance;

	/// <summary>
	/// Keyed by XML element name. It is filled only by LoadTextCoroutine and never cleared here.
	/// </summary>
	private Dictionary<string, string> _scriptDictionary = new Dictionary<string, string>();
	private int _localIndex;
	private Font _currentLanguageFont;
	private Font _currentLanguageFontBold;
	/// <summary>
	/// Loaded for every language, used for strings marked {E}, and returned by GetEnglishFont.
	/// </summary>
	private Font _flatItFont;

	private List<string> _stageNameList = new List<string>();

	/// <summary>
	/// Invoked with null once the table is filled.
	/// </summary>
	private event EventHandler _loadCompleteEventHandler;

	// singleton 체제 구현 - s
	public static LocalizationManager GetSharedInstance()
	{
		return _sharedInstance;
	}
	// singleton 체제 구현 - e

	void Awake()
	{
		DontDestroyOnLoad(this.gameObject);	// 씬 전환시에 파괴 금지

		_sharedInstance = GetComponent<LocalizationManager>();
	}

	/// <summary>
	/// 로컬라이징 스크립트 로드
	/// </summary>
	public void LoadText(int localCode, EventHandler hdr)
	{
		_loadCompleteEventHandler = hdr;
		// Runs synchronously despite the name, so hdr has already been called by the time LoadText
		// returns.
		LoadTextCoroutine(localCode);
	}

	private void LoadTextCoroutine(int localCode)
	{
		string langCode = string.Empty;
		
		// The index is stored before LoadLocalFont, which reads it. An unknown index still loads
		// the English file but keeps its own value, so LoadLocalFont falls back to the built-in
		// Arial font.
		_localIndex = localCode;
		LoadLocalFont();
		
		switch (localCode)
		{
		case 0:
			langCode = "eng";
			break;
		case 1:
			langCode = "kor";
			break;
		case 2:
			langCode = "jpn";
			break;
		case 3:
			langCode = "chn_sc";
			break;
		case 4:
			langCode = "chn_tc";
			break;
		case 5:
			langCode = "rus";
			break;
		case 6:
			langCode = "geu";
			break;
		case 7:
			langCode = "esp";
			break;
		case 8:
			langCode = "fra";
			break;
		case 9:
			langCode = "ita";
			break;
		case 10:
			langCode = "tur";
			break;
		case 11:
			langCode = "prt";
			break;
		case 12:
			langCode = "nld";
			break;
		case 13:
			langCode = "tha";
			break;
		case 14:
			langCode = "are";
			break;
		case 15:
			langCode = "vnm";
			break;
		case 16:
			langCode = "idn";
			break;
		case 17:
			langCode = "mys";
			break;
		default:
			langCode = "eng";
			break;
		}

		// Resources.Load returns null for a missing asset, and reading text.text then throws. The
		// XML needs a localtext element under a text root, and the names of its child elements are
		// the ids.
		TextAsset text = (TextAsset)Resources.Load("Localization/" + "local_" + langCode);
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(text.text);
		XmlNode localNode = xmlDoc.SelectSingleNode("text/localtext");

		// Dictionary.Add throws on a name already present, so element names must be unique within
		// a file and across every load made on this instance.
		foreach(XmlNode node in localNode.ChildNodes)
		{
			// 페이스북 포스팅 문구, 푸쉬 문구는 '아랍어픽서'사용 하지 않음 - s
			if(_localIndex == 14)				// 아랍어 인덱스
			{
				// For index 14, every string goes through ArabicFixer except FACEBOOK_POSTING and
				// names containing PUSH_, which are stored as written.
				if(node.LocalName == "FACEBOOK_POSTING"
				   || node.LocalName.Contains("PUSH_") == true)
				{
					_scriptDictionary.Add(node.LocalName, node.InnerText);
				}
				else
				{
					_scriptDictionary.Add(node.LocalName, ArabicFixer.Fix(node.InnerText, false, false));
				}
			}
			else
			{
				_scriptDictionary.Add(node.LocalName, node.InnerText);
			}
			// 페이스북 포스팅 문구, 푸쉬 문구는 '아랍어픽서'사용 하지 않음 - e
		}

		if (_loadCompleteEventHandler != null)
		{
			_loadCompleteEventHandler(null);
		}
	}

	public int GetLocalIndex()
	{
		return _localIndex;
	}

	public void LoadLocalFont()
	{
		// The {E} font is loaded whatever the language.
		_flatItFont = Resources.Load<UIFont>("Font/" + "FLAT-IT - DESIGNSYSTEMB-900R").dynamicFont;

		// Only indices 5, 13, 14 and 15 set a bold font, the same indices SetLabelLocalization
		// switches to it; for other indices the bold field keeps any earlier value. Indices 2 to 4
		// and unknown values use the built-in Arial.
		switch (_localIndex)
		{
			case 0:
				_currentLanguageFont = Resources.Load<UIFont>("Font/" + "FLAT-IT - DESIGNSYSTEMB-900R").dynamicFont;
				break;
			case 1:
				_currentLanguageFont = Resources.Load<UIFont>("Font/" + "NanumBarunGothic").dynamicFont;
				break;
			case 2:
				_currentLanguageFont = Resources.GetBuiltinResource<Font>("Arial.ttf");
				break;
			case 3:
				_currentLanguageFont = Resources.GetBuiltinResource<Font>("Arial.ttf");
				break;
			case 4:
				_currentLanguageFont = Resources.GetBuiltinResource<Font>("Arial.ttf");
				break;
			case 5:
				_currentLanguageFont = Resources.Load<UIFont>("Font/" + "NotoSans-Regular").dynamicFont;
				_currentLanguageFontBold = Resources.Load<UIFont>("Font/" + "NotoSans-Bold").dynamicFont;
				break;
			case 6:
				_currentLanguageFont = Resources.Load<UIFont>("Font/" + "FLAT-IT - DESIGNSYSTEMB-900R").dynamicFont;
				break;
			case 7:
				_currentLanguageFont = Resources.Load<UIFont>("Font/" + "FLAT-IT - DESIGNSYSTEMB-900R").dynamicFont;
				break;
			case 8:
				_currentLanguageFont = Resources.Load<UIFont>("Font/" + "FLAT-IT - DESIGNSYSTEMB-900R").dynamicFont;
				break;
			case 9:
				_currentLanguageFont = Resources.Load<UIFont>("Font/" + "FLAT-IT - DESIGNSYSTEMB-900R").dynamicFont;
				break;
			case 10:
				_currentLanguageFont = Resources.Load<UIFont>("Font/" + "FLAT-IT - DESIGNSYSTEMB-900R").dynamicFont;
				break;
			case 11:
				_currentLanguageFont = Resources.Load<UIFont>("Font/" + "FLAT-IT - DESIGNSYSTEMB-900R").dynamicFont;
				break;
			case 12:
				_currentLanguageFont = Resources.Load<UIFont>("Font/" + "FLAT-IT - DESIGNSYSTEMB-900R").dynamicFont;
				break;
			case 13:
				_currentLanguageFont = Resources.Load<UIFont>("Font/" + "NotoSansThai-Regular").dynamicFont;
				_currentLanguageFontBold = Resources.Load<UIFont>("Font/" + "NotoSansThai-Bold").dynamicFont;
				break;
			case 14:
				_currentLanguageFont = Resources.Load<UIFont>("Font/" + "DroidKufi-Regular").dynamicFont;
				_currentLanguageFontBold = Resources.Load<UIFont>("Font/" + "DroidKufi-Bold").dynamicFont;
				break;
			case 15:
				_currentLanguageFont = Resources.Load<UIFont>("Font/" + "NotoSans-Regular").dynamicFont;
				_currentLanguageFontBold = Resources.Load<UIFont>("Font/" + "NotoSans-Bold").dynamicFont;
				break;
			case 16:
				_currentLanguageFont = Resources.Load<UIFont>("Font/" + "FLAT-IT - DESIGNSYSTEMB-900R").dynamicFont;
				break;
			case 17:
				_currentLanguageFont = Resources.Load<UIFont>("Font/" + "FLAT-IT - DESIGNSYSTEMB-900R").dynamicFont;
				break;
			default:
				_currentLanguageFont = Resources.GetBuiltinResource<Font>("Arial.ttf");
				break;
		}
	}

	public Font GetEnglishFont()
	{
		return _flatItFont;
	}

	/// <summary>
	/// 스크립트 반환
	/// </summary>
	public string GetScript(string strId, bool isWithOutSymbol = false)
	{
		// A missing id is logged and returns an empty string. With isWithOutSymbol, the {E} and
		// {B} markers are stripped, but no font is applied here.
		if (!_scriptDictionary.ContainsKey(strId))
		{
			Debug.Log("ID does not exist. : " + strId);
			return string.Empty;
		}

		string script = _scriptDictionary[strId];
		if(isWithOutSymbol == true)
		{
			script = script.Replace("{E}", string.Empty);
			script = script.Replace("{B}", string.Empty);
		}

		return script;
	}

	public void SetLabelLocalization(string strId, ref UILabel label)
	{
		// A missing id leaves the label untouched.
		if (_scriptDictionary.ContainsKey(strId) == false)
		{
			Debug.Log(label);
			Debug.Log("ID does not exist. : " + strId);
			return;
		}
		
		label.text = _scriptDictionary[strId];

		// {E} is checked first: the marker is removed, the label switches to the {E} font, and the
		// {B} branch is not reached.
		if (label.text.Contains("{E}") == true)
		{
			label.text = label.text.Replace("{E}", string.Empty);
			label.trueTypeFont = _flatItFont;
		}
		else if (label.text.Contains("{B}") == true)
		{
			// For {B}, languages with a bold font file switch to it. Other languages except 2 and
			// 4 get a bold FontStyle, combined with italic if the label was already italic, while
			// 2 and 4 only lose the marker. This branch otherwise leaves the label's font as it
			// was.
			if (_localIndex == 5 || _localIndex == 13 || _localIndex == 14 || _localIndex == 15)
			{
				label.trueTypeFont = _currentLanguageFontBold;
			}
			else
			{
				if(_localIndex != 2 && _localIndex != 4)
				{
					label.fontStyle = (label.fontStyle == FontStyle.Italic) ? FontStyle.BoldAndItalic : FontStyle.Bold;
				}
			}

			label.text = label.text.Replace("{B}", string.Empty);
		}
		else
		{
			// Unmarked text gets the current language font.
			label.trueTypeFont = _currentLanguageFont;	
		}
	}

	public void SetLabelLocalizationFromScript(string strScript, ref UILabel label)
	{
		// Applies the same marker and font rules as SetLabelLocalization to a given string,
		// without the dictionary lookup.
		label.text = strScript;
		
		if (label.text.Contains("{E}") == true)
		{
			label.text = label.text.Replace("{E}", string.Empty);
			label.trueTypeFont = _flatItFont;
		}
		else if (label.text.Contains("{B}") == true)
		{
			if (_localIndex == 5 || _localIndex == 13 || _localIndex == 14 || _localIndex == 15)
			{
				label.trueTypeFont = _currentLanguageFontBold;
			}
			else
			{
				if(_localIndex != 2 && _localIndex != 4)
				{
					label.fontStyle = (label.fontStyle == FontStyle.Italic) ? FontStyle.BoldAndItalic : FontStyle.Bold;
				}
			}
			
			label.text = label.text.Replace("{B}", string.Empty);
		}
		else
		{
			label.trueTypeFont = _currentLanguageFont;	
		}
	}

	/// <summary>
	/// 바이크 이름 라벨 로컬라이징 설정
	/// </summary>
	public void SetBikeNameLocalization(int bikeIndex, int colorIndex, ref UILabel label)
	{
		string decalName = string.Empty;
		
		// Maps a bike index to its name id. Bike 4 also depends on colorIndex being 0 or 1; any
		// other index or colour leaves the label unchanged.
		switch (bikeIndex)
		{
			case 0:
				SetLabelLocalization("MAGNUM_0", ref label);
				break;
			case 1:
				SetLabelLocalization("GREEN_MONSTER_0", ref label);
				break;
			case 2:
				SetLabelLocalization("RED_SPIRIT_0", ref label);
				break;
			case 3:
				SetLabelLocalization("BLACK_STORM_0", ref label);
				break;
			case 4:
			{
				if (colorIndex == 0)
				{
					SetLabelLocalization("LIGHT_MAGIC_0", ref label);
				}
				else if(colorIndex == 1)
				{
					SetLabelLocalization("LIGHT_MAGIC_1", ref label);
				}

				break;
			}
			case 5:
				SetLabelLocalization("HOVER_STAR_0", ref label);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// 스테이지 라벨 로컬라이징 처리
	/// </summary>
	public void SetStageNameLabelLocalization(int stageIndex, ref UILabel label)
	{
		// Stage indices 0 to 6 map to ids; any other value leaves the label unchanged.
		switch (stageIndex)
		{
			case 0:
				SetLabelLocalization("WHEAT_FIELD", ref label);
				break;
			case 1:
				SetLabelLocalization("JUNGLE_FOREST", ref label);
				break;
			case 2:
				SetLabelLocalization("EXPRESS_RAILWAY", ref label);
				break;
			case 3:
				SetLabelLocalization("VOLCANO_TUNNEL", ref label);
				break;
			case 4:
				SetLabelLocalization("SNOW_STORM", ref label);
				break;
			case 5:
				SetLabelLocalization("HALLOWEEN_FESTIVAL", ref label);
				break;
			case 6:
				SetLabelLocalization("CHALLENGE_ROAD", ref label);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// 미션 라벨 로컬라이징 처리
	/// </summary>
	public void SetMissionNameLabelLocalization(int missionIndex, ref UILabel label)
	{
		// Mission indices share one id per pair, from 0-1 through 8-9, and 10 has its own; any
		// other value leaves the label unchanged.
		switch (missionIndex)
		{
			case 0:
			case 1:
				SetLabelLocalization("MISSION_JUMP", ref label);
				break;
			case 2:
			case 3:
				SetLabelLocalization("MISSION_BAG_OF_GOLD", ref label);
				break;
			case 4:
			case 5:
				SetLabelLocalization("MISSION_CURSED", ref label);
				break;
			case 6:
			case 7:
				SetLabelLocalization("MISSION_BOOST", ref label);
				break;
			case 8:
			case 9:
				SetLabelLocalization("MISSION_GOLD", ref label);
				break;
			case 10:
				SetLabelLocalization("MISSION_REVIVE", ref label);
				break;
			default:
				break;
		}
	}
}
