/*
 * Inspector switches for debugging, each acting once on the next Update and then clearing itself.
 * ClearPlayerData hard-resets PlayerState. GetAllTiles collects every loaded skin enough times to
 * unlock all of its levels.
 */
using UnityEngine;

using UnityEngine.UI;

public class DebuggingHelper : MonoBehaviour
{
    public static DebuggingHelper Instance;

    public bool ClearPlayerData;
    public bool GetAllTiles;

    public Skin.Player CollectionPlayer;
    public TriangleOrientation CollectionOrientation;
    public Skin.SpriteLevel CollectionAnimationLevel = Skin.SpriteLevel.Basic;

    public bool UpdateCollection;

    private void OnEnable()
    {
        // The latest enabled instance becomes the shared one.
        Instance = this;
    }

    private void Update()
    {
        if (ClearPlayerData)
        {
            PlayerState.Instance.HardReset();
            ClearPlayerData = false;
        }

        if (GetAllTiles)
        {
            foreach (var skin in SkinResource.Instance.AllSkins)
            {
                // bypass pack status
                for (int i = 0; i < (int)Skin.SpriteLevel.Win; ++i)
                {
                    PlayerState.Instance.Collect(skin);
                }
            }
            GetAllTiles = false;
        }
    }
}
