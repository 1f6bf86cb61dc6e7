using UnityEngine;

// Puts a hero's model into a dialog (as a child of this object) and plays its animation.
public class AttachHero : MonoBehaviour
{
    public GameObject heroObject;
    // the animation played on the attached hero
    public AnimationClip clip;

    public void ChangeHero(string heroName)
    {
        if (heroObject != null)
        {
            Destroy(heroObject);
            heroObject = null;
        }
        ProtoHero proto = HeroManager.Instance.GetProtoHero(heroName);
        GameObject prefab = proto != null && !string.IsNullOrEmpty(proto.prefab) ? SVAssetManager.Load<GameObject>(proto.prefab) : null;
        if (prefab == null)
        {
            return;
        }
        heroObject = NGUITools.AddChild(gameObject, prefab);
        heroObject.name = heroName;
        Animation anim = heroObject.GetComponent<Animation>();
        if (anim != null && clip != null)
        {
            anim.AddClip(clip, clip.name);
            anim.Play(clip.name);
        }
    }
}
