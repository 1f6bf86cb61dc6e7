/*
 * Represents a parking spot that shows the parked car's image. For Self or Friend parks it
 * attaches an owner-details child built from a prefab. From Start to OnDestroy it listens to the
 * decorate editor mode event, hiding that child in editor mode and re-running its init on exit so
 * its timer is re-seeded. Tapping the spot opens the in-park details dialog only outside editor
 * mode and only for cars the local player owns.
 */
using UnityEngine;

public class MarketCarParking : MonoBehaviour
{
    public Park parkData;
    private ParkOwner parkOwner;

    public UISprite icon;

    public SVDialog CarInParkDetailDialog;

    public GameObject OwnerDetailsPrefab;
    public GameObject OwnerDetailsContainer;

    private GameObject carOwnerDetails;

    public long carBuyTime;

    private void Start()
    {
        MarketNotifications.DecorateEditorMode += EditorModeCallback;
    }

    private void EditorModeCallback(bool editor)
    {
        if (editor)
        {
            if(carOwnerDetails!=null)
                carOwnerDetails.SetActive(false);
        }
        else
        {
            if (carOwnerDetails != null)
            {
                carOwnerDetails.SetActive(true);
                carOwnerDetails.GetComponent<MarketCarOwnerDetails>().init();
            }
        }
    }

    private void OnDestroy()
    {
        MarketNotifications.DecorateEditorMode -= EditorModeCallback;
    }

    public void SetUp(Park park, ParkOwner owner)
    {
        if (park == null)
        {
            return;
        }

        this.parkData = park;
        this.parkOwner = owner;

        updateMsg();
        createCarOwnerDetails();
    }
    /// <summary>
    /// NPC spots show only the config image and drop any existing owner-details child.
    /// </summary>
    public void SetUp(CarConf conf)
    {
        parkOwner = ParkOwner.Npc;

        icon.SetSprite(conf.image);

        if (carOwnerDetails!=null)
        {
            Destroy(carOwnerDetails);
        }
    }

    private void updateMsg()
    {
        carBuyTime = parkData.car.buyTime;

        CarConf carConf = MarketConfManager.instance.GetCarConf(parkData.carId, parkData.car.level);
        icon.SetSprite(carConf.image);
    }

    public void OnParkDetail()
    {
        if (SuperMarket.Instance.curDecorateMode == DecorateMode.editor)
        {
            return;
        }

        // Own parks always qualify, but a friend's park qualifies only when the parked car's owner
        // id equals the local player id.
        if (parkOwner == ParkOwner.Self || (parkOwner == ParkOwner.Friend && parkData.carUid == (long)ParkSystemManager.Instance.SelfUid))
        {
            SVUIManager.Instance.OpenDialog(CarInParkDetailDialog).GetComponent<MarketCarInParkDetails>().SetUp(parkData,parkOwner);
        }
    }

    private void createCarOwnerDetails()
    {
        if (parkOwner == ParkOwner.Self || parkOwner == ParkOwner.Friend)

        {
            // Reuses the existing child across SetUp calls and only re-runs its SetUp.
            if (carOwnerDetails == null)
            {
                carOwnerDetails = NGUITools.AddChild(OwnerDetailsContainer, OwnerDetailsPrefab);
            }
            carOwnerDetails.GetComponent<MarketCarOwnerDetails>().SetUp(this.parkData, this);
        }
    }

}
