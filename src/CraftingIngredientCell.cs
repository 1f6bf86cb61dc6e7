// The pressable side of a crafting ingredient: pressing it shows where the ingredient comes from.
using UnityEngine;

public class CraftingIngredientCell : MonoBehaviour
{
    public ProtoInventoryItem Ingredient { get; private set; }
    public int Required { get; private set; }
    public string LocationId { get; private set; }
    public CraftingRequirementCell RequirementCell { get; private set; }
    public ProtoInventoryItem CraftedItem { get; private set; }

    private CraftingDialog _dialog;

    public void Setup(ProtoInventoryItem ingredient, int required, string locationId, CraftingRequirementCell requirementCell, CraftingDialog dialog, ProtoInventoryItem craftedItem)
    {
        Ingredient = ingredient;
        Required = required;
        LocationId = locationId;
        RequirementCell = requirementCell;
        _dialog = dialog;
        CraftedItem = craftedItem;
    }

    private void OnPress(bool pressed)
    {
        if (_dialog != null)
        {
            _dialog.OnIngredientPress(pressed);
        }
    }
}
