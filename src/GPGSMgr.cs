/*
 * Wraps Google Play Games sign-in through Unity's Social API. InitializeGPGS activates the
 * platform, LoginGPGS and LogoutGPGS update bLogin and the GoogleSignedIn preference, and the
 * getters return null while no user is authenticated.
 */
using UnityEngine;
using GooglePlayGames;

// 구글 플레이 게임 서비스 로그인 관리
public class GPGSMgr
{
    public bool isFirstRun = true;
    public bool bLogin;

    public void InitializeGPGS()
    {
        PlayGamesPlatform.Activate();
        bLogin = Social.localUser.authenticated;
    }

    public void LoginGPGS()
    {
        Social.localUser.Authenticate((bool success) =>
        {
            // bLogin changes only when this authentication callback runs.
            bLogin = success;
            if (success)
            {
                // 다음 실행 때 자동 로그인
                PlayerPrefs.SetInt("GoogleSignedIn", 1);
            }
        });
    }

    public void LogoutGPGS()
    {
        PlayGamesPlatform.Instance.SignOut();
        bLogin = false;
        PlayerPrefs.SetInt("GoogleSignedIn", 0);
    }

    public string GetNameGPGS()
    {
        return Social.localUser.authenticated ? Social.localUser.userName : null;
    }

    public Texture2D GetImageGPGS()
    {
        return Social.localUser.authenticated ? Social.localUser.image : null;
    }
}
