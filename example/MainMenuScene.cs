// The engine's part for the first scene, MainMenu: what the scene file and the button prefabs hold,
// built as plain objects (no art, no layout). Used by the start and by the tests.
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every builder here makes bare GameObjects carrying only the listed components, and their names
/// are the lookup keys: Program finds PanelBUTTONS_Group and checkForNickname by name, and
/// BBStaticVariable.showErrorMessage finds _EventMessageController and TextErrorPrefix, so renaming
/// one breaks those lookups.
/// </summary>
public static class MainMenuScene
{
    /// <summary>
    /// Every component type in components is added when the object is constructed; a null parent
    /// leaves the object at the scene root.
    /// </summary>
    public static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        // With worldPositionStays false the object keeps its local position, rotation and scale as
        // created, relative to the new parent.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Builds an object holding only T and returns that component: Make&lt;Text&gt;("Text",
    /// item.transform) returns the Text on a new child named "Text".
    /// </summary>
    public static T Make<T>(string name, Transform parent) where T : Component
    {
        return Make(name, parent, typeof(T)).GetComponent<T>();
    }

    /// <summary>Registers the button prefabs and the MainMenu scene builder.</summary>
    public static void Register()
    {
        // Each prefab is a factory lambda, so every request builds a fresh instance with a null
        // parent.
        EngineLoop.RegisterPrefab("selectGroupButtonItem", () =>
        {
            GameObject item = Make("selectGroupButtonItem", null, typeof(RectTransform), typeof(Button));
            // Program reads a group button's label as the first Text found under that button,
            // which for this prefab is this single child.
            Make<Text>("Text", item.transform);
            return item;
        });
        EngineLoop.RegisterPrefab("selectLevelButtonItem", () =>
        {
            GameObject item = Make("selectLevelButtonItem", null, typeof(RectTransform), typeof(Button));
            // The level item carries an image child as well as its label.
            Make("ButtonViewImageOnSelectGroup", item.transform, typeof(RectTransform), typeof(RawImage));
            Make<Text>("Text", item.transform);
            return item;
        });
        EngineLoop.RegisterPrefab("MultiplayerItemRoomUUI", () =>
        {
            GameObject item = Make("MultiplayerItemRoomUUI", null, typeof(RectTransform), typeof(Button));
            // Both room items share the tag roomButton, so the no-rooms placeholder is found along
            // with real room entries.
            item.tag = "roomButton";
            foreach (string label in new[] { "UILabelPlayersNum", "UILabelRoomName", "UILabelButtJoin" }) Make<Text>(label, item.transform);
            Make<RawImage>("RawImageTrack", item.transform);
            return item;
        });
        EngineLoop.RegisterPrefab("MultiplayerItemRoomNoRoomsUUI", () =>
        {
            // The placeholder has only a RectTransform and no Button, so it cannot be clicked.
            GameObject item = Make("MultiplayerItemRoomNoRoomsUUI", null, typeof(RectTransform));
            item.tag = "roomButton";
            return item;
        });
        // Build is only registered here; it runs when the scene named MainMenu loads, which is why
        // Program calls Register before EngineLoop.LoadScene("MainMenu").
        EngineLoop.RegisterScene("MainMenu", Build);
    }

    /// <summary>The multiplayer lobby on the menu's multiplayer panel.</summary>
    static void BuildLobby(Transform panel)
    {
        GameObject connect = Make("NGuiUICompleteForMPConnect", panel, typeof(RectTransform));
        Make<InputField>("InputFieldPlayername", connect.transform);
        Make<InputField>("InputFieldRoomName", connect.transform);
        Make<Text>("UILabelInfoMessageOnMPConnecting", connect.transform);
        Make("PanelBUTTONS_Rooms", connect.transform, typeof(RectTransform));
        // The lobby controller's public fields are pointed at the objects made in this method, the
        // way a scene file would hold the references.
        var lobby = Make<BBGameControllerMultiplayer>("MultiplayerController", panel);
        lobby.NGuiUICompleteForMPConnect = connect;
        lobby.togglePlayersNumber = new Toggle[4];
        int[] players = { 2, 4, 5, 6 };
        // Toggle i is named from players[i]: index 0 gives ToggleMaxPlayer_2, then _4, _5 and _6.
        for (int i = 0; i < 4; i++) lobby.togglePlayersNumber[i] = Make<Toggle>("ToggleMaxPlayer_" + players[i], connect.transform);
        // Only the first toggle starts on, so two players is the starting choice.
        lobby.togglePlayersNumber[0].isOn = true;
        lobby.ChooselevelScrollView = Make("ChooseMapContainer", panel, typeof(RectTransform));
        lobby.UnityUIScrolllevelMapChoice = Make("ScrollMapChoice", lobby.ChooselevelScrollView.transform, typeof(RectTransform));
        // Six plain track buttons, selectLevelButtonItem_TRACK_1 to _6, made directly rather than
        // from the registered prefab.
        for (int i = 1; i <= 6; i++) Make("selectLevelButtonItem_TRACK_" + i, lobby.UnityUIScrolllevelMapChoice.transform, typeof(RectTransform), typeof(Button));
        lobby.panelSelectLevelScrollViewRoot = Make("PanelBUTTONS_Levels", lobby.ChooselevelScrollView.transform, typeof(RectTransform));
        // Hidden after its children exist; deactivating the parent hides the whole subtree while
        // each child keeps its own active flag.
        lobby.ChooselevelScrollView.SetActive(false);
        lobby.SliderDownloadProgress = Make<Slider>("SliderDownloadProgress", panel);
        lobby.TextDownloadProgress = Make<Text>("TextDownloadProgress", lobby.SliderDownloadProgress.transform);
        lobby.SliderDownloadProgressOnItemChoice = Make<Slider>("SliderDownloadProgressOnItemChoice", panel);
        lobby.TextDownloadProgressOnItemChoice = Make<Text>("TextDownloadProgressOnItemChoice", lobby.SliderDownloadProgressOnItemChoice.transform);
        lobby.loadingText = Make("loadingText", panel, typeof(Text));
        // The two download sliders and the loading text all start hidden.
        lobby.SliderDownloadProgress.gameObject.SetActive(false);
        lobby.SliderDownloadProgressOnItemChoice.gameObject.SetActive(false);
        lobby.loadingText.SetActive(false);
    }

    static void Build()
    {
        Transform canvas = Make("Canvas", null, typeof(RectTransform)).transform;
        GameObject sound = Make("soundController", null, typeof(AudioSource), typeof(BBMainMenuSoundController));
        var soundController = sound.GetComponent<BBMainMenuSoundController>();
        // The as cast gives null when the resource is missing or is not an AudioClip, so either
        // clip field may end up null.
        soundController.clip_tap = Resources.Load("startALARM") as AudioClip;
        soundController.clip_swipe = Resources.Load("completed") as AudioClip;

        GameObject completeMenu = Make("completeMenuWindow", canvas, typeof(RectTransform));
        GameObject baseMenu = Make("BaseMenuWindow", completeMenu.transform, typeof(RectTransform));
        // Created empty on the canvas; Program waits until it has at least one child before
        // printing the group buttons.
        Make("PanelBUTTONS_Group", canvas, typeof(RectTransform));
        Make<Text>("TextInfo", baseMenu.transform);
        // Starts on, matching the true default of BBStaticVariable.UseRearMirrows.
        Make<Toggle>("ToggleUseRearMirrows", baseMenu.transform).isOn = true;
        Make<Toggle>("ToggleIsALowPoweredDevice", baseMenu.transform);
        foreach (string button in new[] { "ButtonCLEAR_CACHE", "ButtonRANKING", "ButtonRESET_INITIAL_STATE", "ButtonMULTIPLAYER", "ButtonGARAGE", "buttonFacebook" })
            Make(button, baseMenu.transform, typeof(RectTransform), typeof(Button));
        GameObject levelsView = Make("ScrollChooseLevel", canvas, typeof(RectTransform));
        GameObject levelsRoot = Make("PanelBUTTONS_Levels", levelsView.transform, typeof(RectTransform));
        Make("ImageBGSelectLevelTEMP", levelsRoot.transform, typeof(RectTransform), typeof(RawImage));

        GameObject nickname = Make("checkForNickname", canvas, typeof(RectTransform));
        Make<InputField>("InputFieldNickname", nickname.transform);
        Make("ButtonSAVE_NICKNAME", nickname.transform, typeof(RectTransform), typeof(Button));
        // Hidden at build time; GameObject.Find skips inactive objects, so Program reports the
        // panel as up only once something activates it.
        nickname.SetActive(false);

        GameObject ranking = Make("rankingSystem", canvas, typeof(RectTransform));
        var rankingList = Make<rankingListUpdate>("BBPanelRankingViewWindow", ranking.transform);
        rankingList.TextRankingList = Make<Text>("TextRankingList", rankingList.transform);
        ranking.SetActive(false);

        GameObject multiplayer = Make("ContainerChooseMPServer", canvas, typeof(RectTransform));
        BuildLobby(multiplayer.transform);
        // The lobby is built inside the container first, then the whole container is hidden
        // together.
        multiplayer.SetActive(false);
        GameObject loading = Make("loadingPanel", canvas, typeof(RectTransform));
        loading.SetActive(false);

        // Made at the root under the exact name showErrorMessage looks for; its error container is
        // made next on the canvas with the TextErrorPrefix label directly under it.
        var messages = Make<EventMessageController>("_EventMessageController", null);
        messages.ErrorMessageContainer = Make("ErrorMessageContainer", canvas, typeof(RectTransform), typeof(Button));
        Make<Text>("TextErrorPrefix", messages.ErrorMessageContainer.transform);
        // Starts hidden; showErrorMessage activates it when a message is shown.
        messages.ErrorMessageContainer.SetActive(false);

        // The menu controller is made last, so every object its fields point to already exists
        // when they are assigned.
        var menu = Make<BBMainMenuController>("MainMenuController", null);
        menu.defaultCarColor = new Color[] { Color.red, Color.white, Color.green };
        menu.ContainerChooseMPServer = multiplayer;
        menu.panelSelectLevelScrollViewRoot = levelsRoot;
        menu.ChooselevelScrollView = levelsView;
        menu.checkForNickname = nickname;
        menu.BaseMenuWindow = baseMenu;
        menu.rankingSystem = ranking;
        menu.completeMenuWindow = completeMenu;
        menu.loadingPanel = loading;
    }
}
