/*
 * Drives a text-menu interface split into four player columns, plus the per-player ingame HUD, as
 * a Unity MonoBehaviour. SetState turns a numeric state code into a grid of text pages (columns
 * holding pages), and UpdateGridAndDisplay stores it. ShowContent picks one page, ParseLinks
 * numbers the [[...]] link markers in it, and RefreshDisplay clamps the cursors and writes the
 * coloured text into that player's TextMesh. OnInput moves the page or link cursor, or passes
 * confirm to ActivateState and back to GoBack; both dispatch on playerState, and most branches end
 * in another SetState call. Player data lives in arrays and lists indexed 0 to 3, which Initialize
 * fills after Awake, and acPlayer marks the main player whose choices drive shared screens.
 */
namespace Gameplay
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// This global class handles the user interface.
    /// </summary>
    public class GUI : MonoBehaviour
    {
        // the central object which contains all the gui elements (except the start image)
        public GameObject parentGUI;

        // this central object contains all the fixed ingame gui elements
        public GameObject parentFixed;

        // used in various screens
        public GameObject objFullscreenImage;

        // gamepad config image
        public GameObject objGamepadConfig;

        // game state for every player
        private int[] playerState = new int[4];

        // text object for every player
        private GameObject[] playerGUIText = new GameObject[4];

        // determines if GUI was initialized yet
        private bool initialized;

        // color tags
        private string highlightColor = "<color=#888800ff>";
        /// <summary>
        /// Desktop values of the rich-text colour tags used to build every screen. Initialize
        /// overwrites them through SetColorTags on consoles, before any text is built, so no string
        /// made later carries these desktop values there.
        /// </summary>
        private string linkColor = "<color=#091020ff>";
        /// <summary>
        /// BuildDisplayText replaces every closing "]]" with this tag. It therefore closes both the
        /// link colour and the highlight tag that replaces the opening bracket of the selected
        /// link.
        /// </summary>
        private string linkEndColor = "</color>";
        private string titleColor = "<color=#884400ff>";
        private string infoColor = "<color=#009900ff>";
        private string warningColor = "<color=#990000ff>";
        private string valueColor = "<color=#b3881bff>";
        private string epicColor = "<color=#1a4d80ff>";
        private string textColor = "<color=#151515ff>";
        private string inactiveColor = "<color=#080808ff>";
        /// <summary>
        /// Generic closing tag paired with each opening colour tag in this class. A string that
        /// opens a tag without appending this one lets its colour run on into the text joined after
        /// it.
        /// </summary>
        private string endColor = "</color>";

        // the currently relevant active player, -1 means undetermined
        [HideInInspector] public int acPlayer = -1;

        // entered name characters per player
        private List<List<string>> nameInput = new List<List<string>>();
        /// <summary>
        /// ResetNameInput fills a player's nameInput with this many empty slots, so it caps the
        /// name length. AddNameCharacter keeps writing into the last slot once all slots are
        /// filled.
        /// </summary>
        private int maxNameLength = 8;

        // available classes and champions with their unlock levels
        private List<string> availableClassNames;
        /// <summary>
        /// Filled in Awake from v. The list index is the champion number, used for champion select
        /// pages, the unlock check and GetChampionName.
        /// </summary>
        private List<string> availableChampionNames;
        /// <summary>
        /// classUnlockLevels and championUnlockLevels are compared against
        /// sideScroller.gameValues[0]: an entry is locked while its level is greater than that
        /// value. An index past the end of these lists skips the check, so it counts as unlocked.
        /// </summary>
        private List<int> classUnlockLevels;
        private List<int> championUnlockLevels;

        // key icons for the different input types
        private string[] gamepadKeys = new string[] { "<quad material=1 size=15 x=0 y=0.9375 width=0.0625 height=0.0625/>", "<quad material=1 size=15 x=0.125 y=0.9375 width=0.0625 height=0.0625/>", "<quad material=1 size=15 x=0.0625 y=0.9375 width=0.0625 height=0.0625/>", "<quad material=1 size=15 x=0.1875 y=0.9375 width=0.0625 height=0.0625/>", "<color=#888888ff>Start</color>", "<color=#888888ff>Back</color>", "<quad material=1 size=15 x=0.25 y=0.9375 width=0.0625 height=0.0625/>", "<quad material=1 size=15 x=0.3125 y=0.9375 width=0.0625 height=0.0625/>" };
        /// <summary>
        /// Same eight-entry layout as gamepadKeys, differing only in the quad row. Entries 4 and 5
        /// are plain coloured words, not icons. SetAltLabels copies entries 1, 2, 3, 0 into
        /// playerKeys and entries 6, 7 into playerGamepadSelections.
        /// </summary>
        private string[] keyboardKeysA = new string[] { "<quad material=1 size=15 x=0 y=0.875 width=0.0625 height=0.0625/>", "<quad material=1 size=15 x=0.125 y=0.875 width=0.0625 height=0.0625/>", "<quad material=1 size=15 x=0.0625 y=0.875 width=0.0625 height=0.0625/>", "<quad material=1 size=15 x=0.1875 y=0.875 width=0.0625 height=0.0625/>", "<color=#888888ff>Start</color>", "<color=#888888ff>Back</color>", "<quad material=1 size=15 x=0.25 y=0.875 width=0.0625 height=0.0625/>", "<quad material=1 size=15 x=0.3125 y=0.875 width=0.0625 height=0.0625/>" };
        /// <summary>
        /// Used by SetAltLabels instead of table A when sideScroller.activeKeyboardType is 1.
        /// </summary>
        private string[] keyboardKeysB = new string[] { "<quad material=1 size=15 x=0 y=0.8125 width=0.0625 height=0.0625/>", "<quad material=1 size=15 x=0.125 y=0.8125 width=0.0625 height=0.0625/>", "<quad material=1 size=15 x=0.0625 y=0.8125 width=0.0625 height=0.0625/>", "<quad material=1 size=15 x=0.1875 y=0.8125 width=0.0625 height=0.0625/>", "<color=#888888ff>Start</color>", "<color=#888888ff>Back</color>", "<quad material=1 size=15 x=0.25 y=0.8125 width=0.0625 height=0.0625/>", "<quad material=1 size=15 x=0.3125 y=0.8125 width=0.0625 height=0.0625/>" };
        /// <summary>
        /// Used by SetKeyNameTags for every player when sideScroller.systemID is 1. After that,
        /// SetAltLabels can still replace one player's labels with keyboard or gamepad ones.
        /// </summary>
        private string[] consoleKeys = new string[] { "<quad material=1 size=15 x=0 y=0.75 width=0.0625 height=0.0625/>", "<quad material=1 size=15 x=0.125 y=0.75 width=0.0625 height=0.0625/>", "<quad material=1 size=15 x=0.0625 y=0.75 width=0.0625 height=0.0625/>", "<quad material=1 size=15 x=0.1875 y=0.75 width=0.0625 height=0.0625/>", "<color=#888888ff>Start</color>", "<color=#888888ff>Back</color>", "<quad material=1 size=15 x=0.25 y=0.75 width=0.0625 height=0.0625/>", "<quad material=1 size=15 x=0.3125 y=0.75 width=0.0625 height=0.0625/>" };

        // key names per player
        private string[][] playerKeys = new string[][] { new string[] { "X", "B", "Y", "A" }, new string[] { "X", "B", "Y", "A" }, new string[] { "X", "B", "Y", "A" }, new string[] { "X", "B", "Y", "A" } };
        /// <summary>
        /// Two shoulder-button labels per player, returned by GetButtonLabel for button numbers
        /// past the four face keys. The plain defaults here only last until SetKeyNameTags replaces
        /// them with icon tags.
        /// </summary>
        private string[][] playerGamepadSelections = new string[][] { new string[] { "LB", "RB" }, new string[] { "LB", "RB" }, new string[] { "LB", "RB" }, new string[] { "LB", "RB" } };
        /// <summary>
        /// Only one flag is shared by all players, although SetAltLabels changes labels for a
        /// single player. A request for the type already recorded is ignored, even when it targets
        /// a different player than the last change.
        /// </summary>
        private bool keyboardTypeActive = true;

        // active gamepad names
        private string[] atGamepadNames = new string[0];

        // stores the different possible grids, first index is player ID, second is grid column and 3rd index is page content
        private List<List<List<string>>> atAllDisplaygrids = new List<List<List<string>>>();

        // store ranges of links in grids
        private List<List<List<int>>> atAllLinkRanges = new List<List<List<int>>>();

        // string positions of the links in the current grid
        private List<List<int>> linkPositions = new List<List<int>>();
        /// <summary>
        /// Per-player scratch list that carries choices between screens. For name input, index 0 is
        /// the class and index 1 the hardcore flag (1 means hardcore). For a hero deletion, index 0
        /// is the file index. For treasure, it holds page and link. CheckAllPlayersWaiting hands
        /// the whole structure to sideScroller.bcw.
        /// </summary>
        [HideInInspector] public List<List<int>> storeNumbers = new List<List<int>>();

        // the currently displayed text grid
        private string[] atCurrentGrid = new string[4];

        // the currently selected link
        private ContentCursor[] atCurrentLinks = new ContentCursor[4];

        // the current cursor position in the grid
        [HideInInspector] public ContentCursor[] atContent = new ContentCursor[4];

        // if 1, up / down and left / right move through the grid pages instead of the links
        private int[] rowPaging = new int[4];
        /// <summary>
        /// When 1, ChangePage steps through grid columns instead of link lines. SetState resets it
        /// to 0 on every state change, and nothing in this class sets it to 1.
        /// </summary>
        private int[] columnPaging = new int[4];

        // state to return to and its link selection
        private int[] returnState = new int[] { -1, -1, -1, -1 };
        /// <summary>
        /// Link cursor saved when a screen is opened with a return state. GoBack restores it after
        /// reopening that state. SetState only overwrites these when it gets a value of 0 or more,
        /// so passing -1 keeps the earlier saved position.
        /// </summary>
        private int[] returnLinkIndex = new int[4];
        private int[] returnLinkLine = new int[4];

        // string displayed as message
        private string[] displayedMessage = new string[] { "", "", "", "" };

        // timer for message display (seconds)
        private float[] messageTimer = new float[4];

        // the items displayed in the inventory
        private List<List<Item>> foundItems = new List<List<Item>>();

        // stores the slot of the displayed items
        private List<List<int>> itemSlots = new List<List<int>>();

        // stores real location of items in inventory (-1 if in equipment)
        private List<List<int>> innerLocations = new List<List<int>>();

        // player assigned to every pvp force, -1 for bot
        private int[] pvpTeamPlayers = new int[] { -1, -1, -1, -1 };

        // game options
        [HideInInspector] public int lastScore;

        // INGAME GUI STUFF
        // the frame images for ingame info
        public GameObject[] ingameFrame = new GameObject[4];

        // player info scripts
        public IngamePlayerInfo[] ingamePlayerInfo = new IngamePlayerInfo[4];

        // player class icon for ingame
        public GameObject[] ingameClassIcon = new GameObject[4];

        // player expBar backgrounds for ingame
        public GameObject[] ingameExpBG = new GameObject[4];

        // player expBars for ingame
        public GameObject[] ingameExpBar = new GameObject[4];

        // the scale of the ingame exp container
        private float ingameExpContainerScale = 3.4f;

        // END OF INGAME GUI STUFF

        public Color[] playerImageColor = new Color[] { Color.white, Color.white, Color.white, Color.white };

        // images loaded from library available
        public Sprite[] images = new Sprite[0];
        /// <summary>
        /// Per-player picture, border and frame behind the menu text. SetBackgroundVisible toggles
        /// all three together. UpdateBackgroundImage chooses the sprite, and SetRarityColor or
        /// SetPlayerTint tint the picture.
        /// </summary>
        public GameObject[] backgroundImage = new GameObject[4];
        /// <summary>
        /// Border overlay, used for the border shown around epic items; SetImageWithBorder hides it
        /// whenever no border sprite is passed.
        /// </summary>
        public GameObject[] backgroundImageBorder = new GameObject[4];
        /// <summary>
        /// Frame tinted by SetFrameColor along with the ingame frame and class icon.
        /// </summary>
        public GameObject[] backgroundFrame = new GameObject[4];

        // first image displayed on app startup
        public GameObject[] logoImage = new GameObject[5];

        // values for ingame display
        private float[] defRatings = new float[4];
        /// <summary>
        /// Cached HUD values. Each public setter updates its own array and then calls
        /// RefreshIngameInfo, which reformats all five values from these caches. That keeps the
        /// values not being changed on the panel.
        /// </summary>
        private float[] attRatings = new float[4];
        private int[] playerGold = new int[4];
        private int[] playerLevel = new int[4];
        private float[] expPercent = new float[4];

        // scoundrel shop
        private int scoundrelUnlockDungeon = 3;
        /// <summary>
        /// CreateScoundrelGrid builds this many pages (0 to 8). The name list holds twelve entries:
        /// page 0 shows one of four ring names (indices 0 to 3), and pages 1 to 8 use indices 4 to
        /// 11. The ids ScoundrelAction passes to player.vn follow the same indices.
        /// </summary>
        private int scoundrelItemCount = 9;
        /// <summary>
        /// Index order matters: it matches the first argument ScoundrelAction gives to vn and the
        /// GameHelpers.UpgradeCosts index the shop page shows.
        /// </summary>
        private List<string> scoundrelItemNames = new List<string>
        {
            "Bronze Ring",
            "Silver Ring",
            "Gold Ring",
            "Mithril Ring",
            "Skull Compass",
            "Canting Halo",
            "Rigged Dice",
            "Casino Dice",
            "Devil's Dice",
            "Sin Potion",
            "Demon Ex",
            "Respec Drink"
        };

        /// <summary>
        /// Components fetched from the main camera in Awake. Almost every method dereferences
        /// sideScroller, so the camera must carry them before this object wakes.
        /// </summary>
        private s2df_main_cam sideScroller = null;
        private input input = null;
        private Version v = null;
        private PVP pvp = null;

        // Singleton instance.
        public static GUI Instance
        {
            // Set in Awake, so a second instance would replace the first as the shared reference.
            get; private set;
        }

        /// <summary>
        /// Initialize important values
        /// </summary>
        private void Awake()
        {
            // Assigned before the camera lookups, so Instance is set even if one of those lookups
            // throws.
            Instance = this;

            // Camera.main must exist and carry these components when Awake runs; none of the
            // references is checked for null afterwards.
            this.sideScroller = Camera.main.GetComponent<s2df_main_cam>();
            this.input = Camera.main.GetComponent<input>();
            this.v = Camera.main.GetComponent<Version>();
            this.pvp = Camera.main.GetComponent<PVP>();

            // Reads the configured width of the exp container once. SetExpBar multiplies the fill
            // fraction by it: a scale of 3.4 with half the exp gives 1.7. Without a background
            // object the field keeps its default of 3.4.
            if (this.ingameExpBG[0] != null)
            {
                this.ingameExpContainerScale = this.ingameExpBG[0].transform.localScale.x;
            }

            // These lists are read, not copied here, so any later change made to them through v
            // shows up in this class too.
            this.availableClassNames = this.v.GetClassNames();
            this.availableChampionNames = this.v.GetChampionNames();
            this.classUnlockLevels = this.v.GetClassUnlocks();
            this.championUnlockLevels = this.v.GetChampionUnlocks();
        }

        // initialize after some values are already correctly set
        public void Initialize()
        {
            // Guard so a repeated call does not add a second set of per-player lists or spawn more
            // text objects.
            if (this.initialized) return;

            // Brighter tags are written straight into the fields by ref. This has to happen before
            // SetKeyNameTags and InitGUIText, which build strings from these tags.
            if (this.sideScroller.systemID == 1) // a console
            {
                this.SetColorTags(ref this.textColor, ref this.inactiveColor, ref this.linkColor, ref this.highlightColor, ref this.titleColor,
                    ref this.infoColor, ref this.warningColor, ref this.valueColor, ref this.epicColor);
            }

            // Key labels are set before any screen text is built, because the screens embed
            // playerKeys directly.
            this.SetKeyNameTags();

            // logoImage[3] and [4] get the version and credits text. SetLogoVisible shows them
            // only on screens that ask for the info.
            this.logoImage[3].GetComponent<TextMesh>().text = this.v.GetVersionText();
            this.logoImage[4].GetComponent<TextMesh>().text = this.textColor + "Legends of Pixelia\n2014 - 2022\nSyriVex\n\nMusic by:\nJordan Reyes" + this.endColor;

            // Creates one entry per player in every per-player list. Methods that index these
            // lists with a playerID would throw if they ran before this loop.
            for (int i = 0; i < 4; i++)
            {
                this.atAllDisplaygrids.Add(new List<List<string>>());
                this.atAllLinkRanges.Add(new List<List<int>>());
                this.foundItems.Add(new List<Item>());
                this.itemSlots.Add(new List<int>());
                this.innerLocations.Add(new List<int>());
                this.linkPositions.Add(new List<int>());
                this.storeNumbers.Add(new List<int>());
                this.atCurrentGrid[i] = "";
                this.atCurrentLinks[i] = new ContentCursor(0, 0);
                this.atContent[i] = new ContentCursor(0, 0);
                this.nameInput.Add(new List<string>());
            }

            // InitGUIText sets state 32 for each player, which uses the lists made above. The
            // initialized flag is set last, so Update does not run timers in the middle of setup.
            this.InitGUIText();
            this.initialized = true;
        }

        /// <summary>
        /// Counts down the message timers that ShowError starts.
        /// </summary>
        private void Update()
        {
            // Nothing to update before Initialize has created the per-player lists.
            if (!this.initialized) return;

            // messages only count down while the game is paused
            if (!this.sideScroller.UI_pause) return;

            // check message timers
            for (int i = 0; i < this.messageTimer.Length; i++)
            {
                // A timer at zero or below means no message is pending for that player.
                if (this.messageTimer[i] <= 0.0f) continue;

                // reduce timer
                this.messageTimer[i] -= Time.deltaTime;

                // timer has run out, overwrite message with nothing
                if (this.messageTimer[i] <= 0.0f)
                {
                    // The message is dropped and the text rebuilt at once. Since the timer only
                    // runs while UI_pause is set, a message shown during unpaused play stays until
                    // the next pause.
                    this.displayedMessage[i] = "";
                    this.RefreshDisplay(i);
                }
            }
        }

        /// <summary>
        /// Set the brighter color tags used on consoles
        /// </summary>
        public void SetColorTags(ref string textColor, ref string inactiveColor, ref string linkColor, ref string highlightColor, ref string titleColor,
            ref string infoColor, ref string warningColor, ref string valueColor, ref string epicColor)
        {
            // Writes only to the variables passed by ref, so the caller decides which fields get
            // the console colours. Initialize passes this object's own fields.
            highlightColor = "<color=#d1d100ff>";
            linkColor = "<color=#3259b3ff>";
            titleColor = "<color=#d16900ff>";
            infoColor = "<color=#05ff05ff>";
            warningColor = "<color=#ff0505ff>";
            valueColor = "<color=#e4ba4eff>";
            textColor = "<color=#616161ff>";
            inactiveColor = "<color=#404040ff>";
            epicColor = "<color=#3082d5ff>";
        }

        // replace key tags for the active input type
        private void SetKeyNameTags()
        {
            // playerKeys takes source entries 1, 2, 3, 0 in that order. Position 3 of each
            // player's labels therefore holds source entry 0, which the "Press ..." start prompts
            // show.
            if (this.sideScroller.systemID == 1) // a console
            {
                for (int i = 0; i < this.playerKeys.Length; i++)
                {
                    this.playerKeys[i] = new string[] { this.consoleKeys[1], this.consoleKeys[2], this.consoleKeys[3], this.consoleKeys[0] };
                    this.playerGamepadSelections[i] = new string[] { this.consoleKeys[6], this.consoleKeys[7] };
                }
                // Returning here skips ClearAltLabels, so on consoles no player is switched to
                // keyboard labels by this method.
                return;
            }

            // Non-console path: every player first gets gamepad labels, then ClearAltLabels
            // switches player 0 to keyboard labels.
            for (int i = 0; i < this.playerKeys.Length; i++)
            {
                this.playerKeys[i] = new string[] { this.gamepadKeys[1], this.gamepadKeys[2], this.gamepadKeys[3], this.gamepadKeys[0] };
                this.playerGamepadSelections[i] = new string[] { this.gamepadKeys[6], this.gamepadKeys[7] };
            }

            // Trace: keyboardTypeActive starts true. ClearAltLabels sets it false, then
            // SetAltLabels(true, 0) passes its guard and gives player 0 keyboard labels, leaving
            // the flag true again.
            this.ClearAltLabels();
        }

        /// <summary>
        /// switch the key names back to the keyboard labels
        /// </summary>
        public void ClearAltLabels()
        {
            // Only acts while the flag is true; a second call does nothing until SetAltLabels
            // switches back to keyboard.
            if (!this.keyboardTypeActive) return;

            // The flag is cleared first so that the following SetAltLabels(true, ...) call differs
            // from it and does not return early.
            this.keyboardTypeActive = false;
            this.SetAltLabels(true, 0);
        }

        /// <summary>
        /// set keyboard or gamepad key names for specific player
        /// </summary>
        public void SetAltLabels(bool keyboard, int playerID)
        {
            // Skips work when the requested type already matches the shared flag, whichever player
            // asks.
            if (keyboard == this.keyboardTypeActive) return;

            // The flag is updated before the branches, so it records the new type even though only
            // one player's labels change.
            this.keyboardTypeActive = keyboard;

            if (keyboard)
            {
                // Keyboard type 1 selects table B; any other value uses table A.
                if (this.sideScroller.activeKeyboardType == 1)
                {
                    this.playerKeys[playerID] = new string[] { this.keyboardKeysB[1], this.keyboardKeysB[2], this.keyboardKeysB[3], this.keyboardKeysB[0] };
                    this.playerGamepadSelections[playerID] = new string[] { this.keyboardKeysB[6], this.keyboardKeysB[7] };
                    return;
                }

                this.playerKeys[playerID] = new string[] { this.keyboardKeysA[1], this.keyboardKeysA[2], this.keyboardKeysA[3], this.keyboardKeysA[0] };
                this.playerGamepadSelections[playerID] = new string[] { this.keyboardKeysA[6], this.keyboardKeysA[7] };
                return;
            }

            // Gamepad labels use the same reordering as in SetKeyNameTags.
            this.playerKeys[playerID] = new string[] { this.gamepadKeys[1], this.gamepadKeys[2], this.gamepadKeys[3], this.gamepadKeys[0] };
            this.playerGamepadSelections[playerID] = new string[] { this.gamepadKeys[6], this.gamepadKeys[7] };
        }

        /// <summary>
        /// returns a specific key name for the current player
        /// </summary>
        public string GetButtonLabel(int button)
        {
            // With no main player chosen yet (-1), player 0's labels are used.
            int thePlayer = this.acPlayer;
            if (thePlayer < 0) thePlayer = 0;

            // Buttons 0 to 3 index the four face labels. Button 5 returns the first selection
            // label, and any other higher number returns the second: button 4 and button 6 both
            // return index 1.
            if (button >= this.playerKeys[thePlayer].Length)
            {
                if (button == 5) return this.playerGamepadSelections[thePlayer][0];
                return this.playerGamepadSelections[thePlayer][1];
            }

            return this.playerKeys[thePlayer][button];
        }

        /// <summary>
        /// Check if the main menu is displayed
        /// </summary>
        public bool IsTitleStateActive()
        {
            // Only player 0 is checked, because JoinAsMainPlayer is undone by GoBack from state 8,
            // which puts player 0 in state 7 and everyone else in state 3.
            if (this.playerState[0] == 7) return true;
            return false;
        }

        /// <summary>
        /// set a new GUI state for a player and build its display
        /// </summary>
        public void SetState(int playerID, int state, int backState, int backupIndex, int backupLine)
        {
            // Stored before anything is built, because the grid builders, UpdateBackgroundImage
            // and recursive ChangeState calls all read playerState.
            this.playerState[playerID] = state;
            // A return state of -1 makes GoBack fall back to its per-state rules instead of
            // reopening a saved screen.
            this.returnState[playerID] = backState;

            // A negative backup value keeps the link position saved earlier, so ChangeState does
            // not erase it.
            if (backupIndex >= 0)
            {
                this.returnLinkIndex[playerID] = backupIndex;
            }

            if (backupLine >= 0)
            {
                this.returnLinkLine[playerID] = backupLine;
            }

            // CloseGUI switches the shared parent off for all players, so each new menu state
            // switches it back on.
            this.parentGUI.SetActive(true);
            // bcn is called with the player on every state change, before the screen is built.
            this.sideScroller.bcn(playerID);
            // Paging is reset to link navigation; screens that show one item per page set
            // rowPaging to 1 further down.
            this.rowPaging[playerID] = 0;
            this.columnPaging[playerID] = 0;

            // State 3 is skipped in the log.
            if (state != 3)
            {
                Debug.LogFormat("state: {0}", state);
            }

            // set the positions and images for the state
            if (state == 0 || state == 17)
            {
                this.SetLogoVisible(false, false);
                this.SetBackgroundVisible(playerID, false);
                this.SetTextPosition(playerID, false);
            }
            else if (state == 7 || state == 8 || state == 15) // main menu / versus
            {
                this.SetLogoVisible(true, true);
                this.SetTextPosition(playerID, true);
                this.objGamepadConfig.SetActive(false);
                this.SetTextAlignment(playerID, false);
            }
            else if (state == 38) // gamepad config image
            {
                this.SetLogoVisible(false, false);
                this.SetBackgroundVisible(playerID, false);
                this.objGamepadConfig.SetActive(true);
                this.SetTextAlignment(playerID, true);
            }
            else if (state == 14 || state == 21 || state == 22 || state == 23 || state == 25 || state == 34) // pause and result screens
            {
                this.SetLogoVisible(true, false);
                this.SetNewsVisible(false);
                this.SetTextPosition(playerID, true);
            }
            else if (state == 19)
            {
                this.SetLogoVisible(false, false);
                this.SetTextPosition(playerID, true);
            }
            else if (state == 3)
            {
                this.SetTextPosition(playerID, false);
            }
            else if (state == 32 || state == 33 || state == 35)
            {
                this.SetLogoVisible(false, false);
                this.SetBackgroundVisible(playerID, false);
                this.SetTextPosition(playerID, true);
            }
            else
            {
                this.SetLogoVisible(false, false);
                this.SetBackgroundVisible(playerID, true);
                this.SetTextPosition(playerID, false);
            }

            // start screen display "press a to start"
            if (state == 0 || state == 17)
            {
                // Single-page screens all use this pattern: one column holding one page, so the
                // page and column cursors both stay at 0.
                List<List<string>> atGrid = new List<List<string>>();
                List<string> atLine = new List<string>();
                // The newlines push the prompt down to the lower part of the column, below any
                // logo.
                string content = "\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\nPress " + this.playerKeys[playerID][3];

                atLine.Add(content);
                atGrid.Add(atLine);
                this.UpdateGridAndDisplay(playerID, atGrid, 0);
            }
            // character screen
            else if (state == 1)
            {
                // Up and down step through the character pages instead of links on this screen.
                List<List<string>> atGrid = this.CreateCharacterGrid(playerID);
                this.rowPaging[playerID] = 1;
                this.UpdateGridAndDisplay(playerID, atGrid, 0);
            }
            // waiting for other players
            else if (state == 2 || state == 5 || state == 20 || state == 26 || state == 31)
            {
                // These are the waiting states that CheckAllPlayersWaiting looks for before moving
                // everyone on.
                List<List<string>> atGrid = new List<List<string>>();
                List<string> atLine = new List<string>();
                string content = this.PlayerHeader(playerID) + "Waiting for\nother players...";

                atLine.Add(content);
                atGrid.Add(atLine);
                this.UpdateGridAndDisplay(playerID, atGrid, 0);
            }
            // inactive player
            else if (state == 3)
            {
                // An empty page has no links, so RefreshDisplay resets the link cursor to 0, 0.
                List<List<string>> atGrid = new List<List<string>>();
                List<string> atLine = new List<string>();
                string content = "";

                atLine.Add(content);
                atGrid.Add(atLine);
                this.UpdateGridAndDisplay(playerID, atGrid, 0);
            }
            // big treasure
            else if (state == 4)
            {
                // One page per offered item, with up and down switching between them.
                List<List<string>> atGrid = this.CreateTreasureGrid(playerID);
                this.rowPaging[playerID] = 1;
                this.UpdateGridAndDisplay(playerID, atGrid, 0);
            }
            // inventory
            else if (state == 6)
            {
                // One page per found item, built in CreateInventoryGrid.
                List<List<string>> atGrid = this.CreateInventoryGrid(playerID);
                this.rowPaging[playerID] = 1;
                this.UpdateGridAndDisplay(playerID, atGrid, 0);
            }
            // main menu
            else if (state == 7)
            {
                // Entering the title clears all hero names and the dungeon level, and calls bco(1)
                // and CommunicationManager.blk.fd().
                this.sideScroller.bco(1);

                for (int i = 0; i < 4; i++) this.sideScroller.heroNames[i] = "";

                this.sideScroller.dungeon_level = -1;
                CommunicationManager.blk.fd();

                List<List<string>> atGrid = new List<List<string>>();
                List<string> atLine = new List<string>();
                // Two prompts, one for keyboard and one for gamepad. The gamepad prompt uses
                // player 1's label slot 3.
                string content = "\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\nKeyboard: Press <quad material=1 size=15 x=0.4375 y=0.875 width=0.0625 height=0.0625/> \nGamepad: Press " + this.playerKeys[1][3];
                // The gamepad-config hint is added only when input.sj() returns true.
                if (this.input.sj())
                {
                    content = content + this.textColor + "\n\n\nGamepad Config?\nPress <quad material=1 size=15 x=0.25 y=0.875 width=0.0625 height=0.0625/>" + this.endColor;
                }

                // On consoles the whole text is replaced by a single prompt, which also drops the
                // config hint.
                if (this.sideScroller.systemID == 1)
                {
                    content = "\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\nPress " + this.playerKeys[1][3];
                }

                atLine.Add(content);
                atGrid.Add(atLine);
                this.UpdateGridAndDisplay(playerID, atGrid, 0);
            }
            // main menu pages
            else if (state == 8)
            {
                this.sideScroller.bco(1);

                // Every other player is moved to state 3 first, through recursive SetState calls,
                // before this player's menu pages are built.
                for (int i = 0; i < 4; i++)
                {
                    this.sideScroller.heroNames[i] = "";
                    if (i != this.acPlayer) this.ChangeState(i, 3);
                }

                this.sideScroller.dungeon_level = -1;
                CommunicationManager.blk.fd();

                // The menu pages come from v; their confirm handling is v.HandleMenuSelection in
                // ActivateState.
                List<List<string>> atGrid = this.v.GetMenuPages(playerID);
                this.UpdateGridAndDisplay(playerID, atGrid, 0);
            }
            // adventure: load or create hero
            else if (state == 9)
            {
                // In presentation mode the hero choice is skipped: the slot is set up straight
                // away and the method returns before the HUD is hidden.
                if (this.sideScroller.presentationMode)
                {
                    this.sideScroller.InitPlayerSlot(playerID);
                    return;
                }

                this.sideScroller.bco(1);
                this.sideScroller.heroNames[playerID] = "";

                // Only the main player resets the colours and the dungeon level; joining players
                // leave those shared settings alone.
                if (playerID == this.acPlayer)
                {
                    this.sideScroller.ApplyPveColors();
                    this.sideScroller.dungeon_level = -1;
                }

                // Save data is refreshed before saveFiles is read, so files written since the last
                // visit appear.
                this.sideScroller.RefreshSaveData();

                List<string> theFiles = this.sideScroller.saveFiles;
                // With no saves, the player goes straight to class selection. Back from there
                // returns to state 8, and the current link position is kept.
                if (theFiles == null || theFiles.Count <= 0)
                {
                    this.SetState(playerID, 28, 8, this.atCurrentLinks[playerID].cev, this.atCurrentLinks[playerID].cew);
                    return;
                }

                List<List<string>> atGrid = new List<List<string>>();
                List<string> atLine = new List<string>();
                string content = "- Adventure -\n\nLoad an old hero or\ncreate a new one?\n\n";
                // Link order is Load Hero 0, New Hero 1, Back 2; AdventureMenuAction depends on
                // it.
                content += "[ [[Load Hero]] ]\n[ [[New Hero]] ]\n\n[ [[Back]] ]\n";

                atLine.Add(content);
                atGrid.Add(atLine);
                this.UpdateGridAndDisplay(playerID, atGrid, 0);
            }
            // name input
            else if (state == 10)
            {
                this.sideScroller.bco(1);

                this.sideScroller.heroNames[playerID] = "";
                if (playerID == this.acPlayer) this.sideScroller.dungeon_level = -1;

                // The name slots are reset before the grid is built, because CreateNameInputGrid
                // shows their contents.
                this.ResetNameInput(playerID);

                List<List<string>> atGrid = this.CreateNameInputGrid(playerID);
                this.UpdateGridAndDisplay(playerID, atGrid, 0);
            }
            // dungeon selection
            else if (state == 11)
            {
                this.sideScroller.bco(1);

                this.sideScroller.dungeon_level = -1;

                int savedMaxDungeon = 0;
                // savedMaxDungeon receives the last reachable dungeon index. At 0 only one dungeon
                // exists, so ActivateState confirms it at once, since link 0 is that dungeon's
                // name. Otherwise MoveCursor(-1) wraps from page 0 to the last page: with 3 pages,
                // 0 - 1 + 3 gives 2, so the newest dungeon shows first. Presentation mode stays on
                // page 0.
                List<List<string>> atGrid = this.CreateDungeonGrid(playerID, ref savedMaxDungeon);
                this.rowPaging[playerID] = 1;
                this.UpdateGridAndDisplay(playerID, atGrid, 0);

                if (savedMaxDungeon <= 0) this.ActivateState(playerID, false);
                else if (!this.sideScroller.presentationMode) this.MoveCursor(playerID, -1, false);
            }
            // prepare for dungeon or next stage
            else if (state == 12 || state == 24)
            {
                this.sideScroller.bco(1);

                int statPoints = 0;
                List<List<string>> atGrid = this.CreatePrepareGrid(playerID, state, ref statPoints);
                this.UpdateGridAndDisplay(playerID, atGrid, 0);

                if (statPoints >= 1)
                {
                    this.ChangePage(playerID, 1, false);
                    this.ActivateState(playerID, false);
                    this.MoveCursor(playerID, 1, false);
                }
            }
            // blacksmith
            else if (state == 13)
            {
                this.sideScroller.bco(1);

                // One page per filled equipment slot plus an inventory-space page, browsed with up
                // and down.
                List<List<string>> atGrid = this.CreateBlacksmithGrid(playerID);
                this.rowPaging[playerID] = 1;
                this.UpdateGridAndDisplay(playerID, atGrid, 0);
            }
            // pause screen adventure
            else if (state == 14)
            {
                // Only the main player gets the pause menu; the others are set to inactive.
                if (playerID != this.acPlayer)
                {
                    this.ChangeState(playerID, 3);
                    return;
                }

                List<List<string>> atGrid = new List<List<string>>();
                List<string> atLine = new List<string>();
                // Link order is Resume 0, Restart Stage 1, Leave Dungeon 2, Quit 3, matching
                // PauseMenuAction.
                string content = "\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n- Pause -\n\n";
                content += "[ [[Resume]] ]\n[ [[Restart Stage (Prepare)]] ]\n[ [[Leave Dungeon]] ]\n";
                content += "[ [[Quit Game]] ]\n";

                atLine.Add(content);
                atGrid.Add(atLine);
                this.UpdateGridAndDisplay(playerID, atGrid, 0);
            }
            // versus mode selection
            else if (state == 15)
            {
                this.sideScroller.bco(1);
                // bcs is called whenever the versus mode screen opens.
                this.sideScroller.bcs();

                if (playerID == this.acPlayer) this.sideScroller.ResetPlayerColors();

                List<List<string>> atGrid = new List<List<string>>();
                List<string> atLine = new List<string>();
                string content = "\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n- Versus -\n\n";
                // Link order is Death Match 0, 1 vs 1 1, 2 vs 2 2, Back 3. VersusModeAction passes
                // links 0 to 2 to pvp.jk as the mode, and GoBack from team settings puts the
                // cursor back on the line equal to pvpMode.
                content += "[ [[Death Match]] ]\n[ [[1 vs 1]] ]\n[ [[2 vs 2]] ]\n\n[ [[Back]] ]\n";

                atLine.Add(content);
                atGrid.Add(atLine);
                this.UpdateGridAndDisplay(playerID, atGrid, 0);
            }
            // team settings
            else if (state == 16)
            {
                this.sideScroller.bco(1);
                this.sideScroller.bcs();

                if (playerID == this.acPlayer) this.sideScroller.ResetPlayerColors();

                // Default teams must be in place before the grid shows the member names.
                this.InitPvpTeams(playerID);

                List<List<string>> atGrid = this.CreateTeamSettingsGrid(playerID);
                // A null grid means pvpMode had none of the three known values; the player skips
                // straight to champion select.
                if (atGrid == null)
                {
                    this.ShowChampionSelect(playerID);
                    return;
                }

                this.UpdateGridAndDisplay(playerID, atGrid, 0);
            }
            // champion selection
            else if (state == 18)
            {
                this.sideScroller.bco(1);

                // One page per champion; the page index is the champion number used by
                // ChampionSelectAction.
                List<List<string>> atGrid = this.CreateChampionGrid(playerID);
                this.rowPaging[playerID] = 1;
                this.UpdateGridAndDisplay(playerID, atGrid, 0);
            }
            // options
            else if (state == 19)
            {
                this.sideScroller.bco(1);

                // ApplyOption rebuilds this grid after each change with mode 1, so the cursor
                // stays on the changed option.
                List<List<string>> atGrid = this.CreateOptionsGrid(playerID);
                this.UpdateGridAndDisplay(playerID, atGrid, 0);
            }
            // pause screen versus
            else if (state == 21)
            {
                if (playerID != this.acPlayer)
                {
                    this.ChangeState(playerID, 3);
                    return;
                }

                List<List<string>> atGrid = new List<List<string>>();
                List<string> atLine = new List<string>();
                string content = "\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n- Pause -\n\n";
                // Link order is Resume 0, Team Settings 1, Main Menu 2, Quit 3, matching
                // PvpPauseMenuAction.
                content += "[ [[Resume]] ]\n[ [[Team Settings]] ]\n[ [[Main Menu]] ]\n";
                content += "[ [[Quit Game]] ]\n";

                atLine.Add(content);
                atGrid.Add(atLine);
                this.UpdateGridAndDisplay(playerID, atGrid, 0);
            }
            // versus match over
            else if (state == 22)
            {
                List<List<string>> atGrid = new List<List<string>>();
                List<string> atLine = new List<string>();

                // lastWinner is passed to TeamName as the force index.
                int winner = this.pvp.lastWinner;

                string content = "\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n- Match Over -\n\n" + this.TeamName(winner, "\nwon the match.") + "\n\nWhat to do next?\n\n";
                // Link order is Play Again 0, Team Settings 1, Main Menu 2; MatchOverAction treats
                // any other link as Quit.
                content += "[ [[Play Again]] ]\n[ [[Team Settings]] ]\n[ [[Main Menu]] ]\n";
                content += "[ [[Quit Game]] ]\n";

                atLine.Add(content);
                atGrid.Add(atLine);
                this.UpdateGridAndDisplay(playerID, atGrid, 0);
            }
            // game over
            else if (state == 23)
            {
                if (playerID != this.acPlayer)
                {
                    this.ChangeState(playerID, 3);
                    return;
                }

                // The game-over grid is also rebuilt by CycleDifficulty to show the new
                // difficulty.
                List<List<string>> atGrid = this.CreateGameOverGrid(playerID);
                this.UpdateGridAndDisplay(playerID, atGrid, 0);
            }
            // dungeon cleared
            else if (state == 25)
            {
                // The result page ends with a single Select Dungeon link, handled by
                // DungeonClearedAction.
                List<List<string>> atGrid = this.CreateDungeonResultGrid(playerID);
                this.UpdateGridAndDisplay(playerID, atGrid, 0);
            }
            // hero files
            else if (state == 27)
            {
                this.sideScroller.bco(1);

                this.sideScroller.heroNames[playerID] = "";
                if (playerID == this.acPlayer) this.sideScroller.dungeon_level = -1;

                // Refreshed again here because this screen can be reached without passing through
                // state 9.
                this.sideScroller.RefreshSaveData();

                List<string> theFiles = this.sideScroller.saveFiles;
                if (theFiles == null || theFiles.Count <= 0)
                {
                    this.SetState(playerID, 28, 8, this.atCurrentLinks[playerID].cev, this.atCurrentLinks[playerID].cew);
                    return;
                }

                // An empty grid from the builder is treated like having no files.
                List<List<string>> atGrid = this.CreateHeroFilesGrid(playerID, theFiles);
                // With nothing to list, the player goes to class selection with state 8 as the
                // return target.
                if (atGrid.Count < 1)
                {
                    this.SetState(playerID, 28, 8, this.atCurrentLinks[playerID].cev, this.atCurrentLinks[playerID].cew);
                    return;
                }

                this.rowPaging[playerID] = 1;
                this.UpdateGridAndDisplay(playerID, atGrid, 0);
            }
            // delete hero question
            else if (state == 39)
            {
                this.sideScroller.bco(1);

                // The delete question rereads saves so the stored file index is checked against
                // current data.
                this.sideScroller.RefreshSaveData();

                List<string> theFiles = this.sideScroller.saveFiles;
                if (theFiles == null || theFiles.Count <= 0)
                {
                    // Without any saves there is nothing to delete, so the player returns to the
                    // hero files.
                    this.SetState(playerID, 27, 8, this.atCurrentLinks[playerID].cev, this.atCurrentLinks[playerID].cew);
                    return;
                }

                List<List<string>> atGrid = this.CreateDeleteHeroGrid(playerID, theFiles);
                // CreateDeleteHeroGrid returns an empty grid when storeNumbers has no valid file
                // index.
                if (atGrid.Count < 1)
                {
                    this.SetState(playerID, 27, 8, this.atCurrentLinks[playerID].cev, this.atCurrentLinks[playerID].cew);
                    return;
                }

                this.UpdateGridAndDisplay(playerID, atGrid, 0);
            }
            // new hero class selection
            else if (state == 28)
            {
                this.sideScroller.bco(1);

                this.sideScroller.heroNames[playerID] = "";
                if (playerID == this.acPlayer) this.sideScroller.dungeon_level = -1;

                // One page per class; the page index is the class number later stored for the
                // hero.
                List<List<string>> atGrid = this.CreateNewHeroGrid(playerID);
                this.rowPaging[playerID] = 1;
                this.UpdateGridAndDisplay(playerID, atGrid, 0);

                // With one class or none there is no choice to make, so the screen confirms itself
                // at once. For state 28, ActivateState hands that to v.PurchaseStoreItem.
                if (this.availableClassNames.Count <= 1) this.ActivateState(playerID, false);
            }
            else if (state == 29 || state == 30) // angel / demon reward
            {
                // State 29 builds the angel version and 30 the demon version of the same reward
                // page.
                List<List<string>> atGrid = this.CreateRewardGrid(playerID, state);
                this.UpdateGridAndDisplay(playerID, atGrid, 0);
            }
            else if (state == 32) // startup image
            {
                List<List<string>> atGrid = new List<List<string>>();
                List<string> atLine = new List<string>();
                string content = "";

                atLine.Add(content);
                atGrid.Add(atLine);
                this.UpdateGridAndDisplay(playerID, atGrid, 0);

                // The startup picture is shown once, when the last of the four players gets state
                // 32 in InitGUIText's loop.
                if (playerID == 3)
                {
                    this.ShowFullscreenImage(this.images[18]);
                }
            }
            else if (state == 33) // waiting for map loading
            {
                // bcr is called before the loading text is shown.
                this.sideScroller.bcr();

                List<List<string>> atGrid = new List<List<string>>();
                List<string> atLine = new List<string>();
                string content = "\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n" + this.inactiveColor + "Loading...\n" + this.endColor;

                atLine.Add(content);
                atGrid.Add(atLine);
                this.UpdateGridAndDisplay(playerID, atGrid, 0);
            }
            else if (state == 34) // dungeon cleared, pages shown one after another
            {
                List<List<string>> atGrid = this.CreateDungeonClearedGrid(playerID);
                this.UpdateGridAndDisplay(playerID, atGrid, 0);

                // Each entry into state 34 starts its own page cycle, which ends by switching the
                // main player to state 25.
                this.StartCoroutine(this.PageCycleRoutine());
            }
            else if (state == 35) // the credits
            {
                // Credits are shown only to the main player; others go inactive.
                if (playerID != this.acPlayer)
                {
                    this.ChangeState(playerID, 3);
                    return;
                }

                List<List<string>> atGrid = new List<List<string>>();
                List<string> atLine = new List<string>();
                string content = this.titleColor + "\n\nLegends of Pixelia" + this.endColor + "\nby Alex Marlow\nSyriVex 2014 - 2022\n\n";
                content = content + this.infoColor + "Music by\n" + this.endColor + "Jordan Reyes\n\n";
                content = content + this.infoColor + "Fonts by\n" + this.endColor + "Robin Hale\n\n";
                content = content + this.infoColor + "JSON Object Class by\n" + this.endColor + "Casey Lund, Defective Studios\n\n";
                content = content + this.infoColor + "Obfuscator Free by\n" + this.endColor + "GuardingPearSoftware\n\n";
                content = content + this.infoColor + "Special thanks to\n" + this.endColor + "Aaron Bell,         Bianca Cole,         Carl Dunn,         Dana Ellis,\nEvan Frost,         Fiona Grant,         Gavin Hart,         Hanna Irwin,\nIan Jensen,         Julia Kerr,         Kyle Lowe,         Laura Mason,\nMia Nolan,         Nora Owens,         Oscar Price,         Paula Quinn,\nQuentin Reed,         Rita Shaw,         Sam Turner,         Tina Vance,\nUma Walsh,         Victor Young,         Wes Zimmer,         Yara Adams\n\n";

                atLine.Add(content);
                atGrid.Add(atLine);
                this.UpdateGridAndDisplay(playerID, atGrid, 0);
            }
            else if (state == 36) // color selection
            {
                // Fourteen colour links in seven lines of two (links 0 to 13), then Okay & Back as
                // link 14. ColorAction uses the link number as the colour index and treats 14 or
                // above as done.
                List<List<string>> atGrid = new List<List<string>>();
                List<string> atLine = new List<string>();
                string content = "- Choose Color -\n\n";
                content += "[ [[Red]] ]               [ [[Orange]] ]\n";
                content += "[ [[Yellow]] ]           [ [[Olive]] ]\n";
                content += "[ [[Green]] ]         [ [[Amazon]] ]\n";
                content += "[ [[Pale]] ]                   [ [[Cyan]] ]\n";
                content += "[ [[Blue]] ]                     [ [[Iris]] ]\n";
                content += "[ [[Violet]] ]         [ [[Purple]] ]\n";
                content += "[ [[Pink]] ]                    [ [[Rose]] ]\n";
                content += "\n[ [[Okay & Back]] ]\n";

                atLine.Add(content);
                atGrid.Add(atLine);
                this.UpdateGridAndDisplay(playerID, atGrid, 0);
            }
            else if (state == 37) // scoundrel items
            {
                // Up and down switch between the shop's pages.
                this.sideScroller.bco(1);

                List<List<string>> atGrid = this.CreateScoundrelGrid(playerID);
                this.rowPaging[playerID] = 1;
                this.UpdateGridAndDisplay(playerID, atGrid, 0);
            }
            else if (state == 38) // gamepad config
            {
                this.sideScroller.bco(1);

                // EnterConfirmStage returns the config mode passed to the grid builder. Gamepad
                // names are refreshed only when input.sj() is true; otherwise the names from the
                // last visit are shown.
                int configMode = this.sideScroller.EnterConfirmStage();
                if (this.input.sj()) this.atGamepadNames = this.input.jNames;

                List<List<string>> atGrid = this.CreateGamepadConfigGrid(playerID, configMode, -1, -1);
                this.rowPaging[playerID] = 1;
                this.UpdateGridAndDisplay(playerID, atGrid, 0);
            }
            else // not a valid GUI state
            {
                // Codes without a screen, such as -1 from ResetState, close the GUI. The return
                // skips hiding the HUD so that CloseGUI's choice stands.
                this.CloseGUI(playerID);
                return;
            }

            // Any menu screen hides this player's ingame HUD.
            this.SetIngameVisible(playerID, false);
        }

        /// <summary>
        /// set a new GUI state without a return state
        /// </summary>
        public void ChangeState(int playerID, int state)
        {
            // Passing -1 for all three extra arguments leaves no return state and keeps the
            // previously saved link cursor.
            this.SetState(playerID, state, -1, -1, -1);
        }

        /// <summary>
        /// handle player pressing the confirm button
        /// </summary>
        public void ConfirmSelection(int playerID)
        {
            // The button sound plays on confirm; internal calls to ActivateState can pass false to
            // stay silent.
            this.ActivateState(playerID, true);
        }

        /// <summary>
        /// use the current selection depending on the player state
        /// </summary>
        public void ActivateState(int playerID, bool buttonSound)
        {
            // Read before any branch, so a state change made inside a handler cannot trigger a
            // second branch.
            int state = this.playerState[playerID];

            if (buttonSound)
            {
                // bcp(9) is called before the state's action runs.
                this.sideScroller.bcp(9);
            }

            if (state == 0)
            {
                // The player is marked active before entering the adventure menu, which other
                // screens check through player_active.
                this.sideScroller.player_active[playerID] = true;
                this.ChangeState(playerID, 9);
                return;
            }
            if (state == 1)
            {
                this.SpendStatPoint(playerID);
                return;
            }
            // Inactive players and the title screen both try to claim the main player role; this
            // has no effect once acPlayer is set.
            if (state == 3 || state == 7)
            {
                this.JoinAsMainPlayer(playerID);
                return;
            }
            if (state == 4)
            {
                this.ChooseTreasure(playerID);
                return;
            }
            if (state == 6)
            {
                this.InventoryAction(playerID);
                return;
            }
            if (state == 8)
            {
                // Main menu pages are handled by v, which knows the page layout.
                this.v.HandleMenuSelection(playerID);
                return;
            }
            if (state == 9)
            {
                this.AdventureMenuAction(playerID);
                return;
            }
            if (state == 10)
            {
                this.NameInputAction(playerID);
                return;
            }
            if (state == 11)
            {
                this.ChooseDungeon(playerID);
                return;
            }
            if (state == 12)
            {
                this.PrepareAction(playerID, false);
                return;
            }
            if (state == 13)
            {
                this.BlacksmithAction(playerID);
                return;
            }
            if (state == 14)
            {
                this.PauseMenuAction(playerID);
                return;
            }
            if (state == 15)
            {
                this.VersusModeAction(playerID);
                return;
            }
            if (state == 16)
            {
                this.TeamSettingsAction(playerID);
                return;
            }
            // Join prompt in versus: mark the player active, then open champion select.
            if (state == 17)
            {
                this.sideScroller.player_active[playerID] = true;
                this.ShowChampionSelect(playerID);
                return;
            }
            if (state == 18)
            {
                this.ChampionSelectAction(playerID);
                return;
            }
            if (state == 19)
            {
                this.ApplyOption(playerID);
                return;
            }
            if (state == 21)
            {
                this.PvpPauseMenuAction(playerID);
                return;
            }
            if (state == 22)
            {
                this.MatchOverAction(playerID);
                return;
            }
            if (state == 23)
            {
                this.GameOverAction(playerID);
                return;
            }
            if (state == 24)
            {
                this.PrepareAction(playerID, true);
                return;
            }
            if (state == 25)
            {
                this.DungeonClearedAction(playerID);
                return;
            }
            if (state == 27)
            {
                this.HeroFileAction(playerID);
                return;
            }
            // Class selection confirm is handed to v.PurchaseStoreItem.
            if (state == 28)
            {
                this.v.PurchaseStoreItem(playerID);
                return;
            }
            if (state == 29 || state == 30)
            {
                this.ChooseBlessingReward(playerID, state);
                return;
            }
            // Confirm on the credits acts like the back button.
            if (state == 35)
            {
                this.GoBack(playerID);
                return;
            }
            if (state == 36)
            {
                this.ColorAction(playerID);
                return;
            }
            if (state == 37)
            {
                this.ScoundrelAction(playerID);
                return;
            }
            if (state == 38)
            {
                this.GamepadConfigAction(playerID);
                return;
            }
            if (state == 39)
            {
                this.DeleteHeroAction(playerID);
            }
        }

        /// <summary>
        /// after pressing back button, player goes back to the previous state
        /// </summary>
        public void GoBack(int playerID)
        {
            // Read before any change. States without a branch below, such as the waiting and
            // loading states, do nothing except play the sounds.
            int state = this.playerState[playerID];

            // Both sound calls, bcp(8) and bcq(9), run before any state check.
            this.sideScroller.bcp(8);
            this.sideScroller.bcq(9);

            // An explicit return state wins over all rules below. ChangeState resets the link
            // cursor through UpdateGridAndDisplay, so the saved index and line are written
            // afterwards. RefreshDisplay then clamps them to the rebuilt links.
            if (this.returnState[playerID] >= 0)
            {
                this.ChangeState(playerID, this.returnState[playerID]);
                this.atCurrentLinks[playerID].cev = this.returnLinkIndex[playerID];
                this.atCurrentLinks[playerID].cew = this.returnLinkLine[playerID];
                this.RefreshDisplay(playerID);
                return;
            }

            // Back from the adventure menu gives up the slot: the main player returns to the menu,
            // others return to the join prompt.
            if (state == 9)
            {
                this.LeavePlayerSlot(playerID);
                return;
            }
            // State 2 is normally opened with a return state of 12 and handled above; this covers
            // entries without one.
            if (state == 2)
            {
                this.ChangeState(playerID, 12);
                return;
            }
            if (state == 5)
            {
                this.ChangeState(playerID, 4);
                return;
            }
            if (state == 6 || state == 1)
            {
                this.ChangeState(playerID, 12);
                return;
            }
            // Leaving the menu pages releases the main player role. Player 0 sees the title and
            // the others go inactive, so any player can claim the role again.
            if (state == 8)
            {
                this.sideScroller.player_active[playerID] = false;
                this.acPlayer = -1;

                for (int i = 0; i < 4; i++)
                {
                    if (i == 0) this.ChangeState(i, 7);
                    else this.ChangeState(i, 3);
                }
                return;
            }
            // Back deletes the last character; on an empty name it leaves the name input instead.
            if (state == 10)
            {
                this.RemoveNameCharacter(playerID, true);
                return;
            }
            if (state == 11)
            {
                this.ShowHeroFiles(playerID);
                return;
            }
            // The main player goes back to dungeon selection, unless no adventure dungeon is
            // recorded yet, in which case they go to the hero files. Other players go to the hero
            // files directly.
            if (state == 12)
            {
                if (playerID == this.acPlayer)
                {
                    if (this.sideScroller.GetLastAdventureDungeon(playerID) <= 0)
                    {
                        this.ShowHeroFiles(playerID);
                        return;
                    }

                    this.ChangeState(playerID, 11);
                    return;
                }

                this.ShowHeroFiles(playerID);
                return;
            }
            if (state == 13)
            {
                this.ChangeState(playerID, 12);
                return;
            }
            if (state == 37)
            {
                this.ChangeState(playerID, 12);
                return;
            }
            if (state == 36)
            {
                this.ChangeState(playerID, 12);
                return;
            }
            // For the main player, back on a pause screen resumes through bck(false). Other
            // players fall through the remaining checks without a match.
            if (state == 14 || state == 21)
            {
                if (playerID == this.acPlayer)
                {
                    this.sideScroller.bck(false);
                    return;
                }
            }
            // Reopens the menu pages with the cursor line set to the versus entry, given by
            // v.indexPVP.
            if (state == 15 && playerID == this.acPlayer)
            {
                this.ChangeState(playerID, 8);
                this.atCurrentLinks[playerID].cew = this.v.indexPVP;
                this.RefreshDisplay(playerID);
                return;
            }
            // Back from team settings returns the main player to versus mode selection and
            // releases every other player.
            if (state == 16 && playerID == this.acPlayer)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (i == this.acPlayer)
                    {
                        this.ChangeState(i, 15);

                        if (this.pvp.pvpMode >= 1 && this.pvp.pvpMode <= 2)
                        {
                            this.atCurrentLinks[playerID].cew = this.pvp.pvpMode;
                            this.RefreshDisplay(playerID);
                        }
                    }
                    else
                    {
                        // The other players leave the versus slots they joined.
                        this.sideScroller.player_active[i] = false;
                        // State 3 puts the released player back into the inactive pool.
                        this.ChangeState(i, 3);
                    }
                }
                return;
            }
            // The main player returns to team settings; another player leaves their slot and goes
            // back to the versus join prompt.
            if (state == 18)
            {
                if (playerID == this.acPlayer)
                {
                    this.ChangeState(playerID, 16);
                    return;
                }

                this.sideScroller.player_active[playerID] = false;
                this.ChangeState(playerID, 17);
                return;
            }
            if (state == 19 && playerID == this.acPlayer)
            {
                this.ChangeState(playerID, 8);
                this.atCurrentLinks[playerID].cew = this.v.indexOptions;
                this.RefreshDisplay(playerID);
                return;
            }
            // Leaving the ready wait in versus reopens champion select.
            if (state == 20)
            {
                this.ChangeState(playerID, 18);
                return;
            }
            if (state == 27)
            {
                this.ChangeState(playerID, 9);
                return;
            }
            if (state == 28)
            {
                this.ChangeState(playerID, 9);
                this.atCurrentLinks[playerID].cew = 1;
                this.RefreshDisplay(playerID);
                return;
            }
            if (state == 35 && playerID == this.acPlayer)
            {
                this.ChangeState(playerID, 8);
                this.atCurrentLinks[playerID].cew = this.v.indexCredits;
                this.RefreshDisplay(playerID);
                return;
            }
            // The gamepad config screen only ends binding mode here; no new state is set in this
            // branch.
            if (state == 38)
            {
                this.sideScroller.ExitBindingMode();
            }
        }

        /// <summary>
        /// handling of the third button: confirm name input or resume the game
        /// </summary>
        private void HandleCancel(int playerID)
        {
            // Third button: in name input it confirms the name, on pause screens the main player
            // resumes. Other states ignore it.
            int state = this.playerState[playerID];

            if (state == 10)
            {
                this.ConfirmName(playerID);
                return;
            }

            if (state == 14 || state == 21) // pause screen
            {
                if (playerID == this.acPlayer) this.sideScroller.bck(false);
            }
        }

        /// <summary>
        /// continue when all relevant players reached the given waiting state
        /// </summary>
        private void CheckAllPlayersWaiting(int state)
        {
            // Each branch first returns if any relevant player has not reached the waiting state.
            // For 2 and 20 relevant means player_active; for 5, 26 and 31 it means
            // sideScroller.bds(i). When all have arrived, a state-specific sideScroller call runs
            // and everyone moves on.
            bool[] active = this.sideScroller.player_active;

            // State 2 means ready to enter the dungeon.
            if (state == 2)
            {
                for (int i = 0; i < active.Length; i++)
                {
                    if (active[i] && this.playerState[i] != state) return;
                }

                // bbh runs only once all active players wait; then the main player sees loading
                // and the rest go inactive.
                this.sideScroller.bbh();

                for (int i = 0; i < active.Length; i++)
                {
                    if (i == this.acPlayer) this.ChangeState(i, 33);
                    else this.ChangeState(i, 3);
                }
                return;
            }

            // State 5 means treasure chosen.
            if (state == 5)
            {
                for (int i = 0; i < active.Length; i++)
                {
                    if (this.sideScroller.bds(i) && this.playerState[i] != state) return;
                }

                // Every player's treasure choice (page and link in storeNumbers) is handed over in
                // one call.
                this.sideScroller.bcw(this.storeNumbers);

                // Non-participants are set to inactive first and participants closed (-1) last.
                // SetState turns the shared parent object back on, and CloseGUI turns it off, so
                // closing last keeps the menus hidden.
                for (int i = 0; i < active.Length; i++)
                {
                    if (!this.sideScroller.bds(i)) this.ChangeState(i, 3);
                }
                for (int i = 0; i < active.Length; i++)
                {
                    if (this.sideScroller.bds(i)) this.ChangeState(i, -1);
                }
                return;
            }

            // State 20 means ready for a versus match.
            if (state == 20)
            {
                for (int i = 0; i < active.Length; i++)
                {
                    if (active[i] && this.playerState[i] != state) return;
                }

                // bbo runs once all active players wait; the same set-inactive-then-close order
                // follows.
                this.sideScroller.bbo();

                for (int i = 0; i < active.Length; i++)
                {
                    if (!active[i]) this.ChangeState(i, 3);
                }
                for (int i = 0; i < active.Length; i++)
                {
                    if (active[i]) this.ChangeState(i, -1);
                }
                return;
            }

            // State 26 means ready for the next stage.
            if (state == 26)
            {
                for (int i = 0; i < active.Length; i++)
                {
                    if (this.sideScroller.bds(i) && this.playerState[i] != state) return;
                }

                // bbi runs, then the main player sees loading and the others go inactive.
                this.sideScroller.bbi();

                for (int i = 0; i < active.Length; i++)
                {
                    if (i == this.acPlayer) this.ChangeState(i, 33);
                    else this.ChangeState(i, 3);
                }
                return;
            }

            // State 31 means the angel or demon reward is chosen.
            if (state == 31)
            {
                for (int i = 0; i < active.Length; i++)
                {
                    if (this.sideScroller.bds(i) && this.playerState[i] != state) return;
                }

                // bci runs; then non-participants go inactive before participants close, for the
                // same parent-object reason as state 5.
                this.sideScroller.bci();

                for (int i = 0; i < active.Length; i++)
                {
                    if (!this.sideScroller.bds(i)) this.ChangeState(i, 3);
                }
                for (int i = 0; i < active.Length; i++)
                {
                    if (this.sideScroller.bds(i)) this.ChangeState(i, -1);
                }
            }
        }

        // the main player returns to the menu, other players leave
        private void LeavePlayerSlot(int playerID)
        {
            // When the main player leaves, everyone is reset: the main player to the menu pages,
            // the others to inactive.
            if (playerID == this.acPlayer)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (i == this.acPlayer) this.ChangeState(i, 8);
                    else this.ChangeState(i, 3);
                }
                return;
            }

            // Any other player gives up only their own slot and returns to the join prompt.
            this.sideScroller.player_active[playerID] = false;
            this.ChangeState(playerID, 0);
        }

        // show the hero files with the current hero selected
        private void ShowHeroFiles(int playerID)
        {
            // In presentation mode there are no hero files, so the slot is left instead.
            if (this.sideScroller.presentationMode)
            {
                this.LeavePlayerSlot(playerID);
                return;
            }

            // The name is read before ChangeState, because state 27 clears heroNames for this
            // player.
            string heroName = this.sideScroller.heroNames[playerID];
            this.ChangeState(playerID, 27);

            List<string> files = this.sideScroller.saveFiles;
            if (files == null || files.Count <= 0) return;

            // IndexOf returns -1 for a name not in the list; the page then stays at the first
            // file.
            int index = files.IndexOf(heroName);
            if (index < 0 || index >= files.Count) return;

            // Hero file pages follow saveFiles order, so the file index is also the page index.
            this.ShowContent(playerID, index, 0);
        }

        // leave the name input
        private void LeaveNameInput(int playerID)
        {
            // In presentation mode the slot is left directly.
            if (this.sideScroller.presentationMode)
            {
                this.LeavePlayerSlot(playerID);
                return;
            }

            // With at most one class and no saves, neither class selection nor hero files have
            // anything to show, so the slot is left.
            if (this.availableClassNames.Count <= 1 && (this.sideScroller.saveFiles == null || this.sideScroller.saveFiles.Count <= 0))
            {
                this.LeavePlayerSlot(playerID);
            }
            else if (this.availableClassNames.Count <= 1)
            {
                // At most one class means class selection confirms itself, so the adventure menu
                // is reopened instead.
                this.ChangeState(playerID, 9);
            }
            else
            {
                this.ChangeState(playerID, 28);
            }

            // storeNumbers[0] holds the class chosen before name input; its page is reopened on
            // the screen just set.
            if (this.storeNumbers[playerID].Count <= 0) return;

            int classNo = this.storeNumbers[playerID][0];
            this.ShowContent(playerID, classNo, 0);
        }

        // equip or sell an item in the inventory
        private void InventoryAction(int playerID)
        {
            // The page index selects an entry in the parallel lists foundItems, itemSlots and
            // innerLocations built by CreateInventoryGrid.
            int link = this.GetSelectedLinkIndex(playerID);
            int page = this.atContent[playerID].cev;

            int slot = -1;
            // The range checks leave slot and inventoryIndex at -1 when the page is past the
            // lists.
            if (this.atContent[playerID].cev < this.itemSlots[playerID].Count)
            {
                slot = this.itemSlots[playerID][this.atContent[playerID].cev];
            }

            int inventoryIndex = -1;
            if (this.atContent[playerID].cev < this.innerLocations[playerID].Count)
            {
                inventoryIndex = this.innerLocations[playerID][this.atContent[playerID].cev];
            }

            obj_player player = this.sideScroller.player_heroes[playerID].GetComponent<obj_player>();
            List<List<Item>> inventory = player.inventory;

            // No usable equipment slots means there is nothing to act on.
            if (Mathf.Min(ItemFactory.SlotNames.Length, inventory.Count) <= 0)
            {
                this.GoBack(playerID);
                return;
            }

            if (page >= this.foundItems[playerID].Count)
            {
                this.ShowError(playerID, "An error occured!");
                return;
            }

            // An index of -1 marks an equipped item, whose page has only a Back link, so any
            // confirm there goes back.
            if (this.foundItems[playerID].Count <= 0 || inventoryIndex < 0)
            {
                this.GoBack(playerID);
                return;
            }

            // Link 0 is Equip and link 1 is Sell; bcl gets 0 or 2 as its last argument for them.
            if (link == 0)
            {
                this.sideScroller.bcl(playerID, slot, inventoryIndex, 0);
            }
            else if (link == 1)
            {
                this.sideScroller.bcl(playerID, slot, inventoryIndex, 2);
            }
            else
            {
                this.GoBack(playerID);
                return;
            }

            // Mode 1 keeps the page. If the list got shorter, ClampContent moves the cursor onto
            // the new last page: after selling from page 4 of 5, the cursor lands on page 3 of 4.
            List<List<string>> atGrid = this.CreateInventoryGrid(playerID);
            this.UpdateGridAndDisplay(playerID, atGrid, 1);
        }

        // spend a stat point on the character screen
        private void SpendStatPoint(int playerID)
        {
            // Stat links exist only on page 1, and only while points remain. There links 0 to 4
            // are the five stats; anything else counts as back.
            int link = this.GetSelectedLinkIndex(playerID);

            if (this.atContent[playerID].cev != 1 || link < 0 || link >= 5)
            {
                this.GoBack(playerID);
                return;
            }

            obj_player player = this.sideScroller.player_heroes[playerID].GetComponent<obj_player>();

            // vd() returns the unspent points; with none left the links are gone and confirm means
            // back.
            if (player.vd() <= 0)
            {
                this.GoBack(playerID);
                return;
            }

            // A stat at GameHelpers.DifficultyStartLevel or higher is at its cap.
            if (player.levelUpgrades[link] >= GameHelpers.DifficultyStartLevel)
            {
                this.ShowError(playerID, "Stat at maximum!");
                return;
            }

            // vg(link) returning false is shown as an error and leaves the screen unchanged.
            if (!player.vg(link))
            {
                this.ShowError(playerID, "Error...");
                return;
            }

            // Rebuilt with mode 1 so the cursor stays on the same stat link.
            List<List<string>> atGrid = this.CreateCharacterGrid(playerID);
            this.UpdateGridAndDisplay(playerID, atGrid, 1);
        }

        // the first player pressing a button becomes the main player
        private void JoinAsMainPlayer(int playerID)
        {
            // Only the first player to press while no main player exists takes the role.
            if (this.acPlayer >= 0) return;

            this.acPlayer = playerID;

            // The new main player becomes active and sees the menu pages; all other players go
            // inactive.
            for (int i = 0; i < 4; i++)
            {
                if (i == this.acPlayer)
                {
                    this.sideScroller.player_active[i] = true;
                    this.ChangeState(i, 8);
                }
                else
                {
                    this.ChangeState(i, 3);
                }
            }
        }

        // pause menu adventure
        private void PauseMenuAction(int playerID)
        {
            // Links: 0 resume, 1 restart stage, 2 leave dungeon, 3 quit. Any other value does
            // nothing.
            int link = this.GetSelectedLinkIndex(playerID);

            if (link == 0)
            {
                this.sideScroller.bck(false);
                return;
            }
            if (link == 1)
            {
                this.RestartStage(playerID);
                return;
            }
            if (link == 2)
            {
                // Leaving goes through ProcessDeaths with success false, which also routes dead
                // hardcore heroes to the hero files.
                this.ProcessDeaths(playerID, false);
                return;
            }
            if (link == 3)
            {
                this.QuitGame(playerID);
            }
        }

        // pause menu versus
        private void PvpPauseMenuAction(int playerID)
        {
            // Links: 0 resume, 1 team settings, 2 versus menu, 3 quit.
            int link = this.GetSelectedLinkIndex(playerID);

            if (link == 0)
            {
                this.sideScroller.bck(false);
                return;
            }
            if (link == 1)
            {
                this.OpenTeamSettings(playerID);
                return;
            }
            if (link == 2)
            {
                this.ReturnToVersusMenu(playerID);
                return;
            }
            if (link == 3)
            {
                this.QuitGame(playerID);
            }
        }

        // game over menu
        private void GameOverAction(int playerID)
        {
            // Links follow CreateGameOverGrid: 0 difficulty, 1 restart stage, 2 restart dungeon, 3
            // leave. Any other value quits.
            int link = this.GetSelectedLinkIndex(playerID);

            if (link == 0)
            {
                this.CycleDifficulty(playerID);
                return;
            }
            if (link == 1)
            {
                this.RestartStage(playerID);
                return;
            }
            if (link == 2)
            {
                this.RestartDungeon(playerID);
                return;
            }
            if (link == 3)
            {
                this.ProcessDeaths(playerID, false);
                return;
            }

            this.QuitGame(playerID);
        }

        // versus match over menu
        private void MatchOverAction(int playerID)
        {
            int link = this.GetSelectedLinkIndex(playerID);
            bool[] active = this.sideScroller.player_active;

            // Play Again moves every active player into the ready wait and checks once.
            // CheckAllPlayersWaiting(20) then finds all of them there and starts the match.
            if (link == 0)
            {
                for (int i = 0; i < active.Length; i++)
                {
                    if (active[i]) this.ChangeState(i, 20);
                }

                this.CheckAllPlayersWaiting(20);
                return;
            }
            if (link == 1)
            {
                this.OpenTeamSettings(playerID);
                return;
            }
            if (link == 2)
            {
                this.ReturnToVersusMenu(playerID);
                return;
            }

            this.QuitGame(playerID);
        }

        /// <summary>
        /// Only the main player can open team settings. They get the settings screen, inactive
        /// players the versus join prompt, and joined players champion select.
        /// </summary>
        private void OpenTeamSettings(int playerID)
        {
            // Other players pressing this link are ignored.
            if (playerID != this.acPlayer) return;

            // bbw is called before the states change.
            this.sideScroller.bbw();

            bool[] active = this.sideScroller.player_active;
            for (int i = 0; i < active.Length; i++)
            {
                if (i == this.acPlayer) this.ChangeState(i, 16);
                else if (!active[i]) this.ChangeState(i, 17);
                else this.ChangeState(i, 18);
            }
        }

        /// <summary>
        /// Clears the other players out of their slots first, then returns the main player to the
        /// menu pages with the cursor on the versus entry.
        /// </summary>
        private void ReturnToVersusMenu(int playerID)
        {
            if (playerID != this.acPlayer) return;

            this.sideScroller.bbw();

            for (int i = 0; i < 4; i++)
            {
                if (i != this.acPlayer) this.LeavePlayerSlot(i);
            }

            this.ChangeState(this.acPlayer, 8);
            this.atCurrentLinks[this.acPlayer].cew = this.v.indexPVP;
            this.RefreshDisplay(this.acPlayer);
        }

        /// <summary>
        /// leave the dungeon; dead hardcore heroes go to the hero files
        /// </summary>
        public void ProcessDeaths(int playerID, bool success)
        {
            // Only the main player can end the run for everyone.
            if (playerID != this.acPlayer) return;

            this.sideScroller.bbw();
            bool[] active = this.sideScroller.player_active;

            // A successful run only prints here; no state changes.
            if (success)
            {
                print("success!");
                return;
            }

            // Inactive players return to the join prompt. Dead hardcore heroes go to the hero
            // files. The main player picks a new dungeon, and other players wait in prepare.
            for (int i = 0; i < active.Length; i++)
            {
                if (!active[i])
                {
                    this.ChangeState(i, 0);
                }
                else
                {
                    obj_player player = this.sideScroller.player_heroes[i].GetComponent<obj_player>();

                    if (player.isHardcore && player.numDeaths > 0) this.ChangeState(i, 27);
                    else if (i == this.acPlayer) this.ChangeState(i, 11);
                    else this.ChangeState(i, 12);
                }
            }
        }

        /// <summary>
        /// Restarts the current dungeon, unless any active hero is a dead hardcore hero; then the
        /// run ends through ProcessDeaths.
        /// </summary>
        private void RestartDungeon(int playerID)
        {
            if (playerID != this.acPlayer) return;

            bool[] active = this.sideScroller.player_active;
            bool deadHardcore = false;

            for (int i = 0; i < active.Length; i++)
            {
                if (active[i])
                {
                    obj_player player = this.sideScroller.player_heroes[i].GetComponent<obj_player>();
                    if (player.isHardcore && player.numDeaths > 0) deadHardcore = true;
                }
            }

            if (deadHardcore)
            {
                this.ProcessDeaths(playerID, false);
                return;
            }

            // The current dungeon is set up again through bbg before every active player enters
            // the ready wait.
            this.sideScroller.bbg(this.sideScroller.atDungeon);

            for (int i = 0; i < active.Length; i++)
            {
                if (active[i]) this.ChangeState(i, 2);
            }

            // Checks once, so the dungeon starts at once if all active players are now waiting.
            this.CheckAllPlayersWaiting(2);
        }

        /// <summary>
        /// Steps the difficulty down and wraps from 0 to the last label: with four labels, 0 goes
        /// to 3.
        /// </summary>
        private void CycleDifficulty(int playerID)
        {
            if (playerID != this.acPlayer) return;

            this.sideScroller.optionsDifficulty--;
            if (this.sideScroller.optionsDifficulty < 0)
            {
                this.sideScroller.optionsDifficulty = GameHelpers.DifficultyLabels.Length - 1;
            }

            // ApplyOptions(true) runs straight away so the change takes effect before the next
            // attempt.
            this.sideScroller.ApplyOptions(true);

            List<List<string>> atGrid = this.CreateGameOverGrid(playerID);
            // Mode 0 resets the cursor to the first link, which is Change Difficulty.
            this.UpdateGridAndDisplay(playerID, atGrid, 0);
        }

        /// <summary>
        /// bbv runs before the hardcore check, so it runs even when the run then ends.
        /// </summary>
        private void RestartStage(int playerID)
        {
            if (playerID != this.acPlayer) return;

            this.sideScroller.bbv();

            bool[] active = this.sideScroller.player_active;
            bool deadHardcore = false;

            for (int i = 0; i < active.Length; i++)
            {
                if (active[i])
                {
                    obj_player player = this.sideScroller.player_heroes[i].GetComponent<obj_player>();
                    if (player.isHardcore && player.numDeaths > 0) deadHardcore = true;
                }
            }

            if (deadHardcore)
            {
                this.ProcessDeaths(playerID, false);
                return;
            }

            // Stage 0 goes back to the dungeon prepare screen (12); later stages use the
            // next-stage prepare (24).
            int nextState = 24;
            if (this.sideScroller.atDungeonStage == 0) nextState = 12;

            for (int i = 0; i < active.Length; i++)
            {
                if (active[i]) this.ChangeState(i, nextState);
            }
        }

        /// <summary>
        /// show the versus match over screen
        /// </summary>
        public void ShowMatchOver()
        {
            // The match-over screen goes to the main player; all others go inactive.
            bool[] active = this.sideScroller.player_active;

            for (int i = 0; i < active.Length; i++)
            {
                if (i == this.acPlayer) this.ChangeState(i, 22);
                else this.ChangeState(i, 3);
            }
        }

        /// <summary>
        /// show the adventure game over screen
        /// </summary>
        public void ShowGameOver()
        {
            // bbw runs before the game-over screens are set.
            this.sideScroller.bbw();

            bool[] active = this.sideScroller.player_active;
            for (int i = 0; i < active.Length; i++)
            {
                if (i == this.acPlayer) this.ChangeState(i, 23);
                else this.ChangeState(i, 3);
            }
        }

        /// <summary>
        /// Only the main player can quit. Application.Quit has no effect in the Unity editor, so
        /// the log line after it can still run there.
        /// </summary>
        public void QuitGame(int playerID)
        {
            if (playerID != this.acPlayer) return;

            Application.Quit();
            print("Goodbye!");
        }

        // load or create hero
        private void AdventureMenuAction(int playerID)
        {
            // Links follow SetState 9: 0 load hero, 1 new hero; anything else is back.
            int link = this.GetSelectedLinkIndex(playerID);

            if (link == 0)
            {
                this.ChangeState(playerID, 27);
                return;
            }
            if (link == 1)
            {
                this.ChangeState(playerID, 28);
                return;
            }

            this.GoBack(playerID);
        }

        // load or delete a hero file
        private void HeroFileAction(int playerID)
        {
            // Links: 0 is the file name (load), 1 Delete Hero, and anything else back.
            int link = this.GetSelectedLinkIndex(playerID);

            if (link == 0)
            {
                // The page index equals the file index because CreateHeroFilesGrid makes one page
                // per file in saveFiles order.
                int file = this.atContent[playerID].cev;
                if (file >= 0 && file < this.sideScroller.saveFiles.Count && file < this.sideScroller.saveData.Count)
                {
                    HeroData hero = this.sideScroller.saveData[file];

                    // Dead hardcore heroes cannot be loaded.
                    if (hero.isHardcore && hero.numDeaths > 0)
                    {
                        this.ShowError(playerID, "This hero is dead...");
                        return;
                    }

                    int classID = hero.classID;
                    // A class whose unlock level is above gameValues[0] is refused, matching the
                    // Class locked text on the page.
                    if (classID < this.classUnlockLevels.Count && this.classUnlockLevels[classID] > this.sideScroller.gameValues[0])
                    {
                        this.ShowError(playerID, "Unlock first!");
                        return;
                    }

                    this.TryLoadHero(playerID, this.sideScroller.saveFiles[file]);
                    return;
                }

                this.ShowError(playerID, "Loading failed...");
                return;
            }

            if (link == 1)
            {
                // The file index is stored so the delete screen and its background can find it.
                // The return state 27 and the current link let Back land on the same file and
                // link.
                this.storeNumbers[playerID].Clear();
                this.storeNumbers[playerID].Add(this.atContent[playerID].cev);
                this.SetState(playerID, 39, 27, this.atCurrentLinks[playerID].cev, this.atCurrentLinks[playerID].cew);
                return;
            }

            this.GoBack(playerID);
        }

        // delete hero question
        private void DeleteHeroAction(int playerID)
        {
            // Link 1 is Yes, delete it!; No, Cancel and Back all go back.
            if (this.GetSelectedLinkIndex(playerID) == 1)
            {
                if (this.storeNumbers[playerID].Count <= 0)
                {
                    this.ShowError(playerID, "An Error occurred...");
                    return;
                }

                int file = this.storeNumbers[playerID][0];
                // LoadSaveFile is called with the stored file index. A false result shows an error
                // and stays on the screen.
                if (!this.sideScroller.LoadSaveFile(playerID, file))
                {
                    this.ShowError(playerID, "An Error occurred...");
                    return;
                }

                this.ChangeState(playerID, 27);
                return;
            }

            this.GoBack(playerID);
        }

        // choose a champion for versus mode
        private void ChampionSelectAction(int playerID)
        {
            // Link 0 is the champion name. The page index is the champion number, as the pages
            // follow availableChampionNames.
            if (this.GetSelectedLinkIndex(playerID) == 0)
            {
                int champion = this.atContent[playerID].cev;
                if (champion < this.championUnlockLevels.Count && this.championUnlockLevels[champion] > this.sideScroller.gameValues[0])
                {
                    this.ShowError(playerID, "Unlock first!");
                    return;
                }

                // The player takes a versus slot with this champion, then joins the ready wait,
                // which may start the match at once.
                this.sideScroller.JoinPvpSlot(playerID, champion);
                this.ChangeState(playerID, 20);
                this.CheckAllPlayersWaiting(20);
                return;
            }

            this.GoBack(playerID);
        }

        /// <summary>
        /// apply the selected link of the options menu
        /// </summary>
        public void ApplyOption(int playerID)
        {
            // Options grid links: 0 keyboard type, 1-4 difficulty, 5-9 sound, 10-14 music, 15-19
            // brightness, 20-22 look, 23 fullscreen, 24 resolution, 25 apply, 26 back.
            int fullscreenLink = 23;
            int link = this.GetSelectedLinkIndex(playerID);

            // no resolution link in fullscreen mode
            if (this.sideScroller.optionsFullscreen && link > fullscreenLink) link++;

            // With fullscreen on, the resolution link is not drawn. Links past 23 are shifted up
            // by one to match: Apply, shown as link 24, becomes 25.
            if (link == 0)
            {
                this.sideScroller.CycleKeyboardType();
            }
            else if (link >= 1 && link <= 4)
            {
                // Each group of links sets a value equal to its offset within the group: link 7
                // sets sound volume 2.
                this.sideScroller.optionsDifficulty = link - 1;
            }
            else if (link >= 5 && link <= 9)
            {
                this.sideScroller.optionsVolSound = link - 5;
            }
            else if (link >= 10 && link <= 14)
            {
                this.sideScroller.optionsVolMusic = link - 10;
            }
            else if (link >= 15 && link <= 19)
            {
                this.sideScroller.optionsBrightness = link - 15;
            }
            else if (link >= 20 && link <= 22)
            {
                this.sideScroller.optionsIngameLook = link - 20;
            }
            else if (link == fullscreenLink)
            {
                // Toggling fullscreen adds or removes the resolution link; the rebuild below
                // clamps the cursor onto the changed link list.
                this.sideScroller.optionsFullscreen = !this.sideScroller.optionsFullscreen;
            }
            else if (link == 24)
            {
                // Steps through allowed resolutions and wraps back to 0 past the last one.
                this.sideScroller.optionsRes++;
                if (this.sideScroller.optionsRes >= this.sideScroller.optionsAllowedRes.Count)
                {
                    this.sideScroller.optionsRes = 0;
                }
            }
            else if (link == 25)
            {
                // Values chosen above are only stored; this link is where ApplyOptions(true) is
                // called.
                this.sideScroller.ApplyOptions(true);
            }
            else
            {
                this.GoBack(playerID);
                return;
            }

            // Mode 1 keeps the cursor on the same option after the change.
            List<List<string>> atGrid = this.CreateOptionsGrid(playerID);
            this.UpdateGridAndDisplay(playerID, atGrid, 1);
        }

        /// <summary>
        /// Refuses a hero whose name is already in use by another player slot; otherwise creates
        /// it.
        /// </summary>
        private void TryLoadHero(int playerID, string heroName)
        {
            bool used = false;
            string message = "Hero already used!";

            for (int i = 0; i < this.sideScroller.heroNames.Length; i++)
            {
                if (heroName == this.sideScroller.heroNames[i])
                {
                    used = true;
                    break;
                }
            }

            if (used)
            {
                this.ShowError(playerID, message);
                return;
            }

            this.CreateHero(playerID, heroName);
        }

        /// <summary>
        /// Clears the typed name and sets the hero name directly.
        /// </summary>
        public void ResetPlayerNameTo(int playerID, string name)
        {
            this.ResetNameInput(playerID);
            this.sideScroller.heroNames[playerID] = name;
        }

        /// <summary>
        /// Makes exactly maxNameLength empty slots; AddNameCharacter and RemoveNameCharacter rely
        /// on this fixed count.
        /// </summary>
        private void ResetNameInput(int playerID)
        {
            this.nameInput[playerID].Clear();

            for (int i = 0; i < this.maxNameLength; i++)
            {
                this.nameInput[playerID].Add("");
            }
        }

        /// <summary>
        /// Joins the filled slots; empty slots add nothing, so a name of three letters gives a
        /// string of length 3.
        /// </summary>
        private string GetEnteredName(int playerID)
        {
            string name = "";

            for (int i = 0; i < this.nameInput[playerID].Count; i++)
            {
                name += this.nameInput[playerID][i];
            }

            return name;
        }

        /// <summary>
        /// Empty slots show as a dimmed "-", so the player sees how many characters remain.
        /// </summary>
        private string GetNameDisplay(int playerID)
        {
            string name = "";

            for (int i = 0; i < this.nameInput[playerID].Count; i++)
            {
                name += this.nameInput[playerID][i].Length > 0 ? this.nameInput[playerID][i] : this.textColor + "-" + this.endColor;
            }

            return name;
        }

        /// <summary>
        /// Writes into the slot after the last filled one. With "abc" in slots 0 to 2 the new
        /// character goes to slot 3. With all 8 slots filled the position becomes 8 and is clamped
        /// to 7, so the last character is replaced.
        /// </summary>
        private void AddNameCharacter(int playerID, int character)
        {
            int position = 0;

            for (int i = 0; i < this.nameInput[playerID].Count; i++)
            {
                if (this.nameInput[playerID][i].Length > 0) position = i + 1;
            }

            if (position >= this.nameInput[playerID].Count) position = this.nameInput[playerID].Count - 1;

            // The link number chooses the character from SaveStorage.FileNameChars, so that array
            // must follow the on-screen keyboard's reading order.
            this.nameInput[playerID][position] = SaveStorage.FileNameChars[character];

            List<List<string>> atGrid = this.CreateNameInputGrid(playerID);
            // Rebuilt with mode 1 so the cursor stays on the same key.
            this.UpdateGridAndDisplay(playerID, atGrid, 1);
        }

        private void RemoveNameCharacter(int playerID, bool leaveIfEmpty)
        {
            // With nothing typed, back leaves the screen when leaveIfEmpty is set; the Del link
            // passes false and does nothing.
            if (this.GetEnteredName(playerID).Length <= 0)
            {
                if (leaveIfEmpty) this.LeaveNameInput(playerID);
                return;
            }

            int position = 0;

            // Searches from the end for the last filled slot and clears it.
            for (int i = this.nameInput[playerID].Count - 1; i >= 0; i--)
            {
                if (this.nameInput[playerID][i].Length > 0)
                {
                    position = i;
                    break;
                }
            }

            this.nameInput[playerID][position] = "";

            List<List<string>> atGrid = this.CreateNameInputGrid(playerID);
            this.UpdateGridAndDisplay(playerID, atGrid, 1);
        }

        private void ConfirmName(int playerID)
        {
            List<string> files = this.sideScroller.saveFiles;
            string name = this.GetEnteredName(playerID);

            // An empty name is refused.
            if (name.Length <= 0)
            {
                this.ShowError(playerID, "Name too short!");
                return;
            }

            bool used = false;
            string message = "Name already used!";

            // A name that matches an existing save file name is refused.
            for (int i = 0; i < files.Count; i++)
            {
                if (name == files[i])
                {
                    used = true;
                    break;
                }
            }

            if (used)
            {
                this.ShowError(playerID, message);
                return;
            }

            // A name used by another player this session is also refused, even without a save
            // file.
            for (int i = 0; i < this.sideScroller.heroNames.Length; i++)
            {
                if (name == this.sideScroller.heroNames[i])
                {
                    used = true;
                    break;
                }
            }

            if (used)
            {
                this.ShowError(playerID, message);
                return;
            }

            this.CreateHero(playerID, name);
        }

        /// <summary>
        /// spawn the hero; a single new player starts the tutorial dungeon directly
        /// </summary>
        public void CreateHero(int playerID, string heroName)
        {
            // The name is set before SpawnPlayer; storeNumbers passes the chosen class and
            // hardcore flag.
            this.sideScroller.heroNames[playerID] = heroName;
            this.sideScroller.SpawnPlayer(this.storeNumbers[playerID], playerID);

            // A lone new player with RefreshTutorialState true, outside presentation mode, goes
            // straight into dungeon 0: bbg(0), then bbh, then the loading screen.
            if (this.sideScroller.CountActivePlayers() <= 1 && this.sideScroller.RefreshTutorialState() && !this.sideScroller.presentationMode)
            {
                this.sideScroller.bbg(0);
                this.sideScroller.bbh();

                for (int i = 0; i < this.sideScroller.player_active.Length; i++)
                {
                    if (i == this.acPlayer) this.ChangeState(i, 33);
                    else this.ChangeState(i, 3);
                }
                return;
            }

            // Otherwise the main player picks a dungeon and the others wait in prepare.
            if (playerID == this.acPlayer)
            {
                this.ChangeState(playerID, 11);
                return;
            }

            this.ChangeState(playerID, 12);
        }

        private void NameInputAction(int playerID)
        {
            // Links in CreateNameInputGrid: keys 0 to 37 (10, 10, 9 and 9 per row), Del 38, Okay
            // 39, Change Mode 40, and Back 41 handled by the last else.
            int link = this.GetSelectedLinkIndex(playerID);

            if (link >= 0 && link <= 37)
            {
                this.AddNameCharacter(playerID, link);
                return;
            }

            if (link == 38)
            {
                this.RemoveNameCharacter(playerID, false);
                return;
            }

            if (link == 39)
            {
                this.ConfirmName(playerID);
                return;
            }

            if (link == 40)
            {
                // toggle hardcore mode
                if (this.storeNumbers[playerID].Count > 1)
                {
                    // Switches storeNumbers[1] between 1 (hardcore) and 0. It requires that two
                    // entries were stored before name input.
                    if (this.storeNumbers[playerID][1] != 1) this.storeNumbers[playerID][1] = 1;
                    else this.storeNumbers[playerID][1] = 0;

                    List<List<string>> atGrid = this.CreateNameInputGrid(playerID);
                    this.UpdateGridAndDisplay(playerID, atGrid, 1);
                }
            }
            else
            {
                this.LeaveNameInput(playerID);
            }
        }

        /// <summary>
        /// Stores the page (which item: 0, 1, or 2 for gold) and the link (equip or to inventory).
        /// The player then waits until all participants have chosen.
        /// </summary>
        private void ChooseTreasure(int playerID)
        {
            int link = this.GetSelectedLinkIndex(playerID);
            int page = this.atContent[playerID].cev;

            this.storeNumbers[playerID].Clear();
            this.storeNumbers[playerID].Add(page);
            this.storeNumbers[playerID].Add(link);

            this.ChangeState(playerID, 5);
            this.CheckAllPlayersWaiting(5);
        }

        /// <summary>
        /// Link 0 passes true to player.ws and any other link false; the second argument says angel
        /// (29) or demon (30).
        /// </summary>
        private void ChooseBlessingReward(int playerID, int state)
        {
            int link = this.GetSelectedLinkIndex(playerID);
            bool angel = state == 29;
            obj_player player = this.sideScroller.player_heroes[playerID].GetComponent<obj_player>();

            if (link == 0) player.ws(true, angel);
            else player.ws(false, angel);

            // The reward choice is followed by the wait state 31 and a check.
            this.ChangeState(playerID, 31);
            this.CheckAllPlayersWaiting(31);
        }

        /// <summary>
        /// Link 0 is the dungeon name on the page; any other link goes back.
        /// </summary>
        private void ChooseDungeon(int playerID)
        {
            if (this.GetSelectedLinkIndex(playerID) == 0)
            {
                int dungeon = this.atContent[playerID].cev;
                // The page index is the dungeon index. A dungeon without a name (bxo empty) is the
                // cleared-game page, which calls v.ResetAllSlots instead.
                if (dungeon >= 0 && dungeon < this.v.dungeons.Length && this.v.dungeons[dungeon].bxo.Length >= 1)
                {
                    this.sideScroller.bbg(dungeon);
                    this.ChangeState(playerID, 12);
                    return;
                }

                this.v.ResetAllSlots();
                return;
            }

            this.GoBack(playerID);
        }

        // prepare screen before dungeon or next stage
        private void PrepareAction(int playerID, bool nextStage)
        {
            // Displayed links are Start, Character, then Inventory and Blacksmith if vc() is true,
            // Scoundrel once unlocked, Change Color, and Back outside state 24. The shifts below
            // map them to fixed numbers 0 to 6.
            int link = this.GetSelectedLinkIndex(playerID);
            int backState = nextStage ? 24 : 12;
            obj_player player = this.sideScroller.player_heroes[playerID].GetComponent<obj_player>();
            bool hasItemMenus = player.vc();
            bool hasScoundrel = player.lastAdventureDungeon >= this.scoundrelUnlockDungeon;

            // shift links that are not displayed
            if (!hasItemMenus && link >= 2) link += 2;
            // Scoundrel appears once lastAdventureDungeon reaches scoundrelUnlockDungeon; without
            // it, links from 4 up shift by one.
            if (!hasScoundrel && link >= 4) link++;

            // Sub-screens are opened with this prepare state as their return state and the current
            // link saved, so Back returns to the same link.
            if (link == 1)
            {
                this.SetState(playerID, 1, backState, this.atCurrentLinks[playerID].cev, this.atCurrentLinks[playerID].cew);
                return;
            }
            if (link == 2)
            {
                this.SetState(playerID, 6, backState, this.atCurrentLinks[playerID].cev, this.atCurrentLinks[playerID].cew);
                return;
            }
            if (link == 3)
            {
                this.SetState(playerID, 13, backState, this.atCurrentLinks[playerID].cev, this.atCurrentLinks[playerID].cew);
                return;
            }
            if (link == 4)
            {
                this.SetState(playerID, 37, backState, this.atCurrentLinks[playerID].cev, this.atCurrentLinks[playerID].cew);
                return;
            }
            if (link == 5)
            {
                this.SetState(playerID, 36, backState, this.atCurrentLinks[playerID].cev, this.atCurrentLinks[playerID].cew);
                return;
            }

            // State 24 has no Back link, so any link left here is Start: join the next-stage wait.
            if (nextStage)
            {
                this.SetState(playerID, 26, backState, this.atCurrentLinks[playerID].cev, this.atCurrentLinks[playerID].cew);
                this.CheckAllPlayersWaiting(26);
                return;
            }

            // In state 12, link 0 is Start; link 6 falls through to back.
            if (link == 0)
            {
                this.SetState(playerID, 2, backState, this.atCurrentLinks[playerID].cev, this.atCurrentLinks[playerID].cew);
                this.CheckAllPlayersWaiting(2);
                return;
            }

            this.GoBack(playerID);
        }

        private void ColorAction(int playerID)
        {
            // Links 0 to 13 are colours; 14 is Okay & Back, which saves the colours before
            // leaving.
            int link = this.GetSelectedLinkIndex(playerID);

            if (link >= 14)
            {
                this.sideScroller.SavePlayerColors();
                this.GoBack(playerID);
                return;
            }

            // The screen is not rebuilt, because the grid does not change.
            this.sideScroller.SetPlayerColorPve(playerID, link);
        }

        private void DungeonClearedAction(int playerID)
        {
            // Only the main player moves on. The main player chooses a dungeon, active players
            // prepare, and inactive players return to the join prompt.
            if (playerID != this.acPlayer) return;

            for (int i = 0; i < 4; i++)
            {
                if (i == this.acPlayer) this.ChangeState(i, 11);
                else if (this.sideScroller.player_active[i]) this.ChangeState(i, 12);
                else this.ChangeState(i, 0);
            }
        }

        // forge an item or buy inventory space
        private void BlacksmithAction(int playerID)
        {
            // Item pages have Buy at link 0 and Back at link 1. Pages without a Buy link have Back
            // at link 0 and are caught by the checks further down.
            int link = this.GetSelectedLinkIndex(playerID);
            int page = this.atContent[playerID].cev;

            if (link == 1)
            {
                this.GoBack(playerID);
                return;
            }

            obj_player player = this.sideScroller.player_heroes[playerID].GetComponent<obj_player>();
            Item[] equipment = player.eq_items;
            bool bought = false;

            // empty slots are not displayed
            int slot = page;
            for (int i = 0; i < equipment.Length; i++)
            {
                if (i <= slot)
                {
                    if (equipment[i] == null || equipment[i].type < 0) slot++;
                }
            }

            // A page past the last slot is the inventory page. At maximum size it has only Back,
            // so confirm goes back; otherwise vl() buys more space.
            if (slot < 0 || slot >= equipment.Length)
            {
                if (player.invSlots >= ItemFactory.MaxStackSize)
                {
                    this.GoBack(playerID);
                    return;
                }

                bought = player.vl();
            }
            else
            {
                // Defensive check; filled slots are the only ones given pages.
                if (equipment[slot] == null || equipment[slot].type < 0)
                {
                    this.GoBack(playerID);
                    return;
                }

                // An item worn out to zero durability has only a Back link on its page.
                if (equipment[slot].durability <= 0)
                {
                    this.GoBack(playerID);
                    return;
                }

                // vm(slot) returns whether the upgrade was paid for.
                bought = player.vm(slot);
            }

            // Successful purchases rebuild with mode 1 to stay on the same page; a failed one
            // shows the gold message.
            if (bought)
            {
                List<List<string>> atGrid = this.CreateBlacksmithGrid(playerID);
                this.UpdateGridAndDisplay(playerID, atGrid, 1);
                return;
            }

            this.ShowError(playerID, "Not enough gold!");
        }

        // buy scoundrel items
        private void ScoundrelAction(int playerID)
        {
            // Layout per page: ring, compass and halo have Buy 0 and Back 1, or only Back once
            // bought or maxed. An unbought die has Buy 0 and Back 1. A bought die has "-" at 0,
            // one link per stat, then Back. Potions have Keep 0, seven blessings, Back 8. Respec
            // has Keep 0, Buy 1, Back 2.
            int link = this.GetSelectedLinkIndex(playerID);
            int page = this.atContent[playerID].cev;
            obj_player player = this.sideScroller.player_heroes[playerID].GetComponent<obj_player>();
            int angelBlessings = this.Sum(player.blessingAngel);
            int devilBlessings = this.Sum(player.blessingDevil);
            bool goBack = false;

            if (page == 0)
            {
                if (link == 1 || player.tricksterBonus[0] == 4) goBack = true;
            }
            if (page == 1)
            {
                if (link == 1 || player.tricksterBonus[1] >= 1) goBack = true;
            }
            if (page == 2)
            {
                if (link == 1 || player.tricksterBonus[2] >= 1) goBack = true;
            }
            if (page == 3)
            {
                // Bought dice have Back after their stats: link 4 for the three stats of the
                // rigged die.
                if (player.tricksterBonus[3] == 0 && link == 1 || player.tricksterBonus[3] >= 1 && link == 4) goBack = true;
            }
            if (page == 4)
            {
                // The other two dice have four stats each, so their Back is link 5.
                if (player.tricksterBonus[4] == 0 && link == 1 || player.tricksterBonus[4] >= 1 && link == 5) goBack = true;
            }
            if (page == 5)
            {
                if (player.tricksterBonus[5] == 0 && link == 1 || player.tricksterBonus[5] >= 1 && link == 5) goBack = true;
            }
            if (page == 6)
            {
                // Without blessings the potion page has only Back, so any confirm goes back.
                if (angelBlessings <= 0 || link == 8) goBack = true;
            }
            if (page == 7)
            {
                if (devilBlessings <= 0 || link == 8) goBack = true;
            }
            if (page == 8 && link == 2)
            {
                goBack = true;
            }

            if (goBack)
            {
                this.GoBack(playerID);
                return;
            }

            bool bought = false;

            // A ring level of 0 to 3 is used as the item id, buying the next ring: level 1 buys id
            // 1.
            if (page == 0 && player.tricksterBonus[0] >= 0 && player.tricksterBonus[0] <= 3)
            {
                bought = player.vn(player.tricksterBonus[0], -1);
            }
            else if (page >= 1 && page <= 2)
            {
                // Compass and halo are ids 4 and 5, which is page + 3.
                bought = player.vn(page + 3, -1);
            }
            else if (page == 3 && player.tricksterBonus[3] == 0)
            {
                // Unbought dice are ids 6 to 8. Each first purchase unlocks one secret
                // achievement.
                bought = player.vn(6, -1);
                if (bought) this.sideScroller.UnlockSecretAchievement(0);
            }
            else if (page == 4 && player.tricksterBonus[4] == 0)
            {
                bought = player.vn(7, -1);
                if (bought) this.sideScroller.UnlockSecretAchievement(1);
            }
            else if (page == 5 && player.tricksterBonus[5] == 0)
            {
                bought = player.vn(8, -1);
                if (bought) this.sideScroller.UnlockSecretAchievement(2);
            }
            else if (page >= 6 && page <= 7)
            {
                // keep blessings
                if (link == 0) return;

                int blessing = link - 1;
                if (page == 6 && player.blessingAngel[blessing] <= 0 || page == 7 && player.blessingDevil[blessing] <= 0)
                {
                    this.ShowError(playerID, "This blessing is zero.");
                    return;
                }

                bought = player.vn(page + 3, blessing);
            }
            else if (page == 8)
            {
                // keep stats
                if (link == 0) return;

                // Respec is allowed only while vd() is below vf(); otherwise the error is shown.
                if (!(player.vd() < player.vf()))
                {
                    this.ShowError(playerID, "Stats already reset.");
                    return;
                }

                bought = player.vn(11, -1);
            }
            else if (page >= 3 && page <= 5)
            {
                // change the stat choice of a purchased dice
                if (player.tricksterBonus[page] > 0) player.tricksterBonus[page] = link + 1;

                // AssignHeroToSlot is called after the stat choice changes. The change is free, so
                // bought is set to true.
                this.sideScroller.AssignHeroToSlot(player.PLAYER_number);
                bought = true;
            }

            // Rebuilt with mode 1 to keep the page and cursor.
            if (bought)
            {
                List<List<string>> atGrid = this.CreateScoundrelGrid(playerID);
                this.UpdateGridAndDisplay(playerID, atGrid, 1);
                return;
            }

            this.ShowError(playerID, "Not enough gold!");
        }

        private void GamepadConfigAction(int playerID)
        {
            // The page index is the gamepad number; link 0 is Set all keys and link 1 Back.
            int link = this.GetSelectedLinkIndex(playerID);
            int pad = this.atContent[playerID].cev;

            int gamepadCount = this.atGamepadNames.Length;
            // At most four gamepads are listed, matching CreateGamepadConfigGrid.
            if (gamepadCount > 4) gamepadCount = 4;

            if (gamepadCount <= 0 || link == 1)
            {
                this.GoBack(playerID);
                return;
            }

            // Starts binding for the gamepad on the current page; progress comes back through
            // RefreshGamepadConfig.
            this.sideScroller.BeginBindingForSlot(pad);
        }

        /// <summary>
        /// update the gamepad config display of the first player
        /// </summary>
        public void RefreshGamepadConfig(int configMode, int padIndex, int step)
        {
            // Only player 0 on the config screen receives updates; otherwise the call is ignored.
            if (this.playerState[0] != 38) return;

            List<List<string>> atGrid = this.CreateGamepadConfigGrid(0, configMode, padIndex, step);
            this.UpdateGridAndDisplay(0, atGrid, 1);
        }

        private void ShowGamepadImage(int step)
        {
            // Steps 0 to 21 match the 22 buttons of AppendGamepadSteps and pick images 37 to 58;
            // any other step shows image 36.
            int imageNo = 36;
            if (step >= 0 && step <= 21) imageNo = 37 + step;

            this.objGamepadConfig.GetComponent<SpriteRenderer>().sprite = this.images[imageNo];
        }

        /// <summary>
        /// Only the main player chooses the mode. Links 0 to 2 are passed to pvp.jk as the mode;
        /// the main player gets team settings and all others the join prompt.
        /// </summary>
        private void VersusModeAction(int playerID)
        {
            if (playerID != this.acPlayer) return;

            int link = this.GetSelectedLinkIndex(playerID);
            if (link == 3)
            {
                this.GoBack(playerID);
                return;
            }

            this.pvp.jk(link, 0);

            for (int i = 0; i < this.sideScroller.player_active.Length; i++)
            {
                if (i == this.acPlayer) this.ChangeState(i, 16);
                else this.ChangeState(i, 17);
            }
        }

        /// <summary>
        /// Champion select opens through a state change; no other setup happens here.
        /// </summary>
        private void ShowChampionSelect(int playerID)
        {
            this.ChangeState(playerID, 18);
        }

        /// <summary>
        /// Expects three entries in newItemSelection: indices 0 and 1 are items and 2 is the gold
        /// offer, whose quality is shown as the gold amount.
        /// </summary>
        private List<List<string>> CreateTreasureGrid(int playerID)
        {
            List<List<string>> atGrid = new List<List<string>>();
            List<string> atLine = new List<string>();
            obj_player player = this.sideScroller.player_heroes[playerID].GetComponent<obj_player>();
            List<Item> items = this.sideScroller.newItemSelection[playerID];

            // With a full inventory (va() at or below 0) only the gold option is offered; an empty
            // selection shows a fallback page.
            if (items.Count <= 0 || player.va() <= 0)
            {
                string content = this.PlayerHeader(playerID);

                if (player.va() <= 0)
                {
                    content = content + "- Inventory full -\nWant some gold?\n\n\n\n\n\n\nGold: " + this.valueColor + "+" + items[2].quality + this.endColor + "\n\n";
                }
                else
                {
                    content = content + "Something went wrong.\nWant some gold?\n\nGold: " + this.valueColor + "+1" + this.endColor + "\n\n";
                }

                content += "[ [[okay...]] ]";
                atLine.Add(content);
                atGrid.Add(atLine);
                return atGrid;
            }

            for (int i = 0; i < items.Count; i++)
            {
                string content = this.PlayerHeader(playerID) + "- Big Treasure -\nChoose " + this.valueColor + "1 of 3" + this.endColor + " items:\n\n\n\n\n\n\n";

                // Page 2 has a single Gold! link at 0. Item pages have Equip now at 0 and To
                // inventory at 1, which ChooseTreasure stores.
                if (i == 2)
                {
                    content = content + "<-    " + this.valueColor + "Gold" + this.endColor + "    ->\n\nGold: " + this.valueColor + "+" + items[2].quality + this.endColor + "\n\n";
                    content += "[ [[Gold!]] ]";
                }
                else
                {
                    content = content + "<-    " + this.ItemNameText(items[i], false) + "    ->\n" + this.ItemStatsText(items[i], playerID, true);
                    content = content + "\n" + this.titleColor + "Compare:" + this.endColor + "\n";
                    content += this.CompareText(playerID, items[i]);
                    content += "\n[ [[Equip now]] ]\n[ [[To inventory]] ]";
                }

                atLine.Add(content);
            }

            atGrid.Add(atLine);
            return atGrid;
        }

        /// <summary>
        /// Epic items use epicColor; showQuality appends GetRealQuality in brackets.
        /// </summary>
        private string ItemNameText(Item item, bool showQuality)
        {
            string quality = "";
            string color = this.valueColor;

            if (showQuality)
            {
                quality = " (" + item.GetRealQuality() + ")";
            }

            if (item.isEpic)
            {
                color = this.epicColor;
            }

            return color + item.name + quality + this.endColor;
        }

        /// <summary>
        /// Builds one page per item and fills the parallel lists InventoryAction and
        /// UpdateBackgroundImage read. Each page index matches its list index.
        /// </summary>
        private List<List<string>> CreateInventoryGrid(int playerID)
        {
            List<List<string>> atGrid = new List<List<string>>();
            List<string> atLine = new List<string>();
            obj_player player = this.sideScroller.player_heroes[playerID].GetComponent<obj_player>();
            Item[] equipment = player.eq_items;
            List<List<Item>> inventory = player.inventory;
            int slotCount = Mathf.Min(ItemFactory.SlotNames.Length, inventory.Count);

            if (slotCount <= 0)
            {
                string content = "[Error]";
                atLine.Add(content);
                atGrid.Add(atLine);
                return atGrid;
            }

            // The lists are cleared first so pages and list entries stay in step after equip or
            // sell.
            this.foundItems[playerID].Clear();
            this.itemSlots[playerID].Clear();
            this.innerLocations[playerID].Clear();

            // For each slot the equipped item comes first (location -1), then the bag items with
            // their index. A slot with one equipped item and two bagged gives locations -1, 0, 1.
            for (int slot = 0; slot < slotCount; slot++)
            {
                if (equipment[slot] != null && equipment[slot].type >= 0)
                {
                    this.foundItems[playerID].Add(equipment[slot]);
                    this.itemSlots[playerID].Add(slot);
                    this.innerLocations[playerID].Add(-1);
                }

                if (inventory[slot].Count > 0)
                {
                    for (int i = 0; i < inventory[slot].Count; i++)
                    {
                        this.foundItems[playerID].Add(inventory[slot][i]);
                        this.itemSlots[playerID].Add(slot);
                        this.innerLocations[playerID].Add(i);
                    }
                }
            }

            // With no items a single page shows only Back.
            if (this.foundItems[playerID].Count <= 0)
            {
                string content = this.PlayerHeader(playerID) + this.GoldText(playerID) + "\n" + this.InventoryFillText(playerID) + "\n\n\n\n\n\n\n";
                content = content + this.inactiveColor + "(Empty)" + this.endColor + "\n";
                content += "\n[ [[Back]] ]\n";
                atLine.Add(content);
            }
            else
            {
                for (int i = 0; i < this.foundItems[playerID].Count; i++)
                {
                    string content = this.PlayerHeader(playerID) + this.GoldText(playerID) + "\n" + this.InventoryFillText(playerID) + "\n\n\n\n\n\n\n";

                    // A single item shows its count without the arrows that tell the player to
                    // page.
                    if (this.foundItems[playerID].Count == 1)
                    {
                        content = content + this.valueColor + (i + 1) + "/" + this.foundItems[playerID].Count + this.endColor + "\n";
                    }
                    else
                    {
                        content = content + "<-    " + this.valueColor + (i + 1) + "/" + this.foundItems[playerID].Count + this.endColor + "    ->\n";
                    }

                    content = content + this.ItemNameText(this.foundItems[playerID][i], true) + "\n";
                    content += this.ItemStatsText(this.foundItems[playerID][i], playerID, false);

                    // Equipped items get no Equip or Sell links, so their page's only link is Back
                    // at 0.
                    if (this.innerLocations[playerID][i] < 0)
                    {
                        content = content + "\n" + this.titleColor + "(Equipped)" + this.endColor + "\n";
                    }
                    else
                    {
                        content = content + "\n" + this.titleColor + "Compare:" + this.endColor + "\n";
                        content += this.CompareText(playerID, this.foundItems[playerID][i]);
                        // The sell price comes from ItemFactory.GetSecondaryStat with quality and
                        // epic flag.
                        content = content + "\n[ [[Equip Item]] ]\n[ [[Sell for " + this.valueColor + ItemFactory.GetSecondaryStat(this.foundItems[playerID][i].quality, this.foundItems[playerID][i].isEpic) + this.endColor + "]] ]\n";
                    }

                    content += "\n[ [[Back]] ]\n";
                    atLine.Add(content);
                }
            }

            atGrid.Add(atLine);
            return atGrid;
        }

        /// <summary>
        /// One page per filled equipment slot, then the inventory-space page as the extra last
        /// entry.
        /// </summary>
        private List<List<string>> CreateBlacksmithGrid(int playerID)
        {
            List<List<string>> atGrid = new List<List<string>>();
            List<string> atLine = new List<string>();
            obj_player player = this.sideScroller.player_heroes[playerID].GetComponent<obj_player>();
            Item[] equipment = player.eq_items;

            for (int i = 0; i < equipment.Length + 1; i++)
            {
                string content = this.PlayerHeader(playerID) + "- Blacksmith -\n" + this.GoldText(playerID) + "\n\n\n\n\n\n\nUpgrade:\n";

                if (i < equipment.Length)
                {
                    // empty slots are skipped
                    if (equipment[i] == null || equipment[i].type < 0) continue;

                    content = content + "<-    " + this.valueColor + ItemFactory.SlotNames[i] + this.endColor + "    ->\n\n";

                    // Worn-out items get no Buy link.
                    if (equipment[i].durability <= 0)
                    {
                        content = content + this.ItemNameText(equipment[i], true) + "\n";
                        content += this.ItemStatsText(equipment[i], playerID, false);
                        content += "\nThe item's durability \nis too low. I can't \nforge it anymore.\n\n";
                    }
                    else
                    {
                        content = content + this.ItemNameText(equipment[i], true) + "\n";
                        content += this.ItemStatsText(equipment[i], playerID, false);
                        content = content + "\nDo you want to \nforge this item?\n\nCosts: " + this.valueColor + ItemFactory.GetItemValue(equipment[i]) + " gold" + this.endColor + "\n[ [[Buy]] ]\n";
                    }
                }
                else
                {
                    content = content + "<-    " + this.valueColor + "Inventory" + this.endColor + "    ->\n\n" + this.InventoryFillText(playerID) + "\n\n";

                    // At maximum inventory size no Buy link is offered.
                    if (player.invSlots >= ItemFactory.MaxStackSize)
                    {
                        content += "Wow! \nYour inventory is \nat maximum size. \nWhy would you need \nthat much space?\n\n";
                    }
                    else
                    {
                        content = content + "Do you need more \ninventory space?\n\nCosts: " + this.valueColor + player.vk() + " gold" + this.endColor + "\n[ [[Buy]] ]\n\n";
                    }
                }

                content += "[ [[Back]] ]\n";
                atLine.Add(content);
            }

            atGrid.Add(atLine);
            return atGrid;
        }

        /// <summary>
        /// Builds the nine shop pages. Their link layout must match the back and purchase rules in
        /// ScoundrelAction.
        /// </summary>
        private List<List<string>> CreateScoundrelGrid(int playerID)
        {
            List<List<string>> atGrid = new List<List<string>>();
            List<string> atLine = new List<string>();
            obj_player player = this.sideScroller.player_heroes[playerID].GetComponent<obj_player>();

            // Dice stat labels include the player's key labels. The array lengths (3, 4, 4) set
            // where each die page's Back link falls.
            string[] statsRigged = new string[] { this.playerKeys[playerID][0] + " Dmg & CDR", "Movement Speed", "Heal per Room" };
            string[] statsCasino = new string[] { this.playerKeys[playerID][2] + " Dmg & CDR", "Attack Speed", "HP", "critical chance" };
            string[] statsDevil = new string[] { this.playerKeys[playerID][1] + " Dmg & CDR", "All Damage", "Defense", "guard chance" };

            for (int page = 0; page < this.scoundrelItemCount; page++)
            {
                string content = this.PlayerHeader(playerID) + "- Scoundrel -\n" + this.GoldText(playerID) + "\n\n\n\n\n\n\n";

                if (page == 0) // ring
                {
                    // Ring levels 0 and 1 both show name 0; levels 2 to 4 show name level - 1.
                    // Level 4 shows the fourth ring at the maximum.
                    int ring = 0;
                    if (player.tricksterBonus[0] >= 2 && player.tricksterBonus[0] <= 4)
                    {
                        ring = player.tricksterBonus[0] - 1;
                    }

                    content = content + "<-   " + this.valueColor + this.scoundrelItemNames[ring] + this.endColor + "   ->\n\n";
                    content = content + "Increases EXP gained.\nEXP Bonus: " + this.infoColor + GameHelpers.BonusThresholds[ring] + "%" + this.endColor + "\n\n";

                    if (player.tricksterBonus[0] == 4)
                    {
                        content = content + this.titleColor + "[Maximum]" + this.endColor + "\n\nA perfect ring.";
                    }
                    else if (player.tricksterBonus[0] >= 1 && player.tricksterBonus[0] <= 3)
                    {
                        // The offered upgrade uses the current level as its index: level 2 shows
                        // BonusThresholds[2] and UpgradeCosts[2].
                        content = content + this.titleColor + "[Purchased]" + this.endColor + "\n\nWant to upgrade\nit to " + this.infoColor + GameHelpers.BonusThresholds[player.tricksterBonus[0]] + "%" + this.endColor + " Bonus?\n\nCosts: " + this.valueColor + GameHelpers.UpgradeCosts[player.tricksterBonus[0]] + " gold" + this.endColor + "\n[ [[Buy]] ]";
                    }
                    else
                    {
                        content = content + "Costs: " + this.valueColor + GameHelpers.UpgradeCosts[0] + " gold" + this.endColor + "\n[ [[Buy]] ]";
                    }
                }
                else if (page == 1) // compass
                {
                    content = content + "<-   " + this.valueColor + this.scoundrelItemNames[4] + this.endColor + "   ->\n\n";
                    content += "Always shows the boss\nroom on the minimap.\n\n";

                    if (player.tricksterBonus[1] <= 0)
                    {
                        content = content + "Costs: " + this.valueColor + GameHelpers.UpgradeCosts[4] + " gold" + this.endColor + "\n[ [[Buy]] ]";
                    }
                    else
                    {
                        content = content + this.titleColor + "[Purchased]" + this.endColor + "\n\nHappy hunting...";
                    }
                }
                else if (page == 2) // halo
                {
                    content = content + "<-   " + this.valueColor + this.scoundrelItemNames[5] + this.endColor + "   ->\n\n";
                    content += "One bonus statue\nin every stage.\n\n";

                    if (player.tricksterBonus[2] <= 0)
                    {
                        content = content + "Costs: " + this.valueColor + GameHelpers.UpgradeCosts[5] + " gold" + this.endColor + "\n[ [[Buy]] ]";
                    }
                    else
                    {
                        content = content + this.titleColor + "[Purchased]" + this.endColor + "\n\nFeeling blessed now?";
                    }
                }
                else if (page >= 3 && page <= 5) // dice
                {
                    string[] stats = statsRigged;
                    string itemName = this.scoundrelItemNames[6];
                    string passive = "+Epic Chance";
                    int bonus = player.tricksterBonus[3];
                    // Stored values start at 2 for the first stat (see ScoundrelAction), so the
                    // shown choice is bonus - 2. A stored 1 ("-") gives -1, which shows as "-".
                    int choice = bonus - 2;

                    if (page == 4)
                    {
                        stats = statsCasino;
                        itemName = this.scoundrelItemNames[7];
                        bonus = player.tricksterBonus[4];
                        choice = bonus - 2;
                        passive = "++Epic Chance";
                    }
                    else if (page == 5)
                    {
                        stats = statsDevil;
                        itemName = this.scoundrelItemNames[8];
                        bonus = player.tricksterBonus[5];
                        choice = bonus - 2;
                        passive = "++Epic Chance";
                    }

                    content = content + "<-   " + this.valueColor + itemName + this.endColor + "   ->\n\n";
                    content = content + "Every new item has\na " + this.infoColor + GameHelpers.BonusLimit + "%" + this.endColor + " chance to\ngrant a chosen stat.\nPassive: " + this.epicColor + passive + this.endColor + "\n\n";

                    if (bonus <= 0)
                    {
                        content = content + this.inactiveColor + "Available Stats:\n";
                        for (int i = 0; i < stats.Length; i++)
                        {
                            content = content + stats[i] + "\n";
                        }
                        content = content + "\n" + this.endColor;
                        // Dice prices use page + 3, the same index as the item id.
                        content = content + "Costs: " + this.valueColor + GameHelpers.UpgradeCosts[page + 3] + " gold" + this.endColor + "\n[ [[Buy]] ]";
                    }
                    else
                    {
                        content = content + this.titleColor + "Stat Choice:\n" + this.endColor;

                        if (choice < 0 || choice >= stats.Length) content += "-";
                        else content += stats[choice];

                        // The "-" link at index 0 lets a bought die go back to no chosen stat.
                        content += "\n\n[ [[-]] ]";
                        for (int i = 0; i < stats.Length; i++)
                        {
                            content = content + "\n[ [[" + stats[i] + "]] ]";
                        }
                    }
                }
                else if (page == 6 || page == 7) // blessing removal potions
                {
                    string itemName = this.scoundrelItemNames[9];
                    string color = this.valueColor;
                    string blessingName = "angel blessing";
                    int[] blessings = player.blessingAngel;

                    if (page == 7)
                    {
                        itemName = this.scoundrelItemNames[10];
                        color = this.warningColor;
                        blessingName = "demon blessing";
                        blessings = player.blessingDevil;
                    }

                    content = content + "<-   " + this.valueColor + itemName + this.endColor + "   ->\n\n";
                    content = content + "This potion removes a\nchosen " + color + blessingName + this.endColor + ".\n\nCosts: " + this.valueColor + GameHelpers.UpgradeCosts[page + 3] + " gold" + this.endColor + "\n\n";

                    // Without blessings the page shows no blessing links, and ScoundrelAction goes
                    // back on any confirm.
                    if (this.Sum(blessings) <= 0)
                    {
                        content = content + this.inactiveColor + "No " + blessingName + "s." + this.endColor;
                    }
                    else
                    {
                        content += "[ [[Keep Blessings]] ]";
                        // showEmpty lists every blessing, including zeros. That keeps link number
                        // = blessing index + 1, which ScoundrelAction relies on.
                        this.AppendBlessings(ref content, playerID, blessings, page == 6, "\n", " [ [[-]] ]", true);
                    }
                }
                else if (page == 8) // respec
                {
                    int statPoints = player.vd();
                    content = content + "<-   " + this.valueColor + this.scoundrelItemNames[11] + this.endColor + "   ->\n\n";
                    // GameHelpers.GetUpgradeCost gets the player, so the price shown depends on
                    // the hero.
                    content = content + "This potion resets\nall stat points.\n\n" + this.inactiveColor + "Costs increase\nwith hero level." + this.endColor + "\n\nCosts: " + this.valueColor + GameHelpers.GetUpgradeCost(player) + " gold" + this.endColor + "\n\nStat Points: " + (statPoints <= 0 ? this.inactiveColor : this.infoColor) + statPoints + this.endColor;
                    content += "\n\n[ [[Keep Stats]] ]\n[ [[Buy: Reset Stats]] ]";
                }

                content += "\n\n[ [[Back]] ]\n";
                atLine.Add(content);
            }

            atGrid.Add(atLine);
            return atGrid;
        }

        /// <summary>
        /// One page per save file in saveFiles order; each page index is the file index used by
        /// HeroFileAction.
        /// </summary>
        private List<List<string>> CreateHeroFilesGrid(int playerID, List<string> files)
        {
            List<List<string>> atGrid = new List<List<string>>();
            List<string> atLine = new List<string>();

            for (int i = 0; i < files.Count; i++)
            {
                string content = "- Load Hero -\n\nChoose a file:\n\n\n\n\n\n\n\n";

                // Arrows are shown only when there is more than one file to page through.
                if (files.Count > 1)
                {
                    content = content + "<-    [[" + files[i] + "]]    ->\n\n";
                }
                else
                {
                    content = content + "[ [[" + files[i] + "]] ]\n\n";
                }

                // HeroFileClass returns 0 for a file index past saveData, so a missing entry is
                // checked as class 0.
                int classID = this.HeroFileClass(i);
                if (classID < this.classUnlockLevels.Count && this.classUnlockLevels[classID] > this.sideScroller.gameValues[0])
                {
                    content = content + this.warningColor + "Class locked!" + this.endColor + "\n\nClear dungeon " + this.infoColor + this.classUnlockLevels[classID] + this.endColor + "\nin adnveture\nmode to unlock.";
                }
                else
                {
                    content += this.HeroFileSummary(i);
                }

                // Delete Hero is link 1 and Back link 2, after the file name at 0.
                content += "\n\n[ [[Delete Hero]] ]\n\n[ [[Back]] ]\n";
                atLine.Add(content);
            }

            atGrid.Add(atLine);
            return atGrid;
        }

        /// <summary>
        /// Returns an empty grid when no valid file index is stored; SetState 39 treats that as
        /// failure.
        /// </summary>
        private List<List<string>> CreateDeleteHeroGrid(int playerID, List<string> files)
        {
            List<List<string>> atGrid = new List<List<string>>();
            List<string> atLine = new List<string>();

            if (this.storeNumbers[playerID].Count <= 0) return atGrid;

            int file = this.storeNumbers[playerID][0];
            if (file < 0 || file >= files.Count || file >= this.sideScroller.saveData.Count) return atGrid;

            string content = "- Delete Hero -\n" + this.warningColor + "Are you sure you\nwant to permanently\ndelete this hero?" + this.endColor + "\n\n\n\n\n\n\n";
            content += this.HeroFileSummary(file);
            // Link order is No 0, Yes 1, Cancel 2, Back 3; DeleteHeroAction only acts on 1.
            content += "\n\n[ [[No, keep it!]] ]\n[ [[Yes, delete it!]] ]\n[ [[Cancel]] ]\n\n[ [[Back]] ]\n";

            atLine.Add(content);
            atGrid.Add(atLine);
            return atGrid;
        }

        /// <summary>
        /// One page per class; locked classes still have their name link, and the confirm handler
        /// decides what happens.
        /// </summary>
        private List<List<string>> CreateNewHeroGrid(int playerID)
        {
            List<List<string>> atGrid = new List<List<string>>();
            List<string> atLine = new List<string>();

            for (int i = 0; i < this.availableClassNames.Count; i++)
            {
                string content = "- New Hero -\n\nChoose a hero class:\n\n\n\n\n\n\n\n";
                content = content + "<-    [[" + this.availableClassNames[i] + "]]    ->\n\n";

                if (i < this.classUnlockLevels.Count && this.classUnlockLevels[i] > this.sideScroller.gameValues[0])
                {
                    content = content + this.warningColor + "Class locked!" + this.endColor + "\n\nClear dungeon " + this.infoColor + this.classUnlockLevels[i] + this.endColor + "\nin adnveture\nmode to unlock.";
                }
                else
                {
                    content += this.v.GetClassDescription(i, playerID, this.playerKeys);
                }

                content += "\n\n[ [[Back]] ]\n";
                atLine.Add(content);
            }

            atGrid.Add(atLine);
            return atGrid;
        }

        /// <summary>
        /// Returns a single page when no gamepad is known. Otherwise it returns one page per pad,
        /// up to four.
        /// </summary>
        private List<List<string>> CreateGamepadConfigGrid(int playerID, int configMode, int padIndex, int step)
        {
            List<List<string>> atGrid = new List<List<string>>();
            List<string> atLine = new List<string>();

            int gamepadCount = this.atGamepadNames.Length;
            if (gamepadCount > 4) gamepadCount = 4;

            if (gamepadCount <= 0)
            {
                string content = "- Gamepad Config -\n\n";
                content = content + this.warningColor + "No gamepad connected!" + this.endColor + "\n\n[ [[Back]] ]\n";
                atLine.Add(content);
                atGrid.Add(atLine);
                return atGrid;
            }

            for (int i = 0; i < gamepadCount; i++)
            {
                string content = "- Gamepad Config -\n\n";

                // Arrows are dropped when only one pad is listed or during binding (configMode 1),
                // when paging is not offered.
                if (gamepadCount <= 1 || configMode == 1)
                {
                    content = content + this.valueColor + this.atGamepadNames[i] + this.endColor + this.inactiveColor + " #" + (i + 1) + this.endColor + "\n\n";
                }
                else
                {
                    content = content + "<- " + this.valueColor + this.atGamepadNames[i] + this.endColor + this.inactiveColor + " #" + (i + 1) + this.endColor + " ->\n\n";
                }

                // During binding the page lists the buttons done so far and the next one;
                // otherwise it offers Set all keys and Back.
                if (configMode == 1)
                {
                    this.AppendGamepadSteps(ref content, padIndex, step);
                }
                else
                {
                    content += "[ [[Set all keys]] ]\n\n[ [[Back]] ]\n";
                }

                atLine.Add(content);
            }

            // The picture follows the step, so a step of -1 (not binding) shows image 36.
            this.ShowGamepadImage(step);
            atGrid.Add(atLine);
            return atGrid;
        }

        /// <summary>
        /// Adds one line per button up to the current step. Earlier buttons show as done, the
        /// current one as a prompt, and later ones are left out. With step 2, buttons 0 and 1 show
        /// Done and button 2 Press.
        /// </summary>
        private void AppendGamepadSteps(ref string content, int padIndex, int step)
        {
            for (int button = 0; button < 22; button++)
            {
                // A step of -1 adds no button lines, only the skip and cancel hints.
                if (button > step) break;

                string color = this.titleColor;
                string buttonName = "";
                string altName = "";

                if (button == 0) buttonName = "D-Pad Right";
                else if (button == 1) buttonName = "D-Pad Down";
                else if (button == 2) buttonName = "D-Pad Left";
                else if (button == 3) buttonName = "D-Pad Up";
                else if (button == 4)
                {
                    buttonName = "<quad material=1 size=15 x=0 y=0.9375 width=0.0625 height=0.0625/> / <quad material=1 size=15 x=0 y=0.75 width=0.0625 height=0.0625/>";
                    // Icon names have no colour tag, so the uncoloured Press branch is used for
                    // them.
                    color = "";
                }
                else if (button == 5)
                {
                    buttonName = "<quad material=1 size=15 x=0.0625 y=0.9375 width=0.0625 height=0.0625/> / <quad material=1 size=15 x=0.0625 y=0.75 width=0.0625 height=0.0625/>";
                    color = "";
                }
                else if (button == 6)
                {
                    buttonName = "<quad material=1 size=15 x=0.125 y=0.9375 width=0.0625 height=0.0625/> / <quad material=1 size=15 x=0.125 y=0.75 width=0.0625 height=0.0625/>";
                    color = "";
                }
                else if (button == 7)
                {
                    buttonName = "<quad material=1 size=15 x=0.1875 y=0.9375 width=0.0625 height=0.0625/> / <quad material=1 size=15 x=0.1875 y=0.75 width=0.0625 height=0.0625/>";
                    color = "";
                }
                else if (button == 8) buttonName = "Start";
                else if (button == 9)
                {
                    buttonName = "Back";
                    // The second name is appended after a slash.
                    altName = "Select";
                }
                else if (button == 10)
                {
                    buttonName = "LB";
                    altName = "L1";
                }
                else if (button == 11)
                {
                    buttonName = "RB";
                    altName = "R1";
                }
                else if (button == 12)
                {
                    buttonName = "LT";
                    altName = "L2";
                }
                else if (button == 13)
                {
                    buttonName = "RT";
                    altName = "R2";
                }
                else if (button == 14) buttonName = "L-Stick Right";
                else if (button == 15) buttonName = "L-Stick Down";
                else if (button == 16) buttonName = "L-Stick Left";
                else if (button == 17) buttonName = "L-Stick Up";
                else if (button == 18) buttonName = "R-Stick Right";
                else if (button == 19) buttonName = "R-Stick Down";
                else if (button == 20) buttonName = "R-Stick Left";
                else if (button == 21) buttonName = "R-Stick Up";

                // Buttons before the step are dimmed, with or without their second name.
                if (button < step && altName.Length <= 0)
                {
                    content = content + this.inactiveColor + "Done: " + buttonName + this.endColor + "\n";
                }
                else if (button < step)
                {
                    content = content + this.inactiveColor + "Done: " + buttonName + " / " + altName + this.endColor + "\n";
                }
                else if (color.Length <= 0)
                {
                    content = content + "Press: " + buttonName + "\n";
                }
                else if (altName.Length <= 0)
                {
                    content = content + "Press: " + color + buttonName + this.endColor + "\n";
                }
                else
                {
                    content = content + "Press: " + color + buttonName + this.endColor + " / " + color + altName + this.endColor + "\n";
                }
            }

            content = content + "\nSkip Button: <quad material=1 size=15 x=0.4375 y=0.875 width=0.0625 height=0.0625/>\nCancel: <quad material=1 size=15 x=0.375 y=0.875 width=0.0625 height=0.0625/>";
        }

        /// <summary>
        /// One page per champion in availableChampionNames order; the page index is the champion
        /// number.
        /// </summary>
        private List<List<string>> CreateChampionGrid(int playerID)
        {
            List<List<string>> atGrid = new List<List<string>>();
            List<string> atLine = new List<string>();

            for (int i = 0; i < this.availableChampionNames.Count; i++)
            {
                string content = this.PlayerHeader(playerID) + "Which champion do\nyou want to play?\n\n\n\n\n\n\n";
                content = content + "<-    [[" + this.availableChampionNames[i] + "]]    ->\n";

                if (i < this.championUnlockLevels.Count && this.championUnlockLevels[i] > this.sideScroller.gameValues[0])
                {
                    content = content + this.warningColor + "\nChampion locked!" + this.endColor + "\n\nClear dungeon " + this.infoColor + this.championUnlockLevels[i] + this.endColor + "\nin adnveture\nmode to unlock.";
                }
                else
                {
                    content += this.ChampionDescription(i, playerID);
                }

                content += "\n\n[ [[Back]] ]\n";
                atLine.Add(content);
            }

            atGrid.Add(atLine);
            return atGrid;
        }

        /// <summary>
        /// Builds the summary text for a save entry. Dead hardcore heroes are drawn in the dim
        /// colour, with mode and deaths in warning colour.
        /// </summary>
        private string HeroFileSummary(int file)
        {
            // Out-of-range file indices return an error label instead of throwing.
            if (file < 0 || file >= this.sideScroller.saveData.Count) return "[ERROR]";

            HeroData hero = this.sideScroller.saveData[file];

            if (hero.isHardcore && hero.numDeaths > 0)
            {
                string dead = this.inactiveColor + "Level " + hero.unit_level + " " + this.availableClassNames[hero.classID];
                dead = dead + "\n\nAtt. Rating: " + (hero == null ? "?" : this.FormatValue(hero.offR));
                dead = dead + "\nDef. Rating: " + (hero == null ? "?" : this.FormatValue(hero.defR));
                dead = dead + "\nGold: " + hero.gold;
                dead = dead + "\n\nMode: " + this.endColor + this.warningColor + "Hardcore" + this.endColor;
                dead = dead + this.inactiveColor + "\n#Deaths: " + this.endColor + this.warningColor + hero.numDeaths + this.endColor;
                return dead;
            }

            string content = "Level " + this.titleColor + hero.unit_level + this.endColor + " " + this.availableClassNames[hero.classID];
            content = content + "\n\nAtt. Rating: " + (hero == null ? "?" : this.infoColor + this.FormatValue(hero.offR) + this.endColor);
            content = content + "\nDef. Rating: " + (hero == null ? "?" : this.infoColor + this.FormatValue(hero.defR) + this.endColor);
            content = content + "\nGold: " + this.valueColor + hero.gold + this.endColor;
            content = content + "\n\nMode: " + (hero.isHardcore ? this.warningColor + "Hardcore" : this.valueColor + "Softcore") + this.endColor;
            content = content + "\n#Deaths: " + this.infoColor + hero.numDeaths + this.endColor;
            return content;
        }

        /// <summary>
        /// Returns 0 for indices without save data, so callers can index unlock lists safely.
        /// </summary>
        private int HeroFileClass(int file)
        {
            if (file < 0 || file >= this.sideScroller.saveData.Count) return 0;

            return this.sideScroller.saveData[file].classID;
        }

        /// <summary>
        /// The key rows must match NameInputAction's numbering: 38 keys as links 0 to 37, then Del,
        /// Okay, Change Mode and Back.
        /// </summary>
        private List<List<string>> CreateNameInputGrid(int playerID)
        {
            List<List<string>> atGrid = new List<List<string>>();
            List<string> atLine = new List<string>();

            string content = "- Choose Name -\n\nWelcome, new hero!\nWhat is your name?\n\n" + this.GetNameDisplay(playerID) + "\n\n";
            content += "[[1]]   [[2]]   [[3]]  [[4]]  [[5]]  [[6]]  [[7]]   [[8]]  [[9]]  [[0]]\n[[q]]  [[w]]  [[e]]  [[r]]  [[t]]  [[y]]   [[u]]   [[i]]  [[o]]  [[p]]\n[[a]]  [[s]]   [[d]]  [[f]]  [[g]]  [[h]]   [[j]]   [[k]]  [[l]]   <color=#00000000>-</color>\n[[z]]  [[x]]   [[c]]  [[v]]  [[b]]  [[n]]  [[m]]  [[-]]  [[_]]   <color=#00000000>-</color>\n\n";
            content += "[ [[Del]] ]                   [ [[Okay]] ]\n\n";
            // Hardcore only when storeNumbers[1] is 1; a list with fewer entries shows softcore.
            content = content + "Mode: " + (this.storeNumbers[playerID].Count <= 1 || this.storeNumbers[playerID][1] != 1 ? this.valueColor + "Softcore" + this.endColor + "\nLose EXP on death." : this.warningColor + "Hardcore" + this.endColor + "\nPerma death!") + "\n";
            content += "[ [[Change Mode]] ]\n\n";
            content += "[ [[Back]] ]                                <color=#00000000>-</color>\n";

            atLine.Add(content);
            atGrid.Add(atLine);
            return atGrid;
        }

        /// <summary>
        /// Builds one page per dungeon from 0 up to the last one reached. maxDungeon returns that
        /// index so SetState can auto-select when only dungeon 0 exists.
        /// </summary>
        private List<List<string>> CreateDungeonGrid(int playerID, ref int maxDungeon)
        {
            List<List<string>> atGrid = new List<List<string>>();
            List<string> atLine = new List<string>();

            obj_player player = null;
            if (this.sideScroller.player_heroes[playerID] != null)
            {
                player = this.sideScroller.player_heroes[playerID].GetComponent<obj_player>();
            }

            int lastDungeon = this.sideScroller.GetLastAdventureDungeon(playerID);
            // Presentation mode opens every dungeon.
            if (this.sideScroller.presentationMode)
            {
                lastDungeon = this.v.dungeons.Length - 1;
            }

            maxDungeon = lastDungeon;

            for (int dungeon = 0; dungeon <= lastDungeon; dungeon++)
            {
                // When the last index is past the dungeon list no page is added, leaving an empty
                // column that UpdateGridAndDisplay ignores.
                if (lastDungeon < this.v.dungeons.Length)
                {
                    int minLevel = this.v.dungeons[dungeon].bxu;
                    int stages = this.v.dungeons[dungeon].Level.Length;
                    // Enemy level grows by bxv per stage: minimum 5, bxv 3 and 4 stages give 5 + 3
                    // × 3 = 14 at the last stage.
                    int maxLevel = minLevel + this.v.dungeons[dungeon].bxv * (stages - 1);
                    string content = "";

                    // A dungeon without a name is shown as the cleared-game page.
                    if (this.v.dungeons[dungeon].bxo.Length >= 1)
                    {
                        content = content + this.PlayerHeader(playerID) + "- Choose Dungeon -\n\nWhere to go?\n\n";

                        // Arrows only when more than one dungeon is reachable.
                        if (lastDungeon > 0)
                        {
                            content = content + "<-  [[" + this.v.dungeons[dungeon].bxo + "]]  ->\n\n";
                        }
                        else
                        {
                            content = content + "[[" + this.v.dungeons[dungeon].bxo + "]]\n\n";
                        }

                        content = content + "Dungeon: " + this.titleColor + (dungeon + 1) + this.endColor + "\n";
                        content = content + "Stages: " + this.titleColor + stages + this.endColor + "\n";
                        content = content + "Enemy Level: " + this.titleColor + minLevel + this.endColor + " -> " + this.titleColor + maxLevel + this.endColor;

                        // A best time of 0 or less, or none recorded, shows "-".
                        if (player != null && dungeon < player.bestDungeonTime.Count && player.bestDungeonTime[dungeon] > 0f)
                        {
                            content = content + "\n\nBest Time: " + this.valueColor + this.FormatTime(player.bestDungeonTime[dungeon]) + this.endColor;
                        }
                        else
                        {
                            content = content + "\n\nBest Time: " + this.warningColor + "-" + this.endColor;
                        }

                        // Hits are turned into the evasion percentage by bbl; negative entries
                        // mean no record.
                        if (player != null && dungeon < player.bestDungeonHit.Count && player.bestDungeonHit[dungeon] >= 0)
                        {
                            content = content + "\nBest Evasion: " + this.infoColor + this.sideScroller.bbl(player.bestDungeonHit[dungeon]) + "%" + this.endColor;
                        }
                        else
                        {
                            content = content + "\nBest Evasion: " + this.warningColor + "-" + this.endColor;
                        }

                        content = content + "\n\n" + this.v.dungeons[dungeon].bxp + "\n";
                    }
                    else
                    {
                        content = content + this.PlayerHeader(playerID) + "- Choose Dungeon -\n\n\n\n\n";
                        content += this.v.GetGameClearedText();
                    }

                    content += "\n[ [[Back]] ]\n";
                    atLine.Add(content);
                }
            }

            atGrid.Add(atLine);
            return atGrid;
        }

        // results added page by page
        private List<List<string>> CreateDungeonClearedGrid(int playerID)
        {
            List<List<string>> atGrid = new List<List<string>>();
            List<string> atLine = new List<string>();
            int dungeon = this.v.GetCurrentDungeonIndex();
            int activePlayers = 0;

            for (int i = 0; i < this.sideScroller.player_active.Length; i++)
            {
                if (this.sideScroller.player_active[i]) activePlayers++;
            }

            for (int page = 0; page < 4; page++)
            {
                string content = "\n\n\n\n\n\n\n\n\n\n\n\n- Dungeon Cleared -\n\n";

                if (page >= 1)
                {
                    content = content + this.titleColor + this.v.dungeons[dungeon].bxo + this.endColor;
                }

                if (page >= 2)
                {
                    content = content + "\n\nTime: " + this.valueColor + this.FormatTime(this.sideScroller.dungeonTime) + this.endColor + "\nScore: " + this.valueColor + this.lastScore + this.endColor;
                }

                if (page >= 3)
                {
                    content += this.DungeonStatsText(playerID, activePlayers);
                }

                atLine.Add(content);
            }

            atGrid.Add(atLine);
            return atGrid;
        }

        /// <summary>
        /// The difficulty label is indexed by optionsDifficulty, so that value must stay within the
        /// label table.
        /// </summary>
        private List<List<string>> CreateGameOverGrid(int playerID)
        {
            List<List<string>> atGrid = new List<List<string>>();
            List<string> atLine = new List<string>();

            string content = "\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n- Game Over -\n\nWhat to do next?\n\n";
            // The difficulty link is link 0, as GameOverAction expects.
            content = content + " [ [[Change Difficulty]] ]: " + GameHelpers.DifficultyLabelsColored[this.sideScroller.optionsDifficulty] + "\n\n";
            content += "[ [[Restart Stage (Prepare)]] ]\n[ [[Restart Dungeon]] ]\n[ [[Leave Dungeon]] ]\n";
            content += "[ [[Quit Game]] ]\n";

            atLine.Add(content);
            atGrid.Add(atLine);
            return atGrid;
        }

        /// <summary>
        /// The final result page. Its one link, Select Dungeon, is handled by DungeonClearedAction
        /// whatever link is chosen.
        /// </summary>
        private List<List<string>> CreateDungeonResultGrid(int playerID)
        {
            List<List<string>> atGrid = new List<List<string>>();
            List<string> atLine = new List<string>();
            int dungeon = this.v.GetCurrentDungeonIndex();
            int activePlayers = 0;

            for (int i = 0; i < this.sideScroller.player_active.Length; i++)
            {
                if (this.sideScroller.player_active[i]) activePlayers++;
            }

            string content = "\n\n\n\n\n\n\n\n\n\n\n\n- Dungeon Cleared -\n\n" + this.titleColor + this.v.dungeons[dungeon].bxo + this.endColor;
            content = content + "\n\nTime: " + this.valueColor + this.FormatTime(this.sideScroller.dungeonTime) + this.endColor + "\nScore: " + this.valueColor + this.lastScore + this.endColor;
            content += this.DungeonStatsText(playerID, activePlayers);
            content += "\n\n";
            content += "[ [[Select Dungeon]] ]\n";

            atLine.Add(content);
            atGrid.Add(atLine);
            return atGrid;
        }

        // damage and evasion of the players, the best values are highlighted
        private string DungeonStatsText(int playerID, int activePlayers)
        {
            // With one active player the plain values are shown. With more, every active player
            // gets a line, with the best values in the info colour.
            string content = "";

            if (activePlayers <= 1)
            {
                content = content + "\n\nYour Damage: " + this.infoColor + (int)this.sideScroller.dungeonDamage[playerID] + this.endColor + "\nYour Evasion: " + this.infoColor + this.sideScroller.bbl(this.sideScroller.dungeonHits[playerID]) + "%" + this.endColor;
                return content;
            }

            // Both best trackers start at the viewing player and only move on a strict
            // improvement, so a tie keeps the viewer highlighted. The lowest hit count counts as
            // the best evasion.
            int bestDamage = playerID;
            int bestEvasion = playerID;

            for (int i = 0; i < this.sideScroller.player_active.Length; i++)
            {
                if (this.sideScroller.player_active[i])
                {
                    if (this.sideScroller.dungeonDamage[i] > this.sideScroller.dungeonDamage[bestDamage]) bestDamage = i;
                    if (this.sideScroller.dungeonHits[i] < this.sideScroller.dungeonHits[bestEvasion]) bestEvasion = i;
                }
            }

            for (int i = 0; i < this.sideScroller.player_active.Length; i++)
            {
                if (this.sideScroller.player_active[i])
                {
                    content = content + "\n\n" + this.PlayerName(i, false) + ": ";
                    content += i == bestDamage ? this.infoColor : this.valueColor;
                    content = content + (int)this.sideScroller.dungeonDamage[i] + this.endColor + " Damage, ";
                    content += i == bestEvasion ? this.infoColor : this.valueColor;
                    content = content + this.sideScroller.bbl(this.sideScroller.dungeonHits[i]) + "%" + this.endColor + " Evasion";
                }
            }

            return content;
        }

        /// <summary>
        /// format seconds as mm:ss.fff
        /// </summary>
        public string FormatTime(float time)
        {
            // Negative times mean no time recorded and show as "-".
            if (time < 0f) return "-";

            // Example: 125.5 seconds gives 2 minutes, written "02:"; the remaining 5.5 seconds go
            // to GameHelpers.FormatFloat with the pattern 0.000.
            float minutes = Mathf.Floor(time / 60f);
            string minuteText = minutes < 10f ? "0" + minutes + ":" : minutes + ":";

            float seconds = time - minutes * 60f;
            // Guards against a small negative remainder from float rounding.
            if (seconds < 0f) seconds = 0f;

            string secondText = GameHelpers.FormatFloat(seconds, "0.000");
            return minuteText + secondText;
        }

        /// <summary>
        /// Builds the prepare page. statPoints returns the unspent points so SetState can open the
        /// character screen when any are left.
        /// </summary>
        private List<List<string>> CreatePrepareGrid(int playerID, int state, ref int statPoints)
        {
            List<List<string>> atGrid = new List<List<string>>();
            List<string> atLine = new List<string>();
            obj_unit unit = this.sideScroller.player_heroes[playerID].GetComponent<obj_unit>();
            obj_player player = this.sideScroller.player_heroes[playerID].GetComponent<obj_player>();

            int points = player.vd();
            statPoints = points;

            string level = "Level: " + this.valueColor + unit.unit_level + this.endColor;
            string pointText = "Stat points: " + (points <= 0 ? this.inactiveColor : this.infoColor) + points + this.endColor;
            string gold = this.GoldText(playerID);
            string inventory = this.InventoryFillText(playerID);

            string content = this.PlayerHeader(playerID) + "- Prepare -\n\n";

            if (state == 24)
            {
                content = content + this.valueColor + "Next Stage: " + (this.sideScroller.atDungeonStage + 1) + this.endColor + "\n\nReady to start\nthe next stage?\n\n";
            }
            else
            {
                content += "Ready to start\nthe dungeon?\n\n";
            }

            content = content + level + "\n" + gold + "\n\n" + pointText + "\n" + inventory + "\n\n";
            // Links are added in the order PrepareAction's shifting expects: Start, Character,
            // optional item menus, optional Scoundrel, Change Color, optional Back.
            content += "[ [[Start!]] ]\n[ [[Character]] ]\n";

            if (player.vc())
            {
                content += "[ [[Inventory]] ]\n[ [[Blacksmith]] ]\n";
            }

            if (player.lastAdventureDungeon >= this.scoundrelUnlockDungeon)
            {
                content += "[ [[Scoundrel]] ]\n";
            }

            content += "\n[ [[Change Color]] ]\n";

            // State 24 leaves out Back, so PrepareAction treats any remaining link as Start.
            if (state != 24)
            {
                content += "\n[ [[Back]] ]\n";
            }

            atLine.Add(content);
            atGrid.Add(atLine);
            return atGrid;
        }

        private List<List<string>> CreateTeamSettingsGrid(int playerID)
        {
            List<List<string>> atGrid = new List<List<string>>();
            List<string> atLine = new List<string>();

            string content = this.PlayerHeader(playerID) + "- Team Settings -\n\nPlay with\nthese teams?\n\n[ [[Okay!]] ]\n\nWant to change the\nteam settings?\n\n" + this.TeamName(0, ":");

            if (this.pvp.pvpMode == 0)
            {
                content = content + " " + this.TeamMemberName(0) + "\n";
                content += "[ [[1]] ]  [ [[2]] ]  [ [[3]] ]  [ [[4]] ]  [ [[Bot]] ]\n";
                content = content + "\n" + this.TeamName(1, ":") + " " + this.TeamMemberName(1) + "\n";
                content += "[ [[1]] ]  [ [[2]] ]  [ [[3]] ]  [ [[4]] ]  [ [[Bot]] ]\n";
                content = content + "\n" + this.TeamName(2, ":") + " " + this.TeamMemberName(2) + "\n";
                content += "[ [[1]] ]  [ [[2]] ]  [ [[3]] ]  [ [[4]] ]  [ [[Bot]] ]\n";
                content = content + "\n" + this.TeamName(3, ":") + " " + this.TeamMemberName(3) + "\n";
                content += "[ [[1]] ]  [ [[2]] ]  [ [[3]] ]  [ [[4]] ]  [ [[Bot]] ]\n";
            }
            else if (this.pvp.pvpMode == 1)
            {
                content = content + " " + this.TeamMemberName(0) + "\n";
                content += "[ [[1]] ]  [ [[2]] ]  [ [[3]] ]  [ [[4]] ]  [ [[Bot]] ]\n";
                content = content + "\n" + this.TeamName(1, ":") + " " + this.TeamMemberName(1) + "\n";
                content += "[ [[1]] ]  [ [[2]] ]  [ [[3]] ]  [ [[4]] ]  [ [[Bot]] ]\n";
            }
            else if (this.pvp.pvpMode == 2)
            {
                // In 2 vs 2 the first two rows are forces 0 and 1 (the first team) and the next
                // two are forces 2 and 3.
                content = content + "\n" + this.TeamMemberName(0) + " & " + this.TeamMemberName(1) + "\n";
                content += "[ [[1]] ]  [ [[2]] ]  [ [[3]] ]  [ [[4]] ]  [ [[Bot]] ]\n";
                content += "[ [[1]] ]  [ [[2]] ]  [ [[3]] ]  [ [[4]] ]  [ [[Bot]] ]\n";
                content = content + "\n" + this.TeamName(1, ":") + "\n" + this.TeamMemberName(2) + " & " + this.TeamMemberName(3) + "\n";
                content += "[ [[1]] ]  [ [[2]] ]  [ [[3]] ]  [ [[4]] ]  [ [[Bot]] ]\n";
                content += "[ [[1]] ]  [ [[2]] ]  [ [[3]] ]  [ [[4]] ]  [ [[Bot]] ]\n";
            }
            else
            {
                return null;
            }

            content += "\n[ [[Back]] ]\n";

            atLine.Add(content);
            atGrid.Add(atLine);
            return atGrid;
        }

        /// <summary>
        /// Force entries of -1, or indices out of range, show as Bot; others show the player number
        /// counting from 1.
        /// </summary>
        private string TeamMemberName(int force)
        {
            if (force < 0 || force >= this.pvpTeamPlayers.Length) return "Bot";
            if (this.pvpTeamPlayers[force] < 0) return "Bot";

            return "Player " + (this.pvpTeamPlayers[force] + 1);
        }

        // default team settings, starting with the main player
        private void InitPvpTeams(int playerID)
        {
            // Fills the teams as a rotation starting at the given player: player 2 gives forces
            // [2, 3, 0, 1].
            int playerCount = 4;

            // Skipped when any entry is above 0, so earlier changes survive a return to this
            // screen.
            if (this.pvpTeamPlayers[0] > 0 || this.pvpTeamPlayers[1] > 0 || this.pvpTeamPlayers[2] > 0 || this.pvpTeamPlayers[3] > 0) return;

            this.pvpTeamPlayers[0] = playerID;
            this.pvpTeamPlayers[1] = (playerID + 1) % playerCount;
            this.pvpTeamPlayers[2] = (playerID + 2) % playerCount;
            this.pvpTeamPlayers[3] = (playerID + 3) % playerCount;
        }

        /// <summary>
        /// Only the main player edits teams. Link 0 checks the forces with pvp.jl, Back leaves, and
        /// any other link assigns a member to a force.
        /// </summary>
        private void TeamSettingsAction(int playerID)
        {
            if (playerID != this.acPlayer) return;

            int link = this.GetSelectedLinkIndex(playerID);
            int playerCount = 4;
            int backLink = 21;
            bool validForces = true;

            // 1 vs 1 has two rows, so Back is link 11 instead of 21.
            if (this.pvp.pvpMode == 1) backLink = 11;

            if (link == 0)
            {
                if (this.pvp.pvpMode == 1)
                {
                    // 1 vs 1 checks only the first two forces.
                    if (!this.pvp.jl(new int[] { this.pvpTeamPlayers[0], this.pvpTeamPlayers[1] })) validForces = false;
                }
                else if (!this.pvp.jl(new int[] { this.pvpTeamPlayers[0], this.pvpTeamPlayers[1], this.pvpTeamPlayers[2], this.pvpTeamPlayers[3] }))
                {
                    validForces = false;
                }
            }
            else
            {
                if (link == backLink)
                {
                    this.GoBack(playerID);
                    return;
                }

                // column is the player, the last column is the bot
                int member = this.atCurrentLinks[playerID].cev;
                // The link's index within its line is the member: 0 to 3 are players, and index 4
                // (Bot) becomes -1.
                if (member >= playerCount) member = -1;

                int force = this.atCurrentLinks[playerID].cew - 1;
                if (force < 0 || force >= this.pvpTeamPlayers.Length)
                {
                    this.GoBack(playerID);
                    return;
                }

                this.pvpTeamPlayers[force] = member;

                List<List<string>> atGrid = this.CreateTeamSettingsGrid(playerID);
                // Rebuilt with mode 1 so the cursor stays on the changed row.
                this.UpdateGridAndDisplay(playerID, atGrid, 1);
                return;
            }

            if (!validForces)
            {
                this.ShowError(playerID, "Invalid Forces!");
                return;
            }

            // Colours are applied before the main player goes on to champion select.
            this.sideScroller.ApplyPvpColors();
            this.ShowChampionSelect(playerID);
        }

        /// <summary>
        /// colored name of a pvp force
        /// </summary>
        public string TeamName(int force, string suffix)
        {
            // PVP.forceTag supplies the opening colour tag; force values above 2 are named Yellow.
            string color = PVP.forceTag[force];
            string name = "";

            if (force == 0) name = "Blue";
            else if (force == 1) name = "Red";
            else if (force == 2) name = "Green";
            else name = "Yellow";

            // In 2 vs 2 the colour names a team rather than a single player.
            if (this.pvp.pvpMode == 2)
            {
                name = "Team " + name;
            }

            return color + name + suffix + this.endColor;
        }

        /// <summary>
        /// Offers the blessing stat bonus when wr(angel) returns a stat of 0 or more, plus a gold
        /// option. Without a stat, Gold! is the only link and becomes link 0.
        /// </summary>
        private List<List<string>> CreateRewardGrid(int playerID, int state)
        {
            List<List<string>> atGrid = new List<List<string>>();
            List<string> atLine = new List<string>();
            obj_player player = this.sideScroller.player_heroes[playerID].GetComponent<obj_player>();
            obj_unit unit = this.sideScroller.player_heroes[playerID].GetComponent<obj_unit>();
            bool angel = state == 29;
            bool hardcore = player.isHardcore;
            int stat = player.wr(angel);
            float statBonus = 0f;

            if (stat >= 0)
            {
                // Softcore angels use the true variant of GetUnitStatValue; demons and hardcore
                // heroes use false.
                if (angel && !hardcore) statBonus = this.sideScroller.GetUnitStatValue(stat, true, unit.unit_level);
                else statBonus = this.sideScroller.GetUnitStatValue(stat, false, unit.unit_level);
            }

            string content = this.PlayerHeader(playerID);

            if (angel)
            {
                content = content + "- " + this.valueColor + "Angel" + this.endColor + " -\n\nThank you for \nsaving me, mortal.\n\n";
            }
            else
            {
                content = content + "- " + this.warningColor + "Demon" + this.endColor + " -\n\nThank you for \nsaving me, mortal.\n\n";
            }

            if (stat < 0)
            {
                content += "Please take this:\n\n";
            }
            else
            {
                content += "Choose your reward:\n\n* Perma stat bonus:\n";
                content = content + this.BlessingStatName(stat, playerID) + ": " + this.infoColor + "+" + this.FormatValue(statBonus) + this.endColor;

                // The removed-on-death warning appears only for softcore demon rewards, as in
                // BlessingsText.
                if (!angel && !hardcore)
                {
                    content = content + this.warningColor + "\n(Removed on Death!)" + this.endColor;
                }

                content += "\n[ [[Stat Bonus]] ]\n\n";
            }

            // The gold amount comes from GameHelpers.CalculateLevelCost with hero and dungeon
            // level.
            content = content + "* Gold: " + this.valueColor + "+" + GameHelpers.CalculateLevelCost(unit.unit_level, this.sideScroller.dungeon_level) + this.endColor + "\n[ [[Gold!]] ]\n";

            atLine.Add(content);
            atGrid.Add(atLine);
            return atGrid;
        }

        /// <summary>
        /// Option index for the ingame look: 1 and 2 have names, and 0 or any other value is the
        /// default look.
        /// </summary>
        private string IngameLookName(int look)
        {
            if (look == 1) return "Light Only";
            if (look == 2) return "Simple";
            return "Outlines & Light";
        }

        /// <summary>
        /// Link order must match ApplyOption's numbering, including the resolution link that is
        /// left out in fullscreen.
        /// </summary>
        private List<List<string>> CreateOptionsGrid(int playerID)
        {
            List<List<string>> atGrid = new List<List<string>>();
            List<string> atLine = new List<string>();

            string content = "\n\n\n\n- Options -\n\nKeyboard Controls: ";

            // Shows the other keyboard layout's icons depending on optionsKeyboardType; the link
            // toggles between them.
            if (this.sideScroller.optionsKeyboardType == 1)
            {
                content += "[ [[Type B]] ]\n- Move with: <quad material=1 size=15 x=0.5 y=0.8125 width=0.0625 height=0.0625/> <quad material=1 size=15 x=0.5625 y=0.8125 width=0.0625 height=0.0625/> <quad material=1 size=15 x=0.625 y=0.8125 width=0.0625 height=0.0625/> <quad material=1 size=15 x=0.6875 y=0.8125 width=0.0625 height=0.0625/> <color=#00000000>-</color>";
                content += "\n<color=#00000000>.</color>      - Skill buttons: <quad material=1 size=15 x=0 y=0.8125 width=0.0625 height=0.0625/> <quad material=1 size=15 x=0.125 y=0.8125 width=0.0625 height=0.0625/> <quad material=1 size=15 x=0.0625 y=0.8125 width=0.0625 height=0.0625/> <quad material=1 size=15 x=0.1875 y=0.8125 width=0.0625 height=0.0625/> <quad material=1 size=15 x=0.3125 y=0.8125 width=0.0625 height=0.0625/>\n";
            }
            else
            {
                content += "[ [[Type A]] ]\n- Move with: <quad material=1 size=15 x=0.5 y=0.875 width=0.0625 height=0.0625/> <quad material=1 size=15 x=0.5625 y=0.875 width=0.0625 height=0.0625/> <quad material=1 size=15 x=0.625 y=0.875 width=0.0625 height=0.0625/> <quad material=1 size=15 x=0.6875 y=0.875 width=0.0625 height=0.0625/> <color=#00000000>-</color>";
                content += "\n<color=#00000000>.</color>      - Skill buttons: <quad material=1 size=15 x=0 y=0.875 width=0.0625 height=0.0625/> <quad material=1 size=15 x=0.125 y=0.875 width=0.0625 height=0.0625/> <quad material=1 size=15 x=0.0625 y=0.875 width=0.0625 height=0.0625/> <quad material=1 size=15 x=0.1875 y=0.875 width=0.0625 height=0.0625/> <quad material=1 size=15 x=0.3125 y=0.875 width=0.0625 height=0.0625/>\n";
            }

            content = content + "\nGame Difficulty: " + GameHelpers.DifficultyLabelsColored[this.sideScroller.optionsDifficulty] + "    [ [[" + GameHelpers.DifficultyLabels[0] + "]] ] [ [[" + GameHelpers.DifficultyLabels[1] + "]] ] [ [[" + GameHelpers.DifficultyLabels[2] + "]] ] [ [[" + GameHelpers.DifficultyLabels[3] + "]] ]\n";
            content = content + "\nSound volume: " + this.valueColor + this.sideScroller.optionsVolSound + this.endColor + "    [ [[0]] ] [ [[1]] ] [ [[2]] ] [ [[3]] ] [ [[4]] ]\n";
            content = content + "Music volume: " + this.valueColor + this.sideScroller.optionsVolMusic + this.endColor + "    [ [[0]] ] [ [[1]] ] [ [[2]] ] [ [[3]] ] [ [[4]] ]\n";
            content = content + "Brightness: " + this.valueColor + this.sideScroller.optionsBrightness + this.endColor + "    [ [[0]] ] [ [[1]] ] [ [[2]] ] [ [[3]] ] [ [[4]] ]\n";
            content = content + "Ingame Look: " + this.valueColor + this.IngameLookName(this.sideScroller.optionsIngameLook) + this.endColor + "    [ [[" + this.IngameLookName(0) + "]] ] [ [[" + this.IngameLookName(1) + "]] ] [ [[" + this.IngameLookName(2) + "]] ]\n";

            if (this.sideScroller.optionsFullscreen)
            {
                content += "\nFullscreen: [ [[Yes]] ]\n";
            }
            else
            {
                // The resolution shows the y value of the chosen allowed entry followed by "p".
                content = content + "\nFullscreen: [ [[No]] ]\nResolution: [ [[" + this.sideScroller.optionsAllowedRes[this.sideScroller.optionsRes].y + "p]] ]\n";
            }

            content += "\n[ [[Apply Changes]] ]\n";
            content += "\n[ [[Back]] ]\n";

            atLine.Add(content);
            atGrid.Add(atLine);
            return atGrid;
        }

        /// <summary>
        /// Eight pages: overview, stat points (page 1, used by SpendStatPoint), five passive trees,
        /// and blessings.
        /// </summary>
        private List<List<string>> CreateCharacterGrid(int playerID)
        {
            List<List<string>> atGrid = new List<List<string>>();
            List<string> atLine = new List<string>();
            string[] pages = new string[] { "Overview", "Stat Points", "Passives 1", "Passives 2", "Passives 3", "Passives 4", "Passives 5", "Blessings" };

            for (int page = 0; page < pages.Length; page++)
            {
                string content = this.PlayerHeader(playerID) + "<-   " + pages[page] + "   ->\n\n";

                if (page == 0)
                {
                    content = content + "Character info:\n\n" + this.CharacterInfoText(playerID);
                }
                else if (page == 1)
                {
                    content += this.StatPointsText(playerID);
                }
                else if (page >= 2 && page <= 6)
                {
                    // Pages 2 to 6 map to trees 0 to 4.
                    content += this.PassivesText(playerID, page - 2);
                }
                else
                {
                    content += this.BlessingsText(playerID);
                }

                content += "\n[ [[Back]] ]\n";
                atLine.Add(content);
            }

            atGrid.Add(atLine);
            return atGrid;
        }

        /// <summary>
        /// Stat names become links only while points remain, so links 0 to 4 exist only then, and
        /// Back follows as link 5.
        /// </summary>
        private string StatPointsText(int playerID)
        {
            if (playerID < 0 || playerID >= this.sideScroller.player_heroes.Length) return "[Error]";

            obj_player player = this.sideScroller.player_heroes[playerID].GetComponent<obj_player>();
            int points = player.vd();
            int[] upgrades = player.levelUpgrades;

            string content = "Points left: " + (points <= 0 ? this.inactiveColor : this.infoColor) + points + this.endColor + "\n";

            for (int i = 0; i < upgrades.Length; i++)
            {
                content += "\n";

                if (points > 0) content += "[ [[";

                if (i == 0) content += "Melee";
                else if (i == 1) content += "Ranged";
                else if (i == 2) content += "Special";
                else if (i == 3) content += "Offensive";
                else if (i == 4) content += "Defensive";

                if (points > 0) content += "]] ] ";

                content += ": ";

                if (upgrades[i] > 0)
                {
                    // Stats at the cap level use the title colour, above zero the value colour,
                    // and zero the inactive colour.
                    if (upgrades[i] >= GameHelpers.DifficultyStartLevel)
                    {
                        content = content + this.titleColor + upgrades[i] + this.endColor;
                    }
                    else
                    {
                        content = content + this.valueColor + upgrades[i] + this.endColor;
                    }
                }
                else
                {
                    content = content + this.inactiveColor + upgrades[i] + this.endColor;
                }

                content += "\n";

                if (i == 0)
                {
                    content = content + this.infoColor + "+" + this.endColor + this.playerKeys[playerID][0] + " Dmg, " + this.infoColor + "++" + this.endColor + "HP";
                }
                else if (i == 1)
                {
                    content = content + this.infoColor + "+" + this.endColor + this.playerKeys[playerID][1] + " Dmg, " + this.infoColor + "+" + this.endColor + "Dmg, " + this.infoColor + "+" + this.endColor + "Heal";
                }
                else if (i == 2)
                {
                    content = content + this.infoColor + "+" + this.endColor + this.playerKeys[playerID][2] + " Dmg, " + this.infoColor + "+" + this.endColor + "Dmg, " + this.infoColor + "+" + this.endColor + "Def";
                }
                else if (i == 3)
                {
                    content = content + this.infoColor + "+++" + this.endColor + "All Damage";
                }
                else if (i == 4)
                {
                    content = content + this.infoColor + "+" + this.endColor + " HP, " + this.infoColor + "+" + this.endColor + "Def, " + this.infoColor + "+" + this.endColor + "Heal p. R.";
                }

                content = content + "\n" + this.StarBar(upgrades[i]) + "\n";
            }

            return content;
        }

        // one star per five stat points
        private string StarBar(int points)
        {
            int stars = points / 5;

            if (stars <= 0) return this.inactiveColor + "* * * * * * * *" + this.endColor;
            if (stars == 1) return this.valueColor + "* " + this.endColor + this.inactiveColor + "* * * * * * *" + this.endColor;
            if (stars == 2) return this.valueColor + "* * " + this.endColor + this.inactiveColor + "* * * * * *" + this.endColor;
            if (stars == 3) return this.valueColor + "* * * " + this.endColor + this.inactiveColor + "* * * * *" + this.endColor;
            if (stars == 4) return this.valueColor + "* * * * " + this.endColor + this.inactiveColor + "* * * *" + this.endColor;
            if (stars == 5) return this.valueColor + "* * * * * " + this.endColor + this.inactiveColor + "* * *" + this.endColor;
            if (stars == 6) return this.valueColor + "* * * * * * " + this.endColor + this.inactiveColor + "* *" + this.endColor;
            if (stars == 7) return this.valueColor + "* * * * * * * " + this.endColor + this.inactiveColor + "*" + this.endColor;

            return this.valueColor + "* * * * * * * *" + this.endColor;
        }

        /// <summary>
        /// Capped values are shown at their cap in the title colour instead of the raw value.
        /// </summary>
        private string CharacterInfoText(int playerID)
        {
            if (playerID < 0 || playerID >= this.sideScroller.player_heroes.Length) return "[Error]";

            GameObject hero = this.sideScroller.player_heroes[playerID];
            obj_player player = hero.GetComponent<obj_player>();
            obj_unit unit = hero.GetComponent<obj_unit>();

            float damageA = player.wm(-1);
            float damageX = player.wm(0);
            float damageB = player.wm(1);
            float damageY = player.wm(2);
            float cdrX = player.statCR4;
            float cdrB = player.statCRO;
            float cdrY = player.statCR3;
            float cdrCapX = player.vz(0);
            float cdrCapB = player.vz(1);
            float cdrCapY = player.vz(2);
            float attackSpeedCap = player.wa();
            float moveSpeedCap = player.wb();
            float attackSpeed = 100f + player.statAS;
            float moveSpeed = 100f + player.statMS;
            float critChance = player.statCC;
            float guardChance = player.statGC;
            float hp = unit.max_HP;
            // Defence and heal apply their percentage bonus: 200 defence with a 50 percent bonus
            // shows 300.
            float defense = player.statDEF * (player.statDEF_perc + 100f) / 100f;
            float defenseReduction = GameHelpers.CalculateDefenseReduction(hero, player);
            float heal = player.statLAK * (player.statLAK_perc + 100f) / 100f;

            string reductionText = "";
            if (defenseReduction < 0f)
            {
                reductionText = "-";
            }
            else if (defenseReduction >= ItemFactory.CritChanceHigh)
            {
                reductionText = this.titleColor + this.FormatValue(defenseReduction * 100f) + "%" + this.endColor;
            }
            else
            {
                reductionText = this.infoColor + this.FormatValue(defenseReduction * 100f) + "%" + this.endColor;
            }

            // Heal is highlighted when it exceeds HP times GameHelpers.CritScaleFactor.
            string healText = heal > hp * GameHelpers.CritScaleFactor ? this.titleColor + this.FormatValue(heal) + this.endColor : this.infoColor + this.FormatValue(heal) + this.endColor;
            float defRating = player.wo();
            float attRating = player.wn();

            string content = "Level: " + this.valueColor + unit.unit_level + this.endColor + "\n\n";
            content = content + "Att. Rating: " + this.infoColor + this.FormatValue(attRating) + this.endColor + "\n";
            content = content + this.playerKeys[playerID][3] + " Dmg: " + this.infoColor + this.FormatValue(damageA) + this.endColor + "\n";
            content = content + this.playerKeys[playerID][0] + " Dmg: " + this.infoColor + this.FormatValue(damageX) + this.endColor + "\n";
            content = content + this.playerKeys[playerID][1] + " Dmg: " + this.infoColor + this.FormatValue(damageB) + this.endColor + "\n";
            content = content + this.playerKeys[playerID][2] + " Dmg: " + this.infoColor + this.FormatValue(damageY) + this.endColor + "\n";

            if (cdrX >= cdrCapX) content = content + this.playerKeys[playerID][0] + " CDR: " + this.titleColor + this.FormatValue(cdrCapX) + "%" + this.endColor + "\n";
            else content = content + this.playerKeys[playerID][0] + " CDR: " + this.infoColor + this.FormatValue(cdrX) + "%" + this.endColor + "\n";

            if (cdrB >= cdrCapB) content = content + this.playerKeys[playerID][1] + " CDR: " + this.titleColor + this.FormatValue(cdrCapB) + "%" + this.endColor + "\n";
            else content = content + this.playerKeys[playerID][1] + " CDR: " + this.infoColor + this.FormatValue(cdrB) + "%" + this.endColor + "\n";

            if (cdrY >= cdrCapY) content = content + this.playerKeys[playerID][2] + " CDR: " + this.titleColor + this.FormatValue(cdrCapY) + "%" + this.endColor + "\n";
            else content = content + this.playerKeys[playerID][2] + " CDR: " + this.infoColor + this.FormatValue(cdrY) + "%" + this.endColor + "\n";

            if (critChance >= ItemFactory.MajorStatLow) content = content + "Crit. Chance: " + this.titleColor + this.FormatValue(ItemFactory.MajorStatLow) + "%" + this.endColor + "\n";
            else content = content + "Crit. Chance: " + this.infoColor + this.FormatValue(critChance) + "%" + this.endColor + "\n";

            // Attack and move speed are shown as 100 plus the bonus, with caps compared on the
            // same basis.
            if (attackSpeed >= attackSpeedCap + 100f) content = content + "Attack Speed: " + this.titleColor + this.FormatValue(attackSpeedCap + 100f) + "%" + this.endColor + "\n";
            else content = content + "Attack Speed: " + this.infoColor + this.FormatValue(attackSpeed) + "%" + this.endColor + "\n";

            content += "\n";
            content = content + "Def. Rating: " + this.infoColor + this.FormatValue(defRating) + this.endColor + "\n";
            content = content + "HP: " + this.infoColor + this.FormatValue(hp) + this.endColor + "\n";
            content = content + "Defense: " + this.infoColor + this.FormatValue(defense) + this.endColor + "\n";
            content = content + "Def. Reduction: " + reductionText + "\n";
            content = content + "Heal per Room: " + healText + "\n";

            if (guardChance >= ItemFactory.BonusBase) content = content + "Guard Chance: " + this.titleColor + this.FormatValue(ItemFactory.BonusBase) + "%" + this.endColor + "\n";
            else content = content + "Guard Chance: " + this.infoColor + this.FormatValue(guardChance) + "%" + this.endColor + "\n";

            if (moveSpeed >= moveSpeedCap + 100f) content = content + "Move Speed: " + this.titleColor + this.FormatValue(moveSpeedCap + 100f) + "%" + this.endColor + "\n";
            else content = content + "Move Speed: " + this.infoColor + this.FormatValue(moveSpeed) + "%" + this.endColor + "\n";

            return content;
        }

        /// <summary>
        /// Lists angel blessings, then demon blessings, skipping zero entries. Softcore heroes get
        /// the removed-on-death warning on demon blessings.
        /// </summary>
        private string BlessingsText(int playerID)
        {
            obj_player player = this.sideScroller.player_heroes[playerID].GetComponent<obj_player>();
            int[] angel = player.blessingAngel;
            int[] devil = player.blessingDevil;
            int angelCount = this.Sum(angel);
            int devilCount = this.Sum(devil);

            if (angelCount + devilCount <= 0) return "No blessings yet...\n";

            string content = "";

            if (angelCount > 0)
            {
                content = content + this.valueColor + "Angel Blessings:\n" + this.endColor;
                this.AppendBlessings(ref content, playerID, angel, true, "", "\n", false);

                if (devilCount > 0) content += "\n";
            }

            if (devilCount > 0)
            {
                if (player.isHardcore)
                {
                    content = content + this.warningColor + "Demon Blessings:\n" + this.endColor;
                }
                else
                {
                    content = content + this.warningColor + "Demon Blessings:\n(Removed on Death!)\n" + this.endColor;
                }

                this.AppendBlessings(ref content, playerID, devil, false, "", "\n", false);
            }

            return content;
        }

        /// <summary>
        /// Plain total of the array; callers use a total of 0 or less to mean no blessings.
        /// </summary>
        private int Sum(int[] values)
        {
            if (values.Length == 0) return 0;

            int sum = 0;
            for (int i = 0; i < values.Length; i++)
            {
                sum += values[i];
            }

            return sum;
        }

        /// <summary>
        /// Appends one line per blessing above zero, or per entry when showEmpty is set. The value
        /// is count times the per-blessing factor from ElementCooldown for angels or
        /// ElementDuration for demons.
        /// </summary>
        private void AppendBlessings(ref string content, int playerID, int[] blessings, bool angel, string prefix, string suffix, bool showEmpty)
        {
            if (this.Sum(blessings) <= 0) return;

            for (int i = 0; i < blessings.Length; i++)
            {
                if (blessings[i] > 0 || showEmpty)
                {
                    float perBlessing = angel ? GameHelpers.ElementCooldown[i] : GameHelpers.ElementDuration[i];
                    float value = blessings[i] * perBlessing;

                    if (blessings[i] <= 0)
                    {
                        content = content + prefix + this.BlessingStatName(i, playerID) + ": " + this.inactiveColor + this.FormatValue(value) + this.endColor + suffix;
                    }
                    else
                    {
                        content = content + prefix + this.BlessingStatName(i, playerID) + ": " + this.infoColor + this.FormatValue(value) + this.endColor + suffix;
                    }
                }
            }
        }

        /// <summary>
        /// Passive i of a tree is lit when the tree's points divided by ElementSlotLimit reach i +
        /// 1; SkillTreeLinks gives the passive id for PassiveName.
        /// </summary>
        private string PassivesText(int playerID, int tree)
        {
            string content = "";
            obj_player player = this.sideScroller.player_heroes[playerID].GetComponent<obj_player>();

            if (tree == 0) content += "Melee";
            else if (tree == 1) content += "Ranged";
            else if (tree == 2) content += "Special";
            else if (tree == 3) content += "Off.";
            else if (tree == 4) content += "Def.";

            content += " Passives:\n\n";

            int pointsPerPassive = GameHelpers.ElementSlotLimit;
            for (int i = 0; i < 8; i++)
            {
                if (player.levelUpgrades[tree] / pointsPerPassive >= i + 1) content += this.valueColor;
                else content += this.inactiveColor;

                content = content + "(" + (i + 1) + ") " + this.PassiveName(GameHelpers.SkillTreeLinks[tree][i], playerID) + this.endColor + "\n";
            }

            content += "\nLearned by stacking \nfive stat points.\n";
            return content;
        }

        private string ItemStatsText(Item item, int playerID, bool showQuality)
        {
            string content = "";

            // Empty slots show [empty].
            if (item == null || item.type < 0) return "[empty]\n";

            // Only pairs present in both lists are shown, and the count is passed on so
            // ComputeStatValue can scale by it.
            int count = Mathf.Min(item.values.Count, item.valueMulti.Count);
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    int stat = item.values[i];
                    float value = ItemFactory.ComputeStatValue(stat, item.valueMulti[i], item.quality, count);
                    string valueText = this.FormatValue(value);

                    // Both branches add a sign in front of the formatted value.
                    if (value < 0f) valueText = "-" + valueText;
                    else valueText = "+" + valueText;

                    if (stat == 0) content = content + "All Dmg: " + this.infoColor + valueText + this.endColor;
                    else if (stat == 1) content = content + "All Dmg: " + this.infoColor + valueText + "%" + this.endColor;
                    else if (stat == 2) content = content + "Skill Dmg: " + this.infoColor + valueText + this.endColor;
                    else if (stat == 3) content = content + "Skill Dmg: " + this.infoColor + valueText + "%" + this.endColor;
                    else if (stat == 4) content = content + this.playerKeys[playerID][0] + " Dmg: " + this.infoColor + valueText + this.endColor;
                    else if (stat == 5) content = content + this.playerKeys[playerID][2] + " Dmg: " + this.infoColor + valueText + this.endColor;
                    else if (stat == 6) content = content + this.playerKeys[playerID][1] + " Dmg: " + this.infoColor + valueText + this.endColor;
                    else if (stat == 7) content = content + "CD Reduction: " + this.infoColor + valueText + "%" + this.endColor;
                    else if (stat == 8) content = content + this.playerKeys[playerID][0] + " CD Red.: " + this.infoColor + valueText + "%" + this.endColor;
                    else if (stat == 9) content = content + this.playerKeys[playerID][2] + " CD Red.: " + this.infoColor + valueText + "%" + this.endColor;
                    else if (stat == 10) content = content + this.playerKeys[playerID][1] + " CD Red.: " + this.infoColor + valueText + "%" + this.endColor;
                    else if (stat == 11) content = content + this.playerKeys[playerID][0] + " Dmg: " + this.infoColor + valueText + this.endColor + " & CDR";
                    else if (stat == 12) content = content + this.playerKeys[playerID][2] + " Dmg: " + this.infoColor + valueText + this.endColor + " & CDR";
                    else if (stat == 13) content = content + this.playerKeys[playerID][1] + " Dmg: " + this.infoColor + valueText + this.endColor + " & CDR";
                    else if (stat == 14) content = content + "Crit. Chance: " + this.infoColor + valueText + "%" + this.endColor;
                    else if (stat == 15) content = content + "Att. Speed: " + this.infoColor + valueText + "%" + this.endColor;
                    else if (stat == 16) content = content + "Defense: " + this.infoColor + valueText + this.endColor;
                    else if (stat == 17) content = content + "Defense: " + this.infoColor + valueText + "%" + this.endColor;
                    else if (stat == 18) content = content + "HP: " + this.infoColor + valueText + this.endColor;
                    else if (stat == 19) content = content + "HP: " + this.infoColor + valueText + "%" + this.endColor;
                    else if (stat == 20) content = content + "Heal per Room: " + this.infoColor + valueText + this.endColor;
                    else if (stat == 21) content = content + "Heal per Room: " + this.infoColor + valueText + "%" + this.endColor;
                    else if (stat == 22) content = content + "Guard Chance: " + this.infoColor + valueText + "%" + this.endColor;
                    else if (stat == 23) content = content + "Move Speed: " + this.infoColor + valueText + "%" + this.endColor;
                    else if (stat == 24) content = content + this.playerKeys[playerID][3] + " Dmg: " + this.infoColor + valueText + this.endColor;

                    content += "\n";
                }

                if (item.isEpic)
                {
                    content = content + this.EpicDescription(playerID, item.epicBonus) + "\n";
                }

                // Shows durability, then durability plus upgrade count in brackets.
                content = content + "Forge Dur.: " + this.valueColor + item.durability + this.endColor + " (" + (item.durability + item.upgradeCount) + ")\n";

                if (showQuality)
                {
                    content = content + "Quality: " + this.valueColor + item.GetRealQuality() + this.endColor + "\n";
                }
            }

            return content;
        }

        // rating changes when equipping the item
        private string CompareText(int playerID, Item item)
        {
            Vector2 difference = this.sideScroller.player_heroes[playerID].GetComponent<obj_player>().wp(item);

            string defense = "Def. Rating: ";
            if (difference.x == 0f) defense = defense + this.inactiveColor + "=" + this.endColor + "\n";
            else if (difference.x > 0f) defense = defense + this.infoColor + "+" + this.FormatValue(difference.x) + this.endColor + "\n";
            else defense = defense + this.warningColor + this.FormatValue(difference.x) + this.endColor + "\n";

            string attack = "Att. Rating: ";
            if (difference.y == 0f) attack = attack + this.inactiveColor + "=" + this.endColor + "\n";
            else if (difference.y > 0f) attack = attack + this.infoColor + "+" + this.FormatValue(difference.y) + this.endColor + "\n";
            else attack = attack + this.warningColor + this.FormatValue(difference.y) + this.endColor + "\n";

            return attack + defense;
        }

        /// <summary>
        /// One decimal place for all menu numbers.
        /// </summary>
        private string FormatValue(float value)
        {
            return GameHelpers.FormatFloat(value, "0.0");
        }

        /// <summary>
        /// Falls back to "player N", counting from 1, when no hero name is set; newLines adds a
        /// blank line for headers.
        /// </summary>
        private string PlayerName(int playerID, bool newLines)
        {
            string name = "player " + (playerID + 1);

            if (this.sideScroller.heroNames[playerID].Length > 0)
            {
                name = this.sideScroller.heroNames[playerID];
            }

            if (newLines) name += "\n\n";

            return name;
        }

        private string PlayerHeader(int playerID)
        {
            return this.PlayerName(playerID, true);
        }

        private string GoldText(int playerID)
        {
            obj_player player = this.sideScroller.player_heroes[playerID].GetComponent<obj_player>();
            return "Gold: " + this.valueColor + player.gold + this.endColor;
        }

        /// <summary>
        /// Colour by fill: above 90 percent warning, above 50 percent title, else info. 9 of 10
        /// slots is exactly 0.9 and uses the title colour.
        /// </summary>
        private string InventoryFillText(int playerID)
        {
            obj_player player = this.sideScroller.player_heroes[playerID].GetComponent<obj_player>();
            int slots = player.invSlots;
            int used = player.vb();
            float fill = (float)used / (float)slots;

            string content = "Inv. full: ";
            if (fill > 0.9f) content += this.warningColor;
            else if (fill > 0.5f) content += this.titleColor;
            else content += this.infoColor;

            content = content + used + "/" + slots + this.endColor;
            return content;
        }

        // create the text objects for every player and start the intro
        private void InitGUIText()
        {
            // Spawns one centred text object per column at x = 1.9 + 4.75 × i (1.9, 6.65, 11.4,
            // 16.15). It fills the HUD and sets state 32, which shows the startup picture when
            // player 3 is set.
            for (int i = 0; i < 4; i++)
            {
                float x = 1.9f + i * 4.75f;
                this.playerGUIText[i] = GameHelpers.SpawnPooled(this.parentGUI, "TEXTMESH_center", x, 10f);
                this.RefreshIngameInfo(i);
                this.SetIngameLabels(i);
                this.ChangeState(i, 32);
            }

            // CommunicationManager.blk.fj() and fd() are called once the startup screens are set.
            CommunicationManager.blk.fj();
            CommunicationManager.blk.fd();

            // The fade runs on its own after Initialize returns.
            this.StartCoroutine(this.FadeInRoutine());
        }

        // fade out the startup image, then show the main menu
        private IEnumerator FadeInRoutine()
        {
            // Holds the startup picture for 3.5 seconds before fading.
            yield return new WaitForSeconds(3.5f);

            this.UpdateVersionLabels();
            SpriteRenderer fullscreen = this.objFullscreenImage.GetComponent<SpriteRenderer>();

            for (int step = 0; step < 25; step++)
            {
                // Alpha goes down 0.05 per step: 0.95 at step 0 and 0 at step 19. Steps 20 to 24
                // stay at 0, holding the blank screen for another 0.25 seconds.
                float alpha = (19 - step) * 0.05f;
                if (alpha < 0f) alpha = 0f;

                fullscreen.color = new Color(1f, 1f, 1f, alpha);
                yield return new WaitForSeconds(0.05f);
            }

            for (int i = 0; i < 4; i++)
            {
                // The first title ends the start's binding stage: per-player input runs from
                // here on (menus on the players' own keys) and the saved gamepads are loaded.
                if (i == 0) this.sideScroller.ExitBindingMode();
                else this.ChangeState(i, 3);
            }

            // Alpha is restored for the picture's next use; SetLogoVisible hides the object
            // whenever a screen turns the logo on or off.
            fullscreen.color = new Color(1f, 1f, 1f, 1f);
        }

        /// <summary>
        /// Writes CommunicationManager.blk.fh() and fi() into logo objects 6 and 7, which
        /// SetLogoVisible shows only with showInfo.
        /// </summary>
        public void UpdateVersionLabels()
        {
            string versionText = CommunicationManager.blk.fh();
            string newsText = CommunicationManager.blk.fi();

            this.logoImage[6].GetComponent<TextMesh>().text = versionText;
            this.logoImage[7].GetComponent<TextMesh>().text = newsText;
        }

        // show the dungeon cleared pages one after another
        private IEnumerator PageCycleRoutine()
        {
            // Every 0.7 seconds the next cumulative page is shown. The fourth wait hands over to
            // the final result screen, about 2.8 seconds after the start.
            for (int page = 0; page < 4; page++)
            {
                yield return new WaitForSeconds(0.7f);

                this.sideScroller.bcp(10);

                if (page < 3)
                {
                    // The main player's current column is kept while the page advances.
                    this.ShowContent(this.acPlayer, page + 1, this.atContent[this.acPlayer].cew);
                }
            }

            this.ChangeState(this.acPlayer, 25);
        }

        // centered text or text in the player's column
        private void SetTextPosition(int playerID, bool centered)
        {
            // Column x matches InitGUIText; centred screens use x = 9.
            float x = 1.9f + playerID * 4.75f;
            if (centered) x = 9f;

            this.SetPosition(this.playerGUIText[playerID], new Vector3(x, this.playerGUIText[playerID].transform.position.y, this.playerGUIText[playerID].transform.position.z));
        }

        /// <summary>
        /// Left alignment also moves the text to x = -0.3. Centred alignment leaves the position
        /// for SetTextPosition to set.
        /// </summary>
        private void SetTextAlignment(int playerID, bool left)
        {
            TextMesh mesh = this.playerGUIText[playerID].GetComponent<TextMesh>();
            TextAlignment alignment = TextAlignment.Center;
            TextAnchor anchor = TextAnchor.UpperCenter;
            float x = -0.3f;

            if (left)
            {
                alignment = TextAlignment.Left;
                anchor = TextAnchor.UpperLeft;
                this.SetPosition(this.playerGUIText[playerID], new Vector3(x, this.playerGUIText[playerID].transform.position.y, this.playerGUIText[playerID].transform.position.z));
            }

            if (mesh)
            {
                mesh.alignment = alignment;
                mesh.anchor = anchor;
            }
        }

        /// <summary>
        /// Logo object 5 stays on whatever is passed. Without showInfo, the version, credits and
        /// news objects are hidden. The fullscreen picture is hidden here too.
        /// </summary>
        private void SetLogoVisible(bool visible, bool showInfo)
        {
            for (int i = 0; i < this.logoImage.Length; i++)
            {
                if (i == 5) this.logoImage[i].SetActive(true);
                else this.logoImage[i].SetActive(visible);
            }

            this.SetNewsVisible(visible);

            if (!showInfo)
            {
                this.logoImage[3].SetActive(false);
                this.logoImage[4].SetActive(false);
                this.logoImage[6].SetActive(false);
                this.logoImage[7].SetActive(false);
            }

            this.objFullscreenImage.SetActive(false);

            // A visible logo hides every player's background.
            if (visible)
            {
                for (int i = 0; i < this.backgroundImage.Length; i++)
                {
                    this.SetBackgroundVisible(i, false);
                }
            }
        }

        private void SetNewsVisible(bool visible)
        {
            NewsBox.bsw.iy(visible);
        }

        private void SetBackgroundVisible(int playerID, bool visible)
        {
            this.backgroundImage[playerID].SetActive(visible);
            this.backgroundImageBorder[playerID].SetActive(visible);
            this.backgroundFrame[playerID].SetActive(visible);
        }

        /// <summary>
        /// Puts an empty quad tag in front of every text. Objects without a TextMesh are skipped.
        /// </summary>
        public static void SetMeshText(GameObject target, string text)
        {
            TextMesh mesh = target.GetComponent<TextMesh>();
            if (mesh)
            {
                mesh.text = "<quad material=1 size=15 x=0 y=0 width=0 height=1/>" + text;
            }
        }

        public static void SetObjectActive(GameObject target, bool active)
        {
            target.SetActive(active);
        }

        private void SetPosition(GameObject target, Vector3 position)
        {
            target.transform.position = position;
        }

        /// <summary>
        /// Brightness 0 to 4 gives logo alpha 0.15 to 0.55.
        /// </summary>
        public void UpdateLogoAlpha()
        {
            float alpha = 0.15f + this.sideScroller.optionsBrightness * 0.1f;
            this.logoImage[0].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, alpha);
        }

        /// <summary>
        /// store a new grid; mode 1 keeps the current cursor position
        /// </summary>
        private void UpdateGridAndDisplay(int playerID, List<List<string>> atGrid, int mode)
        {
            // Empty grids or columns are ignored, so the previous screen stays up.
            if (playerID < 0 || playerID >= 4) return;
            if (atGrid.Count <= 0) return;
            if (atGrid[0].Count <= 0) return;

            this.atAllDisplaygrids[playerID] = atGrid;

            // Mode 1 keeps the page and link cursors and only clamps them to the new grid; actions
            // use it to redraw after a change.
            if (mode == 1)
            {
                this.ClampContent(playerID);
                this.atCurrentGrid[playerID] = this.atAllDisplaygrids[playerID][this.atContent[playerID].cew][this.atContent[playerID].cev];
                this.ParseLinks(playerID);
                this.RefreshDisplay(playerID);
                return;
            }

            // Mode 0 starts at the first link and on page 0 of column 0.
            this.atCurrentLinks[playerID] = new ContentCursor(0, 0);
            this.ShowContent(playerID, 0, 0);
        }

        /// <summary>
        /// Only lowers indices that are too high; negative cursors are left for MoveCursor and
        /// ChangePage to wrap.
        /// </summary>
        private void ClampContent(int playerID)
        {
            if (this.atContent[playerID].cew >= this.atAllDisplaygrids[playerID].Count)
            {
                this.atContent[playerID].cew = this.atAllDisplaygrids[playerID].Count - 1;
            }

            if (this.atContent[playerID].cev >= this.atAllDisplaygrids[playerID][this.atContent[playerID].cew].Count)
            {
                this.atContent[playerID].cev = this.atAllDisplaygrids[playerID][this.atContent[playerID].cew].Count - 1;
            }
        }

        /// <summary>
        /// Sets the page cursor and reparses links. The link cursor is kept and clamped by
        /// RefreshDisplay.
        /// </summary>
        private void ShowContent(int playerID, int page, int column)
        {
            this.atContent[playerID] = new ContentCursor(page, column);
            this.atCurrentGrid[playerID] = this.atAllDisplaygrids[playerID][this.atContent[playerID].cew][this.atContent[playerID].cev];

            this.ParseLinks(playerID);
            this.RefreshDisplay(playerID);
        }

        // find all links [[...]] per line and their positions in the text
        private void ParseLinks(int playerID)
        {
            // Two structures are rebuilt. atAllLinkRanges holds, per text line containing links,
            // the running numbers of its links. linkPositions holds the character offset of each
            // "[[" in the whole page.
            this.atAllLinkRanges[playerID].Clear();
            this.linkPositions[playerID].Clear();

            // Empty lines are dropped, so only lines holding links become link lines. "A [[x]]
            // [[y]]" followed by "[[z]]" gives lines [0, 1] and [2].
            string[] lines = this.atCurrentGrid[playerID].Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
            if (lines.Length < 1) return;

            int linkNo = 0;

            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].Length > 0)
                {
                    List<int> lineLinks = new List<int>();
                    int index = -1;

                    while (true)
                    {
                        index = lines[i].IndexOf("[[", index + 1);
                        if (index < 0) break;

                        lineLinks.Add(linkNo);
                        linkNo++;
                    }

                    if (lineLinks.Count > 0)
                    {
                        this.atAllLinkRanges[playerID].Add(lineLinks);
                    }
                }
            }

            // Both passes count every "[[", so link numbers index linkPositions directly in
            // BuildDisplayText.
            if (this.atAllLinkRanges[playerID].Count < 1) return;

            int position = -1;

            while (true)
            {
                position = this.atCurrentGrid[playerID].IndexOf("[[", position + 1);
                if (position < 0) break;

                this.linkPositions[playerID].Add(position);
            }
        }

        private void RefreshDisplay(int playerID)
        {
            if (playerID < 0 || playerID >= 4) return;

            // With no links the cursor resets to 0, 0; otherwise line and index are clamped into
            // the current link layout.
            if (this.atAllLinkRanges[playerID].Count < 1)
            {
                this.atCurrentLinks[playerID].cew = 0;
                this.atCurrentLinks[playerID].cev = 0;
            }
            else
            {
                if (this.atCurrentLinks[playerID].cew >= this.atAllLinkRanges[playerID].Count)
                {
                    this.atCurrentLinks[playerID].cew = this.atAllLinkRanges[playerID].Count - 1;
                }
                if (this.atCurrentLinks[playerID].cew < 0)
                {
                    this.atCurrentLinks[playerID].cew = 0;
                }
                if (this.atCurrentLinks[playerID].cev >= this.atAllLinkRanges[playerID][this.atCurrentLinks[playerID].cew].Count)
                {
                    this.atCurrentLinks[playerID].cev = this.atAllLinkRanges[playerID][this.atCurrentLinks[playerID].cew].Count - 1;
                }
                if (this.atCurrentLinks[playerID].cev < 0)
                {
                    this.atCurrentLinks[playerID].cev = 0;
                }
            }

            this.ClampContent(playerID);

            string text = this.BuildDisplayText(playerID);
            // A pending message is added below the page until its timer runs out.
            if (this.displayedMessage[playerID].Length > 0)
            {
                text = text + "\n" + this.displayedMessage[playerID];
            }

            SetMeshText(this.playerGUIText[playerID], text);
            this.UpdateBackgroundImage(playerID);
        }

        // replace link tags with colors, the selected link is highlighted
        private string BuildDisplayText(int playerID)
        {
            // The selected link's "[[" is swapped for the highlight tag first, at its stored
            // offset; the remaining brackets then become link tags. Swapping at the offset first
            // keeps the stored offsets valid.
            string text = this.atCurrentGrid[playerID];
            int link = this.GetSelectedLinkIndex(playerID);

            if (link >= 0 && link < this.linkPositions[playerID].Count)
            {
                int position = this.linkPositions[playerID][link];
                text = text.Substring(0, position) + this.highlightColor + text.Substring(position + 2);
                text = text.Replace("[[", this.linkColor);
                text = text.Replace("]]", this.linkEndColor);
            }

            return text;
        }

        /// <summary>
        /// number of the selected link in the current grid, -1 if none
        /// </summary>
        public int GetSelectedLinkIndex(int playerID)
        {
            // Turns line and index into the running link number, or -1 when the cursor is outside
            // the layout.
            int index = this.atCurrentLinks[playerID].cev;
            int line = this.atCurrentLinks[playerID].cew;

            if (line >= 0 && line < this.atAllLinkRanges[playerID].Count && index >= 0 && index < this.atAllLinkRanges[playerID][line].Count)
            {
                return this.atAllLinkRanges[playerID][line][index];
            }

            return -1;
        }

        // image behind the menu text, depending on the state
        private void UpdateBackgroundImage(int playerID)
        {
            // Picks the picture behind a player's text from the state and current page. States
            // without a rule clear it.
            if (playerID < 0 || playerID >= this.backgroundImage.Length)
            {
                this.SetImage(playerID, null);
                return;
            }

            // champion selection
            if (this.playerState[playerID] == 18)
            {
                // Champion pages 1 to 13 have their own images and page 0 the default. Pictures
                // take the player's tint.
                int page = this.atContent[playerID].cev;
                this.SetPlayerTint(playerID, true);

                if (page == 1) this.SetImage(playerID, this.images[13]);
                else if (page == 2) this.SetImage(playerID, this.images[14]);
                else if (page == 3) this.SetImage(playerID, this.images[15]);
                else if (page == 4) this.SetImage(playerID, this.images[16]);
                else if (page == 5) this.SetImage(playerID, this.images[17]);
                else if (page == 6) this.SetImage(playerID, this.images[23]);
                else if (page == 7) this.SetImage(playerID, this.images[24]);
                else if (page == 8) this.SetImage(playerID, this.images[25]);
                else if (page == 9) this.SetImage(playerID, this.images[26]);
                else if (page == 10) this.SetImage(playerID, this.images[59]);
                else if (page == 11) this.SetImage(playerID, this.images[60]);
                else if (page == 12) this.SetImage(playerID, this.images[61]);
                else if (page == 13) this.SetImage(playerID, this.images[62]);
                else this.SetImage(playerID, this.images[12]);
                return;
            }

            // hero files
            if (this.playerState[playerID] == 27)
            {
                // The class picture of the file on the current page; the page index equals the
                // file index.
                List<string> files = this.sideScroller.saveFiles;
                int file = this.atContent[playerID].cev;

                if (files == null || file < 0 || file >= files.Count)
                {
                    this.SetImage(playerID, null);
                    return;
                }

                int classID = this.sideScroller.saveData[file].classID;
                this.SetPlayerTint(playerID, true);
                this.SetClassImage(playerID, classID);
                return;
            }

            // delete hero
            if (this.playerState[playerID] == 39)
            {
                List<string> files = this.sideScroller.saveFiles;

                if (this.storeNumbers[playerID].Count <= 0)
                {
                    this.SetImage(playerID, null);
                    return;
                }

                int file = this.storeNumbers[playerID][0];
                if (files == null || file < 0 || file >= files.Count)
                {
                    this.SetImage(playerID, null);
                    return;
                }

                int classID = this.sideScroller.saveData[file].classID;
                // The delete screen uses rarity colour 7 instead of the player tint.
                this.SetRarityColor(playerID, 7);
                this.SetClassImage(playerID, classID);
                return;
            }

            // new hero
            if (this.playerState[playerID] == 28)
            {
                // The page index is the class number.
                int classID = this.atContent[playerID].cev;
                this.SetPlayerTint(playerID, true);
                this.SetClassImage(playerID, classID);
                return;
            }

            if (playerID >= this.sideScroller.player_heroes.Length || this.sideScroller.player_heroes[playerID] == null)
            {
                this.SetImage(playerID, null);
                return;
            }

            obj_player player = this.sideScroller.player_heroes[playerID].GetComponent<obj_player>();

            // big treasure
            if (this.playerState[playerID] == 4)
            {
                // Item type picks the picture, prefix the rarity tint, and epic items get the
                // border.
                Item item = null;
                Sprite border = null;
                int type = -1;
                int prefix = -1;

                if (this.atContent[playerID].cev == 0) item = this.sideScroller.newItemSelection[playerID][0];
                else if (this.atContent[playerID].cev == 1) item = this.sideScroller.newItemSelection[playerID][1];
                else if (this.atContent[playerID].cev == 2) item = this.sideScroller.newItemSelection[playerID][2];

                if (item != null)
                {
                    type = item.type;
                    prefix = item.prefixID;
                    if (item.isEpic) border = this.images[63];
                }

                // With a full inventory only gold is offered, so the picture follows entry 2
                // whatever page is shown.
                if (player.va() <= 0)
                {
                    type = this.sideScroller.newItemSelection[playerID][2].type;
                    prefix = this.sideScroller.newItemSelection[playerID][2].prefixID;
                }

                this.SetRarityColor(playerID, prefix);

                if (type == 0) this.SetImageWithBorder(playerID, player.weaponIcon, border);
                else if (type == 1) this.SetImageWithBorder(playerID, this.images[6], border);
                else if (type == 2) this.SetImageWithBorder(playerID, this.images[5], border);
                else if (type == 3) this.SetImageWithBorder(playerID, this.images[8], border);
                else if (type == 4) this.SetImageWithBorder(playerID, this.images[7], border);
                else if (type == 5) this.SetImageWithBorder(playerID, this.images[9], border);
                else this.SetImage(playerID, null);
                return;
            }

            // inventory
            if (this.playerState[playerID] == 6)
            {
                Sprite border = null;
                int slot = -1;

                // Pages past the found items show the empty picture (image 10) with no tint.
                if (this.atContent[playerID].cev < this.foundItems[playerID].Count && this.atContent[playerID].cev < this.itemSlots[playerID].Count)
                {
                    Item item = this.foundItems[playerID][this.atContent[playerID].cev];
                    int prefix = item.prefixID;
                    if (item.isEpic) border = this.images[63];

                    this.SetRarityColor(playerID, prefix);
                    slot = this.itemSlots[playerID][this.atContent[playerID].cev];
                }
                else
                {
                    this.SetRarityColor(playerID, -1);
                    this.SetImage(playerID, this.images[10]);
                    return;
                }

                if (slot == 0) this.SetImageWithBorder(playerID, player.weaponIcon, border);
                else if (slot == 1) this.SetImageWithBorder(playerID, this.images[6], border);
                else if (slot == 2) this.SetImageWithBorder(playerID, this.images[5], border);
                else if (slot == 3) this.SetImageWithBorder(playerID, this.images[8], border);
                else if (slot == 4) this.SetImageWithBorder(playerID, this.images[7], border);
                else this.SetImage(playerID, null);
                return;
            }

            // blacksmith
            if (this.playerState[playerID] == 13)
            {
                Sprite border = null;
                int page = this.atContent[playerID].cev;
                int prefix = -1;
                Item[] equipment = player.eq_items;

                // empty slots are not displayed
                int slot = page;
                for (int i = 0; i < equipment.Length; i++)
                {
                    if (i <= slot)
                    {
                        if (equipment[i] == null || equipment[i].type < 0) slot++;
                    }
                }

                if (slot >= 0 && slot < equipment.Length)
                {
                    if (equipment[slot] == null || equipment[slot].type < 0)
                    {
                        this.SetRarityColor(playerID, -1);
                        this.SetImage(playerID, this.images[10]);
                        return;
                    }

                    Item item = equipment[slot];
                    prefix = item.prefixID;
                    if (item.isEpic) border = this.images[63];

                    this.SetRarityColor(playerID, prefix);

                    if (slot == 0) this.SetImageWithBorder(playerID, player.weaponIcon, border);
                    else if (slot == 1) this.SetImageWithBorder(playerID, this.images[6], border);
                    else if (slot == 2) this.SetImageWithBorder(playerID, this.images[5], border);
                    else if (slot == 3) this.SetImageWithBorder(playerID, this.images[8], border);
                    else if (slot == 4) this.SetImageWithBorder(playerID, this.images[7], border);
                    else this.SetImage(playerID, null);
                    return;
                }

                // inventory space page
                this.SetRarityColor(playerID, prefix);
                this.SetImage(playerID, this.images[11]);
                return;
            }

            // scoundrel
            if (this.playerState[playerID] == 37)
            {
                int page = this.atContent[playerID].cev;

                // The ring picture is tinted by ring level; pages 1 to 8 use images 28 to 35
                // untinted.
                if (page == 0)
                {
                    this.SetImage(playerID, this.images[27]);

                    if (player.tricksterBonus[0] == 4) this.SetRarityColor(playerID, 10);
                    else if (player.tricksterBonus[0] == 3) this.SetRarityColor(playerID, 3);
                    else if (player.tricksterBonus[0] == 2) this.SetRarityColor(playerID, 0);
                    else this.SetRarityColor(playerID, 2);
                    return;
                }

                if (page >= 1 && page <= 8)
                {
                    this.SetImage(playerID, this.images[27 + page]);
                    this.SetRarityColor(playerID, -1);
                    return;
                }

                this.SetImage(playerID, null);
                return;
            }

            this.SetImage(playerID, null);
        }

        /// <summary>
        /// Classes 1 to 6 have their own images; class 0 and others use image 12.
        /// </summary>
        private void SetClassImage(int playerID, int classID)
        {
            if (classID == 1) this.SetImage(playerID, this.images[14]);
            else if (classID == 2) this.SetImage(playerID, this.images[16]);
            else if (classID == 3) this.SetImage(playerID, this.images[23]);
            else if (classID == 4) this.SetImage(playerID, this.images[25]);
            else if (classID == 5) this.SetImage(playerID, this.images[59]);
            else if (classID == 6) this.SetImage(playerID, this.images[61]);
            else this.SetImage(playerID, this.images[12]);
        }

        private void SetImage(int playerID, Sprite image)
        {
            this.SetImageWithBorder(playerID, image, null);
        }

        /// <summary>
        /// A null image hides the picture and a null border hides the border, so SetImage(…, null)
        /// clears both.
        /// </summary>
        private void SetImageWithBorder(int playerID, Sprite image, Sprite border)
        {
            if (playerID < 0 || playerID >= this.backgroundImage.Length) return;

            if (image == null)
            {
                this.backgroundImage[playerID].SetActive(false);
            }
            else
            {
                this.backgroundImage[playerID].SetActive(true);
                this.backgroundImage[playerID].GetComponent<SpriteRenderer>().sprite = image;
            }

            if (border == null)
            {
                this.backgroundImageBorder[playerID].SetActive(false);
                return;
            }

            this.backgroundImageBorder[playerID].SetActive(true);
            this.backgroundImageBorder[playerID].GetComponent<SpriteRenderer>().sprite = border;
        }

        /// <summary>
        /// Prefixes outside ItemFactory.RarityColors reset the tint to white.
        /// </summary>
        private void SetRarityColor(int playerID, int prefix)
        {
            if (prefix < 0 || prefix >= ItemFactory.RarityColors.Length)
            {
                this.backgroundImage[playerID].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
                return;
            }

            this.backgroundImage[playerID].GetComponent<SpriteRenderer>().color = ItemFactory.RarityColors[prefix];
        }

        /// <summary>
        /// The tint comes from playerImageColor, which SetFrameColor updates.
        /// </summary>
        private void SetPlayerTint(int playerID, bool tinted)
        {
            if (tinted)
            {
                this.backgroundImage[playerID].GetComponent<SpriteRenderer>().color = this.playerImageColor[playerID];
                return;
            }

            this.backgroundImage[playerID].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
        }

        private void ShowFullscreenImage(Sprite image)
        {
            this.objFullscreenImage.SetActive(true);
            this.objFullscreenImage.GetComponent<SpriteRenderer>().sprite = image;
        }

        /// <summary>
        /// display a short warning message below the menu
        /// </summary>
        public void ShowError(int playerID, string message)
        {
            this.SetMessage(playerID, message);
            this.RefreshDisplay(playerID);
        }

        private void SetMessage(int playerID, string message)
        {
            this.displayedMessage[playerID] = this.warningColor + message + this.endColor;
            this.messageTimer[playerID] = 1f;
        }

        /// <summary>
        /// Out-of-range numbers give "-".
        /// </summary>
        public string GetChampionName(int champion)
        {
            if (champion < 0 || champion >= this.availableChampionNames.Count) return "-";

            return this.availableChampionNames[champion];
        }

        /// <summary>
        /// Champion 0 and any number not listed use the last else block.
        /// </summary>
        public string ChampionDescription(int champion, int playerID)
        {
            string content = "";

            if (champion == 1)
            {
                content += "Class: Knight";
                content = content + "\nOffsensive: " + this.RatingStars(4);
                content = content + "\nDefensive: " + this.RatingStars(2);
                content = content + "\nSpeed: " + this.RatingStars(4);
                content = content + "\n\n" + this.playerKeys[playerID][0] + ": Sky Slash";
                content += "\nmelee, high air";
                content = content + "\nSkill: " + this.RatingStars(2);
                content = content + "\n\n" + this.playerKeys[playerID][1] + ": Sword Blast";
                content += "\nshort range, push";
                content = content + "\nSkill: " + this.RatingStars(4);
                content = content + "\n\n" + this.playerKeys[playerID][2] + ": Sword Dash";
                content += "\nfast move, +air, +dmg";
                content = content + "\nSkill: " + this.RatingStars(4);
            }
            else if (champion == 2)
            {
                content += "Class: Barbarian";
                content = content + "\nOffsensive: " + this.RatingStars(3);
                content = content + "\nDefensive: " + this.RatingStars(3);
                content = content + "\nSpeed: " + this.RatingStars(4);
                content = content + "\n\n" + this.playerKeys[playerID][0] + ": Shockwave";
                content += "\nhit ground, high air";
                content = content + "\nSkill: " + this.RatingStars(4);
                content = content + "\n\n" + this.playerKeys[playerID][1] + ": Throw Axe";
                content += "\nrange, single hit";
                content = content + "\nSkill: " + this.RatingStars(4);
                content = content + "\n\n" + this.playerKeys[playerID][2] + ": Whirlwind";
                content += "\ncontrol, aoe, endu";
                content = content + "\nSkill: " + this.RatingStars(2);
            }
            else if (champion == 3)
            {
                content += "Class: Barbarian";
                content = content + "\nOffsensive: " + this.RatingStars(5);
                content = content + "\nDefensive: " + this.RatingStars(3);
                content = content + "\nSpeed: " + this.RatingStars(2);
                content = content + "\n\n" + this.playerKeys[playerID][0] + ": Shockwave";
                content += "\nhit ground, high air";
                content = content + "\nSkill: " + this.RatingStars(3);
                content = content + "\n\n" + this.playerKeys[playerID][1] + ": Throw Axe";
                content += "\nrange, single hit";
                content = content + "\nSkill: " + this.RatingStars(2);
                content = content + "\n\n" + this.playerKeys[playerID][2] + ": Hurricane";
                content += "\ncontrol, aoe, +dur.";
                content = content + "\nSkill: " + this.RatingStars(5);
            }
            else if (champion == 4)
            {
                content += "Class: Paladin";
                content = content + "\nOffsensive: " + this.RatingStars(3);
                content = content + "\nDefensive: " + this.RatingStars(4);
                content = content + "\nSpeed: " + this.RatingStars(3);
                content = content + "\n\n" + this.playerKeys[playerID][0] + ": Force Nova";
                content += "\nmelee, aoe, endu";
                content = content + "\nSkill: " + this.RatingStars(2);
                content = content + "\n\n" + this.playerKeys[playerID][1] + ": Spirit";
                content += "\nhigh range, air";
                content = content + "\nSkill: " + this.RatingStars(5);
                content = content + "\n\n" + this.playerKeys[playerID][2] + ": Holy Cross";
                content += "\nslow, aoe, push";
                content = content + "\nSkill: " + this.RatingStars(3);
            }
            else if (champion == 5)
            {
                content += "Class: Paladin";
                content = content + "\nOffsensive: " + this.RatingStars(4);
                content = content + "\nDefensive: " + this.RatingStars(3);
                content = content + "\nSpeed: " + this.RatingStars(3);
                content = content + "\n\n" + this.playerKeys[playerID][0] + ": Force Nova";
                content += "\nmelee, aoe, endu";
                content = content + "\nSkill: " + this.RatingStars(3);
                content = content + "\n\n" + this.playerKeys[playerID][1] + ": Spirit";
                content += "\nhigh range, air";
                content = content + "\nSkill: " + this.RatingStars(3);
                content = content + "\n\n" + this.playerKeys[playerID][2] + ": Cross Trap";
                content += "\nstationary, explodes";
                content = content + "\nSkill: " + this.RatingStars(4);
            }
            else if (champion == 6)
            {
                content += "Class: Sentinel";
                content = content + "\nOffsensive: " + this.RatingStars(2);
                content = content + "\nDefensive: " + this.RatingStars(5);
                content = content + "\nSpeed: " + this.RatingStars(3);
                content = content + "\n\n" + this.playerKeys[playerID][0] + ": Breaker";
                content += "\nmelee, break shots";
                content = content + "\nSkill: " + this.RatingStars(2);
                content = content + "\n\n" + this.playerKeys[playerID][1] + ": Throw Spear";
                content += "\nmed. range, gravity";
                content = content + "\nSkill: " + this.RatingStars(3);
                content = content + "\n\n" + this.playerKeys[playerID][2] + ": Dragon Jump";
                content += "\nmove, endu, hit ground";
                content = content + "\nSkill: " + this.RatingStars(5);
            }
            else if (champion == 7)
            {
                content += "Class: Sentinel";
                content = content + "\nOffsensive: " + this.RatingStars(3);
                content = content + "\nDefensive: " + this.RatingStars(3);
                content = content + "\nSpeed: " + this.RatingStars(4);
                content = content + "\n\n" + this.playerKeys[playerID][0] + ": Breaker";
                content += "\nmelee, break shots";
                content = content + "\nSkill: " + this.RatingStars(3);
                content = content + "\n\n" + this.playerKeys[playerID][1] + ": Thunder Spear";
                content += "\ngravity, sparks";
                content = content + "\nSkill: " + this.RatingStars(5);
                content = content + "\n\n" + this.playerKeys[playerID][2] + ": Dragon Jump";
                content += "\nmove, endu, hit ground";
                content = content + "\nSkill: " + this.RatingStars(2);
            }
            else if (champion == 8)
            {
                content += "Class: Archer";
                content = content + "\nOffsensive: " + this.RatingStars(4);
                content = content + "\nDefensive: " + this.RatingStars(3);
                content = content + "\nSpeed: " + this.RatingStars(3);
                content = content + "\n\n" + this.playerKeys[playerID][0] + ": Piercing Blow";
                content += "\nfast, medium range, air";
                content = content + "\nSkill: " + this.RatingStars(2);
                content = content + "\n\n" + this.playerKeys[playerID][1] + ": Mighty Arrow";
                content += "\nrange, single hit, push";
                content = content + "\nSkill: " + this.RatingStars(5);
                content = content + "\n\n" + this.playerKeys[playerID][2] + ": Multishot";
                content += "\nrange, five shots";
                content = content + "\nSkill: " + this.RatingStars(3);
            }
            else if (champion == 9)
            {
                content += "Class: Archer";
                content = content + "\nOffsensive: " + this.RatingStars(5);
                content = content + "\nDefensive: " + this.RatingStars(2);
                content = content + "\nSpeed: " + this.RatingStars(3);
                content = content + "\n\n" + this.playerKeys[playerID][0] + ": Piercing Blow";
                content += "\nfast, medium range, air";
                content = content + "\nSkill: " + this.RatingStars(3);
                content = content + "\n\n" + this.playerKeys[playerID][1] + ": Mighty Arrow";
                content += "\nrange, single hit, push";
                content = content + "\nSkill: " + this.RatingStars(3);
                content = content + "\n\n" + this.playerKeys[playerID][2] + ": Wave Shot";
                content += "\nslow, 5 shots, V-shape";
                content = content + "\nSkill: " + this.RatingStars(4);
            }
            else if (champion == 10)
            {
                content += "Class: Vamp Hunter";
                content = content + "\nOffsensive: " + this.RatingStars(2);
                content = content + "\nDefensive: " + this.RatingStars(4);
                content = content + "\nSpeed: " + this.RatingStars(4);
                content = content + "\n\n" + this.playerKeys[playerID][0] + ": Napalm";
                content += "\nmedium range, push";
                content = content + "\nSkill: " + this.RatingStars(3);
                content = content + "\n\n" + this.playerKeys[playerID][1] + ": Boomerang";
                content += "\nmedium range, returns";
                content = content + "\nSkill: " + this.RatingStars(4);
                content = content + "\n\n" + this.playerKeys[playerID][2] + ": Orbit Shield";
                content += "\n3 orbiting shots, invi";
                content = content + "\nSkill: " + this.RatingStars(3);
            }
            else if (champion == 11)
            {
                content += "Class: Vamp Hunter";
                content = content + "\nOffsensive: " + this.RatingStars(2);
                content = content + "\nDefensive: " + this.RatingStars(3);
                content = content + "\nSpeed: " + this.RatingStars(5);
                content = content + "\n\n" + this.playerKeys[playerID][0] + ": Flamestrike";
                content += "\n2 directions, push";
                content = content + "\nSkill: " + this.RatingStars(5);
                content = content + "\n\n" + this.playerKeys[playerID][1] + ": Boomerang";
                content += "\nmedium range, returns";
                content = content + "\nSkill: " + this.RatingStars(3);
                content = content + "\n\n" + this.playerKeys[playerID][2] + ": Orbit Shield";
                content += "\n3 orbiting shots, invi";
                content = content + "\nSkill: " + this.RatingStars(2);
            }
            else if (champion == 12)
            {
                content += "Class: Mage";
                content = content + "\nOffsensive: " + this.RatingStars(4);
                content = content + "\nDefensive: " + this.RatingStars(2);
                content = content + "\nSpeed: " + this.RatingStars(4);
                content = content + "\n\n" + this.playerKeys[playerID][0] + ": Snake Bolt";
                content += "\nmedium range, splits";
                content = content + "\nSkill: " + this.RatingStars(2);
                content = content + "\n\n" + this.playerKeys[playerID][1] + ": Fire Ball";
                content += "\nhigh range, explodes";
                content = content + "\nSkill: " + this.RatingStars(3);
                content = content + "\n\n" + this.playerKeys[playerID][2] + ": Comet Rain";
                content += "\nlots of small meteors";
                content = content + "\nSkill: " + this.RatingStars(5);
            }
            else if (champion == 13)
            {
                content += "Class: Mage";
                content = content + "\nOffsensive: " + this.RatingStars(4);
                content = content + "\nDefensive: " + this.RatingStars(4);
                content = content + "\nSpeed: " + this.RatingStars(2);
                content = content + "\n\n" + this.playerKeys[playerID][0] + ": Snake Nova";
                content += "\nshort range, 8 shots";
                content = content + "\nSkill: " + this.RatingStars(4);
                content = content + "\n\n" + this.playerKeys[playerID][1] + ": Fire Ball";
                content += "\nhigh range, explodes";
                content = content + "\nSkill: " + this.RatingStars(3);
                content = content + "\n\n" + this.playerKeys[playerID][2] + ": Comet Rain";
                content += "\nlots of small meteors";
                content = content + "\nSkill: " + this.RatingStars(3);
            }
            else
            {
                content += "Class: Knight";
                content = content + "\nOffsensive: " + this.RatingStars(3);
                content = content + "\nDefensive: " + this.RatingStars(4);
                content = content + "\nSpeed: " + this.RatingStars(3);
                content = content + "\n\n" + this.playerKeys[playerID][0] + ": Sky Slash";
                content += "\nmelee, high air";
                content = content + "\nSkill: " + this.RatingStars(5);
                content = content + "\n\n" + this.playerKeys[playerID][1] + ": Sword Blast";
                content += "\nshort range, push";
                content = content + "\nSkill: " + this.RatingStars(2);
                content = content + "\n\n" + this.playerKeys[playerID][2] + ": Shield Dash";
                content += "\nfast move, invi";
                content = content + "\nSkill: " + this.RatingStars(3);
            }

            return content;
        }

        /// <summary>
        /// Maps epic bonus codes to text. Unknown codes show "???".
        /// </summary>
        public string EpicDescription(int playerID, int epicBonus)
        {
            if (epicBonus == 1000) return this.epicColor + "Epic: +1.5 all damage\nper hero level" + this.endColor;
            if (epicBonus == 1001) return this.epicColor + "Epic: " + this.endColor + this.playerKeys[playerID][3] + this.epicColor + " has 100%\ncritical chance" + this.endColor;
            if (epicBonus == 1002) return this.epicColor + "Epic: +10% All CD\nreduction, +5% cap" + this.endColor;
            if (epicBonus == 1003) return this.epicColor + "Epic: +27% attack\nspeed, +10% cap" + this.endColor;
            if (epicBonus == 1004) return this.epicColor + "Epic: +15% all damage" + this.endColor;
            if (epicBonus == 1006) return this.epicColor + "Epic: +25% crit. chance" + this.endColor;
            if (epicBonus == 1007) return this.epicColor + "Epic: Guard chance also\ngives crit. chance" + this.endColor;
            if (epicBonus == 1009) return this.epicColor + "Epic: +60% critical\ndamage" + this.endColor;
            if (epicBonus == 2000) return this.epicColor + "Epic: +6 heal per\nroom per hero level" + this.endColor;
            if (epicBonus == 2001) return this.epicColor + "Epic: on damage taken\n>7% of HP: block buff*" + this.endColor;
            if (epicBonus == 2002) return this.epicColor + "Epic: -12% damage taken" + this.endColor;
            if (epicBonus == 2003) return this.epicColor + "Epic: +35% guard chance" + this.endColor;
            if (epicBonus == 2004) return this.epicColor + "Epic: +20% HP" + this.endColor;
            if (epicBonus == 2005) return this.epicColor + "Epic: +30% heal\nper room" + this.endColor;
            if (epicBonus == 2007) return this.epicColor + "Epic: +8% " + this.endColor + this.playerKeys[playerID][1] + this.epicColor + " & " + this.endColor + this.playerKeys[playerID][2] + this.epicColor + " dmg\nand CD reduction" + this.endColor;
            if (epicBonus == 2008) return this.epicColor + "Epic: +11% guard chance\n& chance to evade" + this.endColor;
            if (epicBonus == 2009) return this.epicColor + "Epic: permanent\nendurance" + this.endColor;
            if (epicBonus == 3000) return this.epicColor + "Epic: +6 " + this.endColor + this.playerKeys[playerID][1] + this.epicColor + " dmg\nper hero level" + this.endColor;
            if (epicBonus == 3001) return this.epicColor + "Epic: +15% movement &\nattack speed, +5% cap" + this.endColor;
            if (epicBonus == 3002) return this.epicColor + "Epic: " + this.endColor + this.playerKeys[playerID][1] + this.epicColor + " auto casts\nTripple Shot" + this.endColor;
            if (epicBonus == 3004) return this.epicColor + "Epic: " + this.endColor + this.playerKeys[playerID][1] + this.epicColor + " auto casts\nLightning" + this.endColor;
            if (epicBonus == 3005) return this.epicColor + "Epic: +30% " + this.endColor + this.playerKeys[playerID][1] + this.epicColor + " CD\nreduction, +10% cap" + this.endColor;
            if (epicBonus == 3006) return this.epicColor + "Epic: " + this.endColor + this.playerKeys[playerID][1] + this.epicColor + " has 100%\ncritical chance" + this.endColor;
            if (epicBonus == 3009) return this.epicColor + "Epic: +9% HP &\n-9% damage taken" + this.endColor;
            if (epicBonus == 3010) return this.epicColor + "Epic: +7% defense, hpr\n& chance to evade" + this.endColor;
            if (epicBonus == 4000) return this.epicColor + "Epic: +25 HP\nper hero level" + this.endColor;
            if (epicBonus == 4001) return this.epicColor + "Epic: +6 " + this.endColor + this.playerKeys[playerID][0] + this.epicColor + " dmg\nper hero level" + this.endColor;
            if (epicBonus == 4002) return this.epicColor + "Epic: " + this.endColor + this.playerKeys[playerID][0] + this.epicColor + " auto casts\nDouble Lightning" + this.endColor;
            if (epicBonus == 4003) return this.epicColor + "Epic: " + this.endColor + this.playerKeys[playerID][0] + this.epicColor + " heals\n3% of max. HP*" + this.endColor;
            if (epicBonus == 4004) return this.epicColor + "Epic: " + this.endColor + this.playerKeys[playerID][0] + this.epicColor + " has 100%\ncritical chance" + this.endColor;
            if (epicBonus == 4006) return this.epicColor + "Epic: " + this.endColor + this.playerKeys[playerID][0] + this.epicColor + " auto casts\nExplosion" + this.endColor;
            if (epicBonus == 4007) return this.epicColor + "Epic: +30% " + this.endColor + this.playerKeys[playerID][0] + this.epicColor + " CD\nreduction, +10% cap" + this.endColor;
            if (epicBonus == 4010) return this.epicColor + "Epic: " + this.endColor + this.playerKeys[playerID][0] + this.epicColor + " auto casts\nSnake Nova" + this.endColor;
            if (epicBonus == 4011) return this.epicColor + "Epic: +20% defense" + this.endColor;
            if (epicBonus == 5000) return this.epicColor + "Epic: +12 defense\nper hero level" + this.endColor;
            if (epicBonus == 5001) return this.epicColor + "Epic: +6 " + this.endColor + this.playerKeys[playerID][2] + this.epicColor + " dmg\nper hero level" + this.endColor;
            if (epicBonus == 5002) return this.epicColor + "Epic: +25% increased\nmovement speed" + this.endColor;
            if (epicBonus == 5003) return this.epicColor + "Epic: +30% " + this.endColor + this.playerKeys[playerID][2] + this.epicColor + " CD\nreduction, +10% cap" + this.endColor;
            if (epicBonus == 5004) return this.epicColor + "Epic: " + this.endColor + this.playerKeys[playerID][2] + this.epicColor + " has 100%\ncritical chance" + this.endColor;
            if (epicBonus == 5005) return this.epicColor + "Epic: +15% chance\nto evade" + this.endColor;
            if (epicBonus == 5006) return this.epicColor + "Epic: " + this.endColor + this.playerKeys[playerID][2] + this.epicColor + " auto casts\nQuad Ice" + this.endColor;
            if (epicBonus == 5007) return this.epicColor + "Epic: Att. speed also\ngives move speed" + this.endColor;
            if (epicBonus == 5008) return this.epicColor + "Epic: " + this.endColor + this.playerKeys[playerID][2] + this.epicColor + " auto casts\nVortex" + this.endColor;

            return this.epicColor + "Epic: ???" + this.endColor;
        }

        /// <summary>
        /// Passive ids 0 to 27 have text; unknown ids repeat the text for id 0.
        /// </summary>
        public string PassiveName(int passive, int playerID)
        {
            if (passive == 0) return "Anger:\n+0.55 all dmg/level";
            if (passive == 1) return "Rage:\n+10% all damage";
            if (passive == 2) return "Melee Combat:\n+2.2 " + this.playerKeys[playerID][0] + " dmg/level";
            if (passive == 3) return "Ranged Combat:\n+2.2 " + this.playerKeys[playerID][1] + " dmg/level";
            if (passive == 4) return "Special Combat:\n+2.2 " + this.playerKeys[playerID][2] + " dmg/level";
            if (passive == 5) return "Melee Bonus:\n+12% " + this.playerKeys[playerID][0] + " dmg";
            if (passive == 6) return "Ranged Bonus:\n+12% " + this.playerKeys[playerID][1] + " dmg";
            if (passive == 7) return "Special Bonus:\n+12% " + this.playerKeys[playerID][2] + " dmg";
            if (passive == 8) return "Melee Mastery:\n+" + this.playerKeys[playerID][0] + " CD charge";
            if (passive == 9) return "Ranged Mastery:\n+" + this.playerKeys[playerID][1] + " CD charge";
            if (passive == 10) return "Special Mastery:\n+" + this.playerKeys[playerID][2] + " CD charge";
            if (passive == 11) return "Fast Skills:\n+5% all CDR";
            if (passive == 12) return "Pain:\n+5% crit. chance";
            if (passive == 13) return "Combo Master:\n+7% att. speed";
            if (passive == 14) return "Iron Skin:\n+4 DEF/level";
            if (passive == 15) return "Steel Skin:\n+5% DEF";
            if (passive == 16) return "Super Veins:\n+8 HP/level";
            if (passive == 17) return "Mega Aorta:\n+5% HP";
            if (passive == 18) return "Bat's Teeth:\n+2 Heal p. r./level";
            if (passive == 19) return "Vampire's Teeth:\n+6% Heal per room";
            if (passive == 20) return "Avoid:\n+7% guard chance";
            if (passive == 21) return "On the Run:\n+7% move speed";
            if (passive == 22) return "Fast Melee:\n+15% " + this.playerKeys[playerID][0] + " CDR";
            if (passive == 23) return "Fast Ranged:\n+15% " + this.playerKeys[playerID][1] + " CDR";
            if (passive == 24) return "Fast Special:\n+15% " + this.playerKeys[playerID][2] + " CDR";
            if (passive == 25) return "Torment:\n+15% crit. chance & \n+40% crit. damage";
            if (passive == 26) return "Unbreakable:\n+5% HP, +5% DEF";
            if (passive == 27) return "Evade:\n+25% chance to evade";

            return "Anger:\n+0.55 all dmg/level";
        }

        /// <summary>
        /// Stat 0 and any value not listed are shown as All Dmg.
        /// </summary>
        private string BlessingStatName(int stat, int playerID)
        {
            if (stat == 1) return this.playerKeys[playerID][0] + " Dmg";
            if (stat == 2) return this.playerKeys[playerID][1] + " Dmg";
            if (stat == 3) return this.playerKeys[playerID][2] + " Dmg";
            if (stat == 4) return "HP";
            if (stat == 5) return "Defense";
            if (stat == 6) return "Heal per Room";

            return "All Dmg";
        }

        // five stars, colored from red to green
        private string RatingStars(int rating)
        {
            if (rating <= 0) return "<color=#444444ff>*****" + this.endColor;
            if (rating == 1) return "<color=#990d00ff>*" + this.endColor + "<color=#444444ff>****" + this.endColor;
            if (rating == 2) return "<color=#993300ff>**" + this.endColor + "<color=#444444ff>***" + this.endColor;
            if (rating == 3) return "<color=#998000ff>***" + this.endColor + "<color=#444444ff>**" + this.endColor;
            if (rating == 4) return "<color=#669900ff>****" + this.endColor + "<color=#444444ff>*" + this.endColor;

            return "<color=#1a9900ff>*****" + this.endColor;
        }

        /// <summary>
        /// handling the buttons of the players
        /// </summary>
        public void OnInput(int playerID, int scrollDirection, int pageDirection, int keyNo)
        {
            if (this.playerState[playerID] == 32) return; // startup image doesn't have key input

            // Inactive players can only use the join prompts (0, 17), the gamepad config screen
            // (38), and, while no main player exists, the inactive and title states (3, 7).
            if (!this.sideScroller.player_active[playerID] && this.playerState[playerID] != 0 && this.playerState[playerID] != 17 && this.playerState[playerID] != 38)
            {
                if (this.playerState[playerID] != 3 && this.playerState[playerID] != 7 || this.acPlayer >= 0) return;
            }

            // Scroll and page moves can both apply in one call before a key press is handled.
            if (scrollDirection != 0)
            {
                this.NavigateMenu(playerID, scrollDirection);
            }

            if (pageDirection != 0)
            {
                this.NavigatePage(playerID, pageDirection);
            }

            // Keys 1, 2 and 3 are confirm, back and the third button.
            if (keyNo == 1)
            {
                this.ConfirmSelection(playerID);
                return;
            }

            if (keyNo == 2)
            {
                this.GoBack(playerID);
                return;
            }

            if (keyNo == 3)
            {
                this.HandleCancel(playerID);
            }
        }

        /// <summary>
        /// cursor up or down
        /// </summary>
        public void MoveCursor(int playerID, int scrollDirection, bool buttonSound)
        {
            // The startup picture and inactive players have no cursor.
            if (this.playerState[playerID] == 32 || this.playerState[playerID] == 3) return;
            if (playerID < 0 || playerID >= 4) return;

            if (this.rowPaging[playerID] == 1)
            {
                // Wraps the column first, then the page. Example: three pages on page 2, moving +1
                // gives 3 mod 3 = 0. Moving -1 on page 0 gives 2.
                int column = this.atContent[playerID].cew;
                if (column < 0) column += this.atAllDisplaygrids[playerID].Count;
                if (column >= this.atAllDisplaygrids[playerID].Count) column %= this.atAllDisplaygrids[playerID].Count;

                int page = this.atContent[playerID].cev + scrollDirection;
                if (page < 0) page += this.atAllDisplaygrids[playerID][column].Count;
                if (page >= this.atAllDisplaygrids[playerID][column].Count) page %= this.atAllDisplaygrids[playerID][column].Count;

                // Nothing is redrawn and no sound plays when the page stays the same, as with a
                // single page.
                if (page == this.atContent[playerID].cev) return; // no change

                this.ShowContent(playerID, page, column);
            }
            else
            {
                if (this.atAllLinkRanges[playerID].Count < 1) return; // no links

                int line = this.atCurrentLinks[playerID].cew;
                if (line < 0) line += this.atAllLinkRanges[playerID].Count;
                if (line >= this.atAllLinkRanges[playerID].Count) line %= this.atAllLinkRanges[playerID].Count;

                // Moves within the current link line with the same wrap-around, keeping the line.
                int index = this.atCurrentLinks[playerID].cev + scrollDirection;
                if (index < 0) index += this.atAllLinkRanges[playerID][line].Count;
                if (index >= this.atAllLinkRanges[playerID][line].Count) index %= this.atAllLinkRanges[playerID][line].Count;

                // A single link in a line gives no change and no sound.
                if (index == this.atCurrentLinks[playerID].cev) return; // no change

                this.atCurrentLinks[playerID] = new ContentCursor(index, line);
                this.RefreshDisplay(playerID);
            }

            // bcp(10) is called only when the cursor actually moved.
            if (buttonSound) this.sideScroller.bcp(10);
        }

        public void NavigateMenu(int playerID, int scrollDirection)
        {
            this.MoveCursor(playerID, scrollDirection, true);
        }

        // cursor to another line or grid column
        private void ChangePage(int playerID, int direction, bool buttonSound)
        {
            if (this.playerState[playerID] == 32 || this.playerState[playerID] == 3) return;
            if (playerID < 0 || playerID >= 4) return;

            if (this.columnPaging[playerID] == 1)
            {
                int column = this.atContent[playerID].cew + direction;
                if (column < 0) column += this.atAllDisplaygrids[playerID].Count;
                if (column >= this.atAllDisplaygrids[playerID].Count) column %= this.atAllDisplaygrids[playerID].Count;

                int page = this.atContent[playerID].cev;
                if (page < 0) page += this.atAllDisplaygrids[playerID][column].Count;
                // The page is clamped, not wrapped, when the new column has fewer pages.
                if (page >= this.atAllDisplaygrids[playerID][column].Count) page = this.atAllDisplaygrids[playerID][column].Count - 1;

                if (column == this.atContent[playerID].cew) return; // no change

                this.ShowContent(playerID, page, column);
            }
            else
            {
                if (this.atAllLinkRanges[playerID].Count < 1) return; // no links

                // Lines wrap around; the index is clamped to the new line's length, so moving from
                // a 5-link row to a 1-link row selects that single link.
                int line = this.atCurrentLinks[playerID].cew + direction;
                if (line < 0) line += this.atAllLinkRanges[playerID].Count;
                if (line >= this.atAllLinkRanges[playerID].Count) line %= this.atAllLinkRanges[playerID].Count;

                int index = this.atCurrentLinks[playerID].cev;
                if (index < 0) index += this.atAllLinkRanges[playerID][line].Count;
                if (index >= this.atAllLinkRanges[playerID][line].Count) index = this.atAllLinkRanges[playerID][line].Count - 1;

                if (line == this.atCurrentLinks[playerID].cew) return; // no change

                this.atCurrentLinks[playerID] = new ContentCursor(index, line);
                this.RefreshDisplay(playerID);
            }

            if (buttonSound) this.sideScroller.bcp(10);
        }

        public void NavigatePage(int playerID, int direction)
        {
            this.ChangePage(playerID, direction, true);
        }

        /// <summary>
        /// close GUI for specific player
        /// </summary>
        private void CloseGUI(int playerID)
        {
            // The parent holds every player's menu text, so closing it for one player hides all
            // menus until the next SetState.
            this.parentGUI.SetActive(false);

            // In versus mode the HUD is left unchanged.
            if (this.sideScroller.modePVP) return;

            // Active players get their HUD back; others have it hidden.
            if (this.sideScroller.player_active[playerID])
            {
                this.SetIngameVisible(playerID, true);
                return;
            }

            this.SetIngameVisible(playerID, false);
        }

        /// <summary>
        /// Tints frame, background frame and class icon, and stores the colour for SetPlayerTint.
        /// keepBackground leaves the current picture tint alone.
        /// </summary>
        public void SetFrameColor(int playerID, Color color, bool keepBackground)
        {
            this.ingameFrame[playerID].GetComponent<SpriteRenderer>().color = color;
            this.backgroundFrame[playerID].GetComponent<SpriteRenderer>().color = color;
            this.ingameClassIcon[playerID].GetComponent<SpriteRenderer>().color = color;
            this.playerImageColor[playerID] = color;

            if (!keepBackground)
            {
                this.SetPlayerTint(playerID, true);
            }
        }

        private void SetIngameLabels(int playerID)
        {
            this.ingamePlayerInfo[playerID].SetStatLabels("Level:", "Exp:", "Att. Rating:", "Def. Rating", "Gold:");
        }

        /// <summary>
        /// In versus mode the exp bars are hidden and unknown level and score are shown.
        /// </summary>
        public void SetIngameVisible(int playerID, bool visible)
        {
            this.ingameFrame[playerID].SetActive(visible);
            this.ingameClassIcon[playerID].SetActive(visible);

            if (this.sideScroller.modePVP)
            {
                this.ingameExpBG[playerID].SetActive(false);
                this.ingameExpBar[playerID].SetActive(false);
                this.ingamePlayerInfo[playerID].ShowUnknownLevelAndScore();
                this.ingamePlayerInfo[playerID].gameObject.SetActive(visible);
                return;
            }

            this.ingameExpBG[playerID].SetActive(visible);
            this.ingameExpBar[playerID].SetActive(visible);
            this.SetIngameLabels(playerID);

            // Detail panels also need bds(playerID) to be true.
            bool showDetails = visible;
            if (!this.sideScroller.bds(playerID)) showDetails = false;

            this.ingamePlayerInfo[playerID].SetPanelVisibility(showDetails, visible);
            this.ingamePlayerInfo[playerID].gameObject.SetActive(visible);
        }

        /// <summary>
        /// ShowIngameHud, ShowDeadHud and the setters below all share this bounds check, which lets
        /// playerID equal the array length.
        /// </summary>
        public void ShowIngameHud(int playerID)
        {
            if (playerID < 0 || playerID > this.ingameClassIcon.Length) return;

            this.SetClassIcon(playerID, this.sideScroller.player_heroes[playerID].GetComponent<obj_player>().classIcon);
            this.SetIngameVisible(playerID, true);
        }

        public void ShowDeadHud(int playerID, bool showRevive)
        {
            if (playerID < 0 || playerID > this.ingameClassIcon.Length) return;

            // Dead heroes get image 1 as their class icon and have their rating and gold hidden.
            this.SetClassIcon(playerID, this.images[1]);
            this.ingamePlayerInfo[playerID].SetRatingAndGoldActive(false);

            if (showRevive)
            {
                this.ingamePlayerInfo[playerID].SetDefenseAndGold(this.warningColor + "       restart or finish" + this.endColor, this.warningColor + "         stage to revive" + this.endColor);
            }
        }

        public void SetClassIcon(int playerID, Sprite icon)
        {
            if (playerID < 0 || playerID > this.ingameClassIcon.Length) return;

            this.ingameClassIcon[playerID].GetComponent<SpriteRenderer>().sprite = icon;
        }

        public void SetGold(int playerID, int gold)
        {
            if (playerID < 0 || playerID > this.ingamePlayerInfo.Length) return;

            this.playerGold[playerID] = gold;
            this.RefreshIngameInfo(playerID);
        }

        /// <summary>
        /// Example: 30 of 120 exp stores 25 percent. Ignored in versus mode.
        /// </summary>
        public void SetExp(int playerID, int level, int exp, int expNext)
        {
            if (playerID < 0 || playerID > this.ingamePlayerInfo.Length) return;
            if (this.sideScroller.modePVP) return;

            this.playerLevel[playerID] = level;
            this.expPercent[playerID] = (float)exp / (float)expNext * 100f;

            this.RefreshIngameInfo(playerID);
            this.SetExpBar(playerID, exp, expNext);
        }

        private void SetExpBar(int playerID, int exp, int expNext)
        {
            if (playerID < 0 || playerID > this.ingameExpBar.Length) return;

            // A next-level value of 0 or less counts as a full bar; the fill is clamped to 0 to 1
            // before scaling by the container width.
            float fill = expNext <= 0 ? 1f : (float)exp / (float)expNext;
            if (fill < 0f) fill = 0f;
            else if (fill > 1f) fill = 1f;

            this.ingameExpBar[playerID].transform.localScale = new Vector3(fill * this.ingameExpContainerScale, this.ingameExpBar[playerID].transform.localScale.y, this.ingameExpBar[playerID].transform.localScale.z);
        }

        public void SetRatings(int playerID, float defRating, float attRating)
        {
            if (playerID < 0 || playerID > this.ingamePlayerInfo.Length) return;

            this.defRatings[playerID] = defRating;
            this.attRatings[playerID] = attRating;
            this.RefreshIngameInfo(playerID);
        }

        /// <summary>
        /// Formats all cached values, ratings and exp to two decimals. Ignored in versus mode,
        /// where SetPvpTag fills the panel instead.
        /// </summary>
        private void RefreshIngameInfo(int playerID)
        {
            if (playerID < 0 || playerID > this.ingamePlayerInfo.Length) return;
            if (this.sideScroller.modePVP) return;

            string defense = GameHelpers.FormatFloat(this.defRatings[playerID], "0.00");
            string attack = GameHelpers.FormatFloat(this.attRatings[playerID], "0.00");
            string gold = this.playerGold[playerID].ToString();
            string level = this.playerLevel[playerID].ToString();
            string exp = GameHelpers.FormatFloat(this.expPercent[playerID], "0.00") + "%";

            this.ingamePlayerInfo[playerID].SetStatValues(level, exp, attack, defense, gold);
        }

        /// <summary>
        /// Only used in versus mode; the rating becomes coloured stars.
        /// </summary>
        public void SetPvpTag(int playerID, string score, int rating)
        {
            if (playerID < 0 || playerID > this.ingamePlayerInfo.Length) return;
            if (!this.sideScroller.modePVP) return;

            this.ingamePlayerInfo[playerID].SetScoreDisplay(score, this.RatingStars(rating));
        }

        /// <summary>
        /// State -1 has no screen, so SetState closes the GUI for this player.
        /// </summary>
        public void ResetState(int playerID)
        {
            this.ChangeState(playerID, -1);
        }
    }
}
