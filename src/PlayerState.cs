/*
 * Keeps the player's progress in one PlayerData record, loads it from an encrypted local file, and
 * writes it back to that file and to a remote store. The constructor decrypts and parses the file
 * and sets newData when nothing usable was found. CheckForPreviousInstall then either asks the
 * server to restore data for UserId or pushes the local data up. Most properties read and write
 * straight through to the record. Among these setters, only Premium and PackCount bump LastUpdate,
 * which TrySaveToServer compares with LastSaveToServer to decide whether an upload is due.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Per-skin ownership entry: Collect raises CollectedCount by one for each time the skin is drawn.
/// </summary>
public class SkinCollectingState
{
    public string SkinName;
    public int CollectedCount;
}

/// <summary>
/// The record serialized as JSON by Json.NET. Its public fields and the FavoriteSkinNames property
/// go into the file, so the private favorites array travels through that property.
/// </summary>
class PlayerData
{
    string[] _favoriteSkinnames;
    public string[] NameArray;
    public float Volume = 1;
    public int GameStarts;
    public int PackCount;
    public int DrawsSinceLastLegendary;
    public int DrawsSinceLastEpic;
    public Dictionary<string, SkinCollectingState> Collection = new Dictionary<string, SkinCollectingState>();
    public System.DateTime LastDailyPackReward;

    public System.DateTime LastUpdate;
    public System.DateTime LastSaveToServer;

    public Dictionary<string, string> ExtraInfo = new Dictionary<string, string>();

    /// <summary>
    /// Every fresh record starts out owning Classic once, and LastDailyPackReward is set to the
    /// earliest possible DateTime.
    /// </summary>
    public PlayerData()
    {
        Collection["Classic"] = new SkinCollectingState() { SkinName = "Classic", CollectedCount = 1 };
        LastDailyPackReward = DateTime.MinValue;
    }

    /// <summary>
    /// Falls back to two Classic slots when no favorites were set, because the SkinFavorite
    /// properties always index slots 0 and 1.
    /// </summary>
    public string[] FavoriteSkinNames
    {
        get
        {
            if (_favoriteSkinnames == null)
            {
                _favoriteSkinnames = new string[] { "Classic", "Classic" };
            }
            return _favoriteSkinnames;
        }
        set
        {
            _favoriteSkinnames = value;
        }
    }

    public bool Premium;
}

public class PlayerState
{
    static PlayerState _instance;

    PlayerData _data;
    string _saveFileName;

    public static PlayerState Instance;
    public string UserId;
    bool newData;

    /// <summary>
    /// With no file name, a missing file, an unreadable file or non-JSON content, the default
    /// PlayerData is kept and newData is set.
    /// </summary>
    public PlayerState(string saveFileName)
    {
        _data = new PlayerData();
        _saveFileName = saveFileName;

        if (!string.IsNullOrEmpty(saveFileName) && File.Exists(_saveFileName))
        {
            try
            {
                string json = CommonGameState.Instance.Decrypt(File.ReadAllText(_saveFileName));
                // Decrypted text that does not begin with "{" is treated as having no saved data,
                // and the defaults stay in place.
                newData = !json.StartsWith("{");

                if (!newData)
                {
                    _data = JsonConvert.DeserializeObject<PlayerData>(json);
                }
            }
            catch (System.Exception ex)
            {
                // Any read, decrypt or parse failure is logged and then handled like a missing
                // file.
                Debug.Log("Loading player data error: " + ex.Message);
                newData = true;
            }
        }
        else
        {
            newData = true;
        }
    }

    /// <summary>
    /// Joins the name parts with no separator, so parts like "Blue" and "Fox" give "BlueFox".
    /// </summary>
    public string Name
    {
        get
        {
            return string.Join(string.Empty, NameArray);
        }
    }

    /// <summary>
    /// The first read generates a name and stores it in the record, so the next Save keeps it.
    /// </summary>
    public string[] NameArray
    {
        get
        {
            if (_data.NameArray == null)
            {
                _data.NameArray = UsernameHelper.Instance.GenerateRandomUsername();
            }
            return _data.NameArray;
        }
    }

    public Dictionary<string, SkinCollectingState> Collection
    {
        get
        {
            return _data.Collection;
        }
    }

    public bool Premium
    {
        get
        {
            return _data.Premium;
        }
        set
        {
            // Changing Premium stamps LastUpdate so that the next TrySaveToServer uploads the
            // change.
            LastUpdate = DateTime.Now;
            _data.Premium = value;
        }
    }

    public int GameStarts
    {
        get
        {
            return _data.GameStarts;
        }
        set
        {
            _data.GameStarts = value;
        }
    }

    public int DrawsSinceLastLegendary
    {
        get
        {
            return _data.DrawsSinceLastLegendary;
        }
        set
        {
            _data.DrawsSinceLastLegendary = value;
        }
    }

    public int DrawsSinceLastEpic
    {
        get
        {
            return _data.DrawsSinceLastEpic;
        }
        set
        {
            _data.DrawsSinceLastEpic = value;
        }
    }

    public int PackCount
    {
        get
        {
            return _data.PackCount;
        }
        set
        {
            LastUpdate = DateTime.Now;
            _data.PackCount = value;
        }
    }

    public float Volume
    {
        get
        {
            return _data.Volume;
        }
        set
        {
            _data.Volume = value;
        }
    }

    public DateTime LastDailyPackReward
    {
        get
        {
            return _data.LastDailyPackReward;
        }
        set
        {
            _data.LastDailyPackReward = value;
        }
    }

    public DateTime LastUpdate
    {
        get
        {
            return _data.LastUpdate;
        }
        set
        {
            _data.LastUpdate = value;
        }
    }

    public DateTime LastSaveToServer
    {
        get
        {
            return _data.LastSaveToServer;
        }
        set
        {
            _data.LastSaveToServer = value;
        }
    }

    public Skin SkinFavorite1
    {
        get
        {
            // A favorite that names a skin SkinResource does not know is reset to Classic in the
            // record before the lookup.
            if (!SkinResource.Instance.ContainsSkin(_data.FavoriteSkinNames[0]))
            {
                _data.FavoriteSkinNames[0] = "Classic";
            }

            return SkinResource.Instance.GetSkin(_data.FavoriteSkinNames[0]);
        }
        set
        {
            _data.FavoriteSkinNames[0] = value.Name;
        }
    }

    public Skin SkinFavorite2
    {
        get
        {
            if (!SkinResource.Instance.ContainsSkin(_data.FavoriteSkinNames[1]))
            {
                _data.FavoriteSkinNames[1] = "Classic";
            }

            return SkinResource.Instance.GetSkin(_data.FavoriteSkinNames[1]);
        }
        set
        {
            _data.FavoriteSkinNames[1] = value.Name;
        }
    }

    /// <summary>
    /// Returns the 1-based favorite slot holding this name, or 0 if the name is in neither slot; a
    /// name in the second slot gives 2.
    /// </summary>
    internal int FavoriteNumber(string name)
    {
        for (int i = 0; i < _data.FavoriteSkinNames.Length; i++)
        {
            if (_data.FavoriteSkinNames[i] == name)
            {
                return i + 1;
            }
        }

        return 0;
    }

    public static void SetInstance(string saveFileName)
    {
        Instance = new PlayerState(saveFileName);
    }

    /// <summary>
    /// Fresh data with a known UserId asks the server to restore earlier data, while loaded data is
    /// pushed to the server if it has changed.
    /// </summary>
    internal void CheckForPreviousInstall()
    {
        if (newData)
        {
            if (!string.IsNullOrEmpty(UserId))
            {
                RestApiHelper.Instance.RestoreUserData(UserId);
            }
        }
        else
        {
            TrySaveToServer();
        }
    }

    /// <summary>
    /// Replaces the whole record, so later reads and the next Save use the new data.
    /// </summary>
    internal void SetData(PlayerData playerData)
    {
        _data = playerData;
    }

    private void TrySaveToServer()
    {
        // Uploads only when the data changed after the last upload and a UserId is known.
        // LastSaveToServer is stamped after the call returns.
        if (LastUpdate>LastSaveToServer && !string.IsNullOrEmpty(UserId))
        {
            RestApiHelper.Instance.SaveUserData(UserId, _data);
            LastSaveToServer= DateTime.Now;
        }
    }

    /// <summary>
    /// A skin collected for the first time gets an entry starting at 0 and then rises to 1. Classic
    /// already starts at 1, so its first draw makes it 2.
    /// </summary>
    public void Collect(Skin skin)
    {
        if (!Collection.ContainsKey(skin.Name))
        {
            Collection.Add(skin.Name, new SkinCollectingState() { SkinName = skin.Name });
        }

        Collection[skin.Name].CollectedCount++;
    }

    /// <summary>
    /// Writes to the server first and then to the file. Both steps share one try block, so an
    /// exception from the server call also skips the file write, and the error is only logged.
    /// </summary>
    public void Save()
    {
        try
        {
            TrySaveToServer();

            if (!string.IsNullOrEmpty(_saveFileName))
            {
                var json = CommonGameState.Instance.Encrypt(JsonConvert.SerializeObject(_data));

                File.WriteAllText(_saveFileName, json);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("Save error: " + ex);
        }
    }

    /// <summary>
    /// Acts only when a save file name is set. Clearing the name makes later Saves skip the disk,
    /// and the record goes back to its defaults. Without a file name, nothing changes.
    /// </summary>
    internal void HardReset()
    {
        if (!string.IsNullOrEmpty(_saveFileName))
        {
            File.Delete(_saveFileName);
            _saveFileName = null;

            _data = new PlayerData();
        }
    }

    /// <summary>
    /// Setting an existing key overwrites its value.
    /// </summary>
    internal void AddUserInfo(string name, string value)
    {
        _data.ExtraInfo[name] = value;
    }
}
