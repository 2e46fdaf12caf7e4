/*
 * Binds the generic inventory selection list to InventoryProxy entries and PurchaseListCell cells,
 * adding no members.
 */
using Game.Scene.UI;
using Game.Model.Proxy;
namespace Game.Scene.Shop
{
    public class PurchaseListView : InventorySelectView<InventoryProxy, PurchaseListCell> {}
}
