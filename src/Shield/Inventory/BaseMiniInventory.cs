/*
 * Smaller inventory panel that pads a grid with clickable empty cells up to maxItemCount and
 * passes their clicks to onClickDelegate. Awake creates both lists, Init fills the gaps and
 * repositions the grid one frame later, and ClearList or Back destroys every cell.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Shield.Inventory {
	
	public class BaseMiniInventory : MonoBehaviour {

		public GameObject itemDetailPopup;

		public UIScrollView scrollView;

		public UIGrid grid;

		protected List<GameObject> itemList;
		
		protected List<GameObject> emptyList;
		
		public delegate void OnClickDelegate();
		
		public OnClickDelegate onClickDelegate;
		
		public int maxItemCount = 10;


		void Awake() {

			itemList = new List<GameObject>();
			emptyList = new List<GameObject>();

		}
		
		public IEnumerator Init() {

			if(itemList.Count < maxItemCount) {
				
				emptyList.Clear();
				
				// With 3 items and a capacity of 10, seven empty cells are added.
				for(int i = 0; i < maxItemCount - itemList.Count; i++) {

					GameObject temp = NGUITools.AddChild(grid.gameObject, ObjectLoader.Load( "Prefabs/UI/Inventory/EmptyTemplate", false ) as GameObject);
					temp.GetComponent<EmptyTemplate>().SetData(true);

					temp.GetComponent<ExtButton>().onClick.Add(new EventDelegate(() => {

						// The delegate is read at click time, so it can be set after Init has run.
						if(onClickDelegate != null) {
							
							onClickDelegate();
							
						}
						
					} ));
					
					emptyList.Add(temp);
					
				}
				
			}
			
			// The grid is repositioned one frame after the empty cells are added.
			yield return null;

			grid.Reposition();

		}
		
		public void ClearList() {
			
			foreach(GameObject item in itemList) {

				Destroy(item);
				
			}
			
			itemList.Clear();

			foreach(GameObject item in emptyList) {

				Destroy(item);

			}
			
			emptyList.Clear();
			
		}

		public void Back() {

			ClearList ();

			gameObject.SetActive(false);

		}

		public List<GameObject> GetItemObjectList() {

			return itemList;

		}

		public List<GameObject> GetEmptyObjectList() {

			return emptyList;
			
		}

	}
}
