/*
 * Fills the two card frames of an accessory comparison dialog, one with the current accessory and
 * one with the new accessory.
 */
using UnityEngine;

namespace Shield.Accessory
{
	public class AccessoryEquipmentCompare : DialogConfirm
	{
		[SerializeField] private GameObject baseAccessoryFrame;
		[SerializeField] private GameObject newAccessoryFrame;
		[SerializeField] private GameObject message;
			
		public void Init(AccessoryInventoryItem baseInventoryItem, AccessoryInventoryItem newInventoryItem)
		{
			// Each frame is emptied and rebuilt only when its item is non-null; a null item leaves
			// whatever card that frame already held.
			if(baseInventoryItem != null)
			{
				// DestroyImmediate lowers childCount at once, which this loop needs in order to
				// end.
				while ( baseAccessoryFrame.transform.childCount > 0 ) 
				{
					DestroyImmediate( baseAccessoryFrame.transform.GetChild(0).gameObject );
				}

				// The generic ItemTemplate is turned into a display-only accessory card: its
				// collider is turned off, an AccessoryElement is built from its BaseElement, and
				// the BaseElement is removed.
				GameObject item = NGUITools.AddChild (baseAccessoryFrame, ObjectLoader.Load("Prefabs/UI/Inventory/ItemTemplate") as GameObject);
				item.GetComponent<BoxCollider>().enabled = false;

				AccessoryElement accessoryEl = item.AddComponent<AccessoryElement>();
				accessoryEl.Factory(item.GetComponent<BaseElement>());
				
				DestroyImmediate( item.GetComponent<BaseElement>() );

				accessoryEl.SetData(baseInventoryItem);
			}

			if(newInventoryItem != null)
			{
				while ( newAccessoryFrame.transform.childCount > 0 ) 
				{
					DestroyImmediate( newAccessoryFrame.transform.GetChild(0).gameObject );
				}
				
				GameObject item = NGUITools.AddChild (newAccessoryFrame, ObjectLoader.Load("Prefabs/UI/Inventory/ItemTemplate") as GameObject);
				item.GetComponent<BoxCollider>().enabled = false;

				AccessoryElement accessoryEl = item.AddComponent<AccessoryElement>();
				accessoryEl.Factory(item.GetComponent<BaseElement>());
				
				DestroyImmediate( item.GetComponent<BaseElement>() );

				accessoryEl.SetData(newInventoryItem);
			}
		}
	}
}
