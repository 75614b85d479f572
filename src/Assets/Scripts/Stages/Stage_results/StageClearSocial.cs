/*
 * Shares stage results. The Facebook path initializes the SDK if needed and logs in with publish
 * permission when not logged in. It then captures the screen at the end of the frame, posts it as
 * a PNG to me/photos and logs out. The stored callback receives false when initialization or login
 * fails, and true only when the post returns no error and is not cancelled. The Twitter, Plurk and
 * Line methods instead open a browser URL that carries the escaped result and comment as text.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class StageClearSocial : MonoBehaviour
{
	/// <summary>
	/// Set by FacebookFunc and read by every later callback. A second call made before the first
	/// finishes replaces it.
	/// </summary>
	private Action<bool> fbSocialCallbackAct;

	public void FacebookFunc(Action<bool> action)
	{
		fbSocialCallbackAct = action;

		if (Facebook.Unity.FB.IsInitialized)
		{
			CB_FBInit();
		}
		else
		{
			Facebook.Unity.FB.Init(CB_FBInit);
		}
	}

	private void CB_FBInit()
	{
		// This method is reached both directly and as the FB.Init callback, so initialization is
		// checked again here.
		if (!Facebook.Unity.FB.IsInitialized)
		{
			if (fbSocialCallbackAct != null)
			{
				fbSocialCallbackAct(false);
			}

			Facebook.Unity.FB.LogOut();
		}
		else if (Facebook.Unity.FB.IsLoggedIn)
		{
			ReadyToShare();
		}
		else
		{
			var perms = new List<string>() { "publish_actions" };
			Facebook.Unity.FB.LogInWithPublishPermissions(perms, CB_Login);
		}
	}

	private void CB_Login(Facebook.Unity.IResult result)
	{
		if (result == null)
		{
			Debug.Log("Null Response");

			if (fbSocialCallbackAct != null)
			{
				fbSocialCallbackAct(false);
			}

			return;
		}

		bool isSuccess = false;

		if (!string.IsNullOrEmpty(result.Error))
		{
			Debug.Log("Login Error - Check log for details\r\n" + result.Error);
		}
		else if (result.Cancelled)
		{
			Debug.Log("Login Cancelled - Check log for details\r\n" + result.RawResult);
		}
		else if (!string.IsNullOrEmpty(result.RawResult))
		{
			Debug.Log("Login Success");
			isSuccess = true;
		}
		else
		{
			Debug.Log("Empty Response");
		}

		if (isSuccess)
		{
			ReadyToShare();
		}
		else
		{
			if (fbSocialCallbackAct != null)
			{
				fbSocialCallbackAct(false);
			}

			Facebook.Unity.FB.LogOut();
		}
	}

	private void ReadyToShare()
	{
		StartCoroutine("TakeScreenshot");
	}

	private IEnumerator TakeScreenshot()
	{
		// ReadPixels needs rendering to be finished, so the capture waits for the end of the
		// frame.
		yield return new WaitForEndOfFrame();

		int width = Screen.width;
		int height = Screen.height;
		// RGB24 drops alpha. The texture is only needed for the PNG bytes, so it is destroyed
		// right after encoding.
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0f, 0f, width, height), 0, 0);
		tex.Apply();
		byte[] screenshot = tex.EncodeToPNG();
		Destroy(tex);

		WWWForm wwwForm = new WWWForm();
		wwwForm.AddBinaryData("image", screenshot, "screenshot.png");
		wwwForm.AddField("message", string.Empty);

		Facebook.Unity.FB.API("me/photos", Facebook.Unity.HttpMethod.POST, APICallback, wwwForm);
	}

	private void APICallback(Facebook.Unity.IGraphResult result)
	{
		if (fbSocialCallbackAct != null)
		{
			bool isSuccessful = (string.IsNullOrEmpty(result.Error) && !result.Cancelled) ? true : false;
			fbSocialCallbackAct(isSuccessful);
		}

		Facebook.Unity.FB.LogOut();
	}

	public void TwitterFunc(string result, string comment)
	{
		// %0A is an encoded line break. It is inserted after each part is escaped, so it is not
		// escaped a second time.
		string msg = string.Format("本日傳教結果:{0}%0A{1}%0A%0A{2}", WWW.EscapeURL(result, System.Text.Encoding.UTF8), WWW.EscapeURL(comment, System.Text.Encoding.UTF8), WWW.EscapeURL("#" + Application.productName, System.Text.Encoding.UTF8));
		string url = string.Format("http://twitter.com/home/?status={0}", msg);
		Application.OpenURL(url);
	}

	public void PlurkFunc(string result, string comment)
	{
		// Same as TwitterFunc, but without the product-name hashtag line.
		string msg = string.Format("本日傳教結果:{0}%0A{1}", WWW.EscapeURL(result, System.Text.Encoding.UTF8), WWW.EscapeURL(comment, System.Text.Encoding.UTF8));
		string url = string.Format("http://www.plurk.com/m?content={0}&qualifier=shares", msg);
		Application.OpenURL(url);
	}

	public void LineFunc(string result, string comment)
	{
		string msg = string.Format("本日傳教結果:{0}%0A{1}%0A%0A{2}", WWW.EscapeURL(result, System.Text.Encoding.UTF8), WWW.EscapeURL(comment, System.Text.Encoding.UTF8), WWW.EscapeURL("#" + Application.productName, System.Text.Encoding.UTF8));
		string url = string.Format("http://line.naver.jp/R/msg/text/?{0}", msg);
		Application.OpenURL(url);
	}
}
