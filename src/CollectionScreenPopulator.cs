/*
 * Builds the skin collection grid and opens previews. After a short delay it lays out one tile per
 * skin in a two-column grid and sends tile clicks to the preview screen, reporting each one to
 * analytics. Hiding takes effect half a second later and is cancelled by showing the view again.
 * Clicks are ignored while hiding.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class CollectionScreenPopulator : MonoBehaviour
{
    public CollectionTile CollectionTilePrefab;
    public PreviewScreen TrianglePreview;
    public float TileScale;
    public GameObject Skins;
    public GameObject CollectionScreenContent;
    public GameObject SkinScrollView;

    private List<CollectionTile> _tiles = new List<CollectionTile>();

    // Use this for initialization
    void Start()
    {
        Invoke("PopulateCollectionScreen", 0.01f);
    }

    public void PopulateCollectionScreen()
    {
        float colWidth = SkinScrollView.GetComponent<RectTransform>().rect.width;
        int count = 0;

        // The sort key puts Classic first through its "0" prefix, then orders the rest by family
        // and then by display name.
        Skin[] sorted = SkinResource.Instance.AllSkins
            .OrderBy(s => (s.Name == "Classic" ? "0" : "1") + s.Family + "," + (s.GetDisplayName()))
            .ToArray();


        foreach (Skin skin in sorted)
        {
            if (skin.Name == "Start" || skin.Name == "Select")
                continue;

            CollectionTile tile = Instantiate(CollectionTilePrefab, CollectionScreenContent.transform);
            tile.SetSkin(skin, Skin.Player.White, TriangleOrientation.Up);
            tile.name = skin.Name;
            tile.transform.localScale = new Vector2(TileScale * 100, TileScale * 100);

            // Even counts go in the left column and odd counts in the right, 190 units either side
            // of the centre. Rows are 330 apart starting at -200, so the fourth tile (count 3)
            // lands in the right column at y = -530.
            float x = colWidth/2 + ((count % 2 == 0) ? -1 : 1) * 190;
            float y = -330 * (count / 2) - 200;

            tile.GetComponent<RectTransform>().localPosition = new Vector3(x, y, 0);

            tile.NotifyTileClicked = TileClicked;

            count++;
            _tiles.Add(tile);
        }
        
        
    }

    private void Update()
    {
        // A debugging flag, cleared on use, re-applies the debug animation level, orientation and
        // player to the tiles of the two favourite skins.
        if (DebuggingHelper.Instance.UpdateCollection)
        {
            DebuggingHelper.Instance.UpdateCollection = false;
            foreach (var tile in _tiles)
            {
                if(PlayerState.Instance.SkinFavorite1.Name == tile.name || PlayerState.Instance.SkinFavorite2.Name == tile.name)
                    tile.SetSkin(DebuggingHelper.Instance.CollectionAnimationLevel, DebuggingHelper.Instance.CollectionOrientation, DebuggingHelper.Instance.CollectionPlayer);
            }
        }
    }

    bool hiding;
    public void HideCollectionView()
    {
        hiding = true;
        Invoke("HideScreenContent", .5f);
    }

    void HideScreenContent()
    {
        // If ShowCollectionView runs during the 0.5 second delay, it clears hiding and so cancels
        // this deactivation.
        if (!hiding)
            return;
        CollectionScreenContent.SetActive(false);
    }

    public void ShowCollectionView()
    {
        hiding = false;
        AnalyticsEvent.Custom("show_collectionscreen", new Dictionary<string, object>
            {
                { "collection_Size", PlayerState.Instance.Collection.Count }
            });
        CollectionScreenContent.SetActive(true);
    }

    private void TileClicked(CollectionTile tile)
    {
        if (hiding)
            return;

        AnalyticsEvent.Custom("show_tile_preview", new Dictionary<string, object>
            {
                {"skin_name", tile.TriangleWidget.MySkin.Name }
            });

        TrianglePreview.Show(tile.TriangleWidget.MySkin);

    }
}
