using UnityEngine;
using UnityEngine.UI;

namespace ixvitro
{
    /// <summary>
    /// The main menu scene's script. Shows the saved coins and cash; CarSelection reaches it through
    /// the static instance after a purchase.
    /// </summary>
    public class MainMenu : MonoBehaviour
    {
        public static MainMenu instance;

        [Header("Wallet UI")]
        public Text lblCoins;
        public Text lblCash;

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            UpdateUI();
        }

        public void UpdateUI()
        {
            lblCoins.text = PlayerPrefs.GetInt("TotalCoins").ToString();
            lblCash.text = PlayerPrefs.GetInt("TotalCash").ToString();
        }
    }
}
