/*
 * Shows one modal popup at a time, drawn centered with immediate-mode GUI. All ShowPopup overloads
 * end in the six-argument one, which stores the content, sets g_GamePause and enables the
 * component so OnGUI starts drawing. A button press plays a click, closes the popup and sends 1
 * for Yes or 0 for No or OK by SendMessage to the callback component. Start sets the static
 * instance, reads the button labels from the language XML and disables the component until a popup
 * is requested.
 */
using UnityEngine;
using System.Xml; 
using System.Xml.Serialization;

public enum E_POPUP
{
	/// <summary>
	/// Same int value as POPUP_OK, so it can be passed where a popup type is expected.
	/// </summary>
	STANDARD_OK_BUTTON = CS_PopupSystem.POPUP_OK
}

public class CS_PopupSystem : MonoBehaviour
{
	public static CS_PopupSystem g_PopupSystem;
	public const int POPUP_OK = 1;
	public const int POPUP_YN = 2;
	public const int POPUP_NEXT = 3;
	/// <summary>
	/// Aliases that resolve to the popup type constants below.
	/// </summary>
	public static class STYLE { public const int close = POPUP_OK; public const int next = POPUP_NEXT; }
	public static class PopupType { public const int ALARM = POPUP_OK; }
	public string m_Yes;
	public string m_No;
	public string m_OK;
	public string m_Next;
	public int			m_PopupType;
	public string		m_PopupContent;
	public Texture	m_PopupTexture;
	public string		m_PopupTitle;
	/// <summary>
	/// Receives the SendMessage call; the shorter overloads default the method name to
	/// "popupCallback".
	/// </summary>
	public Component m_CallbackComponent;
	public string		m_CallbackFunction;

	public bool			m_ShowPopup;
	public GUISkin	m_PopupSkin;
	public GUIStyle	m_Label;
	
	// Use this for initialization
	void Start ()
	{
		g_PopupSystem = this;
		// A disabled MonoBehaviour gets no OnGUI calls, so nothing is drawn until ShowPopup sets
		// enabled again.
		enabled = false;
		m_Label.alignment = TextAnchor.UpperCenter;
		m_Label.clipping = TextClipping.Overflow;
		XmlNode node = CS_GameData.FindLanuageSingleNode("/popupmsg");
		// Each label is the text of the first child of its node, so ok, yes, no and next must each
		// exist under /popupmsg with text inside.
		m_OK = node.SelectSingleNode("ok").FirstChild.Value;
		m_Yes = node.SelectSingleNode("yes").FirstChild.Value;
		m_No = node.SelectSingleNode("no").FirstChild.Value;
		m_Next = node.SelectSingleNode("next").FirstChild.Value;
	}

	void ShowPopupWithTexture()
	{ // I don't have the design to show this. Skip it
	}

	void ShowPopupOK(Rect r)
	{
		// With a title, the content starts 20 px down so it sits below the box title; without one
		// it starts at 5 px.
		if(m_PopupTitle.Length > 0)
		{ // llet main popup can be seen without adding text inside texture
			GUI.Label(new Rect(10, 20, r.width-20, r.height), new GUIContent(m_PopupContent), m_Label);
		}
		else
		{
			GUI.Label(new Rect(10, 5, r.width-20, r.height), new GUIContent(m_PopupContent), m_Label);
		}
		// The texture goes just below the text, centered: popup width 400 and texture width 200
		// give x = 100.
		float contentHeight = m_Label.CalcHeight(new GUIContent(m_PopupContent), r.width-20);
		if(m_PopupTexture)
		{
			float x = r.width / 2 - m_PopupTexture.width/2;
			GUI.DrawTexture(new Rect(x,20 + contentHeight, m_PopupTexture.width,m_PopupTexture.height), m_PopupTexture);
		}
		// The button is a quarter of the popup width and 40 px high, at the bottom edge. Width 400
		// gives a 100 px button at x = 150.
		float ww = r.width / 4;
		float hh = 40;
		float x1 = r.width / 2 - ww/2;
		float y1 = r.height - 40;
		string ok = m_OK;
		if(m_PopupType == POPUP_NEXT)
			ok = m_Next;
		if(GUI.Button(new Rect(x1,y1,ww,hh), ok))
		{
			CS_SoundManager.g_SoundManager.m_Click.Play();
			SendCallback(0);
		}
	}

	void ShowPopupYesNo(Rect r)
	{
		GUI.Label(new Rect(0,0, r.width, r.height-20), new GUIContent(m_PopupContent), m_Label);
		float ww = r.width / 4;
		float hh = 40;
		// Two quarter-width buttons with a 20 px gap, centered as a pair. Width 400 gives Yes at
		// 100 and No at 210.
		float x1 = r.width / 2 - (ww+10);
		float x2 = r.width / 2 + 10;
		float y1 = r.height - 40;
		if(GUI.Button(new Rect(x1,y1,ww,hh), m_Yes))
		{
			CS_SoundManager.g_SoundManager.m_Click.Play();
			SendCallback(1);
		}
		if(GUI.Button(new Rect(x2,y1,ww,hh), m_No))
		{
			CS_SoundManager.g_SoundManager.m_Click.Play();
			SendCallback(0);
		}
	}

	void OnGUI()
	{
		if(!m_ShowPopup)
			return;
		GUI.skin = m_PopupSkin;

		// The popup is a third of the screen wide and as tall as the text plus 40. A wider texture
		// widens it to texture width + 20, and any texture adds its height + 20. Screen width 1200
		// gives 400.
		float ww = Screen.width / 3;
		float extH = m_Label.CalcHeight(new GUIContent(m_PopupContent), ww-20);
		float hh = extH + 40;

		if(m_PopupTexture)
		{
			if(m_PopupTexture.width > ww)
			{
				ww = m_PopupTexture.width + 20;
				extH = m_Label.CalcHeight(new GUIContent(m_PopupContent), ww-20);
				hh = extH + 40;
			}
			hh += m_PopupTexture.height + 20;	// hard code. put texture on bottom and +20pix
		}

		float xx = Screen.width / 2 - ww/2;
		float yy = Screen.height / 2 - hh / 2;
		Rect r = new Rect(xx, yy, ww, hh);
		GUI.depth = 0;
		// Inside the group, coordinates are relative to r, so the Show methods place everything
		// from 0,0.
		GUI.BeginGroup(r);
		GUI.Box(new Rect(0,0,ww,hh), m_PopupTitle);
		switch(m_PopupType)
		{
			case POPUP_OK:
				ShowPopupOK(r);
				break;
			case POPUP_YN:
				ShowPopupYesNo(r);
				break;
			case POPUP_NEXT:
				ShowPopupOK(r);
				break;
			// An unknown type closes the popup at once instead of drawing it.
			default:
				ClosePopup();
				break;
		}
		GUI.EndGroup();
		GUI.skin = null;
	}

	public void SendCallback(int i)
	{
		// Closes first, so a callback that opens a new popup is not hidden straight afterwards.
		ClosePopup ();
		if(m_CallbackComponent)
		{
			if(m_CallbackFunction.Length > 0)
				m_CallbackComponent.SendMessage(m_CallbackFunction, i);
		}
	}

	public void ClosePopup()
	{
		CS_GameData.g_GamePause = false;
		m_ShowPopup = false;
		enabled = false;
	}

	public void ShowPopup(int type, string content, string title)
	{
		ShowPopup(type, content, null, title);
	}

	public void ShowPopup(int type, string content, Component com, string title)
	{
		ShowPopup(type, content, com, "popupCallback", title);
	}

	public void ShowPopup(int type, string content, Component com, string cb, string title)
	{
		ShowPopup(type, content, com, cb, null, title);
	}

	public void ShowPopup(int type, string content, Component com, Texture tex, string title)
	{
		ShowPopup(type, content, com, "popupCallback", tex, title);
	}

	/// <summary>
	/// The only overload that sets state; the others fill defaults and call down to it.
	/// </summary>
	public void ShowPopup(int type, string content, Component com, string cb, Texture tex, string title)
	{
		CS_GameData.g_GamePause = true;
		m_PopupType = type;
		m_PopupContent = content;
		m_CallbackComponent = com;
		m_CallbackFunction = cb;
		m_PopupTexture = tex;
		m_PopupTitle = title;
		m_ShowPopup = true;
		enabled = true;
		CS_SoundManager.g_SoundManager.m_Popup.Play();
	}
}
