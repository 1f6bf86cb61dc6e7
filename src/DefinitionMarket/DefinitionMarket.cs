// Namespace of market definitions that MarketHouseUpGradeItem imports; the game uses none of its types.
namespace DefinitionMarket
{
}
