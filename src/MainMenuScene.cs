/*
 * Prepares the main menu when the scene starts: World and UserData are initialized, the menu
 * dialog opens with the selected room and pot names, loaded resources are unloaded, network
 * results are subscribed to, lobby music plays and the first-login help tip is shown. Later
 * network results refresh any open character-selection dialog. Escape opens an exit popup. The
 * review handlers store a "Review" flag in PlayerPrefs.
 */
using UnityEngine;


public class MainMenuScene : MonoBehaviour
{
    public enum eMode { MainMenu };

    public static eMode m_eStartMode = eMode.MainMenu;

    static MainMenuScene s_inst = null;

	// Use this for initialization
	void Start () 
    {
        // UserData is initialized before its fields are read by the lines below.
        World.Instance.Init();
        UserData.Instance.Init();

        if (UserData.Instance.mbGuestMode == true)
        {
        }

        Dialog.MainMenu(UserData.Instance.mSelectedRoomName, UserData.Instance.mSelectedPotName);
        WSResourceManager.Instance.UnloadAll();

        // Lets the witch-list and user-data results handled in OnNetworkCallback reach this scene.
        WSNetworkManager.Instance.onReceiveNetResult += OnNetworkCallback;

        if (false == WSNetworkManager.Instance.CompleteGetUserData && false == UserData.Instance.mbGuestMode)
        {

        }

        WSSoundManager.Instance.PlayBGM(WSConstantsTable.BGM_SND_LOBBY_COMMON, true);


        //첫로긴시 튜토리얼on
        Dialog.dlg_HelpTip(WSDlg_HelpTip.eWSHelpTipNo.HT_FIRST_LOGIN, false);
	}
    /// <summary>
    /// Runs only while no play witch exists. It takes the first entry of mWitchInfos, marks it
    /// purchased, gives it a level-1 witch record with IDs 1 and user 0, registers it, and adds it
    /// as the only play witch. The break stops the loop after that one entry. If mWitchInfos is
    /// empty, nothing is added.
    /// </summary>
    void SetGuestCharacter()
    {
        if (UserData.Instance.mPlayWitchInfos.Count == 0)
        {
            UserData.Instance.mPlayWitchInfos.Clear();
            foreach (WSCharacterInfo info in UserData.Instance.mWitchInfos.Values)
            {
                info.bPurchase = true;

                info.witchInfo = new GetUserItemWitchListByIDData();
                info.witchInfo.AttackLevel = 1;
                info.witchInfo.CharacterID = 1;
                info.witchInfo.HPLevel = 1;
                info.witchInfo.ID = 1;
                info.witchInfo.UserID = 0;
                UserData.Instance.AddWitchInfo(info.witchInfo);                            //추가
                UserData.Instance.mPlayWitchInfos.Add(new WSPlayWitchInfos(info, false));
                break;
            }
        }
    }

    void OnReview()
    {
        NativeManager.Instance.OpenReview();
        // The server's answer arrives in OnResultCheckUserConditionRewardForReview.
        WSNetworkManager.Instance.CheckUserConditionRewardForReview(OnResultCheckUserConditionRewardForReview);
    }

    void OnRejectReview()
    {
        // Sets the same flag that a successful review reward sets, and saves it at once.
        PlayerPrefs.SetInt("Review", 1);
        PlayerPrefs.Save();
    }

    void OnResultCheckUserConditionRewardForReview(string method, object param, eWSNETERROR err)
    {
        if (eWSNETERROR.WSNE_NO == err)
        {
            WSNetResultInfo info = param as WSNetResultInfo;
            
            // A result that is not a WSNetResultInfo is ignored.
            if (info == null)
                return;

            // Only ResultCode 0 saves the flag, shows string 89 for 1.5 seconds and refreshes the
            // user's points.
            if (info.ResultCode == 0)
            {
                PlayerPrefs.SetInt("Review", 1);
                PlayerPrefs.Save();

                Dialog.dlg_Popup(eMsgBoxType.OK,
                    DataManager.GetStringDescTable(89),
                    null, null, 1.5f);

                //추가 - 포인트 보유량 갱신
                WSNetworkManager.Instance.UpdateUserInfosFromServer(true, false, false, false, false, false, null);
            }
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Dialog.popup_Exit(ExitGame);
        }
    }

    void ExitGame(object param)
    {
        // The exit popup passes an int: 0 quits, and any other value leaves the menu as it is.
        int retValue = (int)param;
        if (retValue == 0)
        {
            Application.Quit();
        }
    }

    void OnNetworkCallback(string method, object param, eWSNETERROR err)
    {
        if (eWSNETERROR.WSNE_NO == err)
        {
            // Both results are handled the same way: the character dialog under the ETC root, if
            // present, reloads its info, then the wait dialog closes.
            if ("GetUserItemWitchListByID" == method)
            {
                GameObject etcRoot = Dialog.GetETCObjectRoot(); //추가 -
                WSDlg_SelectCharacter dlg = etcRoot.GetComponentInChildren<WSDlg_SelectCharacter>();

                if (dlg)
                {
                    dlg.ResetCharacterInfo();
                }

                Dialog.dlg_Wait(false);
            }
            else if ("CompleteGetUserData" == method)
            {
                GameObject etcRoot = Dialog.GetETCObjectRoot();
                WSDlg_SelectCharacter dlg = etcRoot.GetComponentInChildren<WSDlg_SelectCharacter>();

                if (dlg)
                {
                    dlg.ResetCharacterInfo();
                }

                Dialog.dlg_Wait(false);
            }
        }
    }
}
