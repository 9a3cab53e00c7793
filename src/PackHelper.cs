/*
 * Builds a four-skin pack and updates the player's collection and pity counters as it goes.
 * OpenPack draws three skins through ChooseRandomSkin. It then chooses a forced rarity for the
 * fourth skin from what was drawn and from the counters kept in PlayerState. Each drawn skin is
 * passed to PlayerState.Collect before the next draw, so later Legendary filters already see it as
 * owned.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class PackHelper
{
    public static Skin[] OpenPack(Skin[] availableSkins, PlayerState playerState)
    {
        List<Skin> selectedSkins = new List<Skin>();

        // Stamping LastUpdate marks the player data as changed, so PlayerState's server sync
        // treats it as newer than the last upload.
        playerState.LastUpdate = DateTime.Now;

        // Rarities are compared by the enum's numeric order, with Uncommon as the floor for the
        // highest rarity among the first three skins.
        Skin.SkinRarity currentMaxRarity = Skin.SkinRarity.Uncommon;
        for (int i = 0; i < 3; i++)
        {
            // Passing selectedSkins keeps the same skin from appearing twice in one pack.
            var skin = ChooseRandomSkin(selectedSkins, playerState.Collection, availableSkins);

            if (skin.Rarity > currentMaxRarity)
                currentMaxRarity = skin.Rarity;

            selectedSkins.Add(skin);
            playerState.Collect(skin);
        }


        // Null leaves the fourth draw to the normal odds in ChooseRandomSkin.
        Skin.SkinRarity? wantRarity = null;

        // If all three skins were Uncommon, the fourth is at least Rare.
        if (currentMaxRarity == Skin.SkinRarity.Uncommon)
            wantRarity = Skin.SkinRarity.Rare;

        var availableLegendaryCount = availableSkins.Where(s => s.Rarity == Skin.SkinRarity.Legendary && !playerState.Collection.ContainsKey(s.Name)).Count();

        // Legendary overrides the Rare and Epic cases. The counters are read before this pack
        // updates them, so 19 packs in a row without a Legendary make the 20th pack's fourth skin
        // Legendary, provided an unowned Legendary exists.
        if (playerState.DrawsSinceLastLegendary >= 19 && availableLegendaryCount > 0)
        {
            wantRarity = Skin.SkinRarity.Legendary;
        }
        else if (playerState.DrawsSinceLastEpic >= 9 && currentMaxRarity < Skin.SkinRarity.Epic)
        {
            // After 9 packs without an Epic, the fourth skin becomes Epic unless one of the first
            // three already is.
            wantRarity = Skin.SkinRarity.Epic;
        }

        var fourthSkin = ChooseRandomSkin(selectedSkins, playerState.Collection, availableSkins, wantRarity);
        selectedSkins.Add(fourthSkin);

        playerState.Collect(fourthSkin);


        // The counters count packs, not single skins: one Legendary or Epic anywhere among the
        // four resets the matching counter, and otherwise it rises by one.
        bool hasLegend = selectedSkins.Where(s => s.Rarity == Skin.SkinRarity.Legendary).Count() > 0;
        bool hasEpic = selectedSkins.Where(s => s.Rarity == Skin.SkinRarity.Epic).Count() > 0;

        if (hasLegend)
        {
            playerState.DrawsSinceLastLegendary = 0;
        }
        else
        {
            playerState.DrawsSinceLastLegendary++;
        }

        if (hasEpic)
        {
            playerState.DrawsSinceLastEpic = 0;
        }
        else
        {
            playerState.DrawsSinceLastEpic++;
        }

        return selectedSkins.ToArray();
    }

    /// <summary>
    /// Rolls a rarity, narrows availableSkins to it and picks one at random, rolling again until a
    /// pick passes every filter.
    /// </summary>
    private static Skin ChooseRandomSkin(List<Skin> alreadyPicked, Dictionary<string, SkinCollectingState> collection, Skin[] availableSkins, Skin.SkinRarity? forceRarity = null)
    {
        while (true)
        {
            // Odds out of 1000: rolls 0–9 give Legendary (1%), 10–59 Epic (5%), 60–259 Rare (20%),
            // and the other 740 give Uncommon (74%).
            int rarityLevel = _rand.Next(1000);
            Skin.SkinRarity pickedRarity = Skin.SkinRarity.Uncommon;

            if (rarityLevel < 10)
                pickedRarity = Skin.SkinRarity.Legendary;
            else if (rarityLevel < 60)
                pickedRarity = Skin.SkinRarity.Epic;
            else if (rarityLevel < 260)
                pickedRarity = Skin.SkinRarity.Rare;

            // A forced rarity replaces the roll, so every pass of the loop uses that rarity.
            if (forceRarity != null)
                pickedRarity = forceRarity.Value;

            var filteredSkins = availableSkins.Where(s => s.Rarity == pickedRarity).ToArray();

            // Legendaries are only drawn from skins the player does not own yet, and if none are
            // left the loop rolls again.
            if (pickedRarity == Skin.SkinRarity.Legendary)
            {
                filteredSkins = filteredSkins.Where(s => !collection.ContainsKey(s.Name)).ToArray();

                if (filteredSkins.Length == 0)
                    continue;
            }

            var skin = filteredSkins[_rand.Next(filteredSkins.Length)];
            // String.Contains is a substring test, so a skin is redrawn whenever its name occurs
            // anywhere inside this text.
            if ("Classic|Start|Select".Contains(skin.Name))
                continue;

            // A skin already in this pack is redrawn, and only a pick that passes every check ends
            // the loop.
            if (!alreadyPicked.Contains(skin))
            {
                return skin;
            }
        }
    }

    /// <summary>
    /// A single Random instance is shared by every draw.
    /// </summary>
    private static Random _rand = new Random();
}
