// Stand-in for the game's Facebook sign-in wrapper. There is no Facebook: logging in signs in the
// local user of this machine (name from the OS, a blank picture), kept in PlayerPrefs; logging out
// drops the picture and its saved copy; the friends list is empty.
using System;
using System.Collections;
using System.IO;
using Facebook.Unity;
using UnityEngine;

public static class MyFaceBookManager
{
    const string LoginKey = "StandInFacebookLogin";
    public static Texture2D m_FBImageIcon;

    static string PicturePath => Path.Combine(Application.persistentDataPath, "1.png");

    public static void InitFBSDK() { }

    public static bool bIsFacebookLogin() => PlayerPrefs.GetInt(LoginKey, 0) == 1;

    public static void FBLogin(Action<AccessToken> success, Action<bool, string> fail = null)
    {
        PlayerPrefs.SetInt(LoginKey, 1);
        StandIn.Host.Report("facebook: logged in as " + Environment.UserName);
        success?.Invoke(new AccessToken());
    }

    public static void Logout()
    {
        PlayerPrefs.SetInt(LoginKey, 0);
        m_FBImageIcon = null;
        File.Delete(PicturePath);
        StandIn.Host.Report("facebook: logged out");
    }

    public static void FBGetUserInfo(Action<string> result)
    {
        result?.Invoke("{\"name\":\"" + Environment.UserName + "\",\"id\":\"local-" + Environment.UserName + "\"}");
    }

    public static IEnumerator UploadWebImage(string url, Action<Texture2D> done)
    {
        yield return null;
        done?.Invoke(new Texture2D(1, 1) { name = url });
    }

    public static void SaveNativeFBImageFile(Texture2D texture) => File.WriteAllBytes(PicturePath, texture.EncodeToPNG());

    public static IEnumerator GetNativeFile(Action<Texture2D> done)
    {
        yield return null;
        m_FBImageIcon = File.Exists(PicturePath) ? new Texture2D(1, 1) { name = PicturePath } : null;
        done?.Invoke(m_FBImageIcon);
    }

    public static string GetFacebookFriend() => "[]";
}
