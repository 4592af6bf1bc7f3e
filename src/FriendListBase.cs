using System.Collections.Generic;
using UnityEngine;

namespace HaWeb
{
    /// <summary>
    /// A scrolling list of companion rows (FriendListItem), one per player, made from a row
    /// template under the grid.
    /// </summary>
    public class FriendListBase : MonoBehaviour
    {
        [SerializeField]
        protected UIGrid grid;
        [SerializeField]
        protected FriendListItem rowTemplate;

        protected List<GameObject> rows = new List<GameObject>();

        public int rowCount
        {
            get { return rows.Count; }
        }

        public void MakeCompanionRows(IEnumerable<FriendList.FriendInfo> friends, CompanionType companionType, bool isMission)
        {
            foreach (FriendList.FriendInfo friend in friends)
            {
                MakeCompanionRow(friend, companionType, isMission);
            }
        }

        public GameObject MakeCompanionRow(FriendList.FriendInfo friend, CompanionType companionType, bool isMission)
        {
            GameObject row = NGUITools.AddChild(grid.gameObject, rowTemplate.gameObject);
            row.SetActive(true);
            row.GetComponent<FriendListItem>().Init(friend, companionType, isMission);
            rows.Add(row);
            grid.Reposition();
            return row;
        }

        public void DeleteCompanionRow(GameObject row)
        {
            rows.Remove(row);
            // Unparented at once so the grid lays out without it in this frame.
            row.transform.parent = null;
            Destroy(row);
            grid.Reposition();
        }
    }
}
