using System.Collections.Generic;

// The parts of IAPManager_New that the shop and the family tasks call beside its main file.
public partial class IAPManager_New
{
    // Where a gift dialog was opened from (OpenGiftDialog's openPos): the family-task shortages, after the ids other callers use.
    public enum IAPShowType
    {
        FamilyTaskGold = 69,
        FamilyTaskDiamond = 70,
    }

    // The material shop's offers, from the StoreMaterial list (<StoreMaterials><StoreMaterial id=".." .../></StoreMaterials>).
    public void ReadStoreMaterialXml()
    {
        if (StoreMaterialList == null)
        {
            StoreMaterialList = new List<ShopMaterial>();
        }
        StoreMaterialList.Clear();
        if (Asset_StoreMaterial == null || string.IsNullOrEmpty(Asset_StoreMaterial.text))
        {
            return;
        }
        XMLParser parser = new XMLParser();
        XMLNode node = parser.Parse(Asset_StoreMaterial.text);
        XMLNodeList nodeList = node.GetNodeList("StoreMaterials>0>StoreMaterial");
        for (int i = 0; nodeList != null && i < nodeList.Count; i++)
        {
            StoreMaterialList.Add(ShopMaterial.LoadMaterial(nodeList[i] as XMLNode));
        }
    }
}
