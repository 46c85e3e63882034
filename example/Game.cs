// The host's part: the game's assets and scenes made in code with the stand-in, as Unity's editor
// would hold them, registered with the stand-in Addressables. No game rule lives here.
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// Layer numbers for the objects built below; the masks further down are bit shifts of them,
    /// e.g. 1 &lt;&lt; EnemyLayer = 128 and (1 &lt;&lt; PlayerLayer) | (1 &lt;&lt; EnemyLayer) = 64
    /// + 128 = 192.
    /// </summary>
    public const int PlayerLayer = 6, EnemyLayer = 7, SkillLayer = 8, WallLayer = 9, MapLayer = 10;

    /// <summary>
    /// One asset per channel name, so a publisher and a listener that are wired in different
    /// builders get the same object. Entries of both event types share this table, so a name must
    /// always be asked for with one type, or the cast in Channel throws.
    /// </summary>
    static readonly Dictionary<string, ScriptableObject> channels = new Dictionary<string, ScriptableObject>();
    /// <summary>
    /// Filled only by Build; Var throws KeyNotFoundException for any name not in Build's list.
    /// </summary>
    static readonly Dictionary<string, IntVariable> variables = new Dictionary<string, IntVariable>();
    /// <summary>
    /// Set by MakeAssets and read by Persistent, so they stay null unless the asset callback has
    /// run before the Persistent scene is built.
    /// </summary>
    static SkillLibrarySO currentSkills, newGameSkills;
    static EnemyLibrarySO rounds;

    /// <summary>
    /// The first request for a name creates its channel; every later one returns that same
    /// instance.
    /// </summary>
    public static ObjectEventSO O(string name) => Channel<ObjectEventSO>(name);
    public static IntEventSO I(string name) => Channel<IntEventSO>(name);
    public static IntVariable Var(string name) => variables[name];

    static T Channel<T>(string name) where T : ScriptableObject
    {
        // The chained assignment stores the new asset in the table and in the local at once, so
        // the cast below sees the same object either way.
        if (!channels.TryGetValue(name, out var so)) channels[name] = so = Asset<T>(name);
        return (T)so;
    }

    static T Asset<T>(string name) where T : ScriptableObject
    {
        // The asset is named after its key, so the name that shows on it matches the name it was
        // looked up by.
        var so = ScriptableObject.CreateInstance<T>();
        so.name = name;
        return so;
    }

    /// <summary>Forgets the last run, makes the assets and registers every scene.</summary>
    public static void Build()
    {
        // Host state and both caches are cleared first, so a second Build makes fresh channels and
        // variables instead of reusing those from the earlier run.
        Host.Reset();
        channels.Clear();
        variables.Clear();
        // Each variable's change event is the int channel "<name>Changed", e.g. "PlayerHP" gets
        // "PlayerHPChanged"; later wiring uses Var(name).ValueChangedEvent, so it gets that same
        // channel object.
        foreach (var name in new[] { "PlayerHP", "PlayerDefense", "PlayerExperience", "PlayerLevel", "Round" })
        {
            var v = Asset<IntVariable>(name);
            v.ValueChangedEvent = I(name + "Changed");
            variables[name] = v;
        }
        // Across all 32 layers, map and wall objects collide with nothing, themselves included,
        // and skill objects collide only with the enemy layer; player and enemy pairs are left as
        // they are.
        for (int layer = 0; layer < 32; layer++)
        {
            Physics2D.IgnoreLayerCollision(MapLayer, layer);
            Physics2D.IgnoreLayerCollision(WallLayer, layer);
            if (layer != EnemyLayer) Physics2D.IgnoreLayerCollision(SkillLayer, layer);
        }
        // MakeAssets is handed over to the host, not called here, so it runs when the host chooses
        // to run it.
        Host.MakeAssets(MakeAssets);
        // The Boot scene holds one object whose AssetReference names "Persistent", the scene
        // registered on the next line.
        Host.RegisterScene("Boot", () => Obj("Inti").AddComponent<Inti>().persistent = new AssetReference("Persistent"));
        Host.RegisterScene("Persistent", Persistent);
        Host.RegisterScene("Menu", Menu);
        Host.RegisterScene("Ready", Ready);
        Host.RegisterScene("Fight", Fight);
        // These names are the keys that the AssetReference fields set in Persistent ("Menu",
        // "Ready", "Fight") must match.
        Host.RegisterScene("DropdownSample", DropdownScene);
    }

    static void MakeAssets()
    {
        // The rocket's projectile carries an explosion object, so Skill also gives it an
        // ExplosionSO.
        var rocket = Skill<RocketSO>("Rocket", 6, "Homes in on the nearest enemy and explodes.", Projectile<NormalRocket>("NormalRocket", Explosion<RocketExplosion>("RocketExplosion")));
        rocket.speed = 8;
        var dart = Skill<DartSO>("Dart", 5, "Flies a loop out and back, hitting all it crosses.", Projectile<NormalDart>("NormalDart", Explosion<DartExplosion>("DartExplosion")));
        (dart.rotationSpeed, dart.ellipseWidth, dart.ellipseHeight, dart.timer) = (720, 3, 1.5f, 1);
        // The shield is built with no explosion, so Skill leaves its explosionSO unset; its
        // SpriteRenderer is added after Projectile and stored on the effect.
        var shieldPrefab = Projectile<NormalShield>("NormalShield", null);
        shieldPrefab.sprite = shieldPrefab.gameObject.AddComponent<SpriteRenderer>();
        // The shield prefab listens for the PlayerDefenseChanged channel, the one Player's defense
        // variable raises.
        On(shieldPrefab.gameObject, Var("PlayerDefense").ValueChangedEvent, shieldPrefab.PlayerDefenceBreak);
        var shield = Skill<ShieldSO>("Shield", 5, "Follows you and adds defense until it breaks.", shieldPrefab);
        var flash = Skill<FlashBallSO>("FlashBall", 5, "Chains from enemy to enemy.", Projectile<FlashBall>("FlashBall", null));
        (flash.speed, flash.continuousTimes) = (12, 3);
        // The chain event goes out on the channel that GameProgressManager listens to in
        // Persistent.
        flash.skillObj.GetComponent<FlashBall>().FlashBalltransmitEvent = O("FlashBallTransmit");
        Host.RegisterAssets("Skill", rocket, dart, shield, flash);

        // Arguments are hp, speed, attack, experience and whether the enemy gets a melee trigger;
        // only the boss gets one.
        var small = Enemy<SmallEnemySO, SmallMaster>("SmallMaster", 20, 1.6f, 4, 10, false);
        var middle = Enemy<MiddleMasterSO, MiddleMaster>("MiddleMaster", 45, 1.3f, 6, 20, false);
        var boss = Enemy<BossQueueMasterSo, BossMaster>("BossMaster", 60, 1f, 5, 40, true);
        Host.RegisterAssets("Master", small, middle, boss);

        // Three rounds, in list order: 3 small; 3 small and 2 middle; 1 middle and 1 boss.
        rounds = Asset<EnemyLibrarySO>("EnemyLibrary");
        foreach (var round in new (EnemySO, int)[][] { new (EnemySO, int)[] { (small, 3) }, new (EnemySO, int)[] { (small, 3), (middle, 2) }, new (EnemySO, int)[] { (middle, 1), (boss, 1) } })
        {
            var entry = new EnemyLibrarySO.EnemyRoundEntry { enemyList = new List<EnemyLibrarySO.EnemyLibraryEntry>() };
            foreach (var (data, amount) in round) entry.enemyList.Add(new EnemyLibrarySO.EnemyLibraryEntry { EnemyData = data, amout = amount });
            rounds.enemyRoundList.Add(entry);
        }
        // Only the current library gets a UIAddSkill channel; the new-game library is made without
        // one.
        currentSkills = Asset<SkillLibrarySO>("CurrentSkillLibrary");
        currentSkills.UIAddSkillEvent = O("UIAddSkill");
        newGameSkills = Asset<SkillLibrarySO>("NewGameSkillLibrary");
    }

    /// <summary>
    /// Fills one skill asset from its prefab: one object per cast, an icon sprite and a sound named
    /// after the skill (e.g. "RocketIcon", "RocketSound").
    /// </summary>
    static T Skill<T>(string name, int value, string description, EffectBase prefab) where T : SkillDataSO
    {
        var so = Asset<T>(name);
        (so.skillName, so.value, so.gameObjectCount, so.skillDescription, so.skillObj) = (name, value, 1, description, prefab.gameObject);
        (so.SkillImage, so.skillAudioClip) = (new Sprite { name = name + "Icon" }, new AudioClip { name = name + "Sound" });
        // An ExplosionSO is made only when the projectile has an explosion, e.g. "Rocket" gets
        // "RocketExplosion" holding the RocketExplosion object; otherwise explosionSO stays unset.
        if (prefab.explosionPrefeb != null)
        {
            so.explosionSO = Asset<ExplosionSO>(name + "Explosion");
            so.explosionSO.explosionGameObject = prefab.explosionPrefeb;
        }
        return so;
    }

    /// <summary>
    /// Builds a projectile on the skill layer, so under Build's collision setup it only touches
    /// enemies; its trigger collider does the hit detection. It returns the component, and callers
    /// reach the object through .gameObject.
    /// </summary>
    static T Projectile<T>(string name, GameObject explosion) where T : EffectBase
    {
        var go = Obj(name);
        go.layer = SkillLayer;
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<CircleCollider2D>().isTrigger = true;
        var effect = go.AddComponent<T>();
        (effect.objName, effect.audioFXEvent, effect.explosionPrefeb) = (name, O("PlayFX"), explosion);
        return effect;
    }

    /// <summary>
    /// An explosion object whose animator has a single 0.4-second "Explode" state, which is
    /// therefore its default.
    /// </summary>
    static GameObject Explosion<T>(string name) where T : ExplosionBase
    {
        var go = Obj(name);
        go.AddComponent<T>().ExplosionName = name;
        go.AddComponent<Animator>().runtimeAnimatorController = Controller(("Explode", 0.4f));
        return go;
    }

    /// <summary>
    /// The first state given is the one the Animator enters on enable, so the order of the
    /// arguments matters.
    /// </summary>
    static RuntimeAnimatorController Controller(params (string name, float length)[] states)
    {
        var c = new RuntimeAnimatorController();
        foreach (var (name, length) in states) c.AddState(name, length);
        return c;
    }

    /// <summary>
    /// Builds an enemy prefab and the data asset that points to it. The small 0.8 box is the solid
    /// body, and the larger 1.1 trigger is what EnemyControl receives. Sprite, attack and health
    /// bar objects are children of the enemy.
    /// </summary>
    static TSO Enemy<TSO, TBase>(string name, int hp, float speed, int attack, int experience, bool meleeTrigger)
        where TSO : EnemySO where TBase : EnemyBase
    {
        var go = Obj(name);
        (go.tag, go.layer) = ("Enemy", EnemyLayer);
        var body = go.AddComponent<Rigidbody2D>();
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        var trigger = go.AddComponent<BoxCollider2D>();
        (trigger.isTrigger, trigger.size) = (true, new Vector2(1.1f, 1.1f));
        var sprite = Obj("SpriteObj", go.transform);
        sprite.AddComponent<SpriteRenderer>();
        sprite.AddComponent<SortingGroup>();
        var attackObj = Obj("AttackObj", go.transform);
        var bar = go.AddComponent<EnemyHealthBar>();
        var barObj = Obj("HealthBar", go.transform);
        barObj.transform.localPosition = new Vector3(0, 0.7f);
        bar.hpEffectImg = Obj("HPEffect", barObj.transform).AddComponent<Image>();
        bar.hpImg = Obj("HP", barObj.transform).AddComponent<Image>();
        var control = go.AddComponent<EnemyControl>();
        (control.enemyCollider, control.enemyRigidbody, control.SpriteObj, control.speed) = (trigger, body, sprite, speed * 2);
        control.targetlayers = (1 << PlayerLayer) | (1 << EnemyLayer);
        var animator = go.AddComponent<Animator>();
        // The Attack state lasts 0.6 s, and its event at 0.3 s makes the Animator call the
        // "Attack" method on this object halfway through the swing.
        animator.runtimeAnimatorController = Controller(("Walk", 1f), ("Attack", 0.6f), ("Death", 0.5f));
        animator.runtimeAnimatorController.AddEvent("Attack", 0.3f, "Attack");
        var enemy = go.AddComponent<TBase>();
        (enemy.objName, enemy.AttackObj, enemy.attacklayers) = (name, attackObj, 1 << PlayerLayer);
        (enemy.EnemyDeadEvent, enemy.PlayerTakeDamage) = (O("EnemyDead"), I("PlayerTakeDamage"));
        // Only enemies made with meleeTrigger (the boss in MakeAssets) get a trigger on AttackObj
        // whose NormalAttack points back at this enemy.
        if (meleeTrigger)
        {
            attackObj.AddComponent<CircleCollider2D>().isTrigger = true;
            attackObj.AddComponent<NormalAttack>().enemy = enemy;
        }
        On(go, O("PlayerDead"), enemy.GameOverEvent);
        On(go, O("LoadMenu"), enemy.LoadMenuEvent);
        // The data asset is named name+"SO", e.g. "SmallMasterSO"; attack distance 1.2 and attack
        // speed 1.5 are the same for every enemy made here.
        var so = Asset<TSO>(name + "SO");
        (so.MaxHP, so.speed, so.attackValue, so.attackDistance, so.attackSpeed, so.experience, so.enemyGameObject) =
            (hp, speed, attack, 1.2f, 1.5f, experience, go);
        return so;
    }

    /// <summary>
    /// Builds the managers and UI that live for the whole run, and wires them to one another
    /// through named channels.
    /// </summary>
    static void Persistent()
    {
        var fade = UI("FadePanel").AddComponent<Fadepanel>();
        fade.background = fade.gameObject.AddComponent<Image>();
        // The fade panel starts fully opaque black (alpha 1).
        fade.background.color = new Color(0, 0, 0, 1);

        // Music and effects play on two separate AudioSources that are children of the manager, so
        // their volumes are set apart.
        var audio = Obj("AudioManager").AddComponent<AudioManager>();
        (audio.BGMAudio, audio.FXAudio) = (Obj("BGM", audio.transform).AddComponent<AudioSource>(), Obj("FX", audio.transform).AddComponent<AudioSource>());
        On(audio.gameObject, O("PlayBGM"), audio.OnBGMAudioEvent);
        On(audio.gameObject, O("PlayFX"), audio.OnFXAudioEvent);
        On(audio.gameObject, I("BGMVolume"), audio.OnChangeBGMAudioAmountEvent);
        On(audio.gameObject, I("FXVolume"), audio.OnChangeFXAudioAmountEvent);

        // The round list and the Round variable come from MakeAssets and Build, so both must have
        // run by now.
        var progress = Obj("GameProgressManager").AddComponent<GameProgressManager>();
        (progress.EnemyRound, progress.Round) = (rounds, Var("Round"));
        (progress.GameProgressNextLevelEvent, progress.GameWinEvent, progress.EnemySubCountEvent, progress.SetGameWinPaneEvent) =
            (I("GameProgressNextLevel"), O("GameWin"), I("EnemySubCount"), I("SetGameWinPanel"));
        var pg = progress.gameObject;
        On(pg, I("GameProgressNextLevel"), progress.NewRoundGame);
        On(pg, O("GameWin"), progress.OnGameWinEvent);
        On(pg, O("EnemyDead"), progress.OnEnemyDeadEvent);
        On(pg, O("GetPlayerGameObject"), progress.GetPlayerGameObjEvent);
        On(pg, O("GetBornPoint"), progress.OnGetBornPointsEvent);
        On(pg, O("FlashBallTransmit"), progress.OnFlashBalltransmitEvent);
        On(pg, I("GameStopOrGo"), progress.OnGameStopOrGo);
        On(pg, O("AfterFightSceneLoaded"), progress.OnAfterFightSenceLoadedEvent);
        On(pg, O("PlayerDead"), progress.GameOver);

        // The skill manager also holds the progress manager directly, besides talking to it
        // through channels.
        var skills = Obj("SkillManager").AddComponent<SkillManager>();
        (skills.currentSkillbrary, skills.newGameSKillBrary, skills.gameProgressManager) = (currentSkills, newGameSkills, progress);
        (skills.UIUpSkillLevel, skills.UIReadyPanelGetSkillDataEvent, skills.SkillManagerSetUISkillIndexEvent) =
            (I("UIUpSkillLevel"), O("ReadyPanelGetSkillData"), I("SetUISkillIndex"));
        var sg = skills.gameObject;
        On(sg, O("AfterFightSceneLoaded"), skills.InitCurrentSkillList);
        On(sg, I("UISelectSkillIndex"), skills.SelectIndex2GetSkilldata);
        On(sg, O("InitNewGameSkill"), skills.InitNewGameSkillEvent);
        On(sg, O("ExcuteSkill"), skills.ExcuteSkill);
        On(sg, O("PlayerDead"), skills.GameOver);

        Obj("PoolTool").AddComponent<PoolTool>();

        // The scene references use the names registered in Build.
        var loader = Obj("SenceLoadManager").AddComponent<SenceLoadManager>();
        (loader.fadePanel, loader.menuSence, loader.readySence, loader.fightSence) =
            (fade, new AssetReference("Menu"), new AssetReference("Ready"), new AssetReference("Fight"));
        (loader.fightAudio, loader.afterFightSenceLoadedEvent, loader.PlayBGMEvent, loader.LoadMenuEvent) =
            (new AudioClip { name = "FightBGM" }, O("AfterFightSceneLoaded"), O("PlayBGM"), O("LoadMenu"));
        On(loader.gameObject, O("LoadReadyScene"), loader.OnLoadReadySenceEvent);
        On(loader.gameObject, O("LoadFightScene"), loader.OnLoadFightSenceEvent);

        var ui = Obj("UIManager").AddComponent<UIManager>();
        ui.GameStopOrGoEvent = I("GameStopOrGo");
        On(ui.gameObject, I("SetSettingPanel"), ui.setSettingPanel);
        On(ui.gameObject, I("SetGameWinPanel"), ui.setGameWinPanelEvent);
        On(ui.gameObject, I("UIGameOver"), ui.setGameOverPanelEvent);
        On(ui.gameObject, I("UIPickPanel"), ui.setPickCardPanelEvent);

        // The settings panel sits under the UI manager; its sliders report to its own methods, and
        // the close button calls setSetingpanel with 0.
        var setting = UI("SettingPanel", ui.transform).AddComponent<SettingPanel>();
        (setting.audioManager, setting.BGMVolumeChangeEvent, setting.FXVolumeChangeEvent, setting.SetSettingPanelEvent) =
            (audio, I("BGMVolume"), I("FXVolume"), I("SetSettingPanel"));
        setting.BGMSlider = UI("BGMSlider", setting.transform).AddComponent<Slider>();
        setting.BGMSlider.onValueChanged.AddPersistentListener((UnityAction<float>)setting.changeBGMVolume);
        setting.FXSlider = UI("FXSlider", setting.transform).AddComponent<Slider>();
        setting.FXSlider.onValueChanged.AddPersistentListener((UnityAction<float>)setting.changeFXVolume);
        Button("SettingCloseButton", setting.transform).onClick.AddPersistentListener<int>(setting.setSetingpanel, 0);
        ui.SettingPanel = setting.gameObject;

        var pick = UI("PickCardPanel", ui.transform).AddComponent<PickUpPanel>();
        (pick.skillManager, pick.FXBGMEvent, pick.mouseEnterMusic) = (skills, O("PlayFX"), new AudioClip { name = "CardHover" });
        pick.Content = UI("Content", pick.transform);
        // Three cards with indices 0 to 2, all sending on the one SelectCard channel that the pick
        // panel listens to.
        var cards = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            var card = Card("Card" + (i + 1), pick.Content.transform);
            (card.index, card.selectCardEvent) = (i, I("SelectCard"));
            Hover(card.gameObject, pick.mouseEnterMusicEvent);
            cards[i] = card.gameObject;
        }
        (pick.cardGameobj1, pick.cardGameobj2, pick.cardGameobj3) = (cards[0], cards[1], cards[2]);
        On(pick.gameObject, I("SelectCard"), pick.SelectCardEvent);
        var confirm = Button("ConfirmButton", pick.transform);
        // Confirm first runs SureButtonEvent, then hides the panel by calling
        // setPickCardPanelEvent with 0; the listeners are added in that order.
        confirm.onClick.AddPersistentListener((UnityAction)pick.SureButtonEvent);
        confirm.onClick.AddPersistentListener<int>(ui.setPickCardPanelEvent, 0);
        ui.pickCardPanel = pick.gameObject;

        // Each end panel's button hides its panel and then loads the menu.
        ui.GameOverPanel = EndPanel("GameOverPanel", "GameOverMenuButton", ui.transform, ui.setGameOverPanelEvent, loader);
        ui.GameWinPanel = EndPanel("GameWinPanel", "GameWinMenuButton", ui.transform, ui.setGameWinPanelEvent, loader);
        // All four panels start inactive, so Commands.Find cannot reach their buttons until a
        // panel is shown.
        foreach (var panel in new[] { ui.SettingPanel, ui.pickCardPanel, ui.GameOverPanel, ui.GameWinPanel }) panel.SetActive(false);
    }

    /// <summary>
    /// Builds a panel with one button that first calls hide(0) and then loader.LoadMenu.
    /// </summary>
    static GameObject EndPanel(string name, string button, Transform parent, UnityAction<int> hide, SenceLoadManager loader)
    {
        var panel = UI(name, parent);
        var b = Button(button, panel.transform);
        b.onClick.AddPersistentListener(hide, 0);
        b.onClick.AddPersistentListener((UnityAction)loader.LoadMenu);
        return panel;
    }

    /// <summary>
    /// Each of the three menu buttons gets a click listener and a pointer-enter sound.
    /// </summary>
    static void Menu()
    {
        var menu = UI("MenuPanel").AddComponent<MenuPanel>();
        (menu.LoadFightSenceEvent, menu.LoadReadySenceEvent, menu.PlayBGMEvent, menu.FXBGMEvent, menu.SetSettingPanelEvent) =
            (O("LoadFightScene"), O("LoadReadyScene"), O("PlayBGM"), O("PlayFX"), I("SetSettingPanel"));
        (menu.MenuBGM, menu.mouseMusic) = (new AudioClip { name = "MenuBGM" }, new AudioClip { name = "ButtonHover" });
        foreach (var (name, call) in new (string, UnityAction)[] { ("StartButton", menu.StartGame), ("SettingButton", menu.Setting), ("ExitButton", menu.ExitGame) })
        {
            var b = Button(name, menu.transform);
            b.onClick.AddPersistentListener(call);
            Hover(b.gameObject, menu.PlayMouseEnterMusic);
        }
    }

    static void Ready()
    {
        var ready = UI("ReadyPanel").AddComponent<ReadyPanel>();
        ready.card = Card("Card", ready.transform);
        (ready.UISelectSkillIndexEvent, ready.LoadFightSenceEvent, ready.InitNewGameSkillEvent) =
            (I("UISelectSkillIndex"), O("LoadFightScene"), O("InitNewGameSkill"));
        On(ready.gameObject, O("ReadyPanelGetSkillData"), ready.ShowCard);
        On(ready.gameObject, I("SetUISkillIndex"), ready.OnSkillManagerSetUIIndexEvent);
        Button("PrevButton", ready.transform).onClick.AddPersistentListener((UnityAction)ready.SubIndex);
        Button("NextButton", ready.transform).onClick.AddPersistentListener((UnityAction)ready.AddIndex);
        Button("ReadyStartButton", ready.transform).onClick.AddPersistentListener((UnityAction)ready.StartGame);
    }

    /// <summary>
    /// The map trigger is 26 by 16 on the map layer; walls are set at their centers with the given
    /// sizes, and the grid treats the wall layer (1 &lt;&lt; 9 = 512) as unwalkable.
    /// </summary>
    static void Fight()
    {
        var map = Obj("Map");
        map.layer = MapLayer;
        var mapCollider = map.AddComponent<BoxCollider2D>();
        (mapCollider.isTrigger, mapCollider.size) = (true, new Vector2(26, 16));
        // Each tuple is a wall's x, y, width and height.
        foreach (var (x, y, w, h) in new[] { (4f, 0f, 1f, 5f), (-5f, 2f, 1f, 6f), (0f, -5f, 8f, 1f) })
        {
            var wall = Obj("Wall");
            (wall.layer, wall.transform.position) = (WallLayer, new Vector3(x, y));
            wall.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        }
        var grid = Obj("GridCreator").AddComponent<GridCreator>();
        (grid.girdcollider, grid.unwalkableMask) = (mapCollider, 1 << WallLayer);
        Obj("FellowFiled").AddComponent<FellowFiled>();

        var born = Obj("BorinPoint").AddComponent<BorinPoint>();
        born.GetBornPointEvent = O("GetBornPoint");
        // Four spawn points at (±11, ±6), inside the map's half size of 13 by 8.
        foreach (var (x, y) in new[] { (-11f, 6f), (11f, 6f), (-11f, -6f), (11f, -6f) })
            Obj("BornPoint", born.transform).AddComponent<ChildrenBornPoint>().transform.localPosition = new Vector3(x, y);

        // The player object gets a solid 0.8 box of the same size as the enemies' and an animator
        // that starts in "Idle".
        var go = Obj("Player");
        (go.tag, go.layer) = ("Player", PlayerLayer);
        var body = go.AddComponent<Rigidbody2D>();
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        var animator = go.AddComponent<Animator>();
        animator.runtimeAnimatorController = Controller(("Idle", 1f), ("Run", 1f));
        var player = go.AddComponent<Player>();
        (player.maxHp, player.maxDefense, player.hp, player.defense) = (100, 10, Var("PlayerHP"), Var("PlayerDefense"));
        (player.hurtAudio, player.shieldAudio) = (new AudioClip { name = "Hurt" }, new AudioClip { name = "ShieldHit" });
        (player.FXAudioEvent, player.PlayerDeadEvent, player.UIGameOverEvent, player.UIPickPanelEvent) = (O("PlayFX"), O("PlayerDead"), I("UIGameOver"), I("UIPickPanel"));
        (player.experienceValue, player.LevelValue, player.excuteSkillEvent, player.getPlayerGameObject) =
            (Var("PlayerExperience"), Var("PlayerLevel"), O("ExcuteSkill"), O("GetPlayerGameObject"));
        // Experience thresholds for the levels, and a mask of the enemy layer only (128).
        player.experienceList = new List<int> { 10, 20, 30 };
        player.enemyLayer = 1 << EnemyLayer;
        var control = go.AddComponent<PlayerControl>();
        (control.playerRigidbody, control.animator) = (body, animator);
        // Each On call adds its own listener component, so the two PlayerDead responses run
        // through two separate listeners.
        On(go, I("PlayerTakeDamage"), player.TakeDamage);
        On(go, O("PlayerDead"), player.OnPlayerDeadEvent);
        On(go, O("PlayerDead"), player.GameOver);
        On(go, O("EnemyDead"), player.OnEnemyDeadEvent);
        On(go, Var("PlayerLevel").ValueChangedEvent, player.OnUpLevelEvent);

        // The HUD reads the same variable assets the player writes, and redraws on their change
        // channels.
        var hud = UI("HUD").AddComponent<PlayerHealthBar>();
        (hud.PlayerHP, hud.PlayerExperience, hud.GameProgressVariable) = (Var("PlayerHP"), Var("PlayerExperience"), Var("Round"));
        (hud.HPImg, hud.HPEffectImg) = (UI("HPBar", hud.transform).AddComponent<Image>(), UI("HPEffectBar", hud.transform).AddComponent<Image>());
        (hud.ExperienceImg, hud.ExperienceEffectImg) = (UI("ExperienceBar", hud.transform).AddComponent<Image>(), UI("ExperienceEffectBar", hud.transform).AddComponent<Image>());
        (hud.HPtext, hud.Defensetext, hud.Moneytext) = (Text("HPText", hud.transform), Text("DefenseText", hud.transform), Text("MoneyText", hud.transform));
        (hud.Leveltext, hud.GameProgressText, hud.GameEnemySurvice) = (Text("LevelText", hud.transform), Text("RoundText", hud.transform), Text("EnemyText", hud.transform));
        var hg = hud.gameObject;
        On(hg, Var("PlayerHP").ValueChangedEvent, hud.UpdateHealthBar);
        On(hg, Var("PlayerDefense").ValueChangedEvent, hud.OnChangeDefenseEvent);
        On(hg, Var("PlayerExperience").ValueChangedEvent, hud.UpdateExperienceBarEvent);
        On(hg, Var("PlayerLevel").ValueChangedEvent, hud.UpdateLevelEvent);
        On(hg, Var("Round").ValueChangedEvent, hud.UpdateGameProgressEvent);
        On(hg, I("GameProgressNextLevel"), hud.InitEnemySurviceNumberEvent);
        On(hg, I("EnemySubCount"), hud.UpdateEnemySurviceNumberEvent);

        var bar = UI("SkillBar").AddComponent<SkillBar>();
        bar.content = UI("SkillBarContent", bar.transform);
        // The skill item template is built through Host.MakeAssets, not directly here, and is
        // stored as the bar's perfebItem.
        Host.MakeAssets(() =>
        {
            var item = UI("SkillItem").AddComponent<SkillItem>();
            (item.skillIcon, item.leveltext) = (UI("Icon", item.transform).AddComponent<Image>(), Text("Level", item.transform));
            bar.perfebItem = item.gameObject;
        });
        On(bar.gameObject, O("UIAddSkill"), bar.OnAddSkillEvent);
        On(bar.gameObject, I("UIUpSkillLevel"), bar.OnUpSkillLevelEvent);
    }

    /// <summary>
    /// A sample scene with one dropdown as it is and one whose value is set to -1.
    /// </summary>
    static void DropdownScene()
    {
        var sample = UI("DropdownSample").AddComponent<DropdownSample>();
        var plain = UI("Dropdown", sample.transform).AddComponent<TMP_Dropdown>();
        var placeholder = UI("PlaceholderDropdown", sample.transform).AddComponent<TMP_Dropdown>();
        placeholder.value = -1;
        // The three private fields are set by reflection under these exact names; if one is
        // missing, GetField returns null and SetValue throws.
        var fields = typeof(DropdownSample);
        const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
        fields.GetField("text", flags).SetValue(sample, Text("Text", sample.transform));
        fields.GetField("dropdownWithoutPlaceholder", flags).SetValue(sample, plain);
        fields.GetField("dropdownWithPlaceholder", flags).SetValue(sample, placeholder);
        Button("ShowButton", sample.transform).onClick.AddPersistentListener((UnityAction)sample.OnButtonClick);
    }

    static Card Card(string name, Transform parent)
    {
        var card = UI(name, parent).AddComponent<Card>();
        (card.imgBG, card.imgSlot) = (UI("BG", card.transform).AddComponent<Image>(), UI("Slot", card.transform).AddComponent<Image>());
        (card.imgIcon, card.imgTextBar) = (UI("Icon", card.transform).AddComponent<Image>(), UI("TextBar", card.transform).AddComponent<Image>());
        (card.levelText, card.description) = (Text("Level", card.transform), Text("Description", card.transform));
        return card;
    }

    /// <summary>
    /// SetParent with false keeps the child's local values, so a localPosition set later is
    /// relative to the parent.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static GameObject UI(string name, Transform parent = null)
    {
        // UI objects are made with a RectTransform in place of the plain Transform.
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static TextMeshProUGUI Text(string name, Transform parent) => UI(name, parent).AddComponent<TextMeshProUGUI>();
    static Button Button(string name, Transform parent) => UI(name, parent).AddComponent<Button>();

    /// <summary>
    /// Plays the given call when the pointer enters the object, through a new EventTrigger entry.
    /// </summary>
    static void Hover(GameObject go, UnityAction call)
    {
        var entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerEnter };
        entry.callback.AddPersistentListener(call);
        go.AddComponent<EventTrigger>().triggers.Add(entry);
    }

    /// <summary>
    /// Each call adds a new listener component, so one object can hold any number of
    /// channel-and-response pairs.
    /// </summary>
    static void On(GameObject go, ObjectEventSO channel, UnityAction<object> call) => Listen(go.AddComponent<ObjectEventListenr>(), channel, call);
    static void On(GameObject go, ObjectEventSO channel, UnityAction call) => Listen(go.AddComponent<ObjectEventListenr>(), channel, call);
    static void On(GameObject go, IntEventSO channel, UnityAction<int> call) => Listen(go.AddComponent<IntEventListener>(), channel, call);

    static void Listen<T>(BaseEventListener<T> listener, BaseEventSO<T> channel, Delegate call)
    {
        listener.eventSO = channel;
        // The callback is added as a Delegate, which lets the three On overloads share one body.
        listener.response.AddPersistentListener(call);
    }
}
