using UnityEngine;

/// <summary>
/// Hooks the drag listener up to the scroll pane and saves progress when the panel is closed.
/// </summary>
public class ScrollPanel : MonoBehaviour 
{
	public GameObject 		m_scrollPane;
	public GameObject		m_dragListenerObject;
	
	private UIDragPanelContents 	m_dragPanelContents;

	// Use this for initialization
	void Awake () 
	{
		// The drag listener is hooked to the pane on every enable, so a change to the pane in the
		// Inspector is picked up.
		m_dragPanelContents = m_dragListenerObject.GetComponent<UIDragPanelContents>();
	}
	
	
	void OnEnable()
	{
		m_dragPanelContents.draggablePanel = m_scrollPane.GetComponent<UIDraggablePanel>();
	}
	
	void OnDisable()
	{
		// Progress is saved each time the panel closes.
		DHSave.ProgressState saveState = new DHSave.ProgressState();
		saveState.saveState();
	}
}
