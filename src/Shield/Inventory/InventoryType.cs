/*
 * Chooses which list the inventory opens on: characters, accessories or materials.
 */
namespace Shield.Inventory
{
    public enum InventoryType
    {
        Character,
        Accessory,
        Material
    }
}
