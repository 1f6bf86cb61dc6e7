/*
 * Runs the animal shop panel. On start it hides itself in visit mode; otherwise it builds one item
 * per buyable category and slides the panel open unless the first-time tutorial is active. Open
 * and close flip the tween direction, the close button and isOpen together, so the flag must stay
 * in step with the panel's position.
 */
using UnityEngine;
using System.Collections.Generic;

public class TinyFarmShop : MonoBehaviour
{
    List<TinyFarmAnimalsCategory> animalsList;
    public GameObject hitZone;
    public UIGrid shopTable;
    public GameObject shopItem;

    private bool isOpen = false;
    public TweenPosition tweenPosition;
    public GameObject closeObj;
    // Use this for initialization
    void Start()
    {
        if (TinyFarm.Instance.isVisitMode)
        {
            gameObject.SetActive(false);
        }
        else
        {
            closeObj.SetActive(false);
            UpdateContentItems();
            isOpen = false;
            if (!FTUEManager.IsFTUEActive())
            {
                OnOpenButtonClick();
            }
        }
        SetFarmShopTweenPosition();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void UpdateContentItems()
    {
        animalsList = TinyFarmManager.GetBuyableAnimalsList();
        // Clearing assumes each destroyed child leaves the grid at once. Otherwise childCount
        // would not drop and the loop would not end.
        while (shopTable.transform.childCount > 0)
        {
            NGUITools.Destroy(shopTable.transform.GetChild(0).gameObject);
        }
        for (int i = 0; i < animalsList.Count; i++)
        {
            TinyFarmAnimalsCategory tinyFarmAnimalsCategory = animalsList[i];
            GameObject shopItemObj = NGUITools.AddChild(shopTable.gameObject, shopItem);
            shopItemObj.GetComponent<TinyFarmShopItem>().Setup(gameObject, tinyFarmAnimalsCategory, hitZone);
            shopTable.repositionNow = true;
        }
    }

    void OnOpenButtonClick()
    {
        tweenPosition.Play(!isOpen);
        tweenPosition.Reset();
        isOpen = !isOpen;
        closeObj.SetActive(isOpen);
    }

    void OnCloseButtonClick()
    {
        if (isOpen)
        {
            tweenPosition.Play(!isOpen);
            isOpen = !isOpen;
            closeObj.SetActive(isOpen);
        }
    }


    void SetFarmShopTweenPosition()
    {
        TweenPosition twp = GetComponent<TweenPosition>();
        if (twp != null)
        {
            // These from/to values are set on the TweenPosition found on this GameObject, which is
            // looked up separately from the tweenPosition field.
            twp.from = new Vector3(-500f, 108f, -40f);
            twp.to = new Vector3(500f, 108f, -40f);
        }
    }
}
