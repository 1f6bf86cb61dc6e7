// Marks the crafting dialog for the crafting tutorial and queue, which find it by this type.
public interface ICraftingDialog
{
    void SetAmount(int amount);
}
