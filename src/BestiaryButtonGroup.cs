/*
 * Switches the bestiary between three tabs, enemies, heroes and runes, keeping exactly one scroll
 * pane active. It shows the chosen tab's button as pressed and the others as raised. It also
 * points the shared drag listener at the active pane's draggable panel, so dragging scrolls the
 * tab that is visible. The last active pane is remembered and restored whenever the group is
 * enabled again.
 */
using UnityEngine;

public class BestiaryButtonGroup : MonoBehaviour {
    public GameObject m_enemiesButton;
    public GameObject m_heroesButton;
    public GameObject m_runesButton;

    public GameObject m_enemiesScrollPane;
    public GameObject m_heroesScrollPane;
    public GameObject m_runesScrollPane;
    /// <summary>
    /// Starts as the enemies pane in Awake; OnEnable reactivates it, so reopening the bestiary
    /// returns to the last tab shown.
    /// </summary>
    GameObject m_lastActiveScrollPane;

    public GameObject m_dragListenerObject;
    UIDragPanelContents m_dragPanelContents;

    public BestiaryEnemies m_enemiesScreen;

    public string buttonUpSpriteName;
    public string buttonDownSpriteName;

    void Awake() {
        m_dragPanelContents = m_dragListenerObject.GetComponent<UIDragPanelContents>();
        m_enemiesScrollPane.active = true;
        m_heroesScrollPane.active = false;
        m_runesScrollPane.active = false;
        m_lastActiveScrollPane = m_enemiesScrollPane;
    }

    /// <summary>
    /// Awake runs before the first OnEnable, so m_lastActiveScrollPane is already set here. Enemy
    /// entries are refreshed on every open, so unlock changes show up.
    /// </summary>
    void OnEnable() {
        m_enemiesScrollPane.active = false;
        m_heroesScrollPane.active = false;
        m_runesScrollPane.active = false;
        m_lastActiveScrollPane.active = true;
        m_enemiesScreen.UpdateBestiaryEnemies();
    }

    public void ButtonClicked(GameObject buttonObject) {
        // Only the enemies branch also checks whether its pane is already active; clicking the
        // enemies tab while it is shown does nothing.
        if(buttonObject == m_enemiesButton && !m_enemiesScrollPane.active) {
            m_enemiesScrollPane.active = true;
            m_heroesScrollPane.active = false;
            m_runesScrollPane.active = false;

            SetButtonDown(m_enemiesButton);
            SetButtonUp(m_heroesButton);
            SetButtonUp(m_runesButton);

            m_dragPanelContents.draggablePanel = m_enemiesScrollPane.GetComponent<UIDraggablePanel>();
            m_lastActiveScrollPane = m_enemiesScrollPane;
        } else if(buttonObject == m_heroesButton) {
            m_enemiesScrollPane.active = false;
            m_heroesScrollPane.active = true;
            m_runesScrollPane.active = false;

            SetButtonUp(m_enemiesButton);
            SetButtonDown(m_heroesButton);
            SetButtonUp(m_runesButton);

            m_dragPanelContents.draggablePanel = m_heroesScrollPane.GetComponent<UIDraggablePanel>();
            m_lastActiveScrollPane = m_heroesScrollPane;
        } else if(buttonObject == m_runesButton) {
            m_enemiesScrollPane.active = false;
            m_heroesScrollPane.active = false;
            m_runesScrollPane.active = true;

            SetButtonUp(m_enemiesButton);
            SetButtonUp(m_heroesButton);
            SetButtonDown(m_runesButton);

            m_dragPanelContents.draggablePanel = m_runesScrollPane.GetComponent<UIDraggablePanel>();
            m_lastActiveScrollPane = m_runesScrollPane;
        }
    }

    void SetButtonUp(GameObject buttonObj) {
        UIImageButton imageButton = buttonObj.GetComponent<UIImageButton>();

        // On Standalone the raised look uses the configurable sprite names and shows the down
        // sprite while pressed. Other platforms use fixed red, purple and grey sprites.
        if(SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.Standalone) {
            imageButton.normalSprite = buttonUpSpriteName;
            imageButton.hoverSprite = buttonUpSpriteName;
            imageButton.pressedSprite = buttonDownSpriteName;
            imageButton.target.spriteName = buttonUpSpriteName;
        } else {
            imageButton.normalSprite = "Button_Red01";
            imageButton.hoverSprite = "Button_Purple01";
            imageButton.pressedSprite = "Button_Grey01";
            imageButton.target.spriteName = "Button_Red01";
        }
    }

    /// <summary>
    /// All four sprites are set to the down sprite, so the selected tab looks pressed even on
    /// hover.
    /// </summary>
    void SetButtonDown(GameObject buttonObj) {
        UIImageButton imageButton = buttonObj.GetComponent<UIImageButton>();
        imageButton.normalSprite = buttonDownSpriteName;
        imageButton.hoverSprite = buttonDownSpriteName;
        imageButton.pressedSprite = buttonDownSpriteName;
        imageButton.target.spriteName = buttonDownSpriteName;
    }
}
