/*
 * Loading screen that resets the time scale and animates a twelve-frame spinner. After a 0.2
 * second pause it starts loading ShopScene asynchronously, and the spinner keeps turning in Update
 * meanwhile.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;

public class MainLoadingSceneManager : MonoBehaviour
{

    private UISprite _loadingIndicatorSprite;
    private int _currFrame;
    private float _animTime = 0.08f;

    void Awake()
    {             
        // 앱 시작시, TimeScale을 원래대로 돌려놓는다.
        Time.timeScale = 1.0f;

        _loadingIndicatorSprite = GameObject.Find("UI Root/LoadingIndicatorSprite").GetComponent<UISprite>();
    }

    void Start()
    {
        StartCoroutine(LoadPlayScene());
    }

    void Update()
    {
        _loadingIndicatorSprite.spriteName = "loading_circle_" + _currFrame;
        _animTime -= Time.deltaTime;
        if(_animTime < 0.0f)
        {
            _animTime = 0.08f;

            _currFrame++;
            // Frames run from 0 to 11 and each is shown for 0.08 s, so one full turn takes about
            // 0.96 s.
            if(_currFrame > 11)
            {
                _currFrame = 0;
            }
        }
    }
 
    IEnumerator LoadPlayScene()
    {
        yield return new WaitForSeconds(0.2f);

        Application.LoadLevelAsync("ShopScene");        
    }
}
