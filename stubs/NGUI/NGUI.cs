// Stands in for NGUI (Tasharen Entertainment's UI plug-in): the widgets, buttons, slider, grid,
// scroll panel and localization the game's scripts call, each doing its part headless. NGUI's
// camera (its press and click events) is played by the engine's driver: `click NAME` sends
// OnPress(true), OnPress(false) and OnClick to the object.

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Base of NGUI's drawn elements: a tint colour, whose alpha can be set alone.
/// </summary>
public abstract class UIWidget : MonoBehaviour
{
	private Color m_color = Color.white;

	public Color color
	{
		get
		{
			return m_color;
		}
		set
		{
			m_color = value;
		}
	}

	public float alpha
	{
		get
		{
			return m_color.a;
		}
		set
		{
			m_color = new Color(m_color.r, m_color.g, m_color.b, value);
		}
	}
}

/// <summary>
/// A text widget: the text it shows.
/// </summary>
public class UILabel : UIWidget
{
	private string m_text = "";

	public string text
	{
		get
		{
			return m_text;
		}
		set
		{
			m_text = value ?? "";
		}
	}
}

/// <summary>
/// An image widget: the name of the atlas sprite it shows.
/// </summary>
public class UISprite : UIWidget
{
	private string m_spriteName = "";

	public string spriteName
	{
		get
		{
			return m_spriteName;
		}
		set
		{
			m_spriteName = value ?? "";
		}
	}
}

/// <summary>
/// A button that shows its normal and pressed sprites on its target sprite as NGUI's camera sends
/// it OnPress (no hover here).
/// </summary>
public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;

	void Awake()
	{
		if(target == null)
		{
			target = gameObject.GetComponentInChildren<UISprite>();
		}
	}

	void OnEnable()
	{
		Show(normalSprite);
	}

	void OnPress(bool pressed)
	{
		Show(pressed ? pressedSprite : normalSprite);
	}

	private void Show(string sprite)
	{
		if(target != null && !string.IsNullOrEmpty(sprite))
		{
			target.spriteName = sprite;
		}
	}
}

/// <summary>
/// A slider from 0 to 1; a change of value is sent to its object's scripts as
/// OnSliderChange(float), as NGUI's slider does with its event receiver.
/// </summary>
public class UISlider : MonoBehaviour
{
	private float m_value = 1f;

	public float sliderValue
	{
		get
		{
			return m_value;
		}
		set
		{
			float newValue = Mathf.Clamp(value, 0f, 1f);
			if(newValue != m_value)
			{
				m_value = newValue;
				gameObject.SendMessage("OnSliderChange", newValue);
			}
		}
	}
}

/// <summary>
/// Lays its active children out, sorted by name, in one row of NGUI's default 200-wide cells
/// (NGUI's maxPerLine 0), keeping each child's depth.
/// </summary>
public class UIGrid : MonoBehaviour
{
	private float m_cellWidth = 200f;

	void Start()
	{
		Reposition();
	}

	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		foreach(Transform child in transform)
		{
			if(child.gameObject.activeSelf)
			{
				children.Add(child);
			}
		}

		int column = 0;
		foreach(Transform child in children.OrderBy(c => c.name, StringComparer.Ordinal))
		{
			child.localPosition = new Vector3(m_cellWidth * column++, 0f, child.localPosition.z);
		}
	}
}

/// <summary>
/// A scrolling panel; ResetPosition scrolls it back to where it started.
/// </summary>
public class UIDraggablePanel : MonoBehaviour
{
	private Vector3 m_startPosition;

	void Awake()
	{
		m_startPosition = transform.localPosition;
	}

	public void ResetPosition()
	{
		transform.localPosition = m_startPosition;
	}
}

/// <summary>
/// The drag area of a scrolling panel: the panel it scrolls (no drags here).
/// </summary>
public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;
}

/// <summary>
/// Puts the text of its key on its object's label; no localized texts ship here, so the text shown
/// is the key itself.
/// </summary>
public class UILocalize : MonoBehaviour
{
	public string key;

	void Start()
	{
		Localize();
	}

	public void Localize()
	{
		UILabel label = GetComponent<UILabel>();
		if(label == null)
		{
			return;
		}
		if(string.IsNullOrEmpty(key))
		{
			key = label.text;
		}
		label.text = key;
	}
}
