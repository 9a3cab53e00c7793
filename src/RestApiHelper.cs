/*
 * Saves and restores player data through a remote storage API using coroutines on the shared
 * instance. Each request carries an Authorization header of "Bearer " plus the Base64 of a JSON
 * form of AuthorizationParts. Restore takes the first stored value, decodes it as a JSON string
 * and then as PlayerData, and hands it to PlayerState.SetData. Save serializes the data and sends
 * it with PUT. Failures are only logged, leaving player state unchanged.
 */
using UnityEngine;
using UnityEngine.Networking;

using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

// shenanigans brought to you by this stack overflow resource:
// https://stackoverflow.com/questions/36239705/serialize-and-deserialize-json-and-json-array-in-unity
public class StandardRestResponse
{
    /// <summary>
    /// Number of entries returned; the restore reads Values only when this is above 0.
    /// </summary>
    public int Count;
    public string ErrorCode;
    public string ErrorMessage;
}

public class GetBlobResponse : StandardRestResponse
{
    public string[] Values;
}

public class RestApiHelper : MonoBehaviour
{
    private const string _rootUri = @"https://storage-api.example/api/v1/";

    public static RestApiHelper Instance;

    /// <summary>
    /// Serialized into the Authorization header; Application has a fixed default name, and the
    /// other fields are set per request.
    /// </summary>
    private class AuthorizationParts
    {
        public string Version;
        public string Category;
        public string UserId;
        public string DeviceModel;
        public string DevicePlatform;
        public string Application = "Triangul8";
    }

    private void OnEnable()
    {
        Instance = this;
    }

    /// <summary>
    /// Coroutines run on this component, so its object must stay active until the request ends.
    /// </summary>
    internal void RestoreUserData(string userId)
    {
        StartCoroutine(RestoreUserData_Routine(userId));
    }

    private IEnumerator<object> RestoreUserData_Routine(string userId)
    {
        string functionKey = @"<GET_BLOB_FUNCTION_KEY>";
        string uri = _rootUri + "getblob?code=" + functionKey;

        UnityWebRequest request = UnityWebRequest.Get(uri);

        AuthorizationParts authParts = new AuthorizationParts()
        {
            Category = "PlayerData",
            UserId = userId
        };

        // The restore header sets only Category and UserId.
        byte[] plainTextBytes = Encoding.UTF8.GetBytes(JsonUtility.ToJson(authParts));
        string authText = "Bearer " + Convert.ToBase64String(plainTextBytes);

        request.SetRequestHeader("Authorization", authText);

        // Suspends the coroutine until the request completes.
        yield return request.SendWebRequest();

        if (request.isNetworkError || request.isHttpError)
        {
            Debug.Log(request.error);
        }
        else
        {
            // dig to the object data
            GetBlobResponse response = JsonConvert.DeserializeObject<GetBlobResponse>(request.downloadHandler.text);

            if (response.Count > 0)
            {
                // The stored value is itself a JSON string literal, so it is decoded twice: first
                // to the inner JSON text, then to PlayerData.
                string playerDataJson = JsonConvert.DeserializeObject<string>(response.Values[0]);
                PlayerData data = JsonConvert.DeserializeObject<PlayerData>(playerDataJson);
                PlayerState.Instance.SetData(data);
            }
        }
        // Disposing releases the request's native resources after each call.
        request.Dispose();
    }

    internal void SaveUserData(string userId, PlayerData data)
    {
        StartCoroutine(SaveUserData_Routine(userId, data));
    }

    /// <summary>
    /// Newtonsoft serializes the data, unlike the header, which uses JsonUtility.
    /// </summary>
    private IEnumerator<object> SaveUserData_Routine(string userId, object data)
    {
        // serialize the player data
        string jsonData = JsonConvert.SerializeObject(data);
        byte[] bodyBytes = Encoding.UTF8.GetBytes(jsonData);

        // setup request
        string functionKey = @"<STORE_BLOB_FUNCTION_KEY>";
        string uri = _rootUri + "storeblob?code=" + functionKey;

        UnityWebRequest request = UnityWebRequest.Put(uri, bodyBytes);

        // build auth header
        AuthorizationParts authParts = new AuthorizationParts()
        {
            Category = "PlayerData",
            UserId = userId,
            DeviceModel = SystemInfo.deviceModel,
            DevicePlatform = Application.platform.ToString(),
            Version = Application.version
        };

        byte[] plainTextBytes = Encoding.UTF8.GetBytes(JsonUtility.ToJson(authParts));
        string authText = "Bearer " + Convert.ToBase64String(plainTextBytes);

        request.SetRequestHeader("Authorization", authText);

        // actually do it
        yield return request.SendWebRequest();

        if (request.isNetworkError || request.isHttpError)
        {
            Debug.Log(request.error);
        }
        else
        {
            // On success only the response text is logged.
            Debug.Log("Request response: " + request.downloadHandler.text);
        }
        request.Dispose();
    }
}
