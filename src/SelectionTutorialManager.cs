/*
 * Shows a one-time tutorial popup the first time the player opens certain screens after the forced
 * tutorial. Init loads a bit set of seen screens from PlayerPrefs, keyed by the account nickname.
 * CheckFlagState turns the current scene name into a TutorialFlag name; on the accessory screen it
 * uses the tab name instead. If that name is valid and its bit is unset, it sets and saves the bit
 * and adds the SelectionTutorial prefab under the given UI root, passing the name as the image
 * key.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UniLinq;
using UnityEngine;

public class SelectionTutorialManager : MonoBehaviour
{
    /// <summary>
    /// Each screen owns one bit, and AllCompleted is all eight bits, equal to maxFlag; e.g. saved
    /// 0x05 plus SelectMission 0x08 gives 0x0D.
    /// </summary>
    [Flags]
    public enum TutorialFlag
    {
        None = 0x0,
        AccessoryDisassemble = 0x1,
        AccessoryCraftInventory = 0x2,
        CharacterInventory = 0x4,
        SelectMission = 0x8,
        Inventory = 0x10,
        Gacha = 0x20,
        AccessoryEnhancement = 0x40,
        Transmission = 0x80,
        AllCompleted = 0xFF
    }

    public const int maxFlag = byte.MaxValue;

    private static SelectionTutorialManager instance;
    private SelectionTutorialManager.TutorialFlag savedFlags;
    private string currentFlagName;
    private GameObject selectionTutorial;

    /// <summary>
    /// Created on first access on a new GameObject marked DontDestroyOnLoad, so the loaded flags
    /// live across scene changes.
    /// </summary>
    public static SelectionTutorialManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject gameObject = new GameObject("SelectionTutorialManager");
                DontDestroyOnLoad(gameObject);
                instance = gameObject.AddComponent<SelectionTutorialManager>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Must run before CheckFlagState; until then savedFlags keeps its default None. The key
    /// includes the nickname, so each account has its own set.
    /// </summary>
    public void Init()
    {
        savedFlags = (TutorialFlag)PlayerPrefs.GetInt(AccountManager.Instance.Account.nickname + "_SelectionTutorial", 0);
        currentFlagName = GetCurrentSceneName();
        Debug.Log("Init() - savedFlags : " + savedFlags + " / currentFlagName : " + currentFlagName);
    }

    public void CheckFlagState(GameObject uiRoot, GameObject tab = null)
    {
        if (savedFlags == TutorialFlag.AllCompleted)
        {
            return;
        }

        // Read fresh on every check because the singleton outlives the scene it was set up in.
        currentFlagName = GetCurrentSceneName();

        Debug.Log("currentFlagName : " + currentFlagName);

        if (!IsForceTutorialFinished()) return; //강제튜토리얼이 끝나지 않으면 리턴

        //악세서리 탭에 따라 달라지는 튜토리얼 플래그 처리 부분
        if (currentFlagName == "Accessory" && tab != null) currentFlagName = tab.name;

        if (!IsValidFlag())
        {
            Debug.Log("Invalid Flag");
            return; //유효하지 않은 플래그인 경우
        }
        if (IsAlreadyVisited()) return; //이미 플래그가 저장된 경우
        SaveTutorialFlag(); //유효한 플래그인 경우 플래그를 저장
        CreateTutorialPrefab(uiRoot); //유효한 플래그인 경우 튜토리얼 프리팹 생성
    }

    string GetCurrentSceneName()
    {
        string result = SceneManager.Instance.CurrentSceneName;
        // Keeps only the part before the first underscore, e.g. Gacha_Main becomes Gacha.
        if (result.Contains("_")) result = result.Remove(result.IndexOf("_"));
        return result;
    }

    //enum TutorialFlag에 등록된 이름만 유효한 플래그
    bool IsValidFlag()
    {
        foreach (var flagName in Enum.GetNames(typeof(TutorialFlag)))
        {
            // The match ignores case, and the None and AllCompleted names also pass.
            if (string.Compare(flagName, currentFlagName, true) == 0) return true;
        }
        return false;
    }

    bool IsAlreadyVisited()
    {
        TutorialFlag currentFlag = (TutorialFlag)Enum.Parse(typeof(TutorialFlag), currentFlagName);
        // A screen counts as visited only if its bit is set: SelectMission 0x08 against saved 0x0D
        // gives 0x08, so true. A None name gives 0 and always counts as visited.
        int result = (int)currentFlag & (int)savedFlags;
        Debug.Log("IsAlreadyVisited() - currentFlag : " + currentFlag + "(" + (int)currentFlag + ") / result : " + result);
        return result == (int)currentFlag ? true : false;
    }

    bool IsForceTutorialFinished()
    {
        return AccountManager.Instance.Account.tutorialProgress >= 7;
    }

    void SaveTutorialFlag()
    {
        savedFlags = savedFlags | (TutorialFlag)Enum.Parse(typeof(TutorialFlag), currentFlagName);
        PlayerPrefs.SetInt(AccountManager.Instance.Account.nickname + "_SelectionTutorial", (int)savedFlags);
        Debug.Log("SaveTutorialFlag() : " + savedFlags);
    }

    void CreateTutorialPrefab(GameObject uiRoot)
    {
        if (!GameObject.Find("SelectionTutorial") || selectionTutorial == null)
        {
            selectionTutorial = NGUITools.AddChild(uiRoot, ObjectLoader.Load("Prefabs/Tutorial/SelectionTutorial", false) as GameObject);
            selectionTutorial.name = "SelectionTutorial";
            selectionTutorial.GetComponent<SelectionTutorial>().SetImage(currentFlagName);

            BackButtonManager.Instance.PushPopup(selectionTutorial, new BackButtonManager.Depth.CloseEventDelegate(selectionTutorial.GetComponent<SelectionTutorial>().Close));
        }
    }

}
