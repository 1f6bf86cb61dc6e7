// Stand-in for NGUI: UISpriteAnimation, steps its sprite through the atlas sprites whose names start with a prefix.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class UISpriteAnimation : MonoBehaviour
{
    public int framesPerSecond = 30;
    public string namePrefix = "";
    public bool loop = true;

    UISprite mSprite;
    readonly List<string> mNames = new List<string>();
    string mPrefixUsed;
    UIAtlas mAtlasUsed;
    float mDelta;
    int mIndex;

    void Update()
    {
        if (mSprite == null) mSprite = GetComponent<UISprite>();
        if (mSprite == null || framesPerSecond <= 0) return;
        if (mPrefixUsed != namePrefix || mAtlasUsed != mSprite.atlas) RebuildList();
        if (mNames.Count < 2) return;
        mDelta += Time.deltaTime;
        float rate = 1f / framesPerSecond;
        while (mDelta >= rate)
        {
            mDelta -= rate;
            if (mIndex + 1 >= mNames.Count && !loop) { enabled = false; return; }
            mIndex = (mIndex + 1) % mNames.Count;
            mSprite.spriteName = mNames[mIndex];
        }
    }

    // The atlas sprites of the prefix, in name order; a new prefix starts at its first frame.
    void RebuildList()
    {
        mPrefixUsed = namePrefix;
        mAtlasUsed = mSprite.atlas;
        mNames.Clear();
        mIndex = 0;
        mDelta = 0f;
        if (mAtlasUsed != null)
            foreach (UIAtlas.Sprite s in mAtlasUsed.spriteList)
                if (string.IsNullOrEmpty(namePrefix) || s.name.StartsWith(namePrefix)) mNames.Add(s.name);
        mNames.Sort(string.CompareOrdinal);
        if (mNames.Count > 0) mSprite.spriteName = mNames[0];
    }
}
