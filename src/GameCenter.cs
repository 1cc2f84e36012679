/*
 * Lazily creates one persistent GameCenter object and wraps Unity's Social API, authenticating the
 * local user and reporting a score to one of two leaderboards chosen by game mode, logging each
 * result.
 */
using UnityEngine;

public class GameCenter : MonoBehaviour
{
	private static GameCenter _instance = null;
	const string LeaderboardID = "LEADERBOARD_ID_PLACEHOLDER";
	const string LeaderboardID25 = "LEADERBOARD_ID_25_PLACEHOLDER";

	public static GameCenter GetInstance()
	{
		if( _instance == null )
		{
            GameObject obj = new GameObject("GameCenter");

            _instance = obj.AddComponent<GameCenter>();
            DontDestroyOnLoad(obj);
        }

		return _instance;
    }

    public void LoginGameCenter()
	{
		Social.localUser.Authenticate( success => Debug.Log( "Login Game Center: " + success ) );
	}
	
	public void ShowLeaderboard()
	{

	}
	
	public void ReportScore( int nScore, TypeMode eMode )
	{
		// BALL_25 mode reports to the second board; every other mode uses the default one.
		string leaderboardID = eMode == TypeMode.BALL_25 ? LeaderboardID25 : LeaderboardID;
		Social.ReportScore( nScore, leaderboardID, success => Debug.Log( "Report Score: " + success ) );
	}
}
