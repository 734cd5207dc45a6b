/*
 * Acts as the game's central camera controller: it holds the run state (rooms, heroes, options,
 * saves) and drives play frame by frame. Awake gathers the sibling components from the main
 * camera, Start sets physics and the tile map, and a short coroutine then loads the token, game
 * values, saves, options and gamepad bindings before the GUI initialises. In each frame, Update
 * handles per-player input, or gamepad-binding capture, and then moves the camera and minimap.
 * LateUpdate then runs the room phase machine (roomPhase 1 to 6) and the one-frame requests for a
 * clear check and a respawn check. Options, saves and achievements go out through SaveStorage, the
 * GUI, the audio manager and the achievement script.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Gameplay
{
    public partial class s2df_main_cam : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so any other script's Awake can't count on it being set; it holds
        /// whichever instance woke last.
        /// </summary>
        public static s2df_main_cam Instance { get; private set; }

        /// <summary>
        /// Saves whose gameVersion is higher than this are dropped by RefreshSaveData.
        /// </summary>
        public int gameVersion;
        public string versionSuffix;
        /// <summary>
        /// When set, SpawnPlayer never loads a saved hero and always builds a new one.
        /// </summary>
        public bool presentationMode;
        public GameObject parent_players;
        public GameObject parent_shots;
        public GameObject parent_effects;
        public GameObject parent_UI;
        public GameObject fix_objs;
        public GameObject floor_last;
        public GameObject floor_current;
        public GameObject Rooms;
        public GameObject Minimap;
        public GameObject Minimap_at_room;
        public GameObject heroDeathBG;
        public GameObject pvpBG;
        public GameObject pvpText;
        public GameObject camLight;
        public GameObject audioController;
        public Material[] characterMaterials;
        public Material weakSystemMaterial;
        public Sprite[] minimapImg;

        [HideInInspector]
        public Sprite[] tilesetSprites;
        /// <summary>
        /// Every spawned hero object; ApplyOptions restyles each, and SpawnPlayer and JoinPvpSlot
        /// remove a replaced hero from it.
        /// </summary>
        [HideInInspector]
        public List<GameObject> players;
        /// <summary>
        /// Room and object bookkeeping; of these lists, this file reads only BuffedObjects, in
        /// TickBuffedObjects.
        /// </summary>
        private List<GameObject> EnemyObjects;
        private List<GameObject> PickupObjects;
        private List<GameObject> DoorObjects;
        private List<GameObject> Abysses;
        private List<GameObject> BuffedObjects;
        private List<GameObject> ChestObjects;
        private List<GameObject> MinimapCells;
        private List<GameObject> Summons;
        private List<GameObject> ShopObjects;
        private List<GameObject> PropObjects;
        [HideInInspector]
        public bool[] player_active;
        [HideInInspector]
        public bool[] playerAlive;
        [HideInInspector]
        public Color[] playerColors;
        [HideInInspector]
        public int[] playerColorPVE;
        [HideInInspector]
        public int[] playerColorPVP;
        /// <summary>
        /// The hero object of each player slot, indexed by player number; bdj fills it and bdr
        /// checks it.
        /// </summary>
        [HideInInspector]
        public GameObject[] player_heroes;
        [HideInInspector]
        public string[] heroNames;
        [HideInInspector]
        public List<string> skills4;
        [HideInInspector]
        public List<string> skills3;
        [HideInInspector]
        public List<string> skillsO;
        [HideInInspector]
        public List<List<Item>> newItemSelection;
        /// <summary>
        /// Seconds of input pause left per player; Update counts each down and only polls that
        /// player's input once it reaches zero. Its length sets how many players Update walks.
        /// </summary>
        [HideInInspector]
        public float[] playerInputPause;
        private int[] RoomStates;
        [HideInInspector]
        public int[][] map_tiles;
        private int[] RoomIndexes;
        private int[] RoomLayouts;
        private int MapWidth;
        private int MapHeight;
        private ScreenResolution currentResolution;
        [HideInInspector]
        public int tiles_width;
        [HideInInspector]
        public int tiles_height;
        /// <summary>
        /// Raised by dungeon_level_step each time a stage ends through phase 4 in bch.
        /// </summary>
        public int dungeon_level;
        public int dungeon_level_step;
        public int atDungeon;
        public int atDungeonStage;
        public int[] dungeonHits;
        public double[] dungeonDamage;
        /// <summary>
        /// Counts up in Update while unpaused and stops growing once it reaches 60000 seconds.
        /// </summary>
        public float dungeonTime;
        [HideInInspector]
        public bool[] roomSkillShield;
        private bool isSkillQueued;
        private bool AudioEnabled;
        /// <summary>
        /// Phase machine read by LateUpdate: 0 idle, 1 stage start, 2 play, 3 room entered, 4 and 5
        /// boss down, 6 dungeon cleared.
        /// </summary>
        private int roomPhase;
        public bool modePVP;
        private bool wasSkillUsed;
        private Color baseTint;
        private Color shadowTint;
        private Color highlightTint;
        private Color ClearedColor;
        private Color ActiveColor;
        private Color accentTint;
        private Color warningTint;
        private Color safeTint;
        private Color skillTint;
        private Color bossTint;
        /// <summary>
        /// Target colour for the hero-death background; Update eases the renderer toward it.
        /// </summary>
        private Color deathTint;
        public float lightRange;
        public float lightIntensity;
        /// <summary>
        /// Set by ApplyBrightness from optionsBrightness, 0.5 up to 1.7.
        /// </summary>
        private float brightnessMultiplier;
        private LightType lightKind;
        /// <summary>
        /// Grid position of the current room; the room helpers multiply it by RoomStepX and
        /// RoomStepY.
        /// </summary>
        private float lightTimer;
        private Vector2 CurrentRoom;
        private float RoomStepX;
        private float RoomStepY;
        private float zoomLevel;
        private float cameraPadding;
        private bool CanMove;
        private float spawnCooldown;
        /// <summary>
        /// The room left behind; Update turns it off once PrevShiftX runs out.
        /// </summary>
        private GameObject PreviousRoom;
        private GameObject CurrentRoomObject;
        /// <summary>
        /// Countdowns in seconds. While PrevShiftY is above zero, LateUpdate does nothing and
        /// IsInputLocked reports true.
        /// </summary>
        private float PrevShiftX;
        private float ShiftX;
        private float PrevShiftY;
        private float ShiftY;
        [HideInInspector]
        public bool UI_pause;
        /// <summary>
        /// One-frame requests set elsewhere and consumed by LateUpdate, which clears both at its
        /// end.
        /// </summary>
        private bool checkRoomClear;
        private bool shouldRespawn;
        private Vector3 CameraOrigin;
        /// <summary>
        /// Where the camera and minimap ease to; Start sets them to where they already stand, so
        /// nothing moves until a target changes.
        /// </summary>
        private Vector3 CameraTarget;
        private Vector3 MinimapTarget;
        private float slowdownFactor;
        private bool hasPendingSave;
        /// <summary>
        /// Seconds counted by bch while a boss-down phase waits.
        /// </summary>
        private float elapsedSeconds;
        private float scoreMultiplier;
        private float damageTimer;
        [HideInInspector]
        public int optionsKeyboardType;
        [HideInInspector]
        public int activeKeyboardType;
        [HideInInspector]
        public bool optionsFullscreen;
        [HideInInspector]
        public int optionsRes;
        [HideInInspector]
        public int optionsDifficulty;
        /// <summary>
        /// Filled in InitializeOptions, largest first; optionsRes indexes it in windowed mode.
        /// </summary>
        [HideInInspector]
        public List<ScreenResolution> optionsAllowedRes;
        [HideInInspector]
        public int optionsVolSound;
        [HideInInspector]
        public int optionsVolMusic;
        [HideInInspector]
        public int optionsBrightness;
        [HideInInspector]
        public int optionsIngameLook;
        /// <summary>
        /// Holds every option key; SaveOptions and SavePlayerColors both write the whole object
        /// back.
        /// </summary>
        private JSONObject settingsJson;
        /// <summary>
        /// Reused as the scratch object that CommitBindings fills before writing a gamepad config.
        /// </summary>
        private JSONObject progressJson;
        [HideInInspector]
        public List<int> gameValues;
        public bool isTutorial;
        private int[] unlockedSkills;
        private List<Dictionary<int, int>> skillLevelMaps;
        private bool isInitialized;
        /// <summary>
        /// One flag per entry chosen by GetCurrentPlayerForDungeon; bcu sets it when a room is
        /// entered.
        /// </summary>
        private List<bool> roomCleared;
        private int nextHeroIndex;
        private int saveSlotIndex;
        /// <summary>
        /// Parallel to saveData: entry i of each always describes the same hero after
        /// RefreshSaveData.
        /// </summary>
        public List<string> saveFiles;
        public List<string> gamepadFiles;
        [HideInInspector]
        public List<HeroData> saveData;
        /// <summary>
        /// Set to make the next RefreshSaveData re-read the save list; cleared only when that read
        /// completes with at least one file listed.
        /// </summary>
        [HideInInspector]
        public bool savaDataChanged;
        public List<int> playerPrefsIndex;
        /// <summary>
        /// Half-width of the open interval IsNear tests.
        /// </summary>
        private float tolerance;
        [HideInInspector]
        public int systemToken;
        [HideInInspector]
        public string graphicsDevice;
        /// <summary>
        /// Binding state machine: 0 normal play input, 1 capturing inputs for one gamepad, 2 menu
        /// navigation passed to the GUI.
        /// </summary>
        private int selectionStage;
        /// <summary>
        /// Latch that stays true while a button or axis is held, so one press binds only one slot.
        /// </summary>
        private bool bindingCaptured;
        /// <summary>
        /// Slot being captured, 0 to 21; -1 when no capture runs.
        /// </summary>
        private int bindingSlot;
        /// <summary>
        /// One-based gamepad number, 1 to 4, being bound; -1 when idle.
        /// </summary>
        private int bindingIndex;
        private GamepadMapper customBindings;
        public int systemID;
        private PVP pvpController;
        private GUI guiController;
        private Version progress;
        private Pooling objectPool;
        private input inputHandler;
        private Transform selfTransform;
        private Transform minimapTransform;
        private SpriteRenderer heroDeathRenderer;
        private Light cameraLight;
        private Audio audioManager;
        private SteamScript achievementScript;

        [HideInInspector]
        public Color ally_HP;
        [HideInInspector]
        public Color enemy_HP;

        /// <summary>
        /// Runs before any Start, so the cached components and Instance are ready for the other
        /// scripts' Start; it fetches every sibling component from Camera.main, so a main camera
        /// carrying them must exist at that point.
        /// </summary>
        private void Awake()
        {
            Instance = this;
            this.pvpController = Camera.main.GetComponent<PVP>();
            this.guiController = Camera.main.GetComponent<GUI>();
            this.progress = Camera.main.GetComponent<Version>();
            this.objectPool = Camera.main.GetComponent<Pooling>();
            this.inputHandler = Camera.main.GetComponent<input>();
            this.achievementScript = Camera.main.GetComponent<SteamScript>();
            this.selfTransform = base.transform;
            this.minimapTransform = this.Minimap_at_room.transform;
            this.heroDeathRenderer = this.heroDeathBG.GetComponent<SpriteRenderer>();
            this.cameraLight = this.camLight.GetComponent<Light>();
            this.audioManager = this.audioController.GetComponent<Audio>();
            // Two zero entries as the base that LoadGameData fills.
            this.gameValues = new List<int> { 0, 0 };
            Application.targetFrameRate = 90;
            // One device model is flagged as systemID 1, which later lowers the frame rate, fixes
            // the look option and swaps the character material.
            if (SystemInfo.deviceModel.Contains("Sony Ericsson") &&
                (SystemInfo.deviceModel.Contains("R800") ||
                SystemInfo.deviceModel.Contains("Z1i")))
            {
                this.systemID = 1;
            }
        }

        private void RunSpawnSimulation(int size)
        {
            int deal = 10000;
            int counter = 0;
            List<bool> tok = new List<bool>();
            for(int i = 0; i < deal; i++)
            {
                FillWithSingleHit(tok,size);
                for(int j = tok.Count - 1; j >= 0; j--)
                {
                    bool step = tok[j];
                    counter++;
                    tok.RemoveAt(j);
                    if (step == true)
                    {
                        break;
                    }
                }
            }
            print("calls: " + counter + ", testSize: " + deal + ", p: " + ((float)deal / (float)counter));
        }
        private void FillWithSingleHit(List<bool> list,int size)
        {
            list.Clear();
            for (int i = 1; i < size; i++)
            {
                list.Add(false);
            }
            list.Insert(Random.Range(0, list.Count), true);
        }

        /// <summary>
        /// Sets fixed layer pairs to ignore each other in 2D physics, clears the tile map, anchors
        /// the camera and starts the delayed startup load.
        /// </summary>
        private void Start()
        {
            // Each call makes the two layers pass through each other in 2D physics; pairs like
            // (19, 19) stop objects on one layer from hitting each other.
            Physics2D.IgnoreLayerCollision(8, 9, true);
            Physics2D.IgnoreLayerCollision(11, 13, true);
            Physics2D.IgnoreLayerCollision(14, 13, true);
            Physics2D.IgnoreLayerCollision(15, 13, true);
            Physics2D.IgnoreLayerCollision(15, 14, true);
            Physics2D.IgnoreLayerCollision(15, 8, true);
            Physics2D.IgnoreLayerCollision(8, 17, true);
            Physics2D.IgnoreLayerCollision(8, 18, true);
            Physics2D.IgnoreLayerCollision(9, 17, true);
            Physics2D.IgnoreLayerCollision(9, 18, true);
            Physics2D.IgnoreLayerCollision(17, 18, true);
            Physics2D.IgnoreLayerCollision(19, 8, true);
            Physics2D.IgnoreLayerCollision(19, 19, true);
            Physics2D.IgnoreLayerCollision(19, 11, true);
            Physics2D.IgnoreLayerCollision(19, 13, true);
            Physics2D.IgnoreLayerCollision(20, 9, true);
            Physics2D.IgnoreLayerCollision(20, 15, true);
            Physics2D.IgnoreLayerCollision(20, 20, true);
            Physics2D.IgnoreLayerCollision(20, 11, true);
            Physics2D.IgnoreLayerCollision(20, 13, true);
            Physics2D.IgnoreLayerCollision(21, 17, true);
            Physics2D.IgnoreLayerCollision(21, 21, true);
            Physics2D.IgnoreLayerCollision(21, 11, true);
            Physics2D.IgnoreLayerCollision(21, 13, true);
            Physics2D.IgnoreLayerCollision(22, 18, true);
            Physics2D.IgnoreLayerCollision(22, 22, true);
            Physics2D.IgnoreLayerCollision(22, 11, true);
            Physics2D.IgnoreLayerCollision(22, 13, true);
            for (int i = 0; i < map_tiles.Length; i++)
            {
                // Each row is replaced, not resized, so whatever a row held before is dropped.
                map_tiles[i] = new int[119];
                for (int j = 0; j < map_tiles[i].Length; j++)
                {
                    map_tiles[i][j] = 0;
                }
            }
            this.CameraOrigin = base.transform.position;
            this.CameraTarget = base.transform.position;
            this.MinimapTarget = Minimap_at_room.transform.position;
            // The flagged device gets a fixed device label and 60 frames a second instead of the
            // 90 set in Awake.
            if (this.systemID == 1)
            {
                graphicsDevice = "Xperia Play";
                Application.targetFrameRate = 60;
            }
            else
            {
                graphicsDevice = SystemInfo.graphicsDeviceType.ToString();
            }
            StartCoroutine(RunStartupSequence());
        }

        /// <summary>
        /// Runs 0.1 seconds after Start. Both JSON objects must exist before anything reads or
        /// writes options or bindings, and the GUI is initialised last, after saves, options and
        /// bindings are in place.
        /// </summary>
        IEnumerator RunStartupSequence()
        {
            yield return new WaitForSeconds(0.1f);
            settingsJson = new JSONObject();
            progressJson = new JSONObject();
            pvpController.aa();
            SaveStorage.gi(ref systemToken);
            SaveStorage.LoadGameData(ref gameValues);
            RefreshSaveData();
            InitializeOptions();
            // Leaves selectionStage at 2, so from here on Update sends player 0's frames to
            // ProcessBindingInput until ExitBindingMode sets stage 0.
            ResetBindingState();
            guiController.Initialize();
        }

        /// <summary>
        /// Reads input for each player slot first, then, unless paused, advances the dungeon clock,
        /// eases the camera, minimap and death tint, and counts down the room-shift timers.
        /// </summary>
        private void Update()
        {
            for (int i = 0; i < playerInputPause.Length; i++)
            {
                // While binding or a binding menu is active, only slot 0 is handled, by
                // ProcessBindingInput, and no slot's pause timer counts down.
                if (selectionStage != 0)
                {
                    if (i == 0)
                    {
                        ProcessBindingInput();
                    }
                }
                else if (playerInputPause[i] > 0f)
                {
                    playerInputPause[i] -= Time.deltaTime;
                }
                else
                {
                    UpdatePlayerInput(i);
                }
            }
            // Runs before the pause check, so it works while UI_pause is set.
            HandleQuitInput();
            if (this.UI_pause)
            {
                return;
            }
            if (dungeonTime < 60000f)
            {
                dungeonTime += Time.deltaTime;
            }
            // Lerp by 10 times the frame time: at 60 frames a second about a sixth of the
            // remaining gap closes each frame, which gives an easing move rather than a fixed
            // speed.
            selfTransform.position = Vector3.Lerp(selfTransform.position, CameraTarget, 10f * Time.deltaTime);
            minimapTransform.position = Vector3.Lerp(minimapTransform.position, MinimapTarget, 10f * Time.deltaTime);
            if (deathTint != heroDeathRenderer.color)
            {
                heroDeathRenderer.color = Color.Lerp(heroDeathRenderer.color, deathTint, 4f * Time.deltaTime);
            }
            // When this countdown crosses zero, the room left behind is switched off.
            if (this.PrevShiftX > 0f)
            {
                this.PrevShiftX -= Time.deltaTime;
                if (this.PrevShiftX <= 0f && this.PreviousRoom != null)
                {
                    this.PreviousRoom.SetActive(false);
                }
            }
            if (this.PrevShiftY > 0f)
            {
                this.PrevShiftY -= Time.deltaTime;
            }
            // On this signal the keyboard layout flips, the options are applied and saved, and
            // tutorial hints are refreshed.
            if (inputHandler.sn())
            {
                CycleKeyboardType();
                ApplyOptions(true);
                TickBuffedObjects();
            }
        }

        /// <summary>
        /// Runs after every Update, so requests raised during the frame are seen in the same frame.
        /// </summary>
        private void LateUpdate()
        {
            // This early return also skips the reset at the end, so clear and respawn requests
            // made during a pause or room shift wait until it ends.
            if (this.UI_pause || this.PrevShiftY > 0f)
            {
                return;
            }
            if (this.roomPhase == 1)
            {
                bbp();
            }
            else if (this.roomPhase == 2)
            {
                bbt();
            }
            else if (this.roomPhase == 3)
            {
                bcu();
            }
            else if (this.roomPhase == 4)
            {
                bch(2);
            }
            else if (this.roomPhase == 5)
            {
                bch(3);
            }
            else if (this.roomPhase == 6)
            {
                bcf();
            }
            if (this.checkRoomClear)
            {
                int num = 0;
                // Only direct children of the room are counted; an enemy nested deeper is not
                // seen.
                foreach (Transform transform in this.CurrentRoomObject.transform)
                {
                    if (transform.gameObject.tag == "enemy")
                    {
                        num++;
                    }
                }
                // No enemy left in the room means it is handed to ProcessRoomEntry.
                if (num <= 0)
                {
                    ProcessRoomEntry();
                }
            }
            if (this.shouldRespawn)
            {
                bdr();
            }
            this.checkRoomClear = false;
            this.shouldRespawn = false;
        }

        /// <summary>
        /// On the title screen, Q opens the gamepad binding prompt and plays sound 9; the sound
        /// plays even when the prompt refuses to open.
        /// </summary>
        private void HandleQuitInput()
        {
            if (!guiController.IsTitleStateActive())
            {
                return;
            }

            if (Input.GetKeyDown(KeyCode.Q))
            {
                StartBindingPrompt();
                bcp(9);
            }
        }

        /// <summary>
        /// Runs again each time the component is re-enabled, starting the short delayed check each
        /// time.
        /// </summary>
        private void OnEnable()
        {
            StartCoroutine(RunEnableSequence());
        }

        IEnumerator RunEnableSequence()
        {
            yield return new WaitForSeconds(0.01f);
            if (achievementScript.ja())
            {
                achievementScript.jb();
            }
        }

        /// <summary>
        /// True while the pause flag is up or the vertical room shift is still running.
        /// </summary>
        public bool IsInputLocked()
        {
            if (this.PrevShiftY > 0f || UI_pause)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Strict test against tolerance: with tolerance 0.5 and center 2, a value of 2.4 passes
        /// but 2.5 does not.
        /// </summary>
        public bool IsNear(float center, float value)
        {
            if (center - this.tolerance < value && center + this.tolerance > value)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same open interval with the width given: IsWithin(5, 6, 1) is false, since 6 is not
        /// below 6.
        /// </summary>
        public bool IsWithin(float center, float value, float range)
        {
            if (center - range < value && center + range > value)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Room grid position times the room step, plus one tile. With CurrentRoom (2, 1) and steps
        /// 20 and 12 this gives (41, 13).
        /// </summary>
        public Vector2 GetRoomOrigin()
        {
            return new Vector2(this.CurrentRoom.x * this.RoomStepX + 1f, this.CurrentRoom.y * this.RoomStepY + 1f);
        }

        /// <summary>
        /// The origin moved by 8 and 3 more tiles; the same room gives (49, 16).
        /// </summary>
        public Vector2 GetRoomCenterOffset()
        {
            return new Vector2(this.CurrentRoom.x * this.RoomStepX + 1f + 8f, this.CurrentRoom.y * this.RoomStepY + 1f + 3f);
        }

        /// <summary>
        /// Float Random.Range includes both ends, so x lies from 1 to RoomStepX minus 2 tiles into
        /// the room; with step 20 and room x 2, world x lies from 41 to 58.
        /// </summary>
        public Vector2 GetRandomRoomPoint()
        {
            float x = Random.Range(1f, this.RoomStepX - 2f);
            float y = Random.Range(1f, this.RoomStepY - 2f);
            return new Vector2(this.CurrentRoom.x * this.RoomStepX + x, this.CurrentRoom.y * this.RoomStepY + y);
        }

        /// <summary>
        /// Chooses the material for the in-game look option, clamped to the array so any stored
        /// value is usable; the flagged device always gets the weak-system material. It returns at
        /// once for a null renderer or an empty array and assigns only when the material differs.
        /// </summary>
        public void ApplyCharacterMaterial(SpriteRenderer sr)
        {
            if (sr == null)
            {
                return;
            }
            if (this.characterMaterials.Length == 0)
            {
                return;
            }
            int num = this.optionsIngameLook;
            if (num < 0)
            {
                num = 0;
            }
            else if (num >= this.characterMaterials.Length)
            {
                num = this.characterMaterials.Length - 1;
            }
            Material material = this.characterMaterials[num];
            if (this.systemID == 1)
            {
                material = this.weakSystemMaterial;
            }
            if (sr.material == material)
            {
                return;
            }
            sr.material = material;
        }


        /// <summary>
        /// Opens the binding menu (stage 2) and switches the GUI to state 38, but only when
        /// inputHandler.sj() holds.
        /// </summary>
        private void StartBindingPrompt()
        {
            if (!inputHandler.sj())
            {
                return;
            }
            this.selectionStage = 2;
            this.bindingCaptured = false;
            this.bindingSlot = -1;
            this.bindingIndex = -1;
            this.guiController.ChangeState(0, 38);
        }

        /// <summary>
        /// Drops any partly captured bindings by starting a fresh mapper, returns to stage 2 and
        /// redraws the gamepad config screen.
        /// </summary>
        private void ResetBindingState()
        {
            this.customBindings = new GamepadMapper(-1, "", "", "", "", "", "", "", "", "", "", "", "", "", "");
            this.selectionStage = 2;
            this.bindingCaptured = false;
            this.bindingSlot = -1;
            this.bindingIndex = -1;
            this.guiController.RefreshGamepadConfig(this.selectionStage, this.bindingIndex, this.bindingSlot);
        }

        /// <summary>
        /// Starts capture for one gamepad from slot 0. gamepadIndex is zero-based and is stored
        /// one-based: pad 2 becomes bindingIndex 3.
        /// </summary>
        public void BeginBindingForSlot(int gamepadIndex)
        {
            this.selectionStage = 1;
            this.bindingCaptured = false;
            this.bindingSlot = 0;
            this.bindingIndex = gamepadIndex + 1;
            this.guiController.RefreshGamepadConfig(this.selectionStage, this.bindingIndex, this.bindingSlot);
        }

        /// <summary>
        /// Same reset as the binding menu but keeps the current mapper, then shows an error through
        /// the GUI.
        /// </summary>
        private void ShowBindingError()
        {
            this.selectionStage = 2;
            this.bindingCaptured = false;
            this.bindingSlot = -1;
            this.bindingIndex = -1;
            this.guiController.RefreshGamepadConfig(this.selectionStage, this.bindingIndex, this.bindingSlot);
            this.guiController.ShowError(0, "An error occurred.");
        }

        public int EnterConfirmStage()
        {
            this.selectionStage = 2;
            return this.selectionStage;
        }

        /// <summary>
        /// Leaves binding entirely: play input resumes in Update, the gamepad config list is
        /// re-read, and the GUI goes to state 7.
        /// </summary>
        public void ExitBindingMode()
        {
            this.selectionStage = 0;
            SaveGamepadBindings();
            this.guiController.ChangeState(0, 7);
        }

        /// <summary>
        /// Stage 1 captures one input per frame for the gamepad chosen; stage 2 turns the arrow,
        /// Enter and Escape keys into a move and action for the GUI.
        /// </summary>
        private void ProcessBindingInput()
        {
            if (this.selectionStage == 1)
            {
                // Only gamepads 1 to 4 can be captured; any other index cancels with an error.
                if (this.bindingIndex < 1 || this.bindingIndex > 4)
                {
                    ShowBindingError();
                    return;
                }
                int num = -1;
                int num2 = -1;
                float num3 = 0f;
                // On return num holds a pressed button and num2 and num3 an axis and its value; -1
                // and 0 mean nothing was pressed.
                this.inputHandler.so(this.bindingIndex, ref num, ref num2, ref num3);
                if (num >= 0)
                {
                    // The latch makes a held input bind once: button 3 held for ten frames fills
                    // slot 0 only, and the latch drops on the first frame with nothing held.
                    if (!this.bindingCaptured)
                    {
                        BindButton(num);
                    }
                    this.bindingCaptured = true;
                    return;
                }
                // An axis counts only when moved away from zero; its sign goes to the binding with
                // it.
                if (num2 >= 0 && num3 != 0f)
                {
                    if (!this.bindingCaptured)
                    {
                        BindAxis(num2, num3);
                    }
                    this.bindingCaptured = true;
                    return;
                }
                // Enter skips the current slot with no binding; Escape plays sound 8 and discards
                // everything captured for this pad.
                if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
                {
                    AdvanceBindingSlot();
                }
                else if (Input.GetKeyDown(KeyCode.Escape))
                {
                    bcp(8);
                    ResetBindingState();
                }
                this.bindingCaptured = false;
                return;
            }
            else if (this.selectionStage == 2)
            {
                // Horizontal -1, 0 or 1, vertical likewise, and action 1 for Enter or 2 for
                // Escape, all sent for player 0.
                int int_i = 0;
                int int_j = 0;
                int int_k = 0;
                if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    int_i = 1;
                }
                else if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    int_i = -1;
                }
                if (Input.GetKeyDown(KeyCode.DownArrow))
                {
                    int_j = 1;
                }
                else if (Input.GetKeyDown(KeyCode.UpArrow))
                {
                    int_j = -1;
                }
                if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
                {
                    int_k = 1;
                }
                else if (Input.GetKeyDown(KeyCode.Escape))
                {
                    int_k = 2;
                }
                this.guiController.OnInput(0, int_i, int_j, int_k);
                return;
            }
        }

        private void BindButton(int button)
        {
            this.customBindings.to(this.bindingSlot, "button " + button);
            AdvanceBindingSlot();
        }

        private void BindAxis(int axis, float value)
        {
            this.customBindings.tp(this.bindingSlot, "axis " + axis, value);
            AdvanceBindingSlot();
        }

        /// <summary>
        /// Plays sound 10 for each slot taken or skipped. After slot 21 the 22 slots are full and
        /// the pad's bindings are committed; otherwise the screen shows the next slot.
        /// </summary>
        private void AdvanceBindingSlot()
        {
            bcp(10);
            this.bindingSlot += 1;
            if (this.bindingSlot >= 22)
            {
                CommitBindings();
                return;
            }
            this.guiController.RefreshGamepadConfig(this.selectionStage, this.bindingIndex, this.bindingSlot);
        }

        /// <summary>
        /// Writes the mapper into the scratch JSON and saves it under the pad's cleaned name; with
        /// an empty name nothing is written, but the config list is still refreshed and the state
        /// reset.
        /// </summary>
        private void CommitBindings()
        {
            string text = GetBindingName(this.bindingIndex);
            if (text.Length > 0)
            {
                this.customBindings.tq(ref this.progressJson);
                SaveStorage.SaveGamepadConfig(ref this.progressJson, text);
            }
            SaveGamepadBindings();
            ResetBindingState();
        }

        /// <summary>
        /// Turns the one-based bindingIndex back into an index into the joystick names:
        /// bindingIndex 3 reads jNames[2]. Out of range, or when inputHandler.sj() fails, it
        /// returns an empty string.
        /// </summary>
        private string GetBindingName(int gamepadIndex)
        {
            if (!this.inputHandler.sj())
            {
                return "";
            }
            string[] array = new string[0];
            array = this.inputHandler.jNames;
            int num = gamepadIndex - 1;
            if (num < 0 || num >= array.Length)
            {
                return "";
            }
            return SanitizeBindingName(array[num]);
        }

        /// <summary>
        /// Strips brackets, punctuation, slashes and a few symbols and keeps spaces and letters:
        /// "Pad (USB), v.2" becomes "Pad USB v2".
        /// </summary>
        public string SanitizeBindingName(string name)
        {
            return name.Replace("(", "").Replace(")", "").Replace(",", "").Replace(".", "").Replace("-", "").Replace("_", "").Replace("/", "").Replace("\\", "").Replace("´", "").Replace("`", "").Replace("+", "").Replace("*", "").Replace("^", "").Replace("°", "").Replace("%", "").Replace("&", "");
        }

        /// <summary>
        /// Re-lists the stored gamepad configs into gamepadFiles and hands that list to the input
        /// handler.
        /// </summary>
        public void SaveGamepadBindings()
        {
            SaveStorage.ListGamepadConfigs(gamepadFiles);
            this.inputHandler.sl(gamepadFiles);
        }

        /// <summary>
        /// Builds the windowed resolutions that fit the monitor height, largest first, with 800x450
        /// always last. A 900-pixel-tall screen gets six: 1600x900 down to 800x450. It then writes
        /// the default of every option, lets SaveStorage load the stored options into the same
        /// object, reads and clamps them, and applies and saves them.
        /// </summary>
        private void InitializeOptions()
        {
            bool flag = true;
            if (Screen.currentResolution.height >= 1080)
            {
                optionsAllowedRes.Add(new ScreenResolution(1920, 1080));
            }
            if (Screen.currentResolution.height >= 900)
            {
                optionsAllowedRes.Add(new ScreenResolution(1600, 900));
            }
            if (Screen.currentResolution.height >= 768)
            {
                optionsAllowedRes.Add(new ScreenResolution(1366, 768));
            }
            if (Screen.currentResolution.height >= 720)
            {
                optionsAllowedRes.Add(new ScreenResolution(1280, 720));
            }
            if (Screen.currentResolution.height >= 558)
            {
                optionsAllowedRes.Add(new ScreenResolution(992, 558));
            }
            if (Screen.currentResolution.height >= 480)
            {
                optionsAllowedRes.Add(new ScreenResolution(854, 480));
            }
            optionsAllowedRes.Add(new ScreenResolution(800, 450));
            settingsJson.SetField("KBtype", 0);
            settingsJson.SetField("soundVol", 2);
            settingsJson.SetField("musicVol", 2);
            settingsJson.SetField("brightness", 3);
            settingsJson.SetField("ingameLook", 0);
            settingsJson.SetField("fullscreen", true);
            settingsJson.SetField("resolution", 0);
            settingsJson.SetField("difficulty", 1);
            settingsJson.SetField("p1Color", 4);
            settingsJson.SetField("p2Color", 7);
            settingsJson.SetField("p3Color", 10);
            settingsJson.SetField("p4Color", 8);
            SaveStorage.LoadOptionsInto(ref settingsJson);
            LoadOptions();
            ApplyOptions(flag);
        }

        /// <summary>
        /// Reads every option with a fallback and clamps it: volumes and brightness to 0 to 4, look
        /// to 0 to 2, difficulty to 0 to 3, colours to the playerColors array. A stored sound
        /// volume of 7 becomes 4.
        /// </summary>
        private void LoadOptions()
        {
            settingsJson.GetField(ref this.optionsKeyboardType, "KBtype", 0);
            settingsJson.GetField(ref this.optionsVolSound, "soundVol", 2);
            settingsJson.GetField(ref this.optionsVolMusic, "musicVol", 2);
            settingsJson.GetField(ref this.optionsBrightness, "brightness", 2);
            settingsJson.GetField(ref this.optionsIngameLook, "ingameLook", 0);
            settingsJson.GetField(ref this.optionsFullscreen, "fullscreen", true);
            settingsJson.GetField(ref this.optionsRes, "resolution", 0);
            settingsJson.GetField(ref this.optionsDifficulty, "difficulty", 1);
            // The PVE colour array needs at least four entries.
            settingsJson.GetField(ref this.playerColorPVE[0], "p1Color", 4);
            settingsJson.GetField(ref this.playerColorPVE[1], "p2Color", 7);
            settingsJson.GetField(ref this.playerColorPVE[2], "p3Color", 10);
            settingsJson.GetField(ref this.playerColorPVE[3], "p4Color", 8);
            if (this.optionsVolSound < 0)
            {
                optionsVolSound = 0;
            }
            if (this.optionsVolMusic < 0)
            {
                optionsVolMusic = 0;
            }
            if (this.optionsBrightness < 0)
            {
                optionsBrightness = 0;
            }
            if (this.optionsIngameLook < 0)
            {
                optionsIngameLook = 0;
            }
            if (this.optionsDifficulty < 0)
            {
                optionsDifficulty = 0;
            }
            if (this.optionsVolSound > 4)
            {
                optionsVolSound = 4;
            }
            if (this.optionsVolMusic > 4)
            {
                optionsVolMusic = 4;
            }
            if (this.optionsBrightness > 4)
            {
                optionsBrightness = 4;
            }
            if (this.optionsIngameLook > 2)
            {
                optionsIngameLook = 2;
            }
            if (this.optionsDifficulty > 3)
            {
                optionsDifficulty = 3;
            }
            // The flagged device always uses look 2, whatever was stored.
            if (this.systemID == 1)
            {
                this.optionsIngameLook = 2;
            }
            for (int i = 0; i < 4; i++)
            {
                if (this.playerColorPVE[i] < 0)
                {
                    this.playerColorPVE[i] = 0;
                }
                if (this.playerColorPVE[i] >= this.playerColors.Length)
                {
                    this.playerColorPVE[i] = this.playerColors.Length - 1;
                }
            }
        }

        /// <summary>
        /// Pushes every option to its consumer: keyboard type to input, volume level times 0.25 to
        /// audio (level 2 gives 0.5), brightness, hero materials and screen mode. It saves only
        /// when save is true.
        /// </summary>
        public void ApplyOptions(bool save)
        {
            inputHandler.sm(optionsKeyboardType);
            activeKeyboardType = optionsKeyboardType;
            guiController.ClearAltLabels();
            audioManager.volumeSound = optionsVolSound * 0.25f;
            audioManager.volumeMusic = optionsVolMusic * 0.25f;
            audioManager.ei();
            ApplyBrightness();
            // The heroes take the in-game look at once; other units take it when they spawn.
            foreach (GameObject player in players)
            {
                ApplyCharacterMaterial(player.GetComponent<AnimationController>().mySprite);
            }
            // Fullscreen always uses the monitor's own resolution and resets the windowed choice
            // to 0; the mode is only changed when not already fullscreen.
            if (optionsFullscreen)
            {
                optionsRes = 0;
                if (!Screen.fullScreen)
                {
                    Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
                }
            }
            else
            {
                // A stored index past the list is pulled back to the last entry: 9 with six
                // entries becomes 5, i.e. 800x450.
                if (optionsRes < 0)
                {
                    optionsRes = 0;
                }
                else if (optionsRes >= optionsAllowedRes.Count)
                {
                    optionsRes = optionsAllowedRes.Count - 1;
                }
                Screen.SetResolution(optionsAllowedRes[optionsRes].x, optionsAllowedRes[optionsRes].y, false);
            }
            if (save)
            {
                SaveOptions();
            }
        }

        public void SaveOptions()
        {
            settingsJson.SetField("KBtype", optionsKeyboardType);
            settingsJson.SetField("soundVol", optionsVolSound);
            settingsJson.SetField("musicVol", optionsVolMusic);
            settingsJson.SetField("brightness", optionsBrightness);
            settingsJson.SetField("ingameLook", optionsIngameLook);
            settingsJson.SetField("fullscreen", optionsFullscreen);
            settingsJson.SetField("resolution", optionsRes);
            settingsJson.SetField("difficulty", optionsDifficulty);
            settingsJson.SetField("p1Color", playerColorPVE[0]);
            settingsJson.SetField("p2Color", playerColorPVE[1]);
            settingsJson.SetField("p3Color", playerColorPVE[2]);
            settingsJson.SetField("p4Color", playerColorPVE[3]);
            SaveStorage.SaveOptions(ref settingsJson);
        }

        /// <summary>
        /// Updates only the four colour keys, but the whole settings object is written, so other
        /// keys keep whatever they last held in it.
        /// </summary>
        public void SavePlayerColors()
        {
            settingsJson.SetField("p1Color", playerColorPVE[0]);
            settingsJson.SetField("p2Color", playerColorPVE[1]);
            settingsJson.SetField("p3Color", playerColorPVE[2]);
            settingsJson.SetField("p4Color", playerColorPVE[3]);
            SaveStorage.SaveOptions(ref settingsJson);
        }

        /// <summary>
        /// Toggles between keyboard types 0 and 1.
        /// </summary>
        public void CycleKeyboardType()
        {
            this.optionsKeyboardType += 1;
            if (this.optionsKeyboardType >= 2)
            {
                this.optionsKeyboardType = 0;
            }
        }

        /// <summary>
        /// Only in the tutorial stage: calls ShowLine on every buffed object that carries a
        /// TutorialHint and skips the rest.
        /// </summary>
        private void TickBuffedObjects()
        {
            if (!IsTutorialStage())
            {
                return;
            }
            if (this.BuffedObjects.Count <= 0)
            {
                return;
            }
            for (int i = this.BuffedObjects.Count - 1; i >= 0; i--)
            {
                TutorialHint component = this.BuffedObjects[i].GetComponent<TutorialHint>();
                if (component)
                {
                    component.ShowLine();
                }
            }
        }

        /// <summary>
        /// Brightness levels 0, 1, 3 and 4 map to 0.5, 0.8, 1.4 and 1.7; level 2 and any other
        /// value fall through to 1.1.
        /// </summary>
        private void ApplyBrightness()
        {
            guiController.UpdateLogoAlpha();
            if (this.optionsBrightness == 0)
            {
                this.brightnessMultiplier = 0.5f;
                return;
            }
            if (this.optionsBrightness == 1)
            {
                this.brightnessMultiplier = 0.8f;
                return;
            }
            if (this.optionsBrightness == 3)
            {
                this.brightnessMultiplier = 1.4f;
                return;
            }
            if (this.optionsBrightness == 4)
            {
                this.brightnessMultiplier = 1.7f;
                return;
            }
            this.brightnessMultiplier = 1.1f;
        }

        /// <summary>
        /// Counts skill levels of at least 20 and of at least 40. For levels {25, 41, 45} both
        /// counts reach two or more, which unlocks all three skill achievements; an empty array
        /// unlocks none.
        /// </summary>
        public void UnlockSkillAchievements(int[] skillLevels)
        {
            if (skillLevels.Length == 0)
            {
                return;
            }
            int num = 0;
            int num2 = 0;
            for (int i = 0; i < skillLevels.Length; i++)
            {
                if (skillLevels[i] >= 20)
                {
                    num++;
                }
                if (skillLevels[i] >= 40)
                {
                    num2++;
                }
            }
            if (num >= 1)
            {
                achievementScript.UnlockAchievement("ACH_SKILL1");
            }
            if (num2 >= 1)
            {
                achievementScript.UnlockAchievement("ACH_SKILL2");
            }
            if (num2 >= 2)
            {
                achievementScript.UnlockAchievement("ACH_SKILL3");
            }
        }

        /// <summary>
        /// The first forge achievement unlocks on every call; the second when forgeCount is zero or
        /// below, the third when forgeValue reaches 1600.
        /// </summary>
        public void UnlockForgeAchievements(int forgeCount, int forgeValue)
        {
            achievementScript.UnlockAchievement("ACH_FORGE1");
            if (forgeCount <= 0)
            {
                achievementScript.UnlockAchievement("ACH_FORGE2");
            }
            if (forgeValue >= 1600)
            {
                achievementScript.UnlockAchievement("ACH_FORGE3");
            }
        }

        /// <summary>
        /// The score thresholds add up: a score of 2600 unlocks the first two.
        /// </summary>
        public void UnlockScoreAchievements(int score)
        {
            if (score >= 1000)
            {
                achievementScript.UnlockAchievement("ACH_SCORE1");
            }
            if (score >= 2500)
            {
                achievementScript.UnlockAchievement("ACH_SCORE2");
            }
            if (score >= 4000)
            {
                achievementScript.UnlockAchievement("ACH_SCORE3");
            }
        }

        /// <summary>
        /// false marks the start of a hardcore run, true its completion.
        /// </summary>
        public void UnlockHardcoreAchievement(bool completed)
        {
            if (completed)
            {
                achievementScript.UnlockAchievement("ACH_END_HC");
                return;
            }
            achievementScript.UnlockAchievement("ACH_START_HC");
        }

        /// <summary>
        /// Classes 0 to 6 report to stats 1 to 7, keeping the higher value; any other class reports
        /// nothing.
        /// </summary>
        public void ReportHeroAchievement(int classIndex, int value)
        {
            if (classIndex == 0)
            {
                achievementScript.SetStatIfHigher(1, value);
                return;
            }
            if (classIndex == 1)
            {
                achievementScript.SetStatIfHigher(2, value);
                return;
            }
            if (classIndex == 2)
            {
                achievementScript.SetStatIfHigher(3, value);
                return;
            }
            if (classIndex == 3)
            {
                achievementScript.SetStatIfHigher(4, value);
                return;
            }
            if (classIndex == 4)
            {
                achievementScript.SetStatIfHigher(5, value);
                return;
            }
            if (classIndex == 5)
            {
                achievementScript.SetStatIfHigher(6, value);
                return;
            }
            if (classIndex == 6)
            {
                achievementScript.SetStatIfHigher(7, value);
                return;
            }
        }

        /// <summary>
        /// Secrets 0 to 2 each unlock their own achievement; other indexes do nothing.
        /// </summary>
        public void UnlockSecretAchievement(int secretIndex)
        {
            if (secretIndex == 0)
            {
                achievementScript.UnlockAchievement("ACH_SC1");
                return;
            }
            if (secretIndex == 1)
            {
                achievementScript.UnlockAchievement("ACH_SC2");
                return;
            }
            if (secretIndex == 2)
            {
                achievementScript.UnlockAchievement("ACH_SC3");
                return;
            }
        }

        /// <summary>
        /// Epic counts of 1, 3 and 5 unlock the three tiers; a count of 4 unlocks the first two.
        /// </summary>
        public void UnlockEpicAchievements(int epicCount)
        {
            if (epicCount >= 1)
            {
                achievementScript.UnlockAchievement("ACH_EPIC1");
            }
            if (epicCount >= 3)
            {
                achievementScript.UnlockAchievement("ACH_EPIC2");
            }
            if (epicCount >= 5)
            {
                achievementScript.UnlockAchievement("ACH_EPIC3");
            }
        }

        /// <summary>
        /// Rebuilds the hero list only when flagged. It loads every listed save, then walks back
        /// from the end so removing entry i from both lists keeps them aligned, and drops any save
        /// that failed to load, is newer than this build, has an invalid class or whose stored name
        /// does not match its file.
        /// </summary>
        public void RefreshSaveData()
        {
            if (!this.savaDataChanged)
            {
                return;
            }
            SaveStorage.ListSaves(saveFiles);
            this.saveData.Clear();
            // With no files listed the flag stays set, so the next call lists again.
            if (this.saveFiles.Count <= 0)
            {
                return;
            }
            for (int i = 0; i < this.saveFiles.Count; i++)
            {
                this.saveData.Add(SaveStorage.LoadHero(this.saveFiles[i]));
            }
            for (int i = this.saveData.Count - 1; i >= 0; i--)
            {
                if (this.saveData[i] == null ||
                this.saveData[i].gameVersion > this.gameVersion ||
                !this.progress.IsClassIndexValid(this.saveData[i].classID) ||
                this.saveData[i].heroName != this.saveFiles[i])
                {
                    this.saveFiles.RemoveAt(i);
                    this.saveData.RemoveAt(i);
                }
            }
            this.savaDataChanged = false;
        }

        /// <summary>
        /// Replaces a slot's hero. A hero name that matches a listed save is loaded as it stands
        /// (unless in presentation mode) and not re-saved. Otherwise a new hero of class options[0]
        /// is built, hardcore when options[1] is 1, given a token when it has none, and saved at
        /// once, so the next spawn under that name loads it.
        /// </summary>
        public void SpawnPlayer(List<int> options, int playerIndex)
        {
            if (!player_active[playerIndex])
            {
                return;
            }
            // The old hero leaves the players list before it is destroyed, so ApplyOptions never
            // meets a dead entry from here.
            if (this.player_heroes[playerIndex] != null)
            {
                players.Remove(player_heroes[playerIndex]);
                DestroyObject(player_heroes[playerIndex]);
            }
            int v = -1;
            bool hc = false;
            if (options != null)
            {
                // A null or short list keeps the defaults: class -1 and not hardcore.
                if (options.Count > 0) { v = options[0]; }
                if (options.Count > 1) { hc = (options[1] == 1) ? true : false; }
            }
            bool tryLoad = false;
            int i;
            for (i = 0; i < this.saveFiles.Count; i++)
            {
                if (this.heroNames[playerIndex] == this.saveFiles[i])
                {
                    tryLoad = true;
                    break;
                }
            }
            if (this.presentationMode)
            {
                tryLoad = false;
            }
            if (tryLoad)
            {
                this.bdk(playerIndex, heroNames[playerIndex]);
                return;
            }
            GameObject player_GO = bdj(playerIndex, v);
            obj_player player = player_GO.GetComponent<obj_player>();
            if ((bool)player)
            {
                player.heroName = heroNames[playerIndex];
                player.isHardcore = hc;
                if (hc)
                {
                    UnlockHardcoreAchievement(false);
                }
                if (player.pu.t <= 0)
                {
                    player.pu = bdl();
                }
                player.xa();
                player.xb();
            }
            // The save list is marked changed and re-read, so the new hero appears in saveFiles
            // right away.
            SaveStorage.SaveHero(player_GO, heroNames[playerIndex]);
            savaDataChanged = true;
            RefreshSaveData();
        }

        /// <summary>
        /// Frees the slot's current hero the same way as SpawnPlayer and hands the slot to the PVP
        /// controller.
        /// </summary>
        public void JoinPvpSlot(int playerIndex, int slot)
        {
            if (!this.player_active[playerIndex])
            {
                return;
            }
            if (this.player_heroes[playerIndex] != null)
            {
                players.Remove(player_heroes[playerIndex]);
                DestroyObject(player_heroes[playerIndex]);
            }
            this.pvpController.jp(playerIndex, slot);
        }

        private void bbp()
        {
            // Phase 1: the stage's play begins. The dungeon's music starts, and the start room
            // counts as just entered (phase 3).
            audioManager.PlayMusic(progress.dungeons[atDungeon].music);
            roomPhase = 3;
        }

        private void bbt()
        {
            // Phase 2: play. A room that the heroes have not been in before hands over to
            // phase 3.
            if (!roomCleared[GetCurrentPlayerForDungeon()])
            {
                roomPhase = 3;
            }
        }

        private void bcu()
        {
            // Phase 3: the heroes have just entered a room. Its enemies come alive at the
            // dungeon's level, and its clear check is asked for once, so a room without enemies
            // counts as cleared at once; in the others the death of the last enemy asks for it.
            // Then play goes on (phase 2).
            foreach (Transform child in this.CurrentRoomObject.transform)
            {
                if (child.gameObject.tag == "enemy")
                {
                    child.GetComponent<obj_unit>().ActivateUnit();
                }
            }
            roomCleared[GetCurrentPlayerForDungeon()] = true;
            checkRoomClear = true;
            roomPhase = 2;
        }

        /// <summary>
        /// n is the wait in seconds: LateUpdate passes 2 for phase 4 and 3 for phase 5.
        /// </summary>
        private void bch(int n)
        {
            // Phases 4 and 5: the boss has fallen. After n seconds the stage is over: phase 4
            // opens the prepare screen of the next stage for the players in the game, phase 5
            // hands over to the dungeon's result (phase 6).
            elapsedSeconds += Time.deltaTime;
            if (elapsedSeconds < n)
            {
                return;
            }
            elapsedSeconds = 0f;
            if (this.roomPhase == 5)
            {
                this.roomPhase = 6;
                return;
            }
            // A stage at level 5 with step 3 continues at level 8, with play paused until the
            // prepare screen ends.
            this.roomPhase = 0;
            atDungeonStage++;
            dungeon_level += dungeon_level_step;
            UI_pause = true;
            for (int i = 0; i < player_active.Length; i++)
            {
                if (player_active[i])
                {
                    // Active players get the prepare screen (state 24); the rest get state 3.
                    guiController.ChangeState(i, 24);
                }
                else
                {
                    guiController.ChangeState(i, 3);
                }
            }
        }

        private void bcf()
        {
            // Phase 6: the dungeon is cleared. It is left with success, and the main player gets
            // the result pages (34, then the result 25) while the others wait.
            this.roomPhase = 0;
            UI_pause = true;
            // The result is recorded before the main player's deaths are processed and the screens
            // change.
            RecordDungeonResult();
            guiController.ProcessDeaths(guiController.acPlayer, true);
            for (int i = 0; i < player_active.Length; i++)
            {
                if (i == guiController.acPlayer)
                {
                    guiController.ChangeState(i, 34);
                }
                else
                {
                    guiController.ChangeState(i, 3);
                }
            }
        }

        private void bdr()
        {
            // A hero has fallen; it stays hidden until a new stage shows it again
            // (SwitchViewPlayer). Once no hero of the party stands, the stage's phases stop.
            for (int i = 0; i < player_active.Length; i++)
            {
                // One active slot with a live hero is enough to keep the phases running.
                if (GetPlayerIsActive(i) && GameHelpers.IsActiveObject(player_heroes[i]))
                {
                    return;
                }
            }
            this.roomPhase = 0;
        }

        /// <summary>
        /// Spawns the class prefab at the players' parent position, tags it with its player number,
        /// records it in both hero collections and applies the slot's colour. Both SpawnPlayer and
        /// bdk build heroes through it.
        /// </summary>
        public GameObject bdj(int playerIndex, int v)
        {
            // v is the class; -1 and unknown classes get the first class's prefab.
            Vector3 pos = parent_players.transform.position;
            GameObject player_GO = GameHelpers.SpawnResource(parent_players, progress.GetClassSpritePath(v), pos.x, pos.y);
            player_GO.GetComponent<obj_player>().PLAYER_number = playerIndex;
            player_heroes[playerIndex] = player_GO;
            players.Add(player_GO);
            ApplyPlayerColor(player_GO, playerIndex);
            return player_GO;
        }

        /// <summary>
        /// Random.Range with ints excludes the upper bound, so the value lies from 1 to
        /// int.MaxValue minus 1.
        /// </summary>
        public PU bdl()
        {
            // A new positive token for a hero that has none.
            return new PU(Random.Range(1, int.MaxValue));
        }

        /// <summary>
        /// Loads the save again by name rather than using the cached saveData; bdj places the
        /// object before the saved fields are copied onto it.
        /// </summary>
        public void bdk(int playerIndex, string heroName)
        {
            // The saved hero is rebuilt from its class prefab with the fields the HeroData
            // constructors took from it; its stats follow from them in xb.
            HeroData data = SaveStorage.LoadHero(heroName);
            GameObject player_GO = bdj(playerIndex, data.classID);
            obj_unit unit = player_GO.GetComponent<obj_unit>();
            obj_player player = player_GO.GetComponent<obj_player>();
            player.classID = data.classID;
            player.gold = data.gold;
            player.invSlots = data.invSlots;
            unit.unit_level = data.unit_level;
            player.curEXP = data.curEXP;
            player.eq_items = data.eq_items;
            player.inventory = data.inventory;
            player.levelUpgrades = data.levelUpgrades;
            player.blessingAngel = data.blessingAngel;
            player.blessingDevil = data.blessingDevil;
            player.tricksterBonus = data.tricksterBonus;
            player.heroName = data.heroName;
            player.lastAdventureDungeon = data.lastAdventureDungeon;
            player.isHardcore = data.isHardcore;
            player.numDeaths = data.numDeaths;
            player.uniqueToken = data.uniqueToken;
            player.systemToken = data.systemToken;
            player.pu = data.pu;
            player.systemDevice = data.systemDevice;
            player.systemOS = data.systemOS;
            player.bestDungeonTime = data.bestDungeonTime;
            player.bestDungeonHit = data.bestDungeonHit;
            player.xb();
        }

        public bool bds(int playerID)
        {
            // A slot counts once it is active and its player has named a hero.
            return player_active[playerID] && heroNames[playerID].Length > 0;
        }

        // the GUI is open for a player: the game pauses
        public void bcn(int playerID)
        {
            this.UI_pause = true;
        }

        // music track n; 1 is the menu music
        public void bco(int n)
        {
            this.audioManager.PlayMusic(n);
        }

        /// <summary>
        /// Plays sound effects by id; this file uses 8 when capture is cancelled, 9 at the binding
        /// prompt and 10 for each binding slot.
        /// </summary>
        public void bcp(int soundId)
        {
            this.audioManager.PlaySound(soundId);
        }

        /// <summary>
        /// Stops a sound by the same ids PlaySound takes.
        /// </summary>
        public void bcq(int soundId)
        {
            this.audioManager.StopSound(soundId);
        }

        // the music stops while the map loads
        public void bcr()
        {
            this.audioManager.StopMusic();
        }

        // the versus music (track 0)
        public void bcs()
        {
            this.audioManager.PlayMusic(0);
        }
    }
}
