/*
 * Drives the player's dashboard each frame. Update fetches the player car's controller from
 * RaceManager, and GetValues copies its engine state, toggles the turbo and NOS gauges, rotates
 * the analogue needles and writes the RPM, speed and gear labels. If the RCC UI type is None, the
 * whole object and this component are switched off on the first Update. The class also holds the
 * button handlers for pausing, resuming, restarting and moving to the next level or main menu. It
 * also has a coroutine that fades a full-screen image in or out.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace ixvitro
{
    public class UIDisplay : MonoBehaviour
    {
        /// <summary>
        /// Set in Start, so other scripts cannot rely on it during their Awake.
        /// </summary>
        public static UIDisplay instance;
        public RCC_CarControllerV3 currentCarController; //Only one character controller can be active in a scene for performance!
        public GameObject RPMNeedle;
        public GameObject KMHNeedle;
        public GameObject turboGauge;
        public GameObject NOSGauge;
        public GameObject BoostNeedle;
        public GameObject NoSNeedle;

        /// <summary>
        /// Needle angles in degrees, applied as negative z rotations so higher values turn the
        /// needles clockwise.
        /// </summary>
        private float RPMNeedleRotation;
        private float KMHNeedleRotation;
        private float BoostNeedleRotation;
        private float NoSNeedleRotation;

        public float RPM;
        public float KMH;
        /// <summary>
        /// 1 means forward; any other value shows R on the gear label.
        /// </summary>
        internal int direction = 1;
        internal float Gear;
        internal bool NGear;
        internal bool ABS;
        internal bool ESP;
        internal bool Park;
        internal bool Headlights;
        internal RCC_CarControllerV3.IndicatorsOn indicators;

        public Text ShiftAlert;
        public Text RPMLabel;
        public Text KMHLabel;
        public Text GearLabel;

        [Header("Dasboard UI")]
        [Header("ScreenFade")]
        public Image img;
        /// <summary>
        /// Alpha change per second of scaled time; at 0.5 a fade-in from 1.5 down to 0 takes 3
        /// seconds.
        /// </summary>
        public float fadeSpeed = .5f;

        // Use this for initialization
        void Start()
        {
            instance = this;
            StartCoroutine(FadeImage(true));
        }

        // Update is called once per frame
        void Update()
        {
            //Finding Player Every Frame.
            currentCarController = RaceManager.instance.playerCar.GetComponent<RCC_CarControllerV3>();

            //If UI type is none, all parameters and UI elements not needed for it. Not needed to update.
            if (RCC_Settings.Instance.uiType == RCC_Settings.UIType.None)
            {
                gameObject.SetActive(false);
                this.enabled = false;
                return;
            }
            //Updating UI values.
            GetValues();
        }
        void GetValues()
        {
            //  NO PLAYER CAR? Return ;)
            if (!currentCarController)
                return;
            //  Enables / Disables NOS UI if current vehicle has NOS.
            if (NOSGauge)
            {
                //  If current vehicle has NOS.
                if (currentCarController.useNOS)
                {
                    // SetActive is only called when the state differs, so the gauge is not toggled
                    // every frame.
                    if (!NOSGauge.activeSelf)
                        NOSGauge.SetActive(true);
                }
                else
                {
                    if (NOSGauge.activeSelf)
                        NOSGauge.SetActive(false);
                }
            }
            //  Enables / Disables turbo UI if current vehicle has turbo.
            if (turboGauge)
            {
                //  If current vehicle has turbo.
                if (currentCarController.useTurbo)
                {
                    if (!turboGauge.activeSelf)
                        turboGauge.SetActive(true);
                }
                else
                {
                    if (turboGauge.activeSelf)
                        turboGauge.SetActive(false);
                }
            }


            RPM = currentCarController.engineRPM;
            KMH = currentCarController.speed;
            direction = currentCarController.direction;
            Gear = currentCarController.currentGear;
            NGear = currentCarController.changingGear;
            ABS = currentCarController.ABSAct;
            ESP = currentCarController.ESPAct;
            // Handbrake input above 0.1 counts as parked.
            Park = currentCarController.handbrakeInput > .1f;
            Headlights = currentCarController.lowBeamHeadLightsOn || currentCarController.highBeamHeadLightsOn;
            indicators = currentCarController.indicatorsOn;


            //Rotates the needle in the analogue gauge UI
            if (RPMNeedle)
            {
                // For example, 6000 RPM gives a 120-degree needle angle.
                RPMNeedleRotation = currentCarController.engineRPM / 50f;
                RPMNeedle.transform.eulerAngles = new Vector3(RPMNeedle.transform.eulerAngles.x, RPMNeedle.transform.eulerAngles.y, -RPMNeedleRotation);
            }
            if (KMHNeedle)
            {
                //If MPH activated in the settings, value will be multiplied by 0.62f. (Kilometers to miles) 
                if (RCC_Settings.Instance.units == RCC_Settings.Units.KMH)
                    KMHNeedleRotation = currentCarController.speed;
                else
                    KMHNeedleRotation = currentCarController.speed * 0.62f;

                KMHNeedle.transform.eulerAngles = new Vector3(KMHNeedle.transform.eulerAngles.x, KMHNeedle.transform.eulerAngles.y, -KMHNeedleRotation);
            }
            if (BoostNeedle)
            {
                // turboBoost from 0 to 30 maps to 0 to 270 degrees; for example, 15 gives 135.
                BoostNeedleRotation = currentCarController.turboBoost / 30 * 270;
                BoostNeedle.transform.eulerAngles = new Vector3(BoostNeedle.transform.eulerAngles.x, BoostNeedle.transform.eulerAngles.y, -BoostNeedleRotation);
            }
            if (NoSNeedle)
            {
                //Rot = 0-270
                //Nos = 0-100
                //so 100 = Rot 270
                NoSNeedleRotation = currentCarController.NoS / 100 * 270;
                // For example, NoS 50 gives 135 degrees.
                NoSNeedle.transform.eulerAngles = new Vector3(NoSNeedle.transform.eulerAngles.x, NoSNeedle.transform.eulerAngles.y, -NoSNeedleRotation);
            }
            //Update the text in the digital gauge UI
            if (RPMLabel)
                RPMLabel.text = RPM.ToString("0");

            if (KMHLabel)
            {
                if (RCC_Settings.Instance.units == RCC_Settings.Units.KMH)
                    KMHLabel.text = KMH.ToString("0") + "\nKMH";
                else
                    KMHLabel.text = (KMH * 0.62f).ToString("0") + "\nMPH";
            }

            if (GearLabel)
            {
                if (NGear == false)
                    GearLabel.text = direction == 1 ? (Gear + 1).ToString("0") : "R";
                else
                    GearLabel.text = "N";
            }
        }

        //BUTTON FUNCTIONS
        public void resumeButton()
        {
            RaceManager.instance.PausePanel.SetActive(false);

            // Restores normal time, which also restarts RaceManager's race clock.
            Time.timeScale = 1;
        }
        public void backToMainButton()
        {
            StartCoroutine(FadeImage(false));
            // timeScale is reset before loading so the menu scene does not start frozen.
            Time.timeScale = 1;
            Application.LoadLevel("MainMenu");

        }
        public void restartButton()
        {
            // timeScale is reset first so a restart from the pause panel does not load a frozen
            // scene.
            Time.timeScale = 1;
            Application.LoadLevel(Application.loadedLevel);
        }
        public void nextLevel()
        {
            // Loads the scene that follows the current one in the build index.
            Application.LoadLevel(Application.loadedLevel + 1);
        }

        public void pauseButton()
        {
            // Pausing is ignored once the end panel is up, so the results screen cannot be frozen.
            if (RaceManager.instance.EndPanel.activeSelf)
            {
                return;
            }

            RaceManager.instance.PausePanel.SetActive(true);
            // timeScale 0 also stops RaceManager's race clock, which uses scaled deltaTime.
            Time.timeScale = 0;
            // Shows an interstitial through the GoogleMobileAdsDemoScript on the object named
            // GoogleMobileAds, so that object must exist in the scene.
            GameObject.Find("GoogleMobileAds").GetComponent<GoogleMobileAdsDemoScript>().ShowInterstitial();
        }

        IEnumerator FadeImage(bool FadeIn)
        {
            // fade from opaque to transparent
            if (FadeIn)
            {
                // Alpha starts at 1.5, and values above 1 render as fully black, so the screen
                // stays black for about a second at the default speed before the fade shows.
                float i = 1.5f;
                while (i >= 0)
                {
                    img.color = new Color(0, 0, 0, i);
                    yield return null;
                    i -= Time.deltaTime * fadeSpeed;
                }
            }
            else
            {

                // fade from transparent to opaque
                float i = 0;
                // The fade-out reaches full black when the value hits 1 but keeps running until it
                // passes 5, which takes about 10 seconds at the default speed.
                while (i <= 5)
                {
                    img.color = new Color(0, 0, 0, i);
                    yield return null;
                    i += Time.deltaTime * fadeSpeed;
                }
            }
        }
    }
}
