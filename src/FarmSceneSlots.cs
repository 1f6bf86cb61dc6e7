// The slots a farm scene offers to farm hands: hands dropped on free slots are placed; dragging one off frees it.
using System.Collections.Generic;
using UnityEngine;

public class FarmSceneSlots
{
    public delegate void ChangedHandler();

    public event ChangedHandler Changed;

    private readonly List<GameObject> _slots = new List<GameObject>();
    private readonly List<FarmSceneFarmHandCell> _placed = new List<FarmSceneFarmHandCell>();
    private readonly List<GameObject> _placedSlots = new List<GameObject>();

    public void AddSlot(GameObject slot)
    {
        _slots.Add(slot);
    }

    public int GetNumHeroes()
    {
        return _placed.Count;
    }

    public List<string> GetHeroIDs()
    {
        List<string> ids = new List<string>();
        foreach (FarmSceneFarmHandCell cell in _placed)
        {
            if (cell != null && cell.HeroId != null)
            {
                ids.Add(cell.HeroId);
            }
        }
        return ids;
    }

    public FarmSceneFarmHandCell GetPlacedHero()
    {
        return _placed.Count == 0 ? null : _placed[_placed.Count - 1];
    }

    // Places the hand on the next free slot; false when it is placed already or no slot is free.
    public bool OnDrop(FarmSceneFarmHandCell hero)
    {
        if (hero == null || _placed.Contains(hero) || _placed.Count >= _slots.Count)
        {
            return false;
        }
        GameObject slot = _slots.Find(s => !_placedSlots.Contains(s));
        _placed.Add(hero);
        _placedSlots.Add(slot);
        hero.Model.transform.position = slot.transform.position;
        RaiseChanged();
        return true;
    }

    public void OnDrag(FarmSceneFarmHandCell hero)
    {
        int index = _placed.IndexOf(hero);
        if (index >= 0)
        {
            _placed.RemoveAt(index);
            _placedSlots.RemoveAt(index);
            hero.Model.transform.localPosition = Vector3.zero;
            RaiseChanged();
        }
    }

    // The placed hands cheer: each model plays its celebrate animation when it has one.
    public void Celebrate()
    {
        foreach (FarmSceneFarmHandCell cell in _placed)
        {
            Animation animation = cell == null ? null : cell.Model.GetComponentInChildren<Animation>();
            if (animation != null)
            {
                animation.Play("celebrate");
            }
        }
    }

    private void RaiseChanged()
    {
        if (Changed != null)
        {
            Changed();
        }
    }
}
