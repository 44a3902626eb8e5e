/*
 * Runs the tutorial chosen by CS_GameData.g_TutorialLv, with level 0 meaning free play. Start
 * loads step texts, popup tips with their trigger steps and textures, and the completion text from
 * the language XML, then shows the first tip. Gameplay calls TutorialNextStep with the step just
 * done; m_Step advances only on a match, and NextPopupTutorial shows the tip at m_TutIndex when
 * its trigger step equals m_Step. popupCallback moves to the next tip after each tip closes. After
 * the last step, Update shows the completion popup once, and its callback finishes the tutorial
 * and shows the results. OnGUI draws the current step text.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml;

public class CS_Tutorial : MonoBehaviour {

	/// <summary>
	/// Set in Start so other components can reach the running tutorial.
	/// </summary>
	public static CS_Tutorial g_Tutorial;

	// tutorial 1 pushback
	public const int T1_SELECT_PUSHBACK 			= 0;
	/// <summary>
	/// Step numbers restart at 0 in each tutorial and are compared with m_Step, so the same value
	/// names different steps in different tutorials.
	/// </summary>
	public const int T1_DRIVE_PUSHBACK 				= 1;
	public const int T1_SETUP_PUSHBACK 				= 2;
	public const int T1_RETUEN_BRIDGE 				= 3;
	public const int T1_RETURN_CARS 				= 4;
	public const int T1_SETUP_AGAIN 				= 5;
	public const int T1_PUSHBACK 					= 6;
	public const int T1_RELEASE_PLAINE				= 7;
	// Tutorial 2 brideg
	public const int T2_SELECT_BRIDGE				= 0;
	public const int T2_DRIVE_BRIDGE				= 1;
	public const int T2_ROTATE_FRONT				= 2;
	public const int T2_SETUP_BRIDGE				= 3;
	public const int T2_LOADING						= 4;
	// Tutorial 3 Cargo Loader
	public const int T3_SELECT_LOADER				= 0;
	public const int T3_DRIVE_LOADER				= 1;
	public const int T3_SETUP_LOADER				= 2;
	public const int T3_CHANGE_CONTROL				= 3;
	public const int T3_DRIVE_CARGO					= 4;
	public const int T3_ENTER_CARGO_CENTER			= 5;
	public const int T3_SELECT_CARGO				= 6;
	public const int T3_CLICK_READY					= 7;
	public const int T3_DRIVE_DOLLY					= 8;
	public const int T3_SETUP_DOLLY					= 9;
	public const int T3_CARGO_ONBOARD				= 10;
	public const int T3_CARGO_MOVING				= 11;
	public const int T3_PLATFORM_RAISE				= 12;
	public const int T3_PASS_TO_AIRPLANE			= 13;
	// Tutorial 4 (Passenger Stair) is skiped
	// Tutorial 5 Oil car
	public const int T5_SELECT_OILCAR				= 0;
	public const int T5_DRIVE_OILCAR				= 1;
	public const int T5_SETUP_OILCAR				= 2;
	public const int T5_RAISE_PLATFORM				= 3;
	public const int T5_FRIST_OILPIPE				= 4;
	public const int T5_FRIST_LOCK					= 5;
	public const int T5_SECOND_OILPIPE				= 6;
	public const int T5_SECOND_LOCK					= 7;
	public const int T5_FINISHED					= 8;
	// Tutorial 6 Catering Car
	public const int T6_SELECT_CAR				= 0;
	public const int T6_DRIVE_CATER				= 1;
	public const int T6_SETUP_CATER				= 2;
	public const int T6_RAISE_CATER				= 3;
	public const int T6_START_LOADING			= 4;
	public const int T6_LOADING_COMPLETED		= 5;
	// Tutorial 7 De-Ice Car
	public const int T7_SELECT_DEICE			= 0;
	public const int T7_DRIVE_DEICE				= 1;
	public const int T7_SETUP_DEICE				= 2;
	public const int T7_CONTROL_PLATFORM		= 3;
	public const int T7_EXTEND_PLATFORM			= 4;
	public const int T7_SHOOT_DEICE				= 5;
	public const int T7_DEICE_20				= 6;



	/// <summary>
	/// Step texts, indexed by m_Step; once m_Step reaches their count the tutorial is complete.
	/// </summary>
	public List<string> m_Text;

	/// <summary>
	/// m_TutText, m_TutStep and m_TutTexture are filled together and share the index m_TutIndex.
	/// </summary>
	public List<string> m_TutText;
	// add tutStep by order if not added
	public List<int> m_TutStep;


	public List<Texture> m_TutTexture;

	public int m_Step = 0;
	
	public int m_TutIndex = 0;
	
	public string m_PopupString;

	public GUIStyle m_TextStyle;

	/// <summary>
	/// Set once the completion popup is shown, so popupCallback can tell it apart from tip popups.
	/// </summary>
	public bool popupShowen = false;

	/// <summary>
	/// A tip without a step attribute follows the previous one. Example: tips with steps "2", none,
	/// none get 2, 3, 4; a first tip without a step gets 0.
	/// </summary>
	void AddTutStepByOrder()
	{
		if (m_TutStep.Count  > 0)
		{
			m_TutStep.Add (m_TutStep[m_TutStep.Count-1] + 1);
		}
		else
		{
			m_TutStep.Add (0);
		}
	}

	void  Start (){
		m_Text = new List<string>();
		m_TutStep = new List<int>();
		m_TutText = new List<string>();
		m_TutTexture = new List<Texture>();


		// Example: level 3 gives "/tutorial/t3/".
		string NODE_SHORTCUT = "/tutorial/t" +CS_GameData.g_TutorialLv+"/";
		// find tutorial steps according to the tutorial chosen
		XmlNodeList steps = CS_GameData.FindLanuageNodeList(NODE_SHORTCUT + "step");
		if (steps != null)
		{
			foreach( XmlNode node in steps)
			{
				m_Text.Add (node.FirstChild.Value);
				print (node.FirstChild.Value);
			}
		}

		// finding popup text within a tutorial
		XmlNodeList tuts = CS_GameData.FindLanuageNodeList(NODE_SHORTCUT + "tut");
		if (tuts != null)
		{

			// tut must be sorted by the Tutorial step which prompt it
			foreach ( XmlNode tut in tuts)
			{

				m_TutText.Add(tut.FirstChild.Value);
				if (tut.Attributes["step"] == null)
				{
					AddTutStepByOrder();
				}
				else if (tut.Attributes["step"].Value == string.Empty)
				{
					AddTutStepByOrder();
				}
				else
				{
					// The step attribute must be an integer, or int.Parse throws.
					m_TutStep.Add (int.Parse (tut.Attributes["step"].Value));
				}

				if (tut.Attributes["tex"] == null)
				{
					m_TutTexture.Add(null);
				}
				else if (tut.Attributes["tex"].Value == string.Empty)

				{
					m_TutTexture.Add(null);
				}
				else
				{

					int texIndex = int.Parse (tut.Attributes["tex"].Value);
					// A tip with a texture index takes its texture from the resource manager,
					// while tips without one store null so the lists stay aligned.
					m_TutTexture.Add(CS_ResManager.g_ResManager.GetTutorialTexture(texIndex));
				}
			}
		}

		if (CS_GameData.g_TutorialLv > 0){
			// Tutorial levels lock the car-change GUI with 0 at start; popupCallback locks it
			// again with the level number after the second tip.
			CS_GuiManager.g_GuiManager.m_GuiChangeCar.LockGUI(true,0);
		}

		// find popup text if a tutorial completed
		XmlNode resultText = CS_GameData.FindLanuageSingleNode(NODE_SHORTCUT + "popup");
		if (resultText != null)
		{
			m_PopupString = resultText.FirstChild.Value;
		}

		// submit this tutorial to guimanager
		g_Tutorial = this;

		// Shows the first tip right away only if its trigger step is 0.
		NextPopupTutorial();
	}
	void  Update (){
		// if tutotial free play where there is no tutorial
		if (CS_GameData.g_TutorialLv == 0){
			return;
		}

		// if game paused
		if (CS_GameData.g_GamePause){
			return;
		}
		// when tutorial completed; m_Step++ by xml text 
		if (m_Step >= m_Text.Count && !popupShowen){
			popupShowen = true;
			CS_PopupSystem.g_PopupSystem.ShowPopup(CS_PopupSystem.POPUP_OK,m_PopupString, this, string.Empty);
		}
	}

	void popupCallback(int cb){
		if (popupShowen){
			CS_GameData.FinishTutorial(0);
			CS_GuiManager.g_GuiManager.m_GuiResult.ShowResult();
		}
		else{
			// After a tip closes, the next tip is shown now only if its step equals m_Step;
			// otherwise it waits for TutorialNextStep.
			m_TutIndex ++;
			// to popup next tutorial when one is finished
			NextPopupTutorial();

			// when a popup is closed by OK as below, switch to the another truck
			if (CS_GameData.g_TutorialLv > 0 && m_TutIndex == 2){
				CS_GuiManager.g_GuiManager.m_GuiChangeCar.LockGUI(true,CS_GameData.g_TutorialLv);
			}

		}
	}

	void  OnGUI (){
		// if free play where tuto 0
		if (CS_GameData.g_TutorialLv == 0){
			// Disables the component in free play, which also stops Update.
			enabled = false;
			return;
		}
		
		float width = 350f;
		// Box height is the wrapped text height at width 330, plus 5.
		float height = m_TextStyle.CalcHeight(new GUIContent(GetCurrentStepString()),width-20)+5;
		float x = 0;
		float y = 30f;

	    GUI.BeginGroup (new Rect (x, y , width, height ));
        GUI.Box (new Rect (0,0,width, height), string.Empty);
		
		GUI.Label (new Rect(5,0,width-20,height), GetCurrentStepString(),m_TextStyle);
	    GUI.EndGroup ();
	}
	
	
	public void  NextPopupTutorial (){
		// show popup current tutorial
		if (m_TutIndex < m_TutStep.Count && m_TutStep[m_TutIndex] == m_Step){
			CS_PopupSystem.g_PopupSystem.ShowPopup(CS_PopupSystem.POPUP_OK,m_TutText[m_TutIndex], this,m_TutTexture[m_TutIndex],string.Empty);
		}
	}
	
	public void  TutorialNextStep ( int step){
		// if tutorial free play
		if (CS_GameData.g_TutorialLv == 0){
			return;
		}
		// Calls for any other step do not advance. Example: with m_Step at 2, a call with 3
		// changes nothing, but a tip for step 2 can still be shown.
		if (step == m_Step){
			m_Step++;
		}
		if (CS_GameData.g_TutorialLv == 3){
			// In tutorial 3, reaching steps 3 and 11 relocks the car-change GUI to the transporter
			// and then to the loader.
			if (m_Step == T3_CHANGE_CONTROL){
				CS_GuiManager.g_GuiManager.m_GuiChangeCar.LockGUI(true,CS_CarBase.TYPE_TRANSPORTER);
			}
			
			if (m_Step == T3_CARGO_MOVING){
				CS_GuiManager.g_GuiManager.m_GuiChangeCar.LockGUI(true,CS_CarBase.TYPE_LOADER);
			}
		}
		

		// popup next tutorial
		NextPopupTutorial();
	}

	public string GetCurrentStepString(){
		// Returns an empty string once all steps are done.
		if (m_Step >= 0 && m_Step < m_Text.Count){
			return m_Text[m_Step];
		}
		return string.Empty;
	}

	public int GetDriveStep()
	{
		// Tutorial 4 and any other level fall through to 0.
		switch (CS_GameData.g_TutorialLv)
		{
		case 1:
			return T1_DRIVE_PUSHBACK;
		case 2:
			return T2_DRIVE_BRIDGE;
		case 3:
			return T3_DRIVE_LOADER;
		case 5:
			return T5_DRIVE_OILCAR;
		case 6:
			return T6_DRIVE_CATER;
		case 7:
			return T7_DRIVE_DEICE;
		}
		return 0;
	}
}
