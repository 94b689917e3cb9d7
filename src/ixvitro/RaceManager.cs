/*
 * Runs one player-versus-AI race. When the scene loads, it moves both cars to their spawn points
 * and adds an AI controller that drives the player car at a capped speed. Once Tracker sees the
 * player reach the start trigger, it starts the startRace countdown. After the countdown both cars
 * get control, and while raceStart is true, Update advances the race clock and reads each car's
 * Tracker distance. When the player crosses the stop trigger, Tracker calls showGameResults, which
 * fills the end panel and writes coins and the unlocked level id to PlayerPrefs. Other scripts
 * reach this component through the static instance set in Awake.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

//MANAGER BASE TO CAR RACING GAME
namespace ixvitro
{
    public class RaceManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, which runs before any Start, so Tracker and UIDisplay can read it from
        /// their own Start and Update.
        /// </summary>
        public static RaceManager instance;
        public GameMode mode;
        public enum GameMode { QuickRace, StreetRace, Clubs, Rangked, Multiplayer }
        public enum LevelDifficulty { Custom, Easy, Meduim, Hard }

        [Header("Race Config")]
        public GameObject playerCar;
        public GameObject aiCar;
        public Transform PlayerSpawn;
        public Transform aiSpawn;
        public GameObject StartCountainer;
        /// <summary>
        /// Countdown objects shown one at a time by startRace; indexes 0 to 2 are used, so the
        /// array needs at least three entries.
        /// </summary>
        public GameObject[] StartCount;
        public GameObject wayPointCircuit;
        public GameObject FinishLine;

        [Header("UI Panels")]
        public GameObject PausePanel;
        public GameObject EndPanel;
        public GameObject ingamePanel;
        public GameObject UIPanel;

        [Header("Gameplay UI")]
        public Text lblTimer;
        
        [Header("End Game UI")]
        public Text TotalRewards;
        public Text resultLabel;
        public Text ResultInfo;
        public Text WinnerText;
        public Text LosserText;
        public Text SummaryInfo;
        public TextMesh resultLabel3d;
        public GameObject btnNextLevelEndGame;
        public GameObject btnRestartEndGame;
        // hide
        [HideInInspector] public float playerDistance;
        [HideInInspector] public float aiDistance;
        /// <summary>
        /// Race clock values stored by Tracker when each car enters the StopTimer trigger;
        /// showGameResults prints them.
        /// </summary>
        [HideInInspector] public float aiTime;
        [HideInInspector] public float playerTime;
        /// <summary>
        /// When true, Awake asks the scene's LevelLoader to load its preferences before any Start
        /// runs.
        /// </summary>
        [HideInInspector] public bool loadPreferences;
        [HideInInspector] private int difficulty;
        /// <summary>
        /// Countdown step in startRace: 0, 1 and 2 show the matching StartCount object, and a value
        /// above 2 starts the race.
        /// </summary>
        [HideInInspector] private int index;
        private int StartNumbCount = 3;
        [HideInInspector] public float timer;
        /// <summary>
        /// -1 means no lap recorded yet; checkBestLap replaces it with the first timer value it
        /// sees, then only with smaller ones.
        /// </summary>
        [HideInInspector] private float bestLap = -1f;
        [HideInInspector] public bool raceStart;
        /// <summary>
        /// Set to "Player" or "AI" by Tracker at the finish trigger; showGameResults only fills the
        /// winner labels for these two exact strings.
        /// </summary>
        public string Winner;
        public int goodStart;
        public int goodShift;
        public int perfectShift;
        public int totalRewards;

        void Awake()
        {
            // vSync is turned off because Unity ignores targetFrameRate while vSync is on, on most
            // platforms.
            Application.targetFrameRate = 60;
            QualitySettings.vSyncCount = 0;
            instance = this;

            //Load Preferences
            if (loadPreferences)
            {
                // Without a LevelLoader only a warning is logged, and the race runs with the
                // inspector values.
                if (FindObjectOfType(typeof(LevelLoader)))
                {
                    LevelLoader preferences = FindObjectOfType(typeof(LevelLoader)) as LevelLoader;
                    preferences.LoadPreferences();
                }
                else Debug.LogWarning("Add a LevelLoader component to your scene to load race preferences!");

            }
        }


        // Use this for initialization
        void Start()
        {
            // UIPanel stays hidden until Intro has waited 10 seconds.
            UIPanel.SetActive(false);
            playerCar.transform.position = PlayerSpawn.position;
            playerCar.transform.rotation = PlayerSpawn.rotation;

            aiCar.transform.position = aiSpawn.position;
            aiCar.transform.rotation = aiSpawn.rotation;

            // The added AI controller drives the player car to the start trigger, where Tracker
            // destroys it and starts the countdown; both cars are held to a max speed of 50 during
            // this approach.
            playerCar.AddComponent<RCC_AICarController>();
            playerCar.GetComponent<RCC_CarControllerV3>().maxspeed = 50;
            aiCar.GetComponent<RCC_CarControllerV3>().maxspeed = 50;

            StartCoroutine("Intro");
        }

        // Update is called once per frame
        void Update()
        {
            if (raceStart)
            {
                aiDistance = aiCar.GetComponent<Tracker>().distance;
                playerDistance = playerCar.GetComponent<Tracker>().distance;
                // Time.deltaTime is scaled, so the clock stops while pauseButton holds timeScale
                // at 0.
                timer += Time.deltaTime;
                lblTimer.text = "TIME : " + FormatTime(timer);
            }
        }
        void FixedUpdate()
        {

        }
        private void checkBestLap()
        {
            if (bestLap == -1f)
            {
                bestLap = timer;
            }
            else if (timer < bestLap)
            {
                bestLap = timer;
            }
        }
        /// <summary>
        /// COROUTINES
        /// </summary>
        /// <returns></returns>
        IEnumerator Intro()
        {
            // Intro restarts itself after each 10-second wait, so UIPanel is set active again
            // every 10 seconds for the life of this component.
            yield return new WaitForSeconds(10);
            UIPanel.SetActive(true);
            StartCoroutine("Intro");
        }

        //COUNT DOWN TO THE RACE START.
        IEnumerator startRace()
        {
            // Each call waits 2 seconds and then either advances the countdown or starts the race.
            // With index 0, 1 and 2 it shows StartCount[0], [1] and [2] in turn and calls itself
            // again; on the fourth call index is 3, so the race starts about 8 seconds after the
            // first call.
            yield return new WaitForSeconds(2);
            if (index > 2)
            {
                StartCountainer.SetActive(false);
                raceStart = true;

                aiCar.GetComponent<RCC_CarControllerV3>().canControl = true;
                // The AI's top speed comes from the AISpeed preference, while the player gets a
                // fixed 250.
                aiCar.GetComponent<RCC_CarControllerV3>().maxspeed = PlayerPrefs.GetInt("AISpeed");
                aiCar.GetComponent<RCC_CarControllerV3>().automaticGear = true;

                playerCar.GetComponent<RCC_CarControllerV3>().canControl = true;
                playerCar.GetComponent<RCC_CarControllerV3>().maxspeed = 250;
            }
            else
            {
                if (index >= StartNumbCount)
                {
                    index = 0;
                }
                StartCount[index].SetActive(true);
                // Every other countdown object is hidden so only the current step shows.
                for (int i = 0; i < StartNumbCount; i++)
                {
                    if (i != index)
                    {
                        StartCount[i].SetActive(false);
                    }
                }
                index++;
                StartCoroutine("startRace");
            }
        }

        //Gizmos debugging
        void OnDrawGizmos()
        {
            // Editor gizmo that draws a 3-unit cube at every object tagged startposition.
            GameObject[] gos = GameObject.FindGameObjectsWithTag("startposition");

            foreach (GameObject go in gos)
            {
                Gizmos.DrawCube(go.transform.position, Vector3.one * 3f);
            }
        }
        /// <summary>
        /// Called by Tracker four seconds after the player enters StopTimer. Clearing raceStart
        /// freezes the clock and stops the distance reads in Update. If Winner is neither "Player"
        /// nor "AI", the winner and loser labels keep their previous text.
        /// </summary>
        public void showGameResults()
        {

            EndPanel.SetActive(true);
            ingamePanel.SetActive(false);

            raceStart = false;

            if (Winner == "Player")
            {
                WinnerText.text = "WINNER : YOU";
                LosserText.text = "LOSSER : Opponent!";
            }
            if (Winner == "AI")
            {
                WinnerText.text = "WINNER : Opponent!";
                LosserText.text = "LOSSER : You!";
            }
            // Random.Range with int arguments excludes the upper bound, so the bonus is 10 to 49.
            int bonus = Random.Range(10, 50);

            ResultInfo.text = "RACE REWARD : " + PlayerPrefs.GetInt("_RaceRewards") + "\n \n" +
                              "GOOD SHIFT : " + goodShift + "\n \n" +
                              "PERFECT SHIFT : " + perfectShift + "\n \n" +
                              "BONUS : " + bonus;
            SummaryInfo.text = "Your Time : " + FormatTime(playerTime) + "\n" +
                               "Opponent Time : " + FormatTime(aiTime);

            // The total also adds goodStart; for example, race reward 100, goodStart 5,
            // perfectShift 3, goodShift 2 and bonus 20 give 130.
            totalRewards = PlayerPrefs.GetInt("_RaceRewards") + goodStart + perfectShift + goodShift + bonus;
            TotalRewards.text = "" + totalRewards;
            // Coins accumulate across races under the TotalCoins key.
            PlayerPrefs.SetInt("TotalCoins", PlayerPrefs.GetInt("TotalCoins") + totalRewards);

            //UNLOCK LEVEL ID
            int id = PlayerPrefs.GetInt("_LevelID") + 1;
            PlayerPrefs.SetInt(PlayerPrefs.GetString("_Mode"), id);

            // Resets timeScale so the end panel and any scene loaded from it run at normal speed,
            // even if pauseButton had set it to 0.
            Time.timeScale = 1;
        }

        /// <summary>
        /// Turns seconds into minutes:seconds:milliseconds; for example, 75.25 gives min 1, sec 15
        /// and fraction 250, shown as 01:15:250. Minutes above 99 print with more digits rather
        /// than wrapping.
        /// </summary>
        private string FormatTime(float time)
        {
            var intTime = (int)time;
            var min = intTime / 60;
            var sec = intTime % 60;
            var fraction = time * 1000 % 1000;
            return string.Format("{0:00}:{1:00}:{2:000}", min, sec, fraction);
        }
    }
}
