/*
 * Bridges Unity to a static Android Java class for coin purchases and for account, version and
 * registration queries, and passes completed purchases on to the game server. A purchase result
 * string enters through ResultBuyItem and is turned into a comma-separated order record.
 * PurchaseOK splits that record, sends a wallet entry to the server, and keeps the item code under
 * the order ID in listPurchasing. When the server confirms the entry, OnResultRecordWallet looks
 * the order up and requests the matching buy. OnResultDoUserBuy then refreshes user data and shows
 * a popup. The Instance property finds or creates the single component these calls run on.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NativeManager : MonoBehaviour {
	/// <summary>
	/// Per-character unlock flags, set to true only by CharacterPurchaseState from matching cash
	/// item IDs.
	/// </summary>
	public bool character2State = false;
	public bool character3State = false;
	public bool character4State = false;
	public bool character5State = false;
	
	/// <summary>
	/// Set to true by PurchaseResult; nothing in this class sets them back to false.
	/// </summary>
	public bool purchaseOk = false;
	public bool purchaseCancle = false;
	
	private bool tokenSent;
	public bool keyPress = false;
	
	
	public AndroidJavaObject activity;
	/// <summary>
	/// Created along with the component; each native call below goes through CallStatic on this
	/// class, which invokes a static Java method by name.
	/// </summary>
	public AndroidJavaClass main = new AndroidJavaClass("com.DaldeLor.WitchSkyEn.MainActivity");
	public string androidLog   = "No Log";
	public string fps          = "No fps";
	public string purchaseOkItemID = string.Empty;
	public string purchaseCancleItemID = string.Empty;

	static private NativeManager _instance;
	
	string strLog = "Unity3D iOS In App Purchase "; 
	/// <summary>
	/// ResultBuyItem builds the item ID from this value, so with "1" every successful result
	/// becomes coin01.
	/// </summary>
	string nPayment = "1";
	string ItemID = string.Empty;
	
	/// <summary>
	/// Purchases waiting for server confirmation, mapping order ID (field 0 of the order record) to
	/// item code (field 3). PurchaseOK fills it and OnResultRecordWallet removes entries.
	/// </summary>
	private Dictionary<string, string> listPurchasing = new Dictionary<string, string>();
	
	public void InAppInit ()
	{
	}
	
	void Awake()
	{
	}
	
	void OnGUI () 
	{
		
	}
	
	/// <summary>
	/// Maps a store item code to a buy info ID through DataManager and asks the Java side to buy
	/// it. A result of -1 means no match, and nothing is sent. An ID of 3 becomes coin03. The local
	/// ItemID hides the field of the same name, which stays unchanged.
	/// </summary>
	public void BuyCoin(string code)
	{
		int nBuyInfoID = DataManager.GetBuyInfoIDByItemCode(code);
		
		if (nBuyInfoID != -1) 
		{
			string ItemID = "coin0" + nBuyInfoID.ToString();
			
			Debug.Log("nmkLog////////BuyItem + ItemID = " + ItemID);
			
			main.CallStatic("BuyItem", ""+ItemID);
		}
	}
	
	public void GetVersion()
	{
		// Each Java call in these methods is skipped when main is null.
		if( main != null )
			main.CallStatic("GetVersion");		
	}
	
	public void GetAccount()
	{
		Debug.Log("nmkLog/////////////////GetAccountCall");
		
		if (main != null)
			main.CallStatic("GetGoogleAcount");
	}
	
	public void GetRegisterID()
	{
		Debug.Log("nmkLog/////////////////GetRegisterID");
		
		if (main != null)
			main.CallStatic("SendUnityRegisterID");
	}
	
	public void SetRegister(int nRegister)
	{
		if (main != null)
			main.CallStatic("Register", nRegister);
	}
	
	public void Exit()
	{
	}
	
	void PurchaseCancle(string ItemID)
	{
		purchaseCancleItemID = ItemID;
	}
	
	/// <summary>
	/// Only the exact strings "ok" and "cancle" change state; any other result is ignored.
	/// </summary>
	void PurchaseResult(string result)
	{
		if("ok" == result)
		{
			purchaseOk = true;
		}
		
		else if("cancle" == result)
		{
			purchaseCancle = true;
		}
	}
	
	public void ResultBuyItem(string strResult)
	{
      	// Cleared first so that keyPress is also reset on failure or cancel, which return before
      	// any server call.
      	keyPress = false;
		SetLog("ResultBuyItem " + strResult);
		if(strResult.StartsWith("faileIAP") || strResult.StartsWith("cancelIAP"))
		{
			return;
		}
		
		ItemID = "coin0" + nPayment;
		
		Debug.Log("nmkLog////////BuyItem + ItemID = " + nPayment);
		
		// For result R this gives "IOS-coin01,R,3333,33333333333,444444444,coin01". PurchaseOK
		// reads field 0 as the order ID and field 3 as the item code. A comma inside R would shift
		// every later field.
		string strOrderID = "IOS-" + ItemID + "," + strResult + ",3333,33333333333,444444444," + ItemID;

		PurchaseOK(strOrderID);
	}
	
	public void RestoreCompletedTransactions()
	{
	}
	
	public void ResultRestoreItem(string strRestoreItemId)
	{
		SetLog("ResultRestoreItem " + strRestoreItemId);
	}
	
	public void SetLog(string _strLog)
	{
		strLog = _strLog;
		
		Debug.Log("SetLog//////// _strLog  : " + strLog);
	}
	
	public string GetLog()
	{
		return strLog;
	}
	
	/// <summary>
	/// Shows the wait dialog, which OnResultRecordWallet hides. The message needs at least four
	/// comma fields or the indexing throws. Field 2 is sent with its last three characters cut off,
	/// so it must be at least three characters long.
	/// </summary>
	void PurchaseOK(string msg)
	{	
		Dialog.dlg_Wait(true);

		string[] sPurchaseInfo = msg.Split(',');
		
		Debug.Log("nmkLog//////// string Length = " + sPurchaseInfo.Length);

		Debug.Log("nmkLog//////// string Count" + sPurchaseInfo.Length + ", ItemCode Upper : " + sPurchaseInfo[3]);
		Debug.Log("nmkLog//////// OrderID : " + sPurchaseInfo[0]);
		Debug.Log("nmkLog//////// OrderID : " + sPurchaseInfo[2]);

		
		WSNetworkManager.Instance.RecordUserWallet(sPurchaseInfo[0], sPurchaseInfo[1], sPurchaseInfo[2].Substring(0, sPurchaseInfo[2].Length - 3), new OnReceiveNetResult (OnResultRecordWallet));
		
		// Dictionary.Add throws when the same order ID is still pending, so a repeated order ID
		// fails at this line.
		listPurchasing.Add(sPurchaseInfo[0], sPurchaseInfo[3]);
	}	
		
	
	void OnResultRecordWallet(string method, object param, eWSNETERROR err)
	{
		// The dialog is hidden on every path. A failed call, a reference of the wrong shape, an
		// unknown key or a missing buy info leaves the entry in listPurchasing with no further
		// server call.
		Dialog.dlg_Wait(false);
		
		if("RecordUserWallet" == method)
		{
			Debug.Log("nmkLog//////OnResultRecordWallet. err = " + err);
			
			if (eWSNETERROR.SUCCESS == err)
			{
				WSNetResultInfo info = param as WSNetResultInfo;
				
				if (info == null)
				{
					return;
				}
				
				Debug.Log("nmkLog//////OnResultRecordWallet. resultCode = " + info.ResultCode);
				
				if(info.ResultCode == 0)
				{
					// The reference must have exactly two comma parts, and the second must equal
					// an order ID that PurchaseOK stored.
					string[] str = info.ResultReference.Split (',');
					
					if(str.Length == 2)
					{
						if(this.listPurchasing.ContainsKey(str[1]))
						{
							Debug.Log("nmkLog//////listPurchasing.ContainsKey(str[1]");
							
							int nBuyInfoID = DataManager.GetBuyInfoIDByItemCode(listPurchasing[str[1]]);
							
							Debug.Log("nmkLog//////nBuyInfoID = " + nBuyInfoID);

							if (nBuyInfoID != -1) 
							{
								WSNetworkManager.Instance.DoUserBuy(nBuyInfoID, new OnReceiveNetResult(OnResultDoUserBuy));
								
								// The wait dialog comes back for the DoUserBuy request. The
								// pending entry is removed only once that request has been sent.
								Dialog.dlg_Wait(true);
								
								listPurchasing.Remove(str[1]);
							}
							else
							{
								Debug.Log("nmkLog//////No Search BuyInfoID value");
							}
						}
						else
						{
							Debug.Log("nmkLog//////No Search Key value");
						}
					}
				}
			}
			else
			{
				WSNetResultInfo info = param as WSNetResultInfo;
				
				if (info == null)
				{
					return;
				}
				
				Debug.Log("nmkLog//////OnResultRecordWallet. resultCode = " + info.ResultCode);
			}
		}
	}
	
	/// <summary>
	/// Hides the wait dialog. Only a successful DoUserBuy with result code 0 reloads user info and
	/// shows the confirmation popup.
	/// </summary>
	void OnResultDoUserBuy(string method, object param, eWSNETERROR err)
	{
		Dialog.dlg_Wait(false);
		
		if ("DoUserBuy" == method && eWSNETERROR.SUCCESS == err)
		{
			WSNetResultInfo info = param as WSNetResultInfo;
			if (info == null)
			{
				return;
			}
			
			Debug.Log("nmkLog//////OnResultDoUserBuy. resultCode = " + info.ResultCode);
			
			if(info.ResultCode == 0)
			{
				WSNetworkManager.Instance.GetUserInfo(new OnReceiveNetResult(WSNetworkManager.Instance.OnResultGetUserInfo));
				
				Dialog.dlg_Popup(eMsgBoxType.OK, DataManager.GetStringDescTable(87), null, null, 1.5f);
			}
		}
	}
	
	public void OpenReview()
	{
		main.CallStatic("OpenReview");
	}
	
	/// <summary>
	/// Each check is independent: cash120 and cash250 both unlock character5State, and an ID that
	/// matches none changes nothing.
	/// </summary>
	private void CharacterPurchaseState(string itemID)
	{
		if("cash10" == itemID)
		{
			Debug.Log("nmkLog////////PurchaseState OK" + itemID);
			character2State = true;
		}
		if("cash33" == itemID)
		{
			Debug.Log("nmkLog////////PurchaseState OK" + itemID);
			character3State = true;
		}
		if("cash60" == itemID)
		{
			Debug.Log("nmkLog////////PurchaseState OK" + itemID);
			character4State = true;	
		}
		if("cash120" == itemID)
		{
			Debug.Log("nmkLog////////PurchaseState OK" + itemID);
			character5State = true;	
		}
		if("cash250" == itemID)
		{
			Debug.Log("nmkLog////////PurchaseState OK" + itemID);
			character5State = true;	
		}
	}

	private void ApplicationQuit(string message)
	{
	}
	
	private void LabelLog(string message)
	{
		// Overwrites the previous message rather than appending to it.
		androidLog = "Log : " + message;
	}
	
	/// <summary>
	/// Returns the cached instance if there is one. Otherwise it searches the scene and, only if
	/// nothing is found, creates a new GameObject carrying the component.
	/// </summary>
	public static NativeManager Instance
	{
		get
		{	
			if (_instance == null)
	    	{
	        	//타입 검색으로 인스턴스 받아옴
	        	_instance = FindObjectOfType(typeof(NativeManager)) as NativeManager;
	                         
	        	// 인스턴스가 없으면.
	        	if (_instance == null)
	        	{            
	            	//인스턴스 생성 및 할당.
	            	_instance = new GameObject("NativeManager").AddComponent<NativeManager>();
	        	}
	    	} 
	                
		    return _instance;
		}
	} 
}
