/*
 * Draws a 180×180 minimap in the bottom-left corner of the screen, with markers for a focus
 * object, registered cars and a circle target. The static g_GuiMap lets static helpers register
 * objects and change the focus or circle. Update converts the focus object's world position to map
 * pixels. When zoomed (scale 1) it shifts the map so the focus is centred; when zoomed out the
 * whole map is drawn at m_MinScale from the origin. OnGUI draws inside nested clipping groups and
 * handles the zoom button.
 */
using UnityEngine;
using System.Collections.Generic;
public class CS_GUIMap : MonoBehaviour {
	public static CS_GUIMap g_GuiMap = null;
	public Texture m_ControlTexure = null;
	public Texture m_AirplaneTextuer = null;
	public Texture m_CircleTexture = null;
	public Texture m_MapBG = null;
	public Texture m_MapBG2 = null;
	public Texture[] m_CarTexture = null;
	public Texture m_GreenDot = null;
	public Texture2D[] m_ZoomBtnTex = null;
	

	public List<Transform> m_Objects = null;
	public Transform m_FocusObject = null;
	public Transform m_CircleObject = null;
	public Transform m_Mesh = null;
	public float m_WorldWidth = 0.0f;
	public float m_WorldHeight = 0.0f;
	public float m_MapWidth = 0.0f;
	public float m_MapHeight = 0.0f;
	public float m_MinScale = 0.0f;
	public float m_MaxScale = 0.0f;
	public float m_Scale = 0.0f;
	public float m_OffsetX = 0.0f;
	public float m_OffsetY = 0.0f;
	public Vector2 m_FocusObjPos = new Vector2(0,0);

	public Vector2 m_MapPos ;

	public bool m_PrevZoom = false;
	public bool m_IsZoom = false;
	
	public Font m_Font = null;
	public GUIStyle m_ZoomBtnStyle = null;

	void Awake(){
		// When several instances exist, the one whose Awake runs last is kept.
		g_GuiMap = transform.GetComponent<CS_GUIMap>();
		if(m_Objects ==  null)
			m_Objects = new List<Transform>();
	}
	void Start () {
		m_MapWidth = 180.0f;
		m_MapHeight = 180.0f;
	


		// This fits the background's width into 180 px; a 720 px texture gives 0.25.
		m_MinScale = m_MapWidth / m_MapBG.width;
		m_MaxScale = 1.0f;
		m_MapPos = new Vector2(- m_MapBG.width / 3 ,
		                       m_MapHeight - m_MapBG.height);
		m_Scale = m_MaxScale;
		// The map starts zoomed in.
		m_IsZoom = m_Scale == m_MaxScale ? true : false;
		m_PrevZoom = m_IsZoom ;
		if(m_Mesh){
			Mesh mesh = m_Mesh.GetComponent<MeshFilter>().mesh;
			Vector3 bound = mesh.bounds.size;

			// The world size comes from the mesh bounds in X and Z times the mesh scale.
			m_WorldWidth = bound.x * m_Mesh.localScale.x;
			m_WorldHeight = bound.z * m_Mesh.localScale.z;
		}else{
			Debug.LogError("GUI Map World mesh is missing ");
		}

		m_ZoomBtnStyle = new GUIStyle();
		m_ZoomBtnStyle.normal.background = m_ZoomBtnTex[0];
		m_ZoomBtnStyle.active.background = m_ZoomBtnTex[1];
		m_ZoomBtnStyle.normal.textColor = Color.white;
		m_ZoomBtnStyle.active.textColor = Color.white;
		m_ZoomBtnStyle.font = m_Font;
		m_ZoomBtnStyle.alignment = TextAnchor.MiddleCenter;
		
	}




	void CalculateFocusObjectPosition(){
		if(m_FocusObject == null){
			if(m_IsZoom){
				m_MapPos = new Vector2(- m_MapBG.width / 3 ,
				                       m_MapHeight - m_MapBG.height);
			}else{
				m_MapPos = new Vector2(0 ,0);
			}

			return;
		}

		// With no world size the previous positions are left unchanged.
		if(m_WorldWidth == 0  || m_WorldHeight ==0)return;
		float offset_x = m_MapBG.width / 2 - m_ControlTexure.width / 2 ;
		float offset_y = m_MapBG.height / 2 - m_ControlTexure.height / 2 ;
		float mesh_x = m_Mesh.position.x;
		float mesh_z = m_Mesh.position.z;
		// World x is negated and larger z draws lower. The half-map minus half-marker offset
		// centres the marker on the mesh centre. Example: map 1024, marker 32 and world width 500,
		// with the object 50 units toward -x, gives 50/500×1024 + 496 = 598.4.
		m_FocusObjPos.x = ( -m_FocusObject.position.x + mesh_x)   / m_WorldWidth  * 
			(float)m_MapBG.width + offset_x;
		m_FocusObjPos.y = ( m_FocusObject.position.z + -mesh_z)   / m_WorldHeight * 
			(float)m_MapBG.height + offset_y;
		
	
		
		if(m_IsZoom){
			float abs_x = m_MapWidth / 2;
			float abs_y = m_MapHeight / 2;



			float center_x = m_FocusObjPos.x;
			float center_y = m_FocusObjPos.y;
			// Continuing that example, m_MapPos.x = 90 - 598.4 = -508.4, which puts the focus
			// marker in the middle of the window.
			m_MapPos.x = abs_x - center_x;
			m_MapPos.y = abs_y - center_y;
		}else{
			m_MapPos = new Vector2(0 ,0);
			// Zoomed out, the map sits at the origin and only positions are scaled.
			m_FocusObjPos.x *= m_Scale;
			m_FocusObjPos.y *= m_Scale;
		}
	}

	// Update is called once per frame
	void Update () {
		CalculateFocusObjectPosition();

	}

	Vector2 GetObjPos(Transform Obj,Texture tex){
		// The focus object reuses the position already computed in Update.
		if(Obj == m_FocusObject)return m_FocusObjPos;
		
		
		// Every marker is offset by the control texture's size, whatever texture it is drawn with.
		float offset_x = m_MapBG.width / 2 - m_ControlTexure.width / 2 ;
		float offset_y = m_MapBG.height / 2 - m_ControlTexure.height / 2 ;
		float mesh_x = m_Mesh.position.x;
		float mesh_z = m_Mesh.position.z;
		
		Vector2 pos = new Vector2(0,0);
		pos.x = ( -Obj.position.x + mesh_x)   / m_WorldWidth  * (float)m_MapBG.width + offset_x ;
		pos.y = ( Obj.position.z + -mesh_z)   / m_WorldHeight * (float)m_MapBG.height + offset_y;
		
		if(!m_IsZoom){
			pos.x *=m_Scale;
			pos.y *=m_Scale;
		}

		
		return pos;
	}

	void DrawTexture(Transform Obj,Texture tex,bool rot=false){
		if(Obj == null)
			return;
		if(tex == null)
			return;
		Matrix4x4 store = GUI.matrix;

		Vector3 pos = GetObjPos(Obj,tex);
		// Rotates around the scaled marker centre by yaw plus 180°. The saved matrix is restored
		// below so the rotation does not carry over to later draws.
		if(rot){
			GUIUtility.RotateAroundPivot(Obj.eulerAngles.y + 180,new Vector2(
				pos.x + (float)tex.width * m_Scale /2,
				pos.y +	(float)tex.height* m_Scale /2));
		}
		GUI.DrawTexture(new Rect(pos.x,pos.y,tex.width * m_Scale,tex.height* m_Scale),tex);
		GUI.matrix = store;
	}
	void ScaleMap(){
		string label = m_IsZoom ? "+":"-";
		// A 25 px button centred on the window's top-right corner. Its label reads "+" while
		// zoomed in.
		if(GUI.Button(new Rect(m_MapWidth - 25.0f /2,
		                       Screen.height -m_MapHeight - 25.0f/2,25,25),label,m_ZoomBtnStyle))
		{
			CS_SoundManager.g_SoundManager.m_Click.Play();
			m_IsZoom = !m_IsZoom;
		}
		
		// The scale is set again on every GUI event, following the zoom flag.
		m_Scale = m_IsZoom ? m_MaxScale : m_MinScale;
		
	}
	void OnGUI () {
		Matrix4x4 storeMatrix = GUI.matrix;
		// The outer group clips to the window. The inner group is offset by m_MapPos, so markers
		// are placed in map pixels.
		GUI.BeginGroup(new Rect(0,Screen.height -m_MapHeight,
		                        m_MapWidth,m_MapHeight));
		GUI.DrawTexture(new Rect(0,0,m_MapWidth,m_MapHeight),m_GreenDot);
		
		GUI.BeginGroup(new Rect(m_MapPos.x,m_MapPos.y,m_MapBG.width * m_Scale,m_MapBG.height * m_Scale),m_MapBG);
		
		DrawTexture(m_FocusObject,m_ControlTexure,true);
		Transform[] temps = m_Objects.ToArray();
		for(int i=0;i<temps.Length;i++)
		{
			// Destroyed objects are removed from the live list while a copy is iterated.
			if(temps[i] == null){
				m_Objects.Remove(temps[i]);
				continue;
			}
			if(temps[i] == m_FocusObject)continue;
			
			CS_CarSystem cs =temps[i].GetComponent<CS_CarSystem>(); 

			// Types 11 to 13 use the airplane icon. Other types index m_CarTexture from type 1 at
			// element 0. Every registered object needs a CS_CarSystem.
			if(cs.m_Type >= 11 && cs.m_Type <= 13){
				DrawTexture(temps[i],m_AirplaneTextuer,true);
				continue;
			}
			
			
			DrawTexture(temps[i],m_CarTexture[cs.m_Type - 1],false);
		
		}

		DrawTexture(m_CircleObject,m_CircleTexture,false);
		
		
		GUI.EndGroup();
		GUI.EndGroup();

		// The frame is drawn at native size outside both groups, anchored to the bottom-left.
		GUI.DrawTexture(new Rect(0,Screen.height- m_MapBG2.height,m_MapBG2.width,m_MapBG2.height),m_MapBG2);
		ScaleMap();

		
	}
	public static void AddObjToMap(Transform obj){
		// Registering the same transform twice has no effect.
		foreach(Transform mapObject in g_GuiMap.m_Objects)
		{
			if(mapObject == obj){
				
				return;
			}
		}
		
		g_GuiMap.m_Objects.Add(obj);
	}
	public static void ChangeFoucs(Transform obj){
		g_GuiMap.m_FocusObject = obj;
	}

	public static void ChangeCircle(Transform obj){
		g_GuiMap.m_CircleObject = obj;
	}

	
}
