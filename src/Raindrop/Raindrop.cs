// The publisher SDK namespace that IAPManager_New imports; the game uses none of its types.
namespace Raindrop
{
}
