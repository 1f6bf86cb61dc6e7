/*
 * Drives one collapsible panel for the single clothing kind set in ClothEnum. At start and on
 * every gender change, ReloadSuit rebuilds the panel's option grid from configs of that kind. For
 * hair and face it also builds a second grid of color or skin options. Suit-change notifications
 * carry a five-field id string that re-highlights the matching entries. Panels under the same
 * parent act as an accordion: opening one plays its click animation and rewinds every other open
 * panel to the first frame of its clip.
 */
using PlayerSuitClothHelper;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerSuitClothElementOperation : MonoBehaviour
{
    public enum State
    {
        Open,
        Close,
    }
    public string clickAnim;
    public Animation clickAnimation;
    /// <summary>
    /// Sibling panels, this one included, gathered once from the parent and used by OnClick to
    /// close the others.
    /// </summary>
    public List<PlayerSuitClothElementOperation> clothPartOperationList;
    public UISprite Bg;
    public PlyerClothConfEnum ClothEnum;
    public UIGrid partGrid;
    public UIGrid skinGrid;
    public GameObject partHit;
    public GameObject skinHit;
    public GameObject partPrefab;
    public GameObject skinPrefab;

    public UISprite titleIcon;

    public List<PlayerSuitClothElement> playerSuitClothElements;
    public List<PlayerSuitClothSkinElement> playerSuitClothSkinElements;

    public int scaleOffset = 200;

    public State state = State.Close;


    void Start()
    {
        // Both handlers are removed in OnDestroy, so a destroyed panel is never rebuilt or updated
        // by a later event.
        LTCharactor.Instance.ChangeGenderCallback += ReloadSuit;
        SVEngineNotifications.PlayerSuitClothChangEvent += PlayerSuitChange;
        ReloadSuit(LTCharactor.Instance.curGender);

        // Only the hair panel opens itself at start, so that panel begins expanded.
        if (ClothEnum == PlyerClothConfEnum.Hair)
        {
            OnClick();
        }
    }

    void OnDestroy()
    {
        SVEngineNotifications.PlayerSuitClothChangEvent -= PlayerSuitChange;
        LTCharactor.Instance.ChangeGenderCallback -= ReloadSuit;
    }
    private void PlayerSuitChange(string Suit)
    {
        // Expects at least five integer fields. For 3001|5001|7001|9003|11002 the hair panel
        // selects 3001 and 9003, the face panel 5001 and 11002, and the body panel only 7001.
        // Fewer fields throw IndexOutOfRangeException, and non-numeric ones throw FormatException.
        string[] array = Suit.Split('|');
        int puiHairSuit = Convert.ToInt32(array[0]);
         int puiWaistSuit= Convert.ToInt32(array[1]);
        int puiBodySuit = Convert.ToInt32(array[2]);
        int puiHairSkin = Convert.ToInt32(array[3]);
        int puiWaistSkin = Convert.ToInt32(array[4]);
        if (ClothEnum == PlyerClothConfEnum.Hair)
        {
            OnSelectSuitClothElementById(puiHairSuit);
            OnSelectSuitClothSkinElementById(puiHairSkin);
        }
        if(ClothEnum == PlyerClothConfEnum.Face)
        {
            OnSelectSuitClothElementById(puiWaistSuit);
            OnSelectSuitClothSkinElementById(puiWaistSkin);
        }
        if(ClothEnum == PlyerClothConfEnum.Body)
        {
            OnSelectSuitClothElementById(puiBodySuit);
        }
    }

    /// <summary>
    /// DestroyImmediate removes the objects at once, because ReloadSuit refills the lists from the
    /// grids' children right after this; a deferred Destroy would let the old elements be collected
    /// again.
    /// </summary>
    void DestroyAll()
    {
        if (playerSuitClothElements != null && playerSuitClothElements.Count > 0)
        {
            for (int i = playerSuitClothElements.Count, fix = 0; fix < i; fix++)
            {
                DestroyImmediate(playerSuitClothElements[fix].gameObject);
            }
            playerSuitClothElements.Clear();
        }

        if (playerSuitClothSkinElements != null && playerSuitClothSkinElements.Count > 0)
        {
            for (int i = playerSuitClothSkinElements.Count, fix = 0; fix < i; fix++)
            {
                DestroyImmediate(playerSuitClothSkinElements[fix].gameObject);
            }
            playerSuitClothSkinElements.Clear();
        }
    }

    /// <summary>
    /// Turns off the selected marker of every part element except the given one, which keeps its
    /// current state.
    /// </summary>
    void playerSuitClothElementClick(PlayerSuitClothElement suitElement)
    {
        foreach (PlayerSuitClothElement element in playerSuitClothElements)
        {
            if (!ReferenceEquals(element, suitElement))
            {
                element.selected.SetActive(false);
            }
        }
    }

    void playerSuitClothSkinElementClick(PlayerSuitClothSkinElement skinElement)
    {
        foreach (PlayerSuitClothSkinElement element in playerSuitClothSkinElements)
        {
            if (!ReferenceEquals(element, skinElement))
            {
                element.selected.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Highlights exactly the elements whose config id equals id; an id not in the list leaves all
    /// of them off.
    /// </summary>
    void OnSelectSuitClothElementById(int id)
    {
        foreach (PlayerSuitClothElement element in playerSuitClothElements)
        {
            element.selected.SetActive(element.plyerSuitClothConf.id == id);
        }
    }

    void OnSelectSuitClothSkinElementById(int id)
    {
        foreach (PlayerSuitClothSkinElement element in playerSuitClothSkinElements)
        {
            element.selected.SetActive(element.plyerSuitClothSkinConf.id == id);
        }
    }

    /// <summary>
    /// Sets the title sprite for the gender and kind, then rebuilds both grids; kinds other than
    /// Hair, Face and Body keep the current title.
    /// </summary>
    public void ReloadSuit(Gender gender)
    {
        if (gender == Gender.Female)
        {
            switch (ClothEnum)
            {
                case PlyerClothConfEnum.Hair:
                    titleIcon.SetSprite("hearGirl");
                    break;
                case PlyerClothConfEnum.Face:
                    titleIcon.SetSprite("faceGirl");
                    break;
                case PlyerClothConfEnum.Body:
                    titleIcon.SetSprite("clothGirl ");
                    break;
                default:
                    break;
            }

        }
        else
        {
            switch (ClothEnum)
            {
                case PlyerClothConfEnum.Hair:
                    titleIcon.SetSprite("hearBoy");
                    break;
                case PlyerClothConfEnum.Face:
                    titleIcon.SetSprite("faceBoy");
                    break;
                case PlyerClothConfEnum.Body:
                    titleIcon.SetSprite("clothBoy");
                    break;
                default:
                    break;
            }
        }


        DestroyAll();
        // Filled only the first time; the search includes inactive panels and this one, which
        // OnClick skips by reference.
        if (clothPartOperationList.Count == 0)
        {
            clothPartOperationList.AddRange(this.transform.parent.GetComponentsInChildren<PlayerSuitClothElementOperation>(true));
        }
        // Options are filtered by LTCharactor's current gender, not by the gender argument.
        List<PlyerSuitClothConf> resultList = PlayerSuitClothConfManager.GetConfByType(ClothEnum, LTCharactor.Instance.curGender);
        foreach (PlyerSuitClothConf item in resultList)
        {
            PlayerSuitClothElement element = NGUITools.AddChild(partGrid.gameObject, partPrefab).GetComponent<PlayerSuitClothElement>();
            // Setup runs before the new element's Start, so its labels and icon read this config.
            element.Setup(item);
            element.forwardEvents.target = partHit;
        }
        partGrid.Reposition();

        // Skin options are built only when the panel has at least one part option: Hair gets
        // HairColor configs, Face gets FaceSkin configs, and Body gets none.
        if (resultList.Count > 0)
        {
            if (ClothEnum == PlyerClothConfEnum.Hair)
            {
                List<PlyerSuitClothConf> skinResultList = PlayerSuitClothConfManager.GetConfByType(PlyerClothConfEnum.HairColor, LTCharactor.Instance.curGender);
                foreach (PlyerSuitClothConf item in skinResultList)
                {
                    PlayerSuitClothSkinElement element = NGUITools.AddChild(skinGrid.gameObject, skinPrefab).GetComponent<PlayerSuitClothSkinElement>();
                    element.Setup(item);
                    element.forwardEvents.target = skinHit;
                }
            }
            if(ClothEnum == PlyerClothConfEnum.Face)
            {
                List<PlyerSuitClothConf> skinResultList = PlayerSuitClothConfManager.GetConfByType(PlyerClothConfEnum.FaceSkin, LTCharactor.Instance.curGender);
                foreach (PlyerSuitClothConf item in skinResultList)
                {
                    PlayerSuitClothSkinElement element = NGUITools.AddChild(skinGrid.gameObject, skinPrefab).GetComponent<PlayerSuitClothSkinElement>();
                    element.Setup(item);
                    element.forwardEvents.target = skinHit;
                }
            }
            
        }
        skinGrid.Reposition();

        if (playerSuitClothElements == null)
        {
            playerSuitClothElements = new List<PlayerSuitClothElement>();
        }
        // The lists are rebuilt from the grids' children, inactive ones included, rather than from
        // the loops above; this relies on DestroyAll having removed the old children.
        playerSuitClothElements.AddRange(partGrid.GetComponentsInChildren<PlayerSuitClothElement>(true));

        if (playerSuitClothSkinElements == null)
        {
            playerSuitClothSkinElements = new List<PlayerSuitClothSkinElement>();
        }
        playerSuitClothSkinElements.AddRange(skinGrid.GetComponentsInChildren<PlayerSuitClothSkinElement>(true));
    }

    void OnClick()
    {
        // A click on a panel that is already open does nothing.
        if (state == State.Open)
        {
            return;
        }
        state = State.Open;
        // Only other panels that are open get rewound.
        foreach (PlayerSuitClothElementOperation operation in clothPartOperationList)
        {
            if (operation != this && operation.state == State.Open)
            {
                operation.OnClose();
            }
        }
      
        // The forward animation starts one frame later, in the coroutine below.
        StartCoroutine(wait());
    }

    IEnumerator wait()
    {
        yield return null;
        if (clickAnimation != null)
        {
            // Rewinds to the start and plays forward once at normal speed.
            clickAnimation[clickAnim].normalizedTime = 0f;
            clickAnimation[clickAnim].speed = 1f;
            clickAnimation[clickAnim].wrapMode = WrapMode.Once;
            clickAnimation.Play(clickAnim);
        }
    }

    public void OnOpen()
    {

    }

    /// <summary>
    /// Snaps the panel back to the first frame of its clip. Play selects the clip, and time 0 with
    /// the state briefly enabled lets Sample apply that pose. Disabling the state then stops the
    /// clip from advancing.
    /// </summary>
    public void OnClose()
    {
        if (clickAnimation != null)
        {
            state = State.Close;
            AnimationState anim = clickAnimation[clickAnim];
            anim.wrapMode = WrapMode.Once;
            clickAnimation.Play(clickAnim);
            anim.time = 0f;
            anim.enabled = true;
            clickAnimation.Sample();
            anim.enabled = false;
        }
    }
}
