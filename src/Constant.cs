/*
 * Holds shared static values: brick size and range numbers, message names for Messenger
 * broadcasts, and PlayerPrefs key names.
 */
using UnityEngine;


public class Constant {

	/// <summary>
	/// These are static fields, not const, so any code can change them at runtime and every reader
	/// then sees the new value.
	/// </summary>
	public static int HEIGHT_BRICK = 80;
	public static int WIDTH_BRICK = 105;
	public static int RANGE_X = 4;
	public static int RANGE_Y = 3;

	/// <summary>
	/// Message names passed to Messenger; AdsManager broadcasts MsgShowInhouseAds with an
	/// InhouseAdsModel argument, so its listeners must register for that type.
	/// </summary>
	public static string MsgBeginDrag = "MsgBeginDrag";	
	public static string MsgDrag = "MsgDrag";
	public static string MsgEndDrag = "MsgEndDrag";
	public static string MsgRotate = "MsgRotate";
	public static string MsgGameOver = "MsgGameOver";
	public static string MsgColideBot = "MsgColideBot";
	public static string MsgDeleteBrick = "MsgDeleteBrick";
	public static string MsgGetBallItem = "MsgGetBallItem";
	public static string MsgRemoveBallItem = "MsgRemoveBallItem";
	public static string MsgNotifyScore = "MsgNotifyScore";
	public static string MsgReplay = "MsgReplay";
	public static string MsgGetBallWhenColideBot = "MsgGetBallWhenColideBot";
	public static string MsgPurchaseSuccess = "MsgPurchaseSuccess";
	public static string MsgChoseMode = "MsgChoseMode";
	public static string MsgShowInhouseAds = "MsgShowInhouseAds";
	
	

	//Key PlayerPrefs
	public static string IsSoundOn = "IsSoundOn";
	public static string IsFirstTime = "IsFirstTime";
	public static string BestScore = "BestScore";
	public static string BestScore25 = "BestScore25";
	/// <summary>
	/// AdsManager only checks whether this key exists, so any stored value turns ads off on its
	/// next Awake.
	/// </summary>
	public static string IsRemoveAds = "IsRemoveAds";
	public static string PlayedGame = "PlayedGame";
	public static string AllowShowRate = "AllowShowRate";
	public static string CountRate = "CountRate";
}
