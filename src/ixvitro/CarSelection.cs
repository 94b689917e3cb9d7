/*
 * Runs the vehicle showroom, showing one entry of menuVehicles at a time, turned automatically or
 * by dragging. Its stat bars ease toward the vehicle's specs, and its buttons reflect whether the
 * vehicle is owned. Ownership is kept in PlayerPrefs under each vehicle's name plus "Unlocked",
 * and the chosen index under CurrentCar. Purchases go through a Buy then AccOnClick pair that
 * charges coins or cash. Awake loads the saved index and ownership before Start shows the vehicle,
 * and Update refreshes rotation, labels and bars every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
namespace ixvitro
{
    public class CarSelection : MonoBehaviour
    {
        /// <summary>
        /// One showroom entry; name also forms the PlayerPrefs ownership key, so two entries with
        /// the same name share one unlocked state.
        /// </summary>
        [System.Serializable]
        public class MenuVehicle
        {
            [Header("Details")]
            public string name;
            public string resourceName;
            public Transform vehicle;
            public int CashPrice;
            public int CoinsPrice;
            public bool unlocked;

            /// <summary>
            /// Spec values are the target fill amounts of the stat bars.
            /// </summary>
            [Header("Specs")]
            [Range(0f, 1f)]
            public float speed;
            [Range(0f, 1f)]
            public float acceleration;
            [Range(0f, 1f)]
            public float handling;
            [Range(0f, 1f)]
            public float braking;
        }

        public string currentCar;

        [Header("Extra Settings")]
        public bool autoRotateVehicles = true;
        public bool rotateVehicleByDrag = true;
        public float rotateSpeed = 5f;

	    int aiDiffIndex = 1;
	    /// <summary>
	    /// Sign of the automatic turn, 1 or -1, set by where a drag is released.
	    /// </summary>
	    float rotateDir = 1f;

        [Header("Vehicle settings")]
        public MenuVehicle[] menuVehicles;

        [Header("Panels")]
        public GameObject promptPanel;
        public GameObject inAppPanel;

        [Header("Vehicle Select UI")]
        public Text vehicleName;
        public Button selectVehicleButton;
        public Button startRaceButton;
        public Button buyByCash;
        public Button buyByCoins;
        public Button Accept;
        public Button Cancel;
        public Button customizeButton;
        public Image speed, accel, handling, braking;
        public Sprite select, selected;

        [Header("Misc UI")]
        public Text cashPrice;
        public Text coinsPrice;
        public Text promptText;
        public Image locked;
        public Button nextArrow, prevArrow;

        /// <summary>
        /// prevVehicleIndex holds the vehicle shown before the last arrow press so the next one can
        /// start at the same angle.
        /// </summary>
        int vehicleIndex = 0,prevVehicleIndex = 0;

        AsyncOperation async;
        /// <summary>
        /// True only while a press that began on the shown vehicle is held.
        /// </summary>
        bool raycastTarget;
        /// <summary>
        /// Keeps the inspector value of autoRotateVehicles so it can be restored after a drag.
        /// </summary>
        bool _autoRotate;
        /// <summary>
        /// "Cash" or "Coins" as passed to Buy, read later by AccOnClick.
        /// </summary>
        string buyWith;

        void Awake()
        {
            LoadValues();
        }

        void Start()
        {
            Accept.onClick.AddListener(AccOnClick);
            CycleVehicles();

            _autoRotate = autoRotateVehicles;
        }

        void Update()
        {
            RotateVehicle();
            UpdateUI();
            LerpStats();
            currentCar = PlayerPrefs.GetString("CarSelected");
        }

        /// <summary>
        /// Activates only the vehicle at vehicleIndex and gives it the rotation of the one shown
        /// before. The start race image is enabled only when that index equals the saved
        /// CurrentCar, which reads as 0 when no key exists. UpdateUI separately deactivates the
        /// start race object for locked vehicles, so it appears only for an owned, chosen vehicle.
        /// </summary>
        void CycleVehicles()
        {
            for (int i = 0; i < menuVehicles.Length; i++)
            {
                if (vehicleIndex == i)
                {
                    menuVehicles[i].vehicle.rotation = menuVehicles[prevVehicleIndex].vehicle.rotation;
                    menuVehicles[i].vehicle.gameObject.SetActive(true);
                    UpdateUI();
                }
                else
                {
                    menuVehicles[i].vehicle.gameObject.SetActive(false);
                }
            }
            // if the current vehicle is the saved one, show it as selected
            if(vehicleIndex == PlayerPrefs.GetInt("CurrentCar"))
            {
                selectVehicleButton.GetComponent<Image>().sprite = selected;
                startRaceButton.GetComponent<Image>().enabled = true;
            }
            else
            {
                selectVehicleButton.GetComponent<Image>().sprite = select;
                startRaceButton.GetComponent<Image>().enabled = false;
            }
        }

        /// <summary>
        /// Each frame closes a fraction deltaTime times 3 of the gap; at 60 frames per second a bar
        /// at 0 heading to 0.8 reaches 0.04 after one frame. Unassigned images are skipped.
        /// </summary>
        void LerpStats()
        {
            if (speed)
            {
                speed.fillAmount = Mathf.Lerp(speed.fillAmount, menuVehicles[vehicleIndex].speed, Time.deltaTime * 3f);
            }

            if (accel)
            {
                accel.fillAmount = Mathf.Lerp(accel.fillAmount, menuVehicles[vehicleIndex].acceleration, Time.deltaTime * 3f);
            }

            if (handling)
            {
                handling.fillAmount = Mathf.Lerp(handling.fillAmount, menuVehicles[vehicleIndex].handling, Time.deltaTime * 3f);
            }

            if (braking)
            {
                braking.fillAmount = Mathf.Lerp(braking.fillAmount, menuVehicles[vehicleIndex].braking, Time.deltaTime * 3f);
            }
        }

        void LoadValues()
        {

		    if (PlayerPrefs.HasKey ("CurrentCar"))
            {
				vehicleIndex = PlayerPrefs.GetInt ("CurrentCar");
			}

            CheckForUnlockedVehicles();

        }

        /// <summary>
        /// A vehicle flagged unlocked in the inspector writes its key first, then every flag is
        /// read back from PlayerPrefs, so purchases from earlier sessions unlock vehicles the
        /// inspector leaves locked.
        /// </summary>
        void CheckForUnlockedVehicles()
        {
            for (int i = 0; i < menuVehicles.Length; i++) // Vehicles
            {

                if (menuVehicles[i].unlocked)
                {
                    PlayerPrefs.SetInt(menuVehicles[i].name + "Unlocked", 1);
                }

                if (PlayerPrefs.GetInt(menuVehicles[i].name + "Unlocked") == 1)
                {
                    menuVehicles[i].unlocked = true;
                }  else {
                    menuVehicles[i].unlocked = false;
                }
            }
        }

        /// <summary>
        /// Wraps around: with four vehicles index 3 goes to 0, and PreviousArrow takes 0 to 3.
        /// </summary>
        public void NextArrow()
        {
            if (vehicleIndex < menuVehicles.Length-1)
            {
                prevVehicleIndex = vehicleIndex;
                vehicleIndex += 1;
            }
            else
            {
                prevVehicleIndex = vehicleIndex;
                vehicleIndex = 0; 
            }

            CycleVehicles();
        }
        public void PreviousArrow()
        {
            if (vehicleIndex > 0)
            {
                prevVehicleIndex = vehicleIndex;
                vehicleIndex -= 1; 
            }
            else
            {
                prevVehicleIndex = vehicleIndex; 
                vehicleIndex = menuVehicles.Length-1;
            }

            CycleVehicles();
        }

        /// <summary>
        /// Only "Cash" and "Coins" set a message, and a balance equal to the price counts as
        /// enough; the panel opens in every case and the choice is kept for AccOnClick.
        /// </summary>
        public void Buy(string buyBy)
        {
            promptPanel.SetActive(true);
            buyWith = buyBy;

            if (buyWith == "Cash")
            {
                if (PlayerPrefs.GetInt("TotalCash") >= menuVehicles[vehicleIndex].CashPrice)
                {
                    promptText.text = "Are You Sure to buy this Car?";
                    UpdateUI();
                }
                else
                {
                    promptText.text = "You do not have enough Cash, You want to Shop now?";
                }
            }

            if(buyWith == "Coins")
            {
                if(PlayerPrefs.GetInt("TotalCoins") >= menuVehicles[vehicleIndex].CoinsPrice)
                {
                    promptText.text = "Are You Sure to buy this Car?";
                    UpdateUI();
                }
                else
                {
                    promptText.text = "You do not have enough Coins, You want to Shop now?";
                }
            }
        }

        /// <summary>
        /// Checks the balance again at confirmation. If Buy was never called, buyWith is null,
        /// neither branch matches and the in-app panel opens. On success the chosen currency is
        /// charged, the unlock is saved under the name key, and MainMenu refreshes its UI.
        /// </summary>
        public void AccOnClick()
        {
            // check cash
            if ((buyWith == "Cash" && PlayerPrefs.GetInt("TotalCash") >= menuVehicles[vehicleIndex].CashPrice) || (buyWith == "Coins" && PlayerPrefs.GetInt("TotalCoins") >= menuVehicles[vehicleIndex].CoinsPrice))
            {
                if(buyWith == "Coins")
                {
                    PlayerPrefs.SetInt("TotalCoins", PlayerPrefs.GetInt("TotalCoins") - menuVehicles[vehicleIndex].CoinsPrice);
                }
                if(buyWith == "Cash")
                {
                    PlayerPrefs.SetInt("TotalCash", PlayerPrefs.GetInt("TotalCash") - menuVehicles[vehicleIndex].CashPrice);
                }
                
                menuVehicles[vehicleIndex].unlocked = true;
                PlayerPrefs.SetInt(menuVehicles[vehicleIndex].name + "Unlocked", 1);
                promptPanel.SetActive(false);
                MainMenu.instance.UpdateUI();
            }
            else
            {
                inAppPanel.SetActive(true);
                promptPanel.SetActive(false);
            }

        }

        /// <summary>
        /// Saves the shown index as CurrentCar and stores CarSelected as "Car_" plus that index,
        /// for example "Car_2" for index 2, which Update copies into currentCar.
        /// </summary>
        public void ChooseVehicle()
        {
            PlayerPrefs.SetInt("CurrentCar", vehicleIndex);
            vehicleIndex = PlayerPrefs.GetInt("CurrentCar");
            PlayerPrefs.SetString("CarSelected", "Car_"+PlayerPrefs.GetInt("CurrentCar"));
            Debug.Log(PlayerPrefs.GetString("CarSelected"));

            // change the sprite of button from select to selected
            CycleVehicles();
        }

        /// <summary>
        /// Records the shown vehicle's resourceName under PlayerVehicle.
        /// </summary>
        public void Play()
        {
		    PlayerPrefs.SetString("PlayerVehicle", menuVehicles[vehicleIndex].resourceName);
            UpdateUI();
        }

        public void ClosePromptPanel()
        {
            if(promptPanel)
            {
                promptPanel.SetActive(false);
            }
            
            UpdateUI();
        }

        /// <summary>
        /// Automatic turning spins the vehicle rotateSpeed degrees per second around its vertical
        /// axis, in the sign of rotateDir.
        /// </summary>
        void RotateVehicle()
        {
            #region Rotate Vehicle Automatically
            if (autoRotateVehicles)
            {
			    menuVehicles[vehicleIndex].vehicle.Rotate(0f, (rotateSpeed * Time.deltaTime) * rotateDir, 0f);
            }
            #endregion

            #region Rotate Vehicle By Drag With Mouse and Touch
            if (rotateVehicleByDrag)
            {
                if (Input.GetButtonDown("Fire1"))
                {
				    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);   //We create a ray.
				    RaycastHit hit;

				    if (Physics.Raycast(ray, out hit))     //If the ray hit any collider, we process it here.
				    {
					    // A press counts as a drag only if the ray hits one of the shown vehicle's
					    // colliders, which pauses automatic turning; a hit on any other collider
					    // clears the flag and restores automatic turning if it was on at start.
					    Collider[] selectCollider = menuVehicles[vehicleIndex].vehicle.GetComponentsInChildren<Collider> ();
					
					    foreach (Collider col in selectCollider) 
					    {
						    if (hit.collider == col) 
						    {
							    autoRotateVehicles = false;
							    raycastTarget = true;
							    break;
						    } 
						    else 
						    {
							    raycastTarget = false;
							    if (_autoRotate)
							    {
								    autoRotateVehicles = true;
							    }
						    }
					    }
				    }
                }

                if (Input.GetButtonUp("Fire1"))
                {
				    // A release left of the screen middle (viewport x below 0.5) sets the turn to
				    // 1, otherwise to -1; a release at x 0.3 after a drag gives 1.
				    Vector3 touchpos = Camera.main.ScreenToViewportPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 0.0f));


				    if (raycastTarget) 
				    {
					    rotateDir = touchpos.x < 0.5f ? 1 : -1;
				    }
				
				    if (_autoRotate)
				    {
					    autoRotateVehicles = true;
				    }

                    raycastTarget = false;
                }

			    if (!raycastTarget) 
			    {
				    return;
			    }

                // Only the first touch drags; moving it 10 pixels right turns the vehicle by -10
                // degrees.
                if (Input.touchCount > 0)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Moved)
                    {
                        Vector2 delta = Input.GetTouch(0).deltaPosition;
                        menuVehicles[vehicleIndex].vehicle.Rotate(0f, -delta.x, 0f);
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Owned vehicles hide prices, the lock icon and the buy buttons and show select, start
        /// race and customize; locked vehicles get the reverse, and unassigned elements are
        /// skipped.
        /// </summary>
        void UpdateUI()
        {
            if (vehicleName)
                vehicleName.text = menuVehicles[vehicleIndex].name;

            if (cashPrice)
                cashPrice.text = menuVehicles[vehicleIndex].unlocked ? string.Empty : menuVehicles[vehicleIndex].CashPrice.ToString("N0");

            if (coinsPrice)
                coinsPrice.text = menuVehicles[vehicleIndex].unlocked ? string.Empty : menuVehicles[vehicleIndex].CoinsPrice.ToString("N0");

            if (locked)
                locked.enabled = !menuVehicles[vehicleIndex].unlocked;

            if (selectVehicleButton)
                selectVehicleButton.gameObject.SetActive(menuVehicles[vehicleIndex].unlocked);
            
            if (startRaceButton)
                startRaceButton.gameObject.SetActive(menuVehicles[vehicleIndex].unlocked);

            if (buyByCash)
                buyByCash.gameObject.SetActive(!menuVehicles[vehicleIndex].unlocked);

            if (buyByCoins)
                buyByCoins.gameObject.SetActive(!menuVehicles[vehicleIndex].unlocked);

            if (customizeButton)
                customizeButton.gameObject.SetActive(menuVehicles[vehicleIndex].unlocked);
        }
    }
}
