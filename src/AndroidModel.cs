/*
 * Static helpers that reach Android Java classes through JNI to show toasts, write error logs, ask
 * an ad class whether a video is ready, and invoke static calls on an SDK assist class.
 * AdInjectInsertAds ties them together. On the first UI event it loads a button list from
 * StreamingAssets, decodes it and caches it in static fields. On every event it then calls
 * AdShowFailed when the selected object's name appears in that list. InitAndroidCustomAPI creates
 * the persistent receiver object.
 */
using System.Text;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class AndroidModel {

    public static bool isInit = false;
    public static string encodeStr;
    static bool isBtnInit = false;
    static string[] mBtns;

    /// <summary>
    /// 弹出toast
    /// </summary>
	public static void AdShowToast(string msg)
	{
		AndroidJavaClass Toast = new AndroidJavaClass("android.widget.Toast");
        AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
            .GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject applicationContext = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
        // The last makeText argument, 0, is Android's short toast duration.
        Toast.CallStatic<AndroidJavaObject>("makeText", applicationContext, msg, 0).Call("show");
        Debug.Log("xxz " + msg);
    }

    /// <summary>
    /// 广告开启失败
    /// </summary>
    public static void AdShowFailed()
    {
        AndroidJavaObject jo = new AndroidJavaObject("com.kuaiyouxi.gamepad.sdk.shell.assist.SDKAssist");
        jo.CallStatic("showLog");
    }

    public static void AdShowVideoAd()
    {
        AndroidJavaObject jo = new AndroidJavaObject("com.kuaiyouxi.gamepad.sdk.shell.assist.SDKAssist");
        jo.CallStatic("showVideoAd");
    }

    /// <summary>
    /// 日志
    /// </summary>
    public static void AdShowLog(String type)
    {
        AndroidJavaObject jo = new AndroidJavaObject("android.util.Log");
        // Log.e writes at error level under the tag "xxz", and its int result is ignored.
        jo.CallStatic<int>("e", new object[] { "xxz", type });
    }

    public static void InitAndroidCustomAPI()
    {
        GameObject newObj = new GameObject("AndroidCustomAPI");
        newObj.AddComponent<AndroidCustomAPI>();
        MonoBehaviour.DontDestroyOnLoad(newObj);
    }

    public static bool isRewardLoaded(string tag)
    {
        Debug.Log("qq  isAvailable");
        // Off Android this returns false without touching JNI. On Android it returns the ad
        // class's static isVideoReady result for the tag.
        if (Application.platform != RuntimePlatform.Android)
        {
            return false;
        }

        AndroidJNIHelper.debug = false;

        using (AndroidJavaClass jc = new AndroidJavaClass("com.fwunfe.zxky.business.AdBusiness"))
        {
            object[] para = { tag };
            return jc.CallStatic<Boolean>("isVideoReady", para);
        }
    }

    public static void AdInjectLog(String tag)
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so each tag is logged only once. After
        // that its stored flag stays 1.
        if (PlayerPrefs.GetInt(tag) <= 0)
        {
            Debug.Log(tag);
            PlayerPrefs.SetInt(tag, 1);
        }
    }

    public static void AdNopLinker(string type)
    {
    }

    public static void AdInjectInsertAds(BaseEventData baseEvent)
    {
        if (baseEvent == null || baseEvent.selectedObject == null || baseEvent.selectedObject.name == null)
        {
            return;
        }
        string btnName = baseEvent.selectedObject.name;

        // The config is loaded and decoded once; later events reuse encodeStr and mBtns.
        if (!isBtnInit)
        {
            WWW local = new WWW(Application.streamingAssetsPath+"/mobbanana/btnConfig");
            // Spins on the calling thread until the read has finished.
            while (!local.isDone)
            {
            }
            // The text becomes bytes as ASCII, is decoded in place, and is read back with the
            // platform default encoding.
            byte[] strByte = ASCIIEncoding.ASCII.GetBytes(local.text);
            encodeStr = Encoding.Default.GetString(decrypt(strByte));
            // Splitting on '\r' or '\n' separately gives one entry per line, plus an empty entry
            // between each CRLF pair.
            mBtns = encodeStr.Split(new char[2] { '\r', '\n' });
            isBtnInit = true;
        }

        // When the whole decoded text is exactly "HelloWord", every selected object's name is
        // shown as a toast.
        if (encodeStr != null && !encodeStr.Equals(string.Empty) && encodeStr.Equals("HelloWord"))
        {
            AndroidModel.AdShowToast(btnName);
        }

        if (mBtns != null && mBtns.Length > 0) {
            for (int i = 0; i < mBtns.Length; i ++)
            {
                // AdShowFailed runs once per matching entry, so a name listed twice triggers it
                // twice.
                if (string.Equals(btnName, mBtns[i]))
                {
                    AndroidModel.AdShowFailed();
                }
            }
        }
    }

    /// <summary>
    /// XORs every byte with a fixed constant, truncated to a byte, and returns the same array. The
    /// caller's buffer is therefore overwritten.
    /// </summary>
    public static byte[] decrypt(byte[] cSrc)
    {
        for (int i = 0; i < cSrc.Length; i++)
        {
            cSrc[i] = (byte)(cSrc[i] ^ 359);
        }
        return cSrc;
    }
}
