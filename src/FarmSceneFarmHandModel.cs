// The draggable farm hand of a farm-scene cell: tells when it is dropped on a slot, pressed, or asks for an invite.
using System;
using UnityEngine;

public class FarmSceneFarmHandModel : MonoBehaviour
{
    public delegate void DropHeroHandler(FarmSceneFarmHandCell hero);
    public delegate void ShowArrowHandler(FarmSceneFarmHandCell hero, bool pressed);

    public event DropHeroHandler DropHero;
    public event ShowArrowHandler ShowArrow;
    public event Action OpenInvitationDialog;

    public bool DisableDrag;
    public FarmSceneFarmHandCell Cell;

    // Drops the hand as if the player had dragged it onto a slot.
    public void ForcedRaiseDropHero()
    {
        if (DropHero != null)
        {
            DropHero(Cell);
        }
    }

    private void OnPress(bool pressed)
    {
        if (Cell != null && Cell.HeroId == null)
        {
            if (!pressed && OpenInvitationDialog != null)
            {
                OpenInvitationDialog();
            }
            return;
        }
        if (ShowArrow != null)
        {
            ShowArrow(Cell, pressed);
        }
        if (!pressed && !DisableDrag && DropHero != null)
        {
            DropHero(Cell);
        }
    }
}
