using UnityEngine;

public class GameScene : MonoBehaviour
{
    void Awake()
    {
    }

    void Start()
    {
        // Every WSNetworkManager result reaches this handler, so it filters by method name.
        WSNetworkManager.Instance.onReceiveNetResult += OnNetworkCallback;
    }
    void Update()
    {
        // Escape is ignored while mPauseGame is set. Opening the popup and pausing happen
        // together.
        if (Input.GetKeyDown(KeyCode.Escape) && WSGameManager.Instance.mPauseGame == false)
        {
            Dialog.popup_Exit(ExitGame);
            WSGameManager.Instance.PauseGame(true, false);
        }

    }


    void ExitGame(object param)
    {
        // The popup returns an int: 0 quits, and any other value resumes play.
        int retValue = (int)param;
        if (retValue == 0)
        {
            Application.Quit();
        }
        else
        {
            WSGameManager.Instance.PauseGame(false, true);
        }
    }

    /// <summary>
    /// There is one counter per request kind. Each is reset to 0 when that request succeeds.
    /// </summary>
    int mReqAmt_StartUserPlayStage = 0;     // 네트웍 요청량
    int mReqAmt_EndUserPlayStage = 0;
    int mReqAmt_EndUserPlay = 0;

    /// <summary>
    /// 네트웍 콜백
    /// </summary>
    /// <param name="method"></param>
    /// <param name="param"></param>
    /// <param name="err"></param>
    void OnNetworkCallback(string method, object param, eWSNETERROR err)
    {
        // 요청 결과가 True
        //
        if (eWSNETERROR.WSNE_NO == err)
        {
            // StartUserPlayStage 함수 명이랑 같으면
            //
            if ("StartUserPlayStage" == method)
            {
                // Only a reply with no error clears a counter. Method names not listed here leave
                // every counter unchanged.
                mReqAmt_StartUserPlayStage = 0;
            }
            
            // EndUserPlayStage 함수 명이랑 같으면
            //
            else if ("EndUserPlayStage" == method)
            {
                mReqAmt_EndUserPlayStage = 0;
            }
            
            // EndUserPlay 함수 명이랑 같으면
            //
            else if ("EndUserPlay" == method)
            {
                mReqAmt_EndUserPlay = 0;
            }
        }
        else
        {
            // 네트웍 에러나면
            //
            if (eWSNETERROR.WSNE_WWWERROR == err)
            {
                RetryRequest(method);
            }

            // 예외 에러나면
            //
            if (eWSNETERROR.WSNE_EXCEPTION == err)
            {
                RetryRequest(method);
            }
        }
    }

    /// <summary>
    /// A failed stage start or end is sent again, at most MaxRetry times in a row (WSGameManager's own
    /// callback has already told the player of the error and still waits for this answer).
    /// </summary>
    const int MaxRetry = 3;
    void RetryRequest(string method)
    {
        if ("StartUserPlayStage" == method && mReqAmt_StartUserPlayStage++ < MaxRetry)
        {
            OnRetryStartUserPlayStage();
        }
        else if ("EndUserPlayStage" == method && mReqAmt_EndUserPlayStage++ < MaxRetry)
        {
            OnRetryEndUserPlayStage();
        }
    }

    // 네트웍 재전송 다시 시도하기
    //
    void OnRetryStartUserPlayStage()
    {
        WSGameManager.Instance.RequestStartUserPlayStage();
    }

    void OnRetryEndUserPlayStage()
    {
        WSGameManager.Instance.RequestEndUserPlayStage();
    }

    void OnRetryEndUserPlay()
    {

    }

}
