/*
 * Loads player state from a file under the persistent data path when enabled, activates the Google
 * Play Games platform and starts sign-in. The sign-in callback chooses a user id and records it on
 * PlayerState with device details, then checks for an earlier install. The two LoadAsset
 * coroutines for skins and music only wait one frame.
 */
using GooglePlayGames;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class LoadAssets : MonoBehaviour
{
	public AssetBundle TextureBundle;

	private void OnEnable()
	{
		PlayerState.SetInstance(Application.persistentDataPath + "/ptrend2.t8d");
		PlayGamesPlatform.Activate();
		Social.localUser.Authenticate(ProcessAuthentication);

		StartCoroutine(LoadAsset("skins", "skins"));
		StartCoroutine(LoadAsset("music", "music"));
	}

	void ProcessAuthentication(bool success)
	{
		// The id defaults to a device-based value. After a successful sign-in it becomes
		// "localuserid-" plus the social id, except for the user name "Lerpz": there a desktop
		// gets the machine and user name, and other devices keep the bare social id. After a
		// failed sign-in a desktop gets the machine and user name.
		var id = "deviceid-" + SystemInfo.deviceUniqueIdentifier;
		if (success)
		{
			id = Social.localUser.id;
			if (Social.localUser.userName == "Lerpz")
			{
				if(SystemInfo.deviceType == DeviceType.Desktop)
					id = "constructed-" + System.Environment.MachineName + "." + System.Environment.UserName;
			}
			else
			{
				id = "localuserid-" + Social.localUser.id;
			}
		}
		else
		{
			if (SystemInfo.deviceType == DeviceType.Desktop)
			{
				id = "constructed-" + System.Environment.MachineName + "." + System.Environment.UserName;
			}
		}
		id = id.Trim();

		Debug.Log("Setting User ID to: " + id);
		PlayerState.Instance.UserId = id;
		PlayerState.Instance.AddUserInfo("username", Social.localUser.userName);
		PlayerState.Instance.AddUserInfo("devicemodel", SystemInfo.deviceModel);
		PlayerState.Instance.AddUserInfo("deviceuniqueid", SystemInfo.deviceUniqueIdentifier);
		PlayerState.Instance.AddUserInfo("deviceos", SystemInfo.operatingSystem);

		// Runs after UserId and the user info are set, so the install check sees the chosen id.
		PlayerState.Instance.CheckForPreviousInstall();
	}

	public IEnumerator LoadAsset(string resourceName, string odrTag)
	{
		yield return null;
	}
}
