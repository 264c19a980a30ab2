/*
 * Registers a builder for each resource path; Resources.Load is then served by these builders.
 * Small helpers build the parts: a named child node, a component on it, a text label, a touchable
 * button, a view root with panel and title, a pair of on/off toggles, numbered pages, bare and
 * expiring objects, and an animator with plain states. View builders assign the widgets to the
 * public fields the view classes read. Entity builders add each component and fill each prefab
 * field with a bare or expiring object. Most builders return a GameObject; the font and shader
 * entries return the UIFont component or the Shader itself.
 */
using UnityEngine;

/// <summary>
/// The prefabs and assets that Resources.Load serves, in their plainest working form (the editor's saved
/// prefabs are not part of the scripts): each view with its GUINode, panel and the widgets its code uses,
/// each entity with its components and the prefabs its fields name. Art (meshes, looks, sounds) is a blank
/// placeholder.
/// </summary>
public static class Prefabs
{
	public static void Register()
	{
		Engine.RegisterPrefab("GUI/UI Root", UIRoot);
		Engine.RegisterPrefab("GUI/MainMenu", MainMenu);
		Engine.RegisterPrefab("GUI/InputBox", InputBox);
		Engine.RegisterPrefab("GUI/InGameHUD", InGameHUD);
		// The loading view has only its panel and title label.
		Engine.RegisterPrefab("GUI/Loading", delegate { return Gui<LoadingGUI>("Loading", "Loading...").gameObject; });
		Engine.RegisterPrefab("GUI/Scoreboard", Scoreboard);
		Engine.RegisterPrefab("GUI/IngameMenu", IngameMenu);
		Engine.RegisterPrefab("GUI/ChooseSide", ChooseSide);
		Engine.RegisterPrefab("GUI/EnemyWarning", EnemyWarning);
		Engine.RegisterPrefab("GUI/ScienceFact", ScienceFact);
		Engine.RegisterPrefab("GUI/IngameHumanHUD", IngameHumanHUD);
		Engine.RegisterPrefab("GUI/Tutorial", Tutorial);
		Engine.RegisterPrefab("GUI/RuleToPlay", RuleToPlay);
		Engine.RegisterPrefab("GUI/ItemHelp", ItemHelp);
		Engine.RegisterPrefab("GUI/WaitingSharing", WaitingSharing);
		Engine.RegisterPrefab("GUI/MinigameStar", MinigameStar);
		// The font entries return the UIFont component rather than its object, so a caller casting
		// the result to UIFont gets it directly.
		Engine.RegisterPrefab("Fonts/Comic", delegate { return new GameObject("Comic").AddComponent<UIFont>(); });
		Engine.RegisterPrefab("Fonts/Arial", delegate { return new GameObject("Arial").AddComponent<UIFont>(); });
		// Shaders are built by name only; Villager below loads Villager_Solid through this path.
		Engine.RegisterPrefab("Shaders/Villager_Solid", delegate { return new Shader { name = "Villager_Solid" }; });
		Engine.RegisterPrefab("Shaders/Villager_Translucent", delegate { return new Shader { name = "Villager_Translucent" }; });
		Engine.RegisterPrefab("Player/DengueGod", DengueGod);
		Engine.RegisterPrefab("Player/PlayerScientist", PlayerScientist);
		Engine.RegisterPrefab("Villager/Adult", Adult);
		// Teacher, Doctor and Scientist need nothing beyond the parts that Villager<T> gives every
		// villager.
		Engine.RegisterPrefab("Villager/Teacher", delegate { return Villager<Teacher>("Teacher").gameObject; });
		Engine.RegisterPrefab("Villager/Doctor", delegate { return Villager<Doctor>("Doctor").gameObject; });
		Engine.RegisterPrefab("Villager/Scientist", delegate { return Villager<Scientist>("Scientist").gameObject; });
		Engine.RegisterPrefab("Villager/Exterminator", Exterminator);
		Engine.RegisterPrefab("Aedes/AedesMale", delegate { return Aedes<AedesMale>("AedesMale").gameObject; });
		Engine.RegisterPrefab("Aedes/AedesKamikaze", delegate { return Aedes<AedesKamikaze>("AedesKamikaze").gameObject; });
		Engine.RegisterPrefab("Aedes/AedesZombie", delegate { return Aedes<AedesZombie>("AedesZombie").gameObject; });
		Engine.RegisterPrefab("Items/Flower", delegate { return Item<Flower>("Flower").gameObject; });
		Engine.RegisterPrefab("Items/AedesItem", delegate { return Item<AedesItem>("AedesItem").gameObject; });
		Engine.RegisterPrefab("Items/HumanItem", delegate { return Item<HumanItem>("HumanItem").gameObject; });
		// Built without Item<T>, so this entry sets no HitPrefab.
		Engine.RegisterPrefab("Items/AedesBountyItem", delegate { return new GameObject("AedesBountyItem").AddComponent<AedesBountyItem>().gameObject; });
		int[] powers = { 20, 50, 100 };
		for (int i = 0; i < 3; i++)
		{
			// The value is copied into a local inside the loop because a for loop's variable is
			// shared across iterations; a delegate capturing i would see 3 when it runs and index
			// past the array. Booster0 gets 20, Booster1 gets 50 and Booster2 gets 100.
			int power = powers[i];
			Engine.RegisterPrefab("Items/Booster" + i, delegate { BoosterItem item = Item<BoosterItem>("Booster"); item.Power = power; return item.gameObject; });
		}
		for (int i = 0; i < 4; i++)
		{
			// The same per-iteration copy gives Virus0 to Virus3 the types 0 to 3, so Virus0
			// carries 0, the value InfectedType.NONE holds.
			int type = i;
			Engine.RegisterPrefab("Items/Virus" + i, delegate { VirusItem item = Item<VirusItem>("Virus"); item.InfectedType = type; return item.gameObject; });
		}
		// The attack and touch effects are given a TimeOut of 1; the breed effect is a bare object
		// with no components.
		Engine.RegisterPrefab("Effects/VillagerAttackEffect", delegate { return Expiring("VillagerAttackEffect", 1f); });
		Engine.RegisterPrefab("Effects/GodTouchEffect", delegate { return Expiring("GodTouchEffect", 1f); });
		Engine.RegisterPrefab("Effects/AedesBreedEffect", delegate { return Blank("AedesBreedEffect"); });
		Engine.RegisterPrefab("Effects/ItemConsumeEffect", delegate { return new GameObject("ItemConsumeEffect").AddComponent<ExpiringFollowingObject>().gameObject; });
		Engine.RegisterPrefab("Effects/HealingEffect", delegate { return new GameObject("HealingEffect").AddComponent<HealingEffect>().gameObject; });
	}

	#region building blocks
	/// <summary>
	/// The new object becomes a child of parent; every view and entity part is built this way so it
	/// sits under its root.
	/// </summary>
	static GameObject Node(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go;
	}

	static T Add<T>(string name, Transform parent) where T : Component
	{
		return Node(name, parent).AddComponent<T>();
	}

	static UILabel Label(string name, Transform parent, string text)
	{
		UILabel label = Add<UILabel>(name, parent);
		label.text = text;
		return label;
	}

	// a widget with a collider catches touches, as NGUI's buttons do; the start's "click" calls its handler
	static GameObject Button(string name, Transform parent, float x, float y)
	{
		UIWidget widget = Add<UIWidget>(name, parent);
		widget.width = 160;
		widget.height = 60;
		widget.transform.localPosition = new Vector3(x, y, 0f);
		widget.gameObject.AddComponent<Collider>();
		Label("Label", widget.transform, name);
		return widget.gameObject;
	}

	/// <summary>
	/// The UIPanel and the Title label are added before T, so both are already on the object when
	/// the view component is attached.
	/// </summary>
	static T Gui<T>(string name, string title) where T : GUINode
	{
		GameObject go = new GameObject(name);
		go.AddComponent<UIPanel>();
		Label("Title", go.transform, title);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Builds one settings row: a label, then an "on" and an "off" toggle that share the group
	/// number, with "on" starting active. Each toggle's onChange gets one EventDelegate per handler
	/// name, called on target. With the two handlers the main menu passes, each toggle has 2
	/// delegates, or 4 in the row.
	/// </summary>
	static void Toggles(Transform parent, MonoBehaviour target, int group, string title, params string[] handlers)
	{
		Transform row = Node(title, parent).transform;
		Label("Label", row, title);
		foreach (string state in new string[] { "on", "off" })
		{
			UIToggle toggle = Add<UIToggle>(state, row);
			toggle.group = group;
			toggle.startsActive = state == "on";
			foreach (string handler in handlers)
			{
				toggle.onChange.Add(new EventDelegate(target, handler));
			}
		}
	}

	/// <summary>
	/// Pages become labels named name1 to nameN with text like "name 1"; for example, a count of 3
	/// gives HelpPage1, HelpPage2 and HelpPage3.
	/// </summary>
	static GameObject[] Pages(string name, Transform parent, int count)
	{
		GameObject[] pages = new GameObject[count];
		for (int i = 0; i < count; i++)
		{
			pages[i] = Label(name + (i + 1), parent, name + " " + (i + 1)).gameObject;
		}
		return pages;
	}

	/// <summary>
	/// Used for prefab fields that need an object but no behavior.
	/// </summary>
	static GameObject Blank(string name)
	{
		return new GameObject(name);
	}

	static GameObject Expiring(string name, float timeOut)
	{
		ExpiringObject expiring = new GameObject(name).AddComponent<ExpiringObject>();
		expiring.TimeOut = timeOut;
		return expiring.gameObject;
	}

	/// <summary>
	/// Every state gets length 1 and no following state; DengueGod calls AddState itself where
	/// states must chain.
	/// </summary>
	static Animator Animator(GameObject go, params string[] states)
	{
		Animator animator = go.AddComponent<Animator>();
		foreach (string state in states)
		{
			animator.AddState(state, 1f);
		}
		return animator;
	}
	#endregion

	#region views
	/// <summary>
	/// The root object also carries the HUDFPS component.
	/// </summary>
	static Object UIRoot()
	{
		GameObject go = new GameObject("UI Root");
		go.AddComponent<UIRoot>();
		go.AddComponent<HUDFPS>();
		return go;
	}

	static Object MainMenu()
	{
		MainMenuGUI gui = Gui<MainMenuGUI>("MainMenu", "Mosquito War");
		Transform t = gui.transform;
		gui.m_logoGame = Add<UI2DSprite>("Logo", t);
		// The logo's fade starts disabled, from alpha 0, with its other values left at their
		// defaults.
		TweenAlpha tween = gui.m_logoGame.gameObject.AddComponent<TweenAlpha>();
		tween.from = 0f;
		tween.enabled = false;
		Button("PlayButton", t, 0f, -100f);
		Button("HelpButton", t, 0f, -180f);
		// Groups are numbered 1 to 5 in list order: Sound 1, English 2, Tutorial 3, Science facts
		// 4, Enemy warnings 5.
		string[] settings = { "Sound", "English", "Tutorial", "Science facts", "Enemy warnings" };
		for (int group = 1; group <= settings.Length; group++)
		{
			Toggles(t, gui, group, settings[group - 1], "OnSettingChange", "OnToggleChangeValue");
		}
		return gui.gameObject;
	}

	static Object InputBox()
	{
		InputBoxGUI gui = Gui<InputBoxGUI>("InputBox", "Your name");
		gui.m_inputField = Add<UIInput>("Input", gui.transform);
		Button("OKButton", gui.transform, 0f, -100f);
		return gui.gameObject;
	}

	static Object InGameHUD()
	{
		IngameHUDGUI gui = Gui<IngameHUDGUI>("InGameHUD", "");
		Transform t = gui.transform;
		gui.LabelQuantityMosquito = Label("LabelQuantityMosquito", t, "0");
		gui.LabelQuantityVictim = Label("LabelQuantityVictim", t, "0");
		gui.LabelQuantityBlood = Label("LabelQuantityBlood", t, "");
		gui.LabelBoosterDesc = Label("LabelBoosterDesc", t, "");
		gui.SliderLifeTime = Add<UISlider>("SliderLifeTime", t);
		// The virus description starts inactive. Its tween fades alpha to 0 over a duration of 3
		// and then calls CountingBlinkNumberOfVirusDescription on the HUD. The sprite and label
		// are its children, so they show and hide with it.
		GameObject description = Node("VirusDescription", t);
		description.SetActive(false);
		TweenAlpha tween = description.AddComponent<TweenAlpha>();
		tween.to = 0f;
		tween.duration = 3f;
		tween.onFinished.Add(new EventDelegate(gui, "CountingBlinkNumberOfVirusDescription"));
		gui.ObjectVirusDescription = description;
		gui.SpriteVirus = Add<UISprite>("SpriteVirus", description.transform);
		gui.LabelVirusDescription = Label("LabelVirusDescription", description.transform, "");
		// The pause button sits at the top right, at (440, 320).
		Button("PauseButton", t, 440f, 320f);
		return gui.gameObject;
	}

	static Object Scoreboard()
	{
		ScoreBoardGUI gui = Gui<ScoreBoardGUI>("Scoreboard", "Game over");
		Transform t = gui.transform;
		gui.LabelScore = Label("LabelScore", t, "");
		gui.LabelBestScore = Label("LabelBestScore", t, "");
		gui.LabelPlayTime = Label("LabelPlayTime", t, "");
		gui.LabelVictims = Label("LabelVictims", t, "");
		gui.LabelMosquitoes = Label("LabelMosquitoes", t, "");
		Button("OKButton", t, -100f, -200f);
		Button("CancelButton", t, 100f, -200f);
		return gui.gameObject;
	}

	static Object IngameMenu()
	{
		IngameMenuGUI gui = Gui<IngameMenuGUI>("IngameMenu", "Pause");
		Transform t = gui.transform;
		gui.PanelMain = Add<UIWidget>("PanelMain", t);
		// All four main buttons are placed at (0, 0) under PanelMain.
		foreach (string button in new string[] { "ResumeButton", "HelpButton", "SettingButton", "ExitButton" })
		{
			Button(button, gui.PanelMain.transform, 0f, 0f);
		}
		gui.PanelHelp = Add<UIWidget>("PanelHelp", t);
		// The help panel holds 3 pages, a page label and the previous and next buttons, all stored
		// on the view.
		gui.HelpPages = Pages("HelpPage", gui.PanelHelp.transform, 3);
		gui.LabelPage = Label("LabelPage", gui.PanelHelp.transform, "");
		gui.PrevButton = Button("PrevButton", gui.PanelHelp.transform, -200f, -250f);
		gui.NextButton = Button("NextButton", gui.PanelHelp.transform, 200f, -250f);
		gui.PanelSetting = Add<UIWidget>("PanelSetting", t);
		// The in-game settings toggles call only OnSettingChange, in groups Sound 6, Tutorial 2,
		// Science facts 3 and Enemy warnings 4.
		Toggles(gui.PanelSetting.transform, gui, 6, "Sound", "OnSettingChange");
		Toggles(gui.PanelSetting.transform, gui, 2, "Tutorial", "OnSettingChange");
		Toggles(gui.PanelSetting.transform, gui, 3, "Science facts", "OnSettingChange");
		Toggles(gui.PanelSetting.transform, gui, 4, "Enemy warnings", "OnSettingChange");
		Button("BackButton", t, -440f, 320f);
		return gui.gameObject;
	}

	static Object ChooseSide()
	{
		ChooseSideGUI gui = Gui<ChooseSideGUI>("ChooseSide", "Choose your side");
		Button("MosquitoButton", gui.transform, -200f, 0f);
		Button("HumanButton", gui.transform, 200f, 0f);
		return gui.gameObject;
	}

	static Object EnemyWarning()
	{
		WarningEnemyGUI gui = Gui<WarningEnemyGUI>("EnemyWarning", "Warning");
		gui.m_labelEnemyDescription = Label("LabelEnemyDescription", gui.transform, "");
		gui.m_spriteEnemy = Add<UISprite>("SpriteEnemy", gui.transform);
		Button("OKButton", gui.transform, 0f, -200f);
		return gui.gameObject;
	}

	static Object ScienceFact()
	{
		ScienceFactGUI gui = Gui<ScienceFactGUI>("ScienceFact", "Science fact");
		gui.LabelContent = Label("LabelContent", gui.transform, "");
		Button("OKButton", gui.transform, 0f, -200f);
		return gui.gameObject;
	}

	static Object IngameHumanHUD()
	{
		IngameHumanHUDGUI gui = Gui<IngameHumanHUDGUI>("IngameHumanHUD", "");
		Transform t = gui.transform;
		gui.LabelQuantityMosquito = Label("LabelQuantityMosquito", t, "0");
		gui.LabelQuantityHuman = Label("LabelQuantityHuman", t, "0");
		gui.SliderLifeTime = Add<UISlider>("SliderLifeTime", t);
		gui.buttonDoctor = Button("DoctorButton", t, -440f, -320f);
		// The buttonScientist field is given the object named "TeacherButton".
		gui.buttonScientist = Button("TeacherButton", t, -260f, -320f);
		gui.buttonExterminator = Button("ExterminatorButton", t, -80f, -320f);
		Button("PauseButton", t, 440f, 320f);
		return gui.gameObject;
	}

	static Object Tutorial()
	{
		TutorialGUI gui = Gui<TutorialGUI>("Tutorial", "How to play");
		gui.TutorialPages = Pages("TutorialPage", gui.transform, 3);
		// Each tutorial page label also gets a UISprite named tutorial_1 to tutorial_3, kept in
		// localizeSprite in page order.
		gui.localizeSprite = new UISprite[3];
		for (int i = 0; i < 3; i++)
		{
			gui.localizeSprite[i] = gui.TutorialPages[i].AddComponent<UISprite>();
			gui.localizeSprite[i].spriteName = "tutorial_" + (i + 1);
		}
		return gui.gameObject;
	}

	static Object RuleToPlay()
	{
		RuleToPlayGUI gui = Gui<RuleToPlayGUI>("RuleToPlay", "Rules");
		gui.LabelText = Label("LabelText", gui.transform, "Fly the Dengue God over the village, take the items and spread the virus. Touch to go on.");
		return gui.gameObject;
	}

	static Object ItemHelp()
	{
		ItemHelpGUI gui = Gui<ItemHelpGUI>("ItemHelp", "Items");
		Label("LabelItems", gui.transform, "Flower: life. Booster: power. Virus: infection. Mosquito: more mosquitoes.");
		Button("CloseButton", gui.transform, 440f, 320f);
		return gui.gameObject;
	}

	static Object WaitingSharing()
	{
		WaitingSharingGUI gui = Gui<WaitingSharingGUI>("WaitingSharing", "Sharing...");
		Button("CancelButton", gui.transform, 0f, -200f);
		return gui.gameObject;
	}

	static Object MinigameStar()
	{
		// The collider lets the star catch touches the same way the buttons do.
		MinigameStar star = new GameObject("MinigameStar").AddComponent<MinigameStar>();
		star.gameObject.AddComponent<UISprite>().spriteName = "star";
		star.gameObject.AddComponent<Collider>();
		return star.gameObject;
	}
	#endregion

	#region entities
	static Object DengueGod()
	{
		GameObject go = new GameObject("DengueGod");
		PlayerController player = go.AddComponent<PlayerController>();
		// Start, Attack and End are each given the name of the state after them, forming Start,
		// Attack, End, then Fly; Fly is given none.
		Animator animator = go.AddComponent<Animator>();
		animator.AddState("Fly", 1f);
		animator.AddState("Start", 0.5f, "Attack");
		animator.AddState("Attack", 1f, "End");
		animator.AddState("End", 0.5f, "Fly");
		go.AddComponent<AudioSource>();
		// The god's collider gets radius 1.
		go.AddComponent<Collider>().radius = 1f;
		player.RenderObject = Node("Render", go.transform);
		player.SpellHand = Node("SpellHand", go.transform).transform;
		// The smoke and kamikaze prefabs are bare objects, and each sound field gets an empty
		// AudioClip.
		player.SmokePrefab = Blank("Smoke");
		player.KamikazeEffectPrefab = Blank("KamikazeEffect");
		player.BuzzSound = new AudioClip();
		player.TakeHitSound = new AudioClip();
		player.AttackHitSound = new AudioClip();
		player.AttackYellSound = new AudioClip();
		player.AttackingSoundLoop = new AudioClip();
		player.TakeItemSound = new AudioClip();
		return go;
	}

	static Object PlayerScientist()
	{
		GameObject go = new GameObject("PlayerScientist");
		PlayerScientistController scientist = go.AddComponent<PlayerScientistController>();
		Animator(go, "Idle", "Walk", "Collect", "Teach");
		go.AddComponent<AudioSource>();
		go.AddComponent<Collider>();
		// ClickEffect and UniversityEnhance get a TimeOut of 1; UniversityEffect is bare.
		scientist.ClickEffectPrefab = Expiring("ClickEffect", 1f);
		scientist.UniversityEffectPrefab = Blank("UniversityEffect");
		scientist.UniversityEnhancePrefab = Expiring("UniversityEnhance", 1f);
		return go;
	}

	/// <summary>
	/// Shared by every villager: eleven animation states, a Body renderer whose 0.6 by 1.8 by 0.6
	/// box is centred at y 0.9 so it spans y 0 to 1.8, a material on the Villager_Solid shader from
	/// this registry, a collider, and bare attack, sick and dying effects.
	/// </summary>
	static T Villager<T>(string name) where T : Villager
	{
		GameObject go = new GameObject(name);
		T villager = go.AddComponent<T>();
		Animator(go, "Walk", "Idle", "Attack", "Hurt", "Learn", "Spray", "Teach", "Collect", "FlyUp", "Flying", "AttackHigh");
		Renderer body = Add<Renderer>("Body", go.transform);
		body.localBounds = new Bounds(new Vector3(0f, 0.9f, 0f), new Vector3(0.6f, 1.8f, 0.6f));
		body.sharedMaterial = new Material((Shader)Resources.Load("Shaders/Villager_Solid"));
		go.AddComponent<Collider>();
		villager.AttackFX = new GameObject[] { Blank("AttackFX") };
		villager.SickFX = Blank("SickFX");
		villager.DyingFX = Blank("DyingFX");
		return villager;
	}

	static Object Adult()
	{
		Adult adult = Villager<Adult>("Adult");
		// An adult also gets curtain, pesticide coil and spray prefabs, plus a SprayHand child.
		adult.CurtainPrefab = new GameObject("Curtain").AddComponent<Curtain>().gameObject;
		adult.PesticideCoilPrefab = new GameObject("PesticideCoil").AddComponent<PesticideCoil>().gameObject;
		adult.PesticideSprayPrefab = new GameObject("PesticideSpray").AddComponent<PesticideSpray>().gameObject;
		adult.SprayHand = Node("SprayHand", adult.transform).transform;
		return adult.gameObject;
	}

	static Object Exterminator()
	{
		Exterminator exterminator = Villager<Exterminator>("Exterminator");
		// An exterminator gets a spray prefab, a spraying hand, a shadow, a fire burst prefab and
		// two fire burst children.
		exterminator.SprayPrefab = new GameObject("PesticideSpray").AddComponent<PesticideSpray>().gameObject;
		exterminator.SprayingHand = Node("SprayingHand", exterminator.transform).transform;
		exterminator.Shadow = Node("Shadow", exterminator.transform).transform;
		exterminator.FireBurstPrefab = Blank("FireBurst");
		exterminator.FireBurst1 = Node("FireBurst1", exterminator.transform);
		exterminator.FireBurst2 = Node("FireBurst2", exterminator.transform);
		return exterminator.gameObject;
	}

	static T Aedes<T>(string name) where T : AedesMinion
	{
		GameObject go = new GameObject(name);
		T aedes = go.AddComponent<T>();
		go.AddComponent<Collider>();
		aedes.AttackFX = new GameObject[] { Blank("AttackFX") };
		// Each as check that matches sets a blank DyingPrefab; an object of a type that neither
		// check matches gets none from here.
		AedesMale male = aedes as AedesMale;
		if (male != null)
		{
			male.DyingPrefab = Blank("AedesDying");
		}
		AedesZombie zombie = aedes as AedesZombie;
		if (zombie != null)
		{
			zombie.DyingPrefab = Blank("AedesDying");
		}
		return aedes;
	}

	/// <summary>
	/// Every item built through here gets a blank HitPrefab.
	/// </summary>
	static T Item<T>(string name) where T : ConsumableItem
	{
		T item = new GameObject(name).AddComponent<T>();
		item.HitPrefab = Blank("Hit");
		return item;
	}
	#endregion
}
