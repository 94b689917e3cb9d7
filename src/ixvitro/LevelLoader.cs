using UnityEngine;

namespace ixvitro
{
    /// <summary>
    /// Puts the vehicle chosen in the menu into the race. RaceManager.Awake calls LoadPreferences
    /// when loadPreferences is set.
    /// </summary>
    public class LevelLoader : MonoBehaviour
    {
        public void LoadPreferences()
        {
            // CarSelection.Play saves the vehicle's resource name. With nothing chosen the scene's
            // car stays.
            if (!PlayerPrefs.HasKey("PlayerVehicle"))
                return;

            GameObject vehicle = Instantiate(Resources.Load<GameObject>(PlayerPrefs.GetString("PlayerVehicle")));
            Destroy(RaceManager.instance.playerCar);
            RaceManager.instance.playerCar = vehicle;
        }
    }
}
