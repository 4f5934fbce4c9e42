/*
 * Holds lighting settings for seven themes, made available through a static accessor. Each theme
 * has a directional-light flag, a colour and an intensity, plus an ambient colour, a fog colour
 * and a fog density. Awake records the instance, so GetSharedInstance returns null until an object
 * carrying this component has woken.
 */
using UnityEngine;

public class ThemeLightController : MonoBehaviour {
	static ThemeLightController _sharedInstance;
	
	#region light information setting
	/// <summary>
	/// Each theme block repeats the same six fields in the same order. Nothing in this class reads
	/// or checks them: they are only exposed as data for other code.
	/// </summary>
	public bool _isWheatFieldThemeDirectionalLight;
	public Color _wheatFieldThemeDirectionalColor;
	public float _wheatFieldThemeDirectionalLightIntensity;
	public Color _wheatFieldThemeAmbientColor;
	public Color _wheatFieldThemeFogColor;
	public float _wheatFieldThemeFogDensity;
	
	public bool _isJungleThemeDirectionalLight;
	public Color _jungleThemeDirectionalColor;
	public float _jungleThemeDirectionalLightIntensity;
	public Color _jungleThemeAmbientColor;
	public Color _jungleThemeFogColor;
	public float _jungleThemeFogDensity;
	
	public bool _isRailroadThemeDirectionalLight;
	public Color _railroadThemeDirectionalColor;
	public float _railroadThemeDirectionalLightIntensity;
	public Color _railroadThemeAmbientColor;
	public Color _railroadThemeFogColor;
	public float _railroadThemeFogDensity;
	
	public bool _isLavaThemeDirectionalLight;
	public Color _lavaThemeDirectionalColor;
	public float _lavaThemeDirectionalLightIntensity;
	public Color _lavaThemeAmbientColor;
	public Color _lavaThemeFogColor;
	public float _lavaThemeFogDensity;
	
	public bool _isSnowvilleThemeDirectionalLight;
	public Color _snowVilleThemeDirectionalColor;
	public float _snowVilleThemeDirectionalLightIntensity;
	public Color _snowVilleThemeAmbientColor;
	public Color _snowVilleThemeFogColor;
	public float _snowVilleThemeFogDensity;
	
	public bool _isGraveyardThemeDirectionalLight;
	public Color _graveyardThemeDirectionalColor;
	public float _graveyardThemeDirectionalLightIntensity;
	public Color _graveyardThemeAmbientColor;
	public Color _graveyardThemeFogColor;
	public float _graveyardThemeFogDensity;
	
	public bool _isChallengeRoadThemeDirectionalLight;
	public Color _challengeRoadThemeDirectionalColor;
	public float _challengeRoadThemeDirectionalLightIntensity;
	public Color _challengeRoadThemeAmbientColor;
	public Color _challengeRoadThemeFogColor;
	public float _challengeThemeFogDensity;
	#endregion
	
	public static ThemeLightController GetSharedInstance() {
		return _sharedInstance;
	}
		
	/// <summary>
	/// If several objects carry this component, the one that wakes last takes the static slot and
	/// the earlier ones become unreachable through GetSharedInstance.
	/// </summary>
	void Awake() {
		_sharedInstance = gameObject.GetComponent<ThemeLightController>();
	}
}
