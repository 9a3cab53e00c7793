/*
 * Cuts a texture into equal sprite cells, row by row from the top. The texture comes from a file
 * on disk when the path exists there, otherwise from a Sprite under Resources.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class SpriteHelper
{
    public static Sprite[] MakeSprites(string path, int width = 0, int height = 0)
    {
        Texture2D texture;
        // A file on disk takes precedence over a Resources asset with the same path.
        if (File.Exists(path))
        {
            texture = LoadTexture(path);
        }
        else
        {
            texture = Resources.Load<Sprite>(path).texture;
        }

        return FromTexture(texture, width, height);
    }

    // creates a bunch of sprites from a texture with a single call
    public static Sprite[] FromTexture(Texture2D texture, int width = 0, int height = 0)
    {
        List<Sprite> sprites = new List<Sprite>();

        int x = 0;
        // Width 0 means the whole texture becomes one sprite, and the height passed in is replaced
        // too.
        if (width == 0)
        {
            width = texture.width;
            height = texture.height;
        }

        // Texture y counts from the bottom, so this starts at the top row: 512x256 cut into
        // 128x128 cells gives rows y=128 and 0, each with x = 0, 128, 256 and 384, for 8 sprites.
        for (int y = texture.height - height; y >= 0; y -= height)
        {
            x = 0;
            for (; x < texture.width; x += width)
            {
                Rect rect = new Rect(x, y, width, height);
                // Each sprite's pivot is at its centre.
                sprites.Add(Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f)));
            }
        }

        return sprites.ToArray();
    }

    private static Texture2D LoadTexture(string filePath)
    {
        // The 2x2 size is replaced by the image's own size when LoadImage succeeds; a failed
        // decode throws.
        Texture2D tex = new Texture2D(2, 2);
        byte[] fileData = File.ReadAllBytes(filePath);
        if (!tex.LoadImage(fileData))
            throw new ApplicationException("Can't load image into texture from " + filePath);
        return tex;
    }
}
