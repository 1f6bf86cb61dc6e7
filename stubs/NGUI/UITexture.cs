// Stand-in for NGUI: UITexture, a widget that shows one texture through its material.
using UnityEngine;

public class UITexture : UIWidget
{
    [SerializeField] Material mMat;
    [SerializeField] Texture mTexture;

    public Material material { get { return mMat; } set { mMat = value; } }

    public Texture mainTexture
    {
        get { return mTexture != null ? mTexture : (mMat != null ? mMat.mainTexture : null); }
        set { mTexture = value; if (mMat != null) mMat.mainTexture = value; }
    }
}
