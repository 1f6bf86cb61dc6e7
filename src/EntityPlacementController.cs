// Selects a world object for moving (or selling) it, showing the matching placement HUD, and deselects it.
using UnityEngine;

public class EntityPlacementController
{
    private static EntityPlacementController _instance;

    public GameObject MoveSell_PlacementHUDPrefab;
    public GameObject MoveOnly_PlacementHUDPrefab;

    private GameObject _hud;

    public GameObject SelectedEntity { get; private set; }

    public static EntityPlacementController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new EntityPlacementController();
            }
            return _instance;
        }
    }

    public void SelectEntity(GameObject entity, bool canSell)
    {
        DeselectEntity();
        SelectedEntity = entity;
        if (entity == null)
        {
            return;
        }
        foreach (Component component in entity.GetComponents<Component>())
        {
            IEntityPlacementListener listener = component as IEntityPlacementListener;
            if (listener != null)
            {
                listener.OnSelect();
            }
        }
        GameObject prefab = canSell ? MoveSell_PlacementHUDPrefab : MoveOnly_PlacementHUDPrefab;
        if (prefab != null)
        {
            _hud = (GameObject)Object.Instantiate(prefab, entity.transform.position, Quaternion.identity);
        }
    }

    public void DeselectEntity()
    {
        if (_hud != null)
        {
            Object.Destroy(_hud);
            _hud = null;
        }
        if (SelectedEntity != null)
        {
            foreach (Component component in SelectedEntity.GetComponents<Component>())
            {
                IEntityPlacementListener listener = component as IEntityPlacementListener;
                if (listener != null)
                {
                    listener.OnDeselect();
                }
            }
        }
        SelectedEntity = null;
    }
}
