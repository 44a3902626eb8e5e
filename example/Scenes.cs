using System;
using System.Collections.Generic;
using UnityEngine;

// The host's part of the scenes: Unity's scene files are missing, so each scene that the game
// loads by name is built here from the project's components, with the inspector values the
// scripts read (textures are blank placeholders named after what they show).
public static partial class Scenes
{
	// Scene name -> builder. A name that is not here is not part of this project ("Serials").
	static readonly Dictionary<string, Action> m_Builders = new Dictionary<string, Action>
	{
		{ "Splash", BuildSplash },
		{ "MainMenu", BuildMainMenu },
		{ "Submenu", BuildSubmenu },
		{ "Thanks", BuildThanks },
		{ "GameMain", BuildGameMain },
	};

	// As many help pages as lang.xml has /help/des entries (CS_Help pairs them by index).
	public const int HELP_PAGES = 4;

	public static bool Build(string name)
	{
		Action builder;
		if(!m_Builders.TryGetValue(name, out builder))
			return false;
		builder();
		return true;
	}

	// Makes once, as the first scene of a Unity build would, the objects kept over scene loads:
	// the game data (CS_ResManager makes itself its child in Awake) and the options window's
	// object, with the help, the popups and the sounds riding with it. The Awakes run in the
	// order the components are added: CS_GameData reads the save before CS_ResManager needs it.
	public static void Start()
	{
		Engine.SceneBuilder = Build;
		Engine.BeginBuild();

		new GameObject("GameData").AddComponent<CS_GameData>();

		CS_ResManager res = new GameObject("ResManager").AddComponent<CS_ResManager>();
		res.m_AssetIcon_0 = Textures("asset_0_lv", 6, 256, 256);
		res.m_AssetIcon_1 = Textures("asset_1_lv", 6, 256, 256);
		res.m_AssetIcon_2 = Textures("asset_2_lv", 6, 256, 256);
		res.m_AssetIcon_3 = Textures("asset_3_lv", 6, 256, 256);
		res.m_AssetIcon_4 = Textures("asset_4_lv", 6, 256, 256);
		res.m_AssetIcon_5 = Textures("asset_5_lv", 6, 256, 256);
		res.m_AssetIcon_6 = Textures("asset_6_lv", 6, 256, 256);
		res.m_AssetIcon_7 = Textures("asset_7_lv", 6, 256, 256);

		GameObject gui = new GameObject("GUI");
		GUISkin popupSkin = new GUISkin();
		CS_GuiOption option = gui.AddComponent<CS_GuiOption>();
		option.m_CrossTexture = Texture("cross", 32, 32);
		option.m_PopupSkin = popupSkin;
		option.m_HorizontalSrollBarSkin = new GUISkin();
		gui.AddComponent<CS_Help>().m_Texture = new Texture[HELP_PAGES];
		gui.AddComponent<CS_PopupSystem>().m_PopupSkin = popupSkin;
		CS_SoundManager sound = gui.AddComponent<CS_SoundManager>();
		sound.m_Click = gui.AddComponent<AudioSource>();
		sound.m_Popup = gui.AddComponent<AudioSource>();
		sound.m_Horn = gui.AddComponent<AudioSource>();
		sound.m_InfoLight = gui.AddComponent<AudioSource>();
		CS_BGM bgm = gui.AddComponent<CS_BGM>();
		bgm.m_BGMClips = new AudioClip[] { new AudioClip(), new AudioClip(), new AudioClip() };	// three tracks
		bgm.m_BGMAudio = gui.AddComponent<AudioSource>();
		bgm.m_BGMAudio.clip = bgm.m_BGMClips[0];
		CS_SimpleSoundControl volume = gui.AddComponent<CS_SimpleSoundControl>();
		volume.m_BGMs = new List<AudioSource> { bgm.m_BGMAudio };
		volume.m_Sounds = new List<AudioSource> { sound.m_Click, sound.m_Popup, sound.m_Horn, sound.m_InfoLight };
		// CS_GuiOption.Start keeps it, but only at the first frame: the first scene is loaded before.
		UnityEngine.Object.DontDestroyOnLoad(gui);

		Engine.EndBuild();
	}

	static void BuildSplash()
	{
		CS_Splash splash = new GameObject("Splash").AddComponent<CS_Splash>();
		splash.m_Logos = Textures("logo_", 2, 512, 256);
		splash.m_FadeTime = 1;
		splash.m_WaitTime = 1;
		splash.m_NextPageInterval = 0.5f;
	}

	static void BuildMainMenu()
	{
		GameObject cam = new GameObject("Main Camera", new Type[] { typeof(Camera) });
		cam.AddComponent<CS_ResolutionHandle>();
		CS_MainMenuCamMovement movement = cam.AddComponent<CS_MainMenuCamMovement>();
		movement.m_LookAt = new GameObject("LookAt").transform;
		movement.m_MovementPt = new Transform[] { new GameObject("CamPoint0").transform, new GameObject("CamPoint1").transform };
		movement.m_MovementPt[0].position = new Vector3(-5, 5, -20);
		movement.m_MovementPt[1].position = new Vector3(5, 5, -20);
		cam.transform.position = movement.m_MovementPt[0].position;

		CS_MainMenu menu = new GameObject("MainMenu").AddComponent<CS_MainMenu>();
		menu.m_BG = Texture("mainmenu_bg", 1024, 768);
		menu.m_Logo = Texture("mainmenu_logo", 512, 256);
	}

	static void BuildSubmenu()
	{
		GameObject go = new GameObject("Submenu");
		go.AddComponent<CS_ResolutionHandle>();
		go.AddComponent<AudioSource>();	// the upgrade sound (audio.Play())
		CS_SubMenu menu = go.AddComponent<CS_SubMenu>();
		menu.m_Skin = new GUISkin();
		menu.m_Skin.box.normal.background = Texture("topbar", 1024, 40);
		menu.m_MoneyTexture = Texture("money", 32, 32);
		menu.m_BG = Texture("submenu_bg", 1024, 768);
		menu.m_TitleBG = Texture("submenu_title_bg", 754, 585);
		menu.m_TopBG = Texture("submenu_top_bg", 660, 150);
		menu.m_BackTex = Texture("back", 64, 64);
		menu.m_IconMission = Texture("icon_mission", 48, 48);
		menu.m_IconAsset = Texture("icon_asset", 48, 48);
		menu.m_IconTrophy = Texture("icon_trophy", 48, 48);
		menu.m_ContentBG = Texture("content_bg", 670, 108);
		menu.m_TrophyTextures = Textures("trophy_", 32, 96, 96);	// 0 is the locked one, CS_TrophyConst's up to 31
		menu.m_AssetBG = Texture("asset_bg", 640, 500);
		menu.m_Upgrade = Texture("upgrade_arrow", 20, 20);
		menu.m_AssetLvBar = Textures("asset_lv_bar_", 4, 35, 20);
		menu.m_UpgradeBtn = Textures("upgrade_button_", 2, 110, 40);
	}

	static void BuildThanks()
	{
		new GameObject("Thanks").AddComponent<CS_Thanks>().tex = Texture("thanks", 1024, 768);
	}

	static Texture2D Texture(string name, int w, int h)
	{
		Texture2D tex = new Texture2D(w, h);
		tex.name = name;
		return tex;
	}

	static Texture[] Textures(string name, int count, int w, int h)
	{
		Texture[] texs = new Texture[count];
		for(int i = 0; i < count; i++)
			texs[i] = Texture(name + i, w, h);
		return texs;
	}
}
