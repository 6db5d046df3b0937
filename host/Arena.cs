// The arena as the engine would load it from the scene "arena": the objects, components, prefabs,
// layers, public fields and UI callbacks that the scripts look up, built in code, with blank
// placeholders for the art (empty meshes, textures, sprites and fonts, silent clips with a length).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

namespace Host {

    /// <summary>
    /// Builds the whole arena in code as loose scene objects plus templates kept under one inactive
    /// Prefabs root. Build must run first, and it calls BuildUi at its end with the objects that
    /// the UI's callbacks are wired to.
    /// </summary>
    public static class Arena {
        /// <summary>
        /// These layer numbers serve both as GameObject.layer values and as masks built with 1
        /// &lt;&lt; layer. The enemy mask is 1 &lt;&lt; 10 = 1024 and the obstacle mask is 1
        /// &lt;&lt; 11 = 2048. The player-or-weapon mask is 512 | 4096 = 4608.
        /// </summary>
        const int Ground = 8, PlayerLayer = 9, EnemyLayer = 10, Obstacle = 11, Weapon = 12;
        /// <summary>
        /// Root of every template. Build sets it at its start; until then, Prefab would create its
        /// objects at the scene root.
        /// </summary>
        static Transform prefabs;

        /// <summary>
        /// SetParent with false keeps the new object's local position, rotation and scale instead
        /// of its world pose, so a child starts at its parent's origin. A null parent leaves the
        /// object at the scene root.
        /// </summary>
        static GameObject Obj(string name, Transform parent, params Type[] components) {
            GameObject go = new GameObject(name, components);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>
        /// RectTransform goes first in the component list, so the object gets a RectTransform
        /// instead of a plain Transform, which Program's Point uses to tell UI from world objects.
        /// The object is then moved to layer 5, Unity's built-in UI layer.
        /// </summary>
        static GameObject Ui(string name, Transform parent, params Type[] components) {
            Type[] all = new Type[components.Length + 1];
            all[0] = typeof(RectTransform);
            components.CopyTo(all, 1);
            GameObject go = Obj(name, parent, all);
            go.layer = 5;
            return go;
        }

        static GameObject Prefab(string name, params Type[] components) { return Obj(name, prefabs, components); }
        static Text Label(string name, Transform parent) { return Ui(name, parent, typeof(Text)).GetComponent<Text>(); }

        /// <summary>
        /// The caption becomes the name of the child Text object, not its text. A null onClick adds
        /// no listener; the thank-you close button relies on this to add its own.
        /// </summary>
        static Button Btn(string name, Transform parent, UnityAction onClick, string caption = "Text") {
            Button button = Ui(name, parent, typeof(Button)).GetComponent<Button>();
            Label(caption, button.transform);
            if (onClick != null) button.onClick.AddListener(onClick);
            return button;
        }

        /// <summary>
        /// isOn is set before the listener is added, so the starting value never reaches the
        /// callback.
        /// </summary>
        static Toggle Tgl(string name, Transform parent, bool on, UnityAction<bool> changed) {
            Toggle toggle = Ui(name, parent, typeof(Toggle)).GetComponent<Toggle>();
            Label("Label", toggle.transform);
            toggle.isOn = on;
            if (changed != null) toggle.onValueChanged.AddListener(changed);
            return toggle;
        }

        /// <summary>
        /// The range is set before the value, so the value is clamped against the intended range
        /// rather than the default one. The listener is attached last, so the starting value fires
        /// nothing; for example, TimeScaleSlider's 0..2 range admits its start value of 1.
        /// </summary>
        static Slider Sld(string name, Transform parent, float min, float max, float value, UnityAction<float> changed) {
            Slider slider = Ui(name, parent, typeof(Slider)).GetComponent<Slider>();
            Label("Label", slider.transform);
            slider.minValue = min;
            slider.maxValue = max;
            slider.value = value;
            if (changed != null) slider.onValueChanged.AddListener(changed);
            return slider;
        }

        static AudioClip[] Clips(string name, int count, float length) {
            AudioClip[] clips = new AudioClip[count];
            // Names get a 1-based suffix only when there are several: loks with 3 gives loks1,
            // loks2 and loks3, while empty with 1 stays empty. Each clip is silent mono at 44100
            // Hz with length times 44100 samples, so 0.6 s gives 26460 samples and a 120 s track
            // gives 5292000.
            for (int i = 0; i < count; i++) clips[i] = AudioClip.Create(name + (count > 1 ? (i + 1).ToString() : ""), (int)(length * 44100), 1, 44100, false);
            return clips;
        }

        static Sprite[] Sprites(string name, int count) {
            Sprite[] sprites = new Sprite[count];
            // Unlike the clips, these names are 0-based: icon with 13 gives icon0 to icon12.
            for (int i = 0; i < count; i++) sprites[i] = new Sprite { name = name + i };
            return sprites;
        }

        /// <summary>
        /// The layer is set on the whole GameObject, not just the collider, so on an object given
        /// several colliders the last call's layer holds. Layer 0 leaves a trigger on the default
        /// layer.
        /// </summary>
        static T Collider<T>(GameObject go, Vector3 center, bool trigger, int layer) where T : Collider {
            T c = go.AddComponent<T>();
            c.center = center;
            c.isTrigger = trigger;
            go.layer = layer;
            return c;
        }

        /// <summary>
        /// Walks the slash-separated path one name at a time, reusing a child of that name when
        /// Find returns one and creating an empty one otherwise, and returns the deepest transform.
        /// Calls that share a prefix share those objects, as the ranger's two arrow paths do.
        /// </summary>
        static Transform Chain(Transform root, string path) {
            foreach (string part in path.Split('/')) root = root.Find(part) ?? Obj(part, root).transform;
            return root;
        }

        // A piece of clothing or body: an armature to fit onto the player's and a skinned mesh.
        static Transform Clothing(string name) {
            GameObject go = Prefab(name);
            // Every piece gets the same chain down to Chest and nothing deeper.
            Chain(go.transform, "Armature/Pelvis/Stomach/Chest");
            Obj("Mesh", go.transform, typeof(SkinnedMeshRenderer));
            return go.transform;
        }

        /// <summary>
        /// A template with a MeshRenderer and nothing else.
        /// </summary>
        static Transform Model(string name) { return Prefab(name, typeof(MeshRenderer)).transform; }

        /// <summary>
        /// Order matters here. The Prefabs root must exist before any template, each template
        /// before the scripts that reference it, and the player, spawner and minimap before BuildUi
        /// wires the UI to them.
        /// </summary>
        public static void Build() {
            prefabs = Obj("Prefabs", null).transform;
            // The root is deactivated at once, so every template parented under it stays inactive
            // in the hierarchy.
            prefabs.gameObject.SetActive(false);

            // Cameras first: DragScript reads the second of Camera.allCameras, the UI camera.
            GameObject mainCamera = Obj("Main Camera", null, typeof(Camera), typeof(Camera2));
            // The MainCamera tag is what Camera.main looks up.
            mainCamera.tag = "MainCamera";
            mainCamera.GetComponent<Camera>().fieldOfView = 40f;
            mainCamera.transform.position = new Vector3(0f, 30.9f, -10f);
            Obj("UICamera", null, typeof(Camera), typeof(Grayscale)).GetComponent<Grayscale>().enabled = false;

            GameObject terrain = Obj("Terrain", null, typeof(Terrain));
            // The terrain's corner sits at -150 and its data is 300 wide, so it spans -150..150 on
            // x and z, centred on the origin.
            terrain.transform.position = new Vector3(-150f, 0f, -150f);
            terrain.GetComponent<Terrain>().terrainData = new TerrainData { size = new Vector3(300f, 20f, 300f) };
            // The box centre is in local space: (150, -0.5, 150) lands at world (0, -0.5, 0). With
            // height 1, its top face sits exactly at y = 0 under the whole 300 by 300 floor, on
            // the Ground layer.
            Collider<BoxCollider>(terrain, new Vector3(150f, -0.5f, 150f), false, Ground).size = new Vector3(300f, 1f, 300f);
            Obj("oneRing", null);

            // Sounds.
            GameObject control = Obj("Control", null, typeof(Animator), typeof(ControlScript));
            AudioHandler audio = Obj("AudioHandler", control.transform, typeof(AudioHandler)).GetComponent<AudioHandler>();
            // Template for sound sources.
            audio.soundEffect = Prefab("SoundEffect", typeof(AudioSource)).transform;
            audio.loks = Clips("loks", 3, 0.6f);
            audio.zobens = Clips("zobens", 2, 0.5f);
            audio.roll = Clips("roll", 2, 0.5f);
            audio.step = Clips("step", 4, 0.3f);
            audio.stepWet = Clips("stepWet", 2, 0.3f);
            audio.impact = Clips("impact", 3, 0.4f);
            audio.lapas = Clips("lapas", 2, 0.8f);
            audio.cirtiens = Clips("cirtiens", 3, 0.5f);
            audio.vilks = Clips("vilks", 2, 0.7f);
            audio.goblinHurt = Clips("goblinHurt", 3, 0.6f);
            audio.goblinSwing = Clips("goblinSwing", 2, 0.5f);
            audio.goblinBow = Clips("goblinBow", 2, 0.6f);
            audio.wieldCloth = Clips("wieldCloth", 2, 0.5f);
            audio.wieldBow = Clips("wieldBow", 2, 0.5f);
            audio.wieldMetal = Clips("wieldMetal", 2, 0.5f);
            audio.pickupCoin = Clips("pickupCoin", 3, 0.4f);
            audio.coinMany = Clips("coinMany", 2, 1f);
            audio.map = Clips("map", 2, 0.5f);
            audio.lakta = Clips("lakta", 3, 1.5f);
            // Fields holding a single clip take element 0 of a one-clip array.
            audio.empty = Clips("empty", 1, 0.3f)[0];
            audio.newWave = Clips("newWave", 1, 2f)[0];
            audio.balss1 = Clips("balss", 3, 1f);
            audio.levelUp = Clips("levelUp", 1, 2f)[0];
            audio.metal1 = Clips("metal", 3, 120f);
            audio.musicSource = Obj("Music", audio.transform, typeof(AudioSource)).GetComponent<AudioSource>();

            // The cursor controller.
            RuntimeAnimatorController cursor = new RuntimeAnimatorController { name = "Cursor" };
            cursor.AddState("Default", new MouseDefault { defaultTex = new Texture2D(32, 32) { name = "cursor_default" } });
            cursor.AddState("Attack", new MouseAttack { attack = new Texture2D(32, 32) { name = "cursor_attack" } });
            Texture2D smithCursor = new Texture2D(32, 32) { name = "cursor_smith" };
            cursor.AddState("Smith", new MouseSmith { smith = smithCursor });
            // Shared by the Smith and Attack transitions so the two stay complementary.
            Func<Animator, bool> atSmith = a => a.GetBool("insideSmithTrigger") && a.GetBool("mouseOnSmith") && !a.GetBool("inMenu");
            // Exactly one of the three conditions holds for any combination of the bools. Inside
            // the menu only Default holds, because atSmith requires !inMenu. Outside the menu,
            // atSmith selects Smith and its negation selects Attack.
            cursor.AddTransition("Smith", atSmith);
            cursor.AddTransition("Default", a => a.GetBool("inMenu"));
            cursor.AddTransition("Attack", a => !a.GetBool("inMenu") && !atSmith(a));
            control.GetComponent<Animator>().runtimeAnimatorController = cursor;

            // Effects and props.
            Transform dust = Prefab("Dust").transform;
            Transform hurt = Prefab("HurtParticles").transform;
            // The level particles follow their target one unit up.
            Transform levelParticle = Prefab("LevelParticles", typeof(FollowPosition)).transform;
            levelParticle.GetComponent<FollowPosition>().offset = Vector3.up;
            GameObject shockWave = Prefab("ShockWave", typeof(Animator), typeof(destroyOnEnd));
            GameObject swordTrail = Prefab("SwordTrail", typeof(MeshFilter), typeof(MeshRenderer), typeof(SwordTrail));
            swordTrail.tag = "SwordTrail";
            GameObject exclamation = Prefab("Exclamation", typeof(MeshRenderer), typeof(pointToTarget));
            exclamation.tag = "exclam";
            // Both missile templates share the same stuck and split arrow props.
            Transform stuckArrow = Model("StuckArrow");
            stuckArrow.gameObject.AddComponent<DeathSink>();
            Transform splitArrow = Model("SplitArrow");

            // The player's arrow tests for enemies only (mask 1024). It is the only missile given
            // a speed, 30; the goblin arrow keeps the speed Missile starts with.
            Transform missile = Missile("Bulta", 1 << EnemyLayer, stuckArrow, splitArrow);
            missile.GetComponent<Missile>().speed = 30f;
            // The goblin arrow tests for the player layer and the Weapon layer that the player's
            // sword triggers use: 512 | 4096 = 4608.
            Transform enemyMissile = Missile("GoblinBulta", (1 << PlayerLayer) | (1 << Weapon), stuckArrow, splitArrow);

            // Coins.
            GameObject coin = Prefab("Nauda", typeof(Rigidbody), typeof(CoinScript));
            coin.tag = "money";
            coin.GetComponent<Rigidbody>().drag = 3f;
            // A 0.5 cube centred 0.25 up, so its bottom rests at the coin's origin. It is solid
            // rather than a trigger, so the Rigidbody collides with the ground.
            Collider<BoxCollider>(coin, new Vector3(0f, 0.25f, 0f), false, 0).size = Vector3.one * 0.5f;
            CoinScript coinScript = coin.GetComponent<CoinScript>();
            // The bag and chest meshes sit on their own templates; CoinScript gets their
            // MeshFilters along with separate meshes and materials.
            coinScript.coin_bag = Prefab("CoinBag", typeof(MeshFilter)).GetComponent<MeshFilter>();
            coinScript.coin_bag.sharedMesh = new Mesh { name = "coin_bag" };
            coinScript.coin_chest = Prefab("CoinChest", typeof(MeshFilter)).GetComponent<MeshFilter>();
            coinScript.coin_chest.sharedMesh = new Mesh { name = "coin_chest" };
            coinScript.coin_bag_material = new Material { name = "coin_bag" };
            coinScript.coin_chest_material = new Material { name = "coin_chest" };
            Obj("naudina", coin.transform, typeof(MeshFilter), typeof(MeshRenderer), typeof(Animator));
            Obj("MapBlip", coin.transform);
            // Two trigger spheres on the default layer, with radius 1 and 0.3, each on its own
            // child.
            Collider<SphereCollider>(Obj("Gravity", coin.transform), Vector3.zero, true, 0).radius = 1f;
            Collider<SphereCollider>(Obj("Joiner", coin.transform), Vector3.zero, true, 0).radius = 0.3f;

            // Enemies.
            GameObject healthBar = Ui("HealthBar", prefabs, typeof(Scrollbar), typeof(EnemyHealthBar));
            healthBar.GetComponent<Scrollbar>().size = 1f;
            Ui("Damage", healthBar.transform, typeof(Animator), typeof(Text), typeof(Outline));
            // Handle sits inside Sliding Area, the nesting a Unity scrollbar uses.
            Ui("Handle", Ui("Sliding Area", healthBar.transform).transform, typeof(Image));
            Ui("Skull", healthBar.transform, typeof(Image)).SetActive(false);
            // Warrior: 100 health, 10 damage, speed 4, with both the kodiens and SlowCol triggers.
            Transform warrior = Enemy<WarriorEnemy>("GoblinWarrior", 100f, 10f, 4f, coin, healthBar, hurt, true, true);
            // Enemy builds no armature, so this Chain creates the whole path down to a SwordTrail
            // child on Hand.R and gives it a TrailRenderer.
            Chain(warrior, "Armature/Pelvis/Stomach/Chest/Shoulder.R/UpperArm.R/LowerArm.R/Hand.R/SwordTrail").gameObject.AddComponent<TrailRenderer>();
            // Ranger: 60 health, 8 damage, speed 4, with only the SlowCol trigger.
            Transform ranger = Enemy<RangerEnemy>("GoblinRanger", 60f, 8f, 4f, coin, healthBar, hurt, false, true);
            Chain(ranger, "Armature/Pelvis/Stomach/arrow");
            Chain(ranger, "Armature/Pelvis/Stomach/arrow2");
            RangerEnemy rangerScript = ranger.GetComponent<RangerEnemy>();
            rangerScript.missile = enemyMissile;
            // Mask 512 | 2048 = 2560, covering the player and obstacle layers.
            rangerScript.layersToCheck = (1 << PlayerLayer) | (1 << Obstacle);
            // Wolves get the kodiens trigger but no SlowCol.
            Transform wolf = Enemy<VilksEnemy>("Vilks", 50f, 8f, 6f, coin, healthBar, hurt, true, false);
            Transform goldenWolf = Enemy<VilksEnemy>("ZeltaVilks", 200f, 15f, 7f, coin, healthBar, hurt, true, false);
            // Only the golden wolf overrides the coin range and XP per kill, to 20..40 coins and
            // 50 XP.
            goldenWolf.GetComponent<MovingEnemy>().minCoins = 20;
            goldenWolf.GetComponent<MovingEnemy>().maxCoins = 40;
            goldenWolf.GetComponent<MovingEnemy>().xpPerKill = 50f;

            // The player.
            GameObject player = Obj("player", null, typeof(CharacterController), typeof(Animator), typeof(Stats), typeof(PlayerControl));
            player.tag = "Player";
            player.layer = PlayerLayer;
            player.GetComponent<CharacterController>().center = new Vector3(0f, 1f, 0f);
            // Builds the left arm chain; the Find on the next line relies on Armature/Pelvis
            // having been created here.
            Chain(player.transform, "Armature/Pelvis/Stomach/Chest/Shoulder_L/UpperArm_L/LowerArm_L/Hand_L");
            player.transform.Find("Armature/Pelvis").localPosition = new Vector3(0f, 1f, 0f);
            // A child of the player, 40 units above it and orthographic. It renders into the 256
            // by 256 minimap texture, which BuildUi hands to ControlScript.
            GameObject mapCamera = Obj("MapCamera", player.transform, typeof(Camera), typeof(MapCamera));
            mapCamera.transform.localPosition = new Vector3(0f, 40f, 0f);
            mapCamera.GetComponent<Camera>().orthographic = true;
            RenderTexture minimap = new RenderTexture(256, 256, 24) { name = "minimap" };
            mapCamera.GetComponent<Camera>().targetTexture = minimap;
            // Both sword triggers start disabled on the Weapon layer. One is a capsule of radius
            // 1.2 centred 1.2 ahead; the other is a 3 by 2 by 2 box centred 1.5 ahead, passed to
            // PlayerControl as the arrow collector.
            CapsuleCollider swordTrigger = Collider<CapsuleCollider>(Obj("swordTrigger", player.transform), new Vector3(0f, 1f, 1.2f), true, Weapon);
            swordTrigger.radius = 1.2f;
            swordTrigger.enabled = false;
            BoxCollider arrowCollector = Collider<BoxCollider>(Obj("swordTrigger (1)", player.transform), new Vector3(0f, 1f, 1.5f), true, Weapon);
            arrowCollector.size = new Vector3(3f, 2f, 2f);
            arrowCollector.enabled = false;
            // A radius 1 trigger on the default layer.
            Collider<SphereCollider>(Obj("Collector", player.transform, typeof(CollectorScript)), new Vector3(0f, 0.5f, 0f), true, 0).radius = 1f;
            PlayerControl playerControl = player.GetComponent<PlayerControl>();
            playerControl.missile = missile;
            // Dash and roll share one dust template.
            playerControl.dashDust = dust;
            playerControl.rollDust = dust;
            playerControl.swordTriggerCollider = swordTrigger;
            playerControl.swordTrigggerArrowCollector = arrowCollector;
            playerControl.damageParticleEffect = hurt;
            playerControl.levelParticleEffect = levelParticle;
            playerControl.shockWave = shockWave.transform;
            playerControl.swordTrail = swordTrail.transform;
            // PlayerControl gets all four enemy templates, including the golden wolf.
            playerControl.goblinWar = warrior;
            playerControl.goblinRan = ranger;
            playerControl.vilks = wolf;
            playerControl.zeltaVilks = goldenWolf;
            // The main camera's target is the player.
            mainCamera.GetComponent<Camera2>().target = player.transform;

            // The waves: a spawner with its pods.
            WaveSpawner spawner = Obj("WaveSpawner", null, typeof(WaveSpawner)).GetComponent<WaveSpawner>();
            // The spawner's list holds the warrior, ranger and wolf; the golden wolf is not in it.
            spawner.enemies = new[] { warrior, ranger, wolf };
            spawner.exclamation = exclamation.transform;
            // The pods sit 30 units north, east, south and west of the origin; their positions are
            // set in world space after parenting.
            Obj("PodNorth", spawner.transform).transform.position = new Vector3(0f, 0f, 30f);
            Obj("PodEast", spawner.transform).transform.position = new Vector3(30f, 0f, 0f);
            Obj("PodSouth", spawner.transform).transform.position = new Vector3(0f, 0f, -30f);
            Obj("PodWest", spawner.transform).transform.position = new Vector3(-30f, 0f, 0f);

            // The smith, obstacles and the arena's edge.
            GameObject smith = Obj("kalejs", null, typeof(DetectMouse));
            smith.transform.position = new Vector3(12f, 0f, 12f);
            Collider<BoxCollider>(smith, new Vector3(0f, 1f, 0f), false, Obstacle).size = new Vector3(1f, 2f, 1f);
            DetectMouse detectMouse = smith.GetComponent<DetectMouse>();
            // DetectMouse gets the same texture as the cursor's Smith state, plus the Control
            // animator whose bools choose the cursor state.
            detectMouse.smith = smithCursor;
            detectMouse.mouseMachine = control.GetComponent<Animator>();
            Obj("kalejs_zime", smith.transform, typeof(MeshRenderer), typeof(Billboard)).transform.localPosition = new Vector3(0f, 3f, 0f);
            // A separate 6 by 2 by 6 trigger placed on the smith's spot, not parented to the
            // smith.
            GameObject smithArea = Obj("KalejaLaukums", null, typeof(NotifyMouseMachine));
            smithArea.transform.position = smith.transform.position;
            Collider<BoxCollider>(smithArea, new Vector3(0f, 1f, 0f), true, 0).size = new Vector3(6f, 2f, 6f);
            // The fir and the rock are bare solid colliders on the obstacle layer, the layer in
            // every missile's collision mask.
            GameObject fir = Obj("egle", null);
            fir.tag = "egle";
            fir.transform.position = new Vector3(-8f, 0f, 8f);
            Collider<BoxCollider>(fir, new Vector3(0f, 2f, 0f), false, Obstacle).size = new Vector3(1f, 4f, 1f);
            GameObject rock = Obj("akmens", null);
            rock.transform.position = new Vector3(8f, 0f, -8f);
            Collider<BoxCollider>(rock, new Vector3(0f, 0.75f, 0f), false, Obstacle).size = new Vector3(2f, 1.5f, 2f);
            // The edge object sits 48 units north of the origin.
            Obj("robeza", null, typeof(MeshRenderer), typeof(FadeInNearPlayer)).transform.position = new Vector3(0f, 0f, 48f);

            // The inventory's items and models.
            GameObject inventory = Obj("InventoryHandler", null, typeof(InventoryHandler));
            ItemList items = Obj("ItemList", inventory.transform, typeof(ItemList)).GetComponent<ItemList>();
            // The held bow has an Animation component and an arrow renderer at the end of its
            // chain.
            Transform bow = Prefab("lazdu_loks", typeof(Animation)).transform;
            Chain(bow, "loks/main/string/arrow").gameObject.AddComponent<MeshRenderer>();
            items.bows = new[] { bow };
            items.swords = new[] { Model("vecteva_zobens") };
            items.bowsGround = new[] { Model("lazdu_loks_ground") };
            items.swordsGround = new[] { Model("vecteva_zobens_ground") };
            // Each set lists its worn pieces and its ground models in the same order, so index i
            // names the same item in both arrays.
            items.agilitySet1 = new[] { Clothing("linu_kapuce"), Clothing("linu_krekls"), Clothing("linu_cimdi"), Clothing("linu_svarki"), Clothing("pastalas") };
            items.agilitySet1Ground = new[] { Model("linu_kapuce_ground"), Model("linu_krekls_ground"), Model("linu_cimdi_ground"), Model("linu_svarki_ground"), Model("pastalas_ground") };
            items.blingSet1 = new[] { Clothing("brilles") };
            items.blingSet1Ground = new[] { Model("brilles_ground") };
            InventoryHandler inventoryHandler = inventory.GetComponent<InventoryHandler>();
            // Five body pieces, built the same way as clothing.
            inventoryHandler.defaultBody = new[] { Clothing("body_head"), Clothing("body_torso"), Clothing("body_hands"), Clothing("body_legs"), Clothing("body_feet") };
            // Template for an inventory slot: a DragScript panel with an Image child.
            GameObject itemPanel = Ui("ItemPanel", prefabs, typeof(DragScript));
            Ui("Image", itemPanel.transform, typeof(Image));
            inventoryHandler.itemPanel = (RectTransform)itemPanel.transform;

            // The UI is built last because its callbacks need the ControlScript, AudioHandler,
            // WaveSpawner and minimap made above.
            BuildUi(control.GetComponent<ControlScript>(), audio, spawner, minimap);
        }

        /// <summary>
        /// Builds a missile template that tests hits against enemyMask and collides with obstacles
        /// (mask 2048). It also carries the two arrow props plus model and tracer children.
        /// </summary>
        static Transform Missile(string name, int enemyMask, Transform prop, Transform propSplit) {
            GameObject go = Prefab(name, typeof(Missile));
            Missile missile = go.GetComponent<Missile>();
            missile.enemyMask = enemyMask;
            missile.collisonLayerMask = 1 << Obstacle;
            missile.prop = prop;
            missile.propSplit = propSplit;
            Obj("model", go.transform, typeof(MeshRenderer));
            Obj("tracer", go.transform, typeof(TrailRenderer));
            return go.transform;
        }

        /// <summary>
        /// Builds an enemy template tagged enemy, with a solid 1 by 2 by 1 box on layer 10. chops
        /// adds a disabled kodiens capsule trigger 0.8 ahead, and slows adds a 3 by 1 by 3 SlowCol
        /// trigger. Collider puts both children on layer 10 as well.
        /// </summary>
        static Transform Enemy<T>(string name, float health, float damage, float speed, GameObject coin, GameObject healthBar, Transform hurt, bool chops, bool slows) where T : MovingEnemy {
            GameObject go = Prefab(name, typeof(NavMeshAgent), typeof(Animator), typeof(T));
            go.tag = "enemy";
            Collider<BoxCollider>(go, new Vector3(0f, 1f, 0f), false, EnemyLayer).size = new Vector3(1f, 2f, 1f);
            T enemy = go.GetComponent<T>();
            enemy.maxHealth = health;
            enemy.attackDamage = damage;
            enemy.movementSpeed = speed;
            enemy.coin = coin.transform;
            enemy.healthbar = healthBar.transform;
            enemy.particleHurt = hurt;
            if (chops) Collider<CapsuleCollider>(Obj("kodiens", go.transform), new Vector3(0f, 1f, 0.8f), true, EnemyLayer).enabled = false;
            if (slows) Collider<BoxCollider>(Obj("SlowCol", go.transform), new Vector3(0f, 0.5f, 0f), true, EnemyLayer).size = new Vector3(3f, 1f, 3f);
            Obj("MapBlip", go.transform);
            return go.transform;
        }

        /// <summary>
        /// The anchors are left at their defaults, so sizeDelta acts as the rectangle's size.
        /// </summary>
        static RectTransform Rect(string name, Transform parent, float width, float height, params Type[] components) {
            RectTransform rect = (RectTransform)Ui(name, parent, components).transform;
            rect.sizeDelta = new Vector2(width, height);
            return rect;
        }

        /// <summary>
        /// An 850 by 64 bar with a Fill image of the same size. Bar receives the empty and full
        /// colours and a lerpSnappiness of 10.
        /// </summary>
        static Bar Bar(string name, Transform parent, Color empty, Color full) {
            Bar bar = Rect(name, parent, 850f, 64f, typeof(Bar)).GetComponent<Bar>();
            bar.bar = Rect("Fill", bar.transform, 850f, 64f, typeof(Image));
            bar.emptyColor = empty;
            bar.fullColor = full;
            bar.lerpSnappiness = 10f;
            return bar;
        }

        static void BuildUi(ControlScript cs, AudioHandler audio, WaveSpawner spawner, RenderTexture minimap) {
            // The canvas is a root object of 3840 by 2160. HUD elements go under ShakeControl; the
            // other screens go straight under the canvas.
            Transform canvas = Rect("Canvas", null, 3840f, 2160f);
            UIHandler ui = Ui("UIHandler", canvas, typeof(UIHandler)).GetComponent<UIHandler>();
            Transform hud = Ui("ShakeControl", canvas).transform;
            ui.mainCanvas = (RectTransform)canvas;
            // 13 item icons, icon0 to icon12, and 7 equip icons, equip0 to equip6.
            ui.icon = Sprites("icon", 13);
            ui.equipIcon = Sprites("equip", 7);
            ui.italicsFont = new Font { name = "italics" };
            ui.capsFont = new Font { name = "caps" };
            // Template for one list line, kept under the prefabs root.
            RectTransform line = Rect("Line", prefabs, 600f, 60f, typeof(HorizontalLayoutGroup), typeof(Button));
            Label("Text", line);
            Ui("Icon", line, typeof(Image));
            ui.emptyLine = line;

            // The HUD.
            ui.healthBar = Bar("HealthBar", hud, new Color(0.5f, 0f, 0f), new Color(0.8f, 0.1f, 0.1f));
            ui.staminaBar = Bar("StaminaBar", hud, new Color(0.4f, 0.4f, 0f), new Color(0.9f, 0.8f, 0.1f));
            // An image 81 wide inside the stamina bar; its Image is also handed over as
            // staminaBarImage.
            ui.staminaRollcost = Rect("StaminaRollcost", ui.staminaBar.transform, 81f, 64f, typeof(Image));
            ui.staminaBarImage = ui.staminaRollcost.GetComponent<Image>();
            ui.xpBar = Bar("XPBar", hud, new Color(0.1f, 0.2f, 0.5f), new Color(0.3f, 0.5f, 1f));
            ui.levelText = Label("levelText", hud);
            ui.hpText = Label("hpText", hud);
            ui.xpText = Label("xpText", hud);
            ui.cashScreenRenderer = Rect("Cash", hud, 400f, 100f);
            ui.cashText = Ui("cashText", ui.cashScreenRenderer, typeof(Text), typeof(Animator)).GetComponent<Text>();
            Ui("Icon", ui.cashScreenRenderer, typeof(Image), typeof(Animator));
            Label("TimeTillNextWave", hud);
            // This HUD button calls WaveSpawner.NextWave directly.
            Btn("bringItButton", hud, spawner.NextWave);
            Label("enemiesSlain", hud);
            Label("numberOfEnemiesSlain", hud);
            Label("pressF1", hud).text = "F1";
            Ui("underAttack", hud, typeof(Animation)).GetComponent<Animation>().clip = "underAttack";
            Ui("PowerAttackBar", hud, typeof(Scrollbar));
            Ui("levelUpText", hud, typeof(Text), typeof(Animator));
            Transform levelUp = Ui("LevelUpBg", hud, typeof(Animator)).transform;
            Label("levelUpCaption1", levelUp);
            Label("levelUpCaption2", levelUp);
            Label("levelUpCaption3", levelUp);
            // The level-up choices call ControlScript's tenHP and tenStam.
            Btn("10HPButton", levelUp, cs.tenHP);
            Btn("10STAMButton", levelUp, cs.tenStam);
            Button mapButton = Btn("MapButton", hud, cs.FlipMap);
            mapButton.gameObject.AddComponent<Animator>();
            mapButton.gameObject.AddComponent<OnMouseAnimatorBool>();
            cs.mapButtonAnimator = mapButton.GetComponent<Animator>();
            Image hurtEdge = Ui("HurtEdge", canvas, typeof(Image)).GetComponent<Image>();
            // Alpha 0 keeps the red edge invisible at the start.
            hurtEdge.color = new Color(0.6f, 0f, 0f, 0f);
            Ui("HealthbarGUILayer", canvas);

            // The character screen, the smith's anvil and the tooltip.
            ui.charScreenRenderer = Rect("CharacterScreen", canvas, 1000f, 1400f);
            Ui("Slots", ui.charScreenRenderer);
            Ui("equip", ui.charScreenRenderer);
            Label("RumpisText", ui.charScreenRenderer);
            Label("SomaText", ui.charScreenRenderer);
            Label("StatsText", ui.charScreenRenderer);
            ui.statsForm = Rect("StatsForm", ui.charScreenRenderer, 400f, 600f);
            Btn("InventoryClose", ui.charScreenRenderer, cs.CloseInventory);
            // The anvil screen holds a LaktaHandler with eight names in nameList and its own
            // DragScript panel of slot type 2.
            ui.shopScreenRenderer = Rect("Shop", canvas, 800f, 1000f, typeof(LaktaHandler));
            LaktaHandler lakta = ui.shopScreenRenderer.GetComponent<LaktaHandler>();
            lakta.nameList = new[] { "asais", "smagais", "vieglais", "svetitais", "noladetais", "veiksmigais", "spozais", "senais" };
            Label("AnvilCaption", ui.shopScreenRenderer);
            Label("LaktaHelpText", ui.shopScreenRenderer);
            Label("LaktaHelpText2", ui.shopScreenRenderer);
            GameObject anvil = Ui("LaktaItemPanel", ui.shopScreenRenderer, typeof(DragScript));
            anvil.GetComponent<DragScript>().slotType = 2;
            Ui("Image", anvil.transform, typeof(Image));
            ui.enchantDescription = Rect("EnchantDescription", ui.shopScreenRenderer, 600f, 600f);
            // Four enchant buttons, each wired to its own LaktaHandler method.
            Btn("x1", ui.shopScreenRenderer, lakta.Enchant_x1);
            Btn("x2", ui.shopScreenRenderer, lakta.Enchant_x2);
            Btn("x3", ui.shopScreenRenderer, lakta.Enchant_x3);
            Btn("x4", ui.shopScreenRenderer, lakta.Enchant_x4);
            ui.tooltip = Rect("Tooltip", canvas, 600f, 800f, typeof(CanvasGroup));
            // Alpha 0 hides the tooltip without deactivating it.
            ui.tooltip.GetComponent<CanvasGroup>().alpha = 0f;

            // The map, opened by its animator, and the camera that renders its background once.
            GameObject map = Ui("Map", canvas, typeof(Animator), typeof(MapMouseDisable));
            // The map starts inactive. ControlScript gets its Animator and the same minimap
            // texture the map camera renders into.
            map.SetActive(false);
            cs.mapAnimator = map.GetComponent<Animator>();
            cs.minimapTexture = minimap;
            RenderMapBG mapBackground = Obj("MapBGCamera", null, typeof(Camera), typeof(RenderMapBG)).GetComponent<RenderMapBG>();
            mapBackground.GetComponent<Camera>().orthographic = true;
            mapBackground.renderTexture = new RenderTexture(2048, 2048, 24) { name = "mapBG" };
            mapBackground.mapBGMaterial = new Material { name = "mapBG" };

            // The help overlay.
            Transform tut = Ui("Tut", canvas, typeof(CanvasGroup)).transform;
            // Ten labels named tut_<caption>_caption, for example tut_move_caption.
            foreach (string caption in new[] { "inv", "move", "swap", "map", "roll", "pause", "help", "aim", "fire", "powerfire" })
                Label("tut_" + caption + "_caption", tut);
            Btn("TutClose", tut, cs.CloseHelp, "tut_close_caption");

            // The pause menu with the options.
            Transform menu = Ui("menu", canvas, typeof(CanvasGroup)).transform;
            Btn("Turpinat", menu, cs.Unpause);
            Btn("Restart", menu, cs.RestartApp);
            Btn("Aizvert", menu, cs.CloseApp);
            // These two callbacks ignore the new value and call ControlScript's change methods;
            // both toggles start off.
            cs.nemirstiba = Tgl("InvincToggle", menu, false, on => cs.changeTakesDamage());
            cs.nenogurdinamiba = Tgl("exhaustToggle", menu, false, on => cs.changeGetsExhausted());
            // Shake and follow start on and pass the new value on to ControlScript.
            Tgl("shakeToggle", menu, true, cs.SetShake);
            Tgl("followToggle", menu, true, cs.SetFollow);
            // Spawn, DOF and SSAO get no listener; DOF and SSAO are handed to ControlScript
            // instead.
            Tgl("spawnToggle", menu, false, null);
            cs.dofToggle = Tgl("DOFToggle", menu, false, null);
            cs.ssaoToggle = Tgl("SSAOToggle", menu, false, null);
            Sld("sfxSlider", menu, 0f, 1f, 1f, null);
            // The music slider starts at AudioHandler's musicVolume and calls changeMusicVolume
            // without passing the value.
            Sld("musicSlider", menu, 0f, 1f, audio.musicVolume, volume => audio.changeMusicVolume());
            // The time scale ranges from 0 to 2 and starts at 1.
            Sld("TimeScaleSlider", menu, 0f, 2f, 1f, cs.SetTimeScale);
            // MSAA uses a scrollbar with a Value label and sends its value to ChangeMSAA.
            Scrollbar msaa = Ui("MSAASlider", menu, typeof(Scrollbar)).GetComponent<Scrollbar>();
            Label("Value", msaa.transform);
            msaa.onValueChanged.AddListener(cs.ChangeMSAA);
            Btn("Nauda++", menu, cs.GiveDzungurs);
            Btn("GreenLight", menu, cs.OpenGreenlight, "Label");
            Btn("EN", menu, cs.SetEng);
            Btn("LV", menu, cs.SetLat);

            // The thank-you screen after the last wave.
            Text thanks = Label("ThankYouText", canvas);
            Label("sub", thanks.transform);
            Button close = Btn("ThankYouCloseButton", canvas, null, "ty_close_caption");
            close.onClick.AddListener(() => { thanks.gameObject.SetActive(false); close.gameObject.SetActive(false); });
            thanks.gameObject.SetActive(false);
            close.gameObject.SetActive(false);
        }
    }
}
