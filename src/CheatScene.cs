/*
 * Builds a grid of toggle buttons, one per CharacterData table entry, lets the player pick a set
 * of character ids, and sends that set to the server. Awake fills the grid and then reports
 * loading complete. selectCharacter keeps the select list and the count label in step with each
 * toggle. SendCreate turns the list into JSON and moves to the lobby once the server replies.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CheatScene : MonoBehaviour
{
    public GameObject button_template;

    public GameObject selectGrid;

    public UILabel count;

    private Dictionary<string, IDataStruct> characters;

    private List<string> select;

    private void Awake()
    {
        this.select = new List<string>();
        this.characters = TableManager.Instance.GetTable<CharacterData>();
        using (Dictionary<string, IDataStruct>.ValueCollection.Enumerator enumerator = this.characters.Values.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                // Every value in the table is cast to CharacterData, so the table must hold only
                // that type or the cast throws.
                CharacterData characterData = (CharacterData)enumerator.Current;
                GameObject gameObject = UnityEngine.Object.Instantiate(this.button_template) as GameObject;
                gameObject.name = characterData.templateId.ToString();
                gameObject.transform.parent = this.selectGrid.transform;
                gameObject.transform.position = Vector3.zero;
                gameObject.transform.localScale = Vector3.one;
                gameObject.SetActive(true);
                // The icon path is the FaceIcon folder, then characterImage, then a trailing "F".
                gameObject.GetComponentInChildren<UI2DSprite>().sprite2D = (ObjectLoader.Load("Image/Illustration/FaceIcon/" + characterData.characterImage + "F", false) as Sprite);
                gameObject.GetComponentInChildren<UILabel>().text = gameObject.name;
            }
        }
        // Runs only after every button exists, so the loading screen ends with a full grid.
        SceneManager.Instance.LoadManager.GetComponent<Loading>().LoadComplete();
    }

    public void selectCharacter(string id, GameObject toggle)
    {
        if (toggle.GetComponent<UIToggle>().value)
        {
            // Both checks keep each id in the list at most once, so a repeated toggle event leaves
            // the list and count unchanged.
            if (!this.select.Contains(id))
            {
                this.select.Add(id);
            }
        }
        else if (this.select.Contains(id))
        {
            this.select.Remove(id);
        }
        this.count.text = this.select.Count.ToString();
    }

    public void SendCreate()
    {
        // With nothing selected the request carries an empty string; otherwise it carries a JSON
        // array such as ["3","7"].
        string data = string.Empty;
        if (this.select.Count > 0)
        {
            data = JsonMapper.ToJson(this.select);
        }
        Debug.Log(data);
        CServer.Instance.Character.CreateCharacter(data, delegate(CResponse r)
        {
            // The response r is never read, so the lobby loads whatever the server returned.
            SceneManager.Instance.GoTo(SceneName.LOBBY);
        });
    }
}
